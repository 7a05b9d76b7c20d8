// Stand-in for the Unity engine's player loop: messages found by name, Unity's order of Awake,
// OnEnable, Start, FixedUpdate, Update, coroutines, OnDisable and OnDestroy, Instantiate, scene
// loading, Time, Application, Input, PlayerPrefs and Debug. Host holds the calls that only the
// host program (the example and the tests) makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 0.02f;

		public static void RegisterScene(string name, Action build)
		{
			if (!Engine.scenes.ContainsKey(name)) Engine.sceneNames.Add(name);
			Engine.scenes[name] = build;
		}

		public static void Wait(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Engine.Frame();
		}

		// A prefab is kept out of the scene: nothing in it wakes or is found until it is copied.
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.prefab = true;
			return go;
		}

		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

		public static void UsePrefsFile(string path) { PlayerPrefs.Load(path); }

		// For tests: no objects, time at 0, empty PlayerPrefs and a seeded Random.
		public static void Reset(int seed)
		{
			foreach (GameObject go in Engine.objects.Where(g => g.transform.parent == null).ToArray()) Engine.DestroyNow(go);
			Engine.Clear();
			Time.time = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Input.axes.Clear();
			PlayerPrefs.DeleteAll();
			Random.InitState(seed);
			Application.openedURL = null;
		}
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<string> sceneNames = new List<string>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> pending = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> delayed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building;
		static int frame;

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.prefab); }

		internal static void Clear()
		{
			pending.Clear();
			delayed.Clear();
			routines.Clear();
			Physics.contacts.Clear();
		}

		static MethodInfo Method(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + args;
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				}
				methods[key] = m;
			}
			return m;
		}

		// A message with an argument also reaches a method that takes none.
		internal static void Send(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = arg == null ? null : Method(b.GetType(), name, 1);
			object[] args = m == null ? null : new[] { arg };
			m = m ?? Method(b.GetType(), name, 0);
			if (m == null) return;
			try
			{
				m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(b.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		static void Enable(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.isActiveAndEnabled && !b.destroyed) Send(b, "OnEnable");
		}

		internal static void Wake(GameObject go, MonoBehaviour b)
		{
			if (!building && !go.prefab && go.activeInHierarchy) Enable(b);
		}

		static void Activate(GameObject go)
		{
			if (building || go.prefab) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (!go.activeInHierarchy) return;
				Enable(b);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.active) Deactivate(child.gameObject);
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				StopAll(b);
				if (b.awoken && b.enabled) Send(b, "OnDisable");
			}
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.destroyed || go.active == value) return;
			bool parentActive = go.transform.parent == null || go.transform.parent.gameObject.activeInHierarchy;
			go.active = value;
			if (!parentActive) return;
			if (value) Activate(go);
			else Deactivate(go);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				MonoBehaviour[] list = components.OfType<MonoBehaviour>().Where(b => !b.started && b.awoken && b.isActiveAndEnabled).ToArray();
				if (list.Length == 0) return;
				foreach (MonoBehaviour b in list)
				{
					if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
					b.started = true;
					Send(b, "Start");
				}
			}
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, message);
		}

		internal static void Frame()
		{
			frame++;
			Time.unscaledDeltaTime = Host.FrameTime;
			// realtimeSinceStartup advances by a fixed 0.02 each frame here, not by wall-clock
			// time as in Unity, so real-time fades and timers follow the frame count.
			Time.realtimeSinceStartup += Host.FrameTime;
			Time.deltaTime = Host.FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts();
			// FixedUpdate runs exactly once per frame whenever timeScale is above 0, and
			// fixedDeltaTime is ignored. Unity runs it zero or more times per frame, once per
			// fixedDeltaTime of scaled time.
			if (Time.timeScale > 0)
			{
				Call("FixedUpdate");
				Physics.Step();
				Resume(true);
				RunStarts();
			}
			Call("Update");
			Resume(false);
			foreach (var d in delayed.ToArray())
			{
				if (Time.time + 1e-4f < d.Value) continue;
				delayed.Remove(d);
				pending.Add(d.Key);
			}
			while (pending.Count > 0)
			{
				Object o = pending[0];
				pending.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) routines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(co.owner.GetType().Name + " coroutine: " + e);
					co.done = true;
					return;
				}
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					co.done = co.stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				// Anything else yielded here, including a Coroutine returned by StartCoroutine,
				// waits one frame. Unity makes a yielded Coroutine wait until that coroutine
				// finishes.
				co.frame = frame;
				co.fixedStep = top.Current is WaitForFixedUpdate;
				co.until = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
				return;
			}
		}

		static void Resume(bool fixedStep)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (!co.done && co.fixedStep == fixedStep && co.frame < frame && Time.time + 1e-4f >= co.until)
					Step(co);
			}
			routines.RemoveAll(c => c.done);
		}

		static void StopAll(MonoBehaviour b)
		{
			foreach (Coroutine co in routines)
				if (co.owner == (object)b) co.done = true;
		}

		internal static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			if (t > 0) delayed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else pending.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			GameObject[] tree = go != null ? go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray() : new GameObject[0];
			Component[] parts = go != null ? tree.SelectMany(g => g.components).ToArray() : new[] { (Component)obj };
			foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToArray())
			{
				StopAll(b);
				if (b.awoken) Send(b, "OnDisable");
			}
			foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>().Where(b => b.awoken))
				Send(b, "OnDestroy");
			foreach (Component c in parts)
			{
				if (c is MonoBehaviour b) StopAll(b);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				components.Remove(c);
			}
			foreach (GameObject g in tree)
			{
				g.destroyed = true;
				objects.Remove(g);
			}
			if (go != null) go.transform.SetParentKeepLocal(null);
		}

		internal static void LoadLevel(string name)
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.kept).ToArray()) DestroyNow(go);
			pending.Clear();
			int start = objects.Count;
			Application.loadedLevel = sceneNames.IndexOf(name);
			building = true;
			try
			{
				scenes[name]();
			}
			finally
			{
				building = false;
			}
			foreach (GameObject go in objects.Skip(start).Where(g => g.transform.parent == null && g.activeInHierarchy).ToArray())
				Activate(go);
		}

		internal static T Instantiate<T>(T original, bool placed, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = placed ? position : source.transform.position;
			copy.transform.localRotation = placed ? rotation : source.transform.rotation;
			if (copy.activeInHierarchy) Activate(copy);
			return (T)map[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, map).transform.SetParentKeepLocal(copy.transform);
			return copy;
		}

		// Unity copies the serialized fields: public or [SerializeField] ones, and the engine's own.
		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly;
					// Public fields of types Unity does not serialize, such as delegates, are
					// copied here too. In Unity such fields keep the clone's own initial values.
					if (serialized && !f.IsNotSerialized) f.SetValue(target, CopyValue(f.GetValue(source), map));
				}
			}
		}

		// References into the copied hierarchy point at the copies, also inside lists, arrays,
		// serializable classes and listeners.
		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case Delegate d:
					return d.Target is Object t && map.TryGetValue(t, out Object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
				case string _:
					return value;
				case Array a:
					Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
					return array;
				case IList list when value.GetType().IsGenericType:
					IList newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) newList.Add(CopyValue(item, map));
					return newList;
			}
			Type type = value.GetType();
			if (!type.IsClass || !type.IsSerializable) return value;
			object copy = Activator.CreateInstance(type);
			CopyFields(value, copy, map);
			return copy;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedDeltaTime { get; set; } = Host.FrameTime;
		public static float timeScale { get; set; } = 1;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string openedURL { get; internal set; }

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		/// <summary>
		/// Only records the URL and opens nothing, unlike Unity, which hands it to the system.
		/// </summary>
		public static void OpenURL(string url) { openedURL = url; }
	}

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>
		/// An axis the host never set reads as 0, and values are not smoothed. Unity throws an
		/// ArgumentException for an axis missing from its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
	}

	// Ints and strings, kept in a plain text file of key=value lines that the host names.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string path;

		internal static void Load(string file)
		{
			path = file;
			values.Clear();
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int i = line.IndexOf('=');
				if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
			}
		}

		public static void Save()
		{
			// Nothing is written until the host names a file and Save is called. Unity also writes
			// PlayerPrefs by itself when the application quits.
			if (path != null) File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Debug
	{
		// Written to standard error, as Unity writes its player log.
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}
}
