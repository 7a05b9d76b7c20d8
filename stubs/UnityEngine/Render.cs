// Stand-in for the Unity engine's rendering and sound, as records only: renderers and materials,
// render settings, sprites, cameras, the animator's parameters and audio sources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps what game code sets on materials, renderers, audio and the animator; nothing is drawn
	/// or heard.
	/// </summary>
	public class Material : Object
	{
		public Color color = Color.white;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { return floats.TryGetValue(property, out float v) ? v : 0; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[NonSerialized] bool own;

		// As in Unity, reading material gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (!own && shared != null)
				{
					shared = new Material(shared);
					own = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				own = false;
			}
		}

	}

	public class MeshRenderer : Renderer { }

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public static class RenderSettings
	{
		public static Material skybox;
		public static float ambientIntensity;
	}

	public class Camera : Behaviour { }

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// isPlaying stays true until Stop; in Unity it turns false when the clip ends.
		/// </summary>
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
	}
}
