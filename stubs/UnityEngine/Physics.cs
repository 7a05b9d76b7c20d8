// Stand-in for the Unity engine's physics, plain: no forces are simulated, only a fall: a body that
// is not kinematic, uses gravity and has no frozen Y falls each fixed step, faster by gravity, until
// it rests on the solid collider below it. Colliders are simple shapes; each fixed step two
// overlapping colliders of different bodies, at least one a trigger, get OnTriggerEnter once and
// OnTriggerExit when they part. Raycast and SphereCastAll test the same shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		internal float fallSpeed;
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float Scale
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		// Distance from a point to the shape, 0 inside it.
		internal abstract float Distance(Vector3 point);

		// The shape as a segment with a radius; a box has none.
		internal virtual bool Core(out Vector3 a, out Vector3 b, out float radius)
		{
			a = b = WorldCenter;
			radius = 0;
			return false;
		}

		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.prefab; } }

		// Colliders under the same Rigidbody (or the same root without one) are one body.
		internal Object Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return transform.root;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float Distance(Vector3 point) { return Mathf.Max(0, (point - WorldCenter).magnitude - radius * Scale); }

		internal override bool Core(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = WorldCenter;
			r = radius * Scale;
			return true;
		}
	}

	// Upright along the world's y axis.
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2;

		internal override bool Core(out Vector3 a, out Vector3 b, out float r)
		{
			r = radius * Scale;
			Vector3 half = Vector3.up * Mathf.Max(0, height * Scale / 2 - r);
			a = WorldCenter - half;
			b = WorldCenter + half;
			return true;
		}

		internal override float Distance(Vector3 point)
		{
			Core(out Vector3 a, out Vector3 b, out float r);
			float y = Mathf.Clamp(point.y, a.y, b.y);
			return Mathf.Max(0, (point - new Vector3(a.x, y, a.z)).magnitude - r);
		}
	}

	// Its mesh is taken as a box of the given size around its center.
	public class MeshCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal Vector3 Half { get { return Vector3.Scale(size, transform.lossyScale) / 2; } }

		internal override float Distance(Vector3 point)
		{
			Vector3 d = point - WorldCenter, h = Half;
			return new Vector3(Mathf.Max(0, Mathf.Abs(d.x) - h.x), Mathf.Max(0, Mathf.Abs(d.y) - h.y), Mathf.Max(0, Mathf.Abs(d.z) - h.z)).magnitude;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		internal static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();
		static readonly HashSet<int> ignoredLayers = new HashSet<int>();

		// The layer collision matrix: colliders on such layers get no trigger messages.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			int pair = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) ignoredLayers.Add(pair);
			else ignoredLayers.Remove(pair);
		}

		static bool Collide(Collider a, Collider b)
		{
			int x = a.gameObject.layer, y = b.gameObject.layer;
			return !ignoredLayers.Contains(Math.Min(x, y) * 32 + Math.Max(x, y));
		}

		// How far along the segment from a to b a sphere of the radius first touches the shape, or -1.
		static float Sweep(Vector3 a, Vector3 b, float radius, Collider shape)
		{
			Vector3 dir = b - a;
			float length = dir.magnitude, t = 0;
			dir = dir.normalized;
			for (int i = 0; i < 200; i++)
			{
				float d = shape.Distance(a + dir * t) - radius;
				if (d <= 1e-4f) return t;
				t += d;
				if (t > length) return -1;
			}
			return -1;
		}

		static bool Overlap(Collider x, Collider y)
		{
			if (x.Core(out Vector3 a, out Vector3 b, out float r)) return Sweep(a, b, r, y) >= 0;
			if (y.Core(out a, out b, out r)) return Sweep(a, b, r, x) >= 0;
			MeshCollider p = (MeshCollider)x, q = (MeshCollider)y;
			Vector3 d = p.WorldCenter - q.WorldCenter, h = p.Half + q.Half;
			return Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y && Mathf.Abs(d.z) <= h.z;
		}

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Engine.components.OfType<Collider>().Where(c => c.Live && (layerMask & 1 << c.gameObject.layer) != 0).ToArray();
		}

		static RaycastHit[] Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			Vector3 end = origin + direction.normalized * Mathf.Min(maxDistance, 100000);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				float t = Sweep(origin, end, radius, c);
				if (t >= 0) hits.Add(new RaycastHit { point = origin + direction.normalized * t, distance = t, collider = c });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// As in Unity, a ray does not hit a collider that it starts inside.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = Cast(origin, 0, direction, maxDistance, layerMask).FirstOrDefault(h => h.distance > 0);
			return hitInfo.collider != null;
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			return Cast(origin, radius, direction, maxDistance, layerMask);
		}

		static void Send(Collider to, string message, Collider other)
		{
			foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToArray())
				Engine.Send(b, message, other);
		}

		static void Fall()
		{
			Collider[] solid = Colliders(~0).Where(c => !c.isTrigger).ToArray();
			foreach (Rigidbody rb in Engine.components.OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy && !r.gameObject.prefab).ToArray())
			{
				if (rb.isKinematic || !rb.useGravity || (rb.constraints & RigidbodyConstraints.FreezePositionY) != 0)
				{
					rb.fallSpeed = 0;
					continue;
				}
				rb.fallSpeed += 9.81f * Time.fixedDeltaTime;
				Vector3 from = rb.transform.position;
				float drop = rb.fallSpeed * Time.fixedDeltaTime;
				foreach (Collider c in solid)
				{
					float t = Sweep(from, from + Vector3.down * drop, 0, c);
					if (t >= 0 && c.Body != rb)
					{
						drop = t;
						rb.fallSpeed = 0;
					}
				}
				rb.transform.position = from + Vector3.down * drop;
			}
		}

		// A pair that parts because a collider was disabled, deactivated or destroyed gets no message.
		internal static void Step()
		{
			Fall();
			Collider[] live = Colliders(~0).ToArray();
			Object[] body = live.Select(c => c.Body).ToArray();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < live.Length; i++)
			{
				for (int j = i + 1; j < live.Length; j++)
				{
					Collider a = live[i], b = live[j];
					if ((a.isTrigger || b.isTrigger) && body[i] != body[j] && Collide(a, b) && Overlap(a, b)) now.Add(Tuple.Create(a, b));
				}
			}
			Tuple<Collider, Collider>[] left = contacts.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live && p.Item1.Body != p.Item2.Body).ToArray();
			Tuple<Collider, Collider>[] entered = now.Where(p => !contacts.Contains(p)).ToArray();
			contacts = now;
			foreach (var p in left)
			{
				Send(p.Item1, "OnTriggerExit", p.Item2);
				Send(p.Item2, "OnTriggerExit", p.Item1);
			}
			foreach (var p in entered)
			{
				Send(p.Item1, "OnTriggerEnter", p.Item2);
				Send(p.Item2, "OnTriggerEnter", p.Item1);
			}
		}
	}
}
