// Stand-in for the Unity engine (UnityEngine): the built-in components and assets, kept plain.
// Sound plays silently, animations and particles only keep their state, colliders are boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, playOnAwake = true;
		bool playing;
		float playedFor, delay;

		/// <summary>
		/// A looped source with no clip stays playing here, while Unity plays nothing without a
		/// clip and reports isPlaying as false.
		/// </summary>
		public bool isPlaying { get { return playing; } }
		public void Play() { PlayDelayed(0); }
		public void PlayDelayed(float seconds) { playing = true; playedFor = 0; delay = seconds; }
		public void Stop() { playing = false; }

		// A clip plays for its length (a blank clip for no time at all), or on and on when looped.
		internal override void Tick(float deltaTime)
		{
			playedFor += deltaTime;
			if (playing && !loop && playedFor >= delay + (clip == null ? 0 : clip.length)) playing = false;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && !go.isAsset && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		// A plain perspective projection; screen points have their origin at the bottom left.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = (float)Math.Tan(fieldOfView * Math.PI / 360), aspect = Screen.width / (float)Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * tan * aspect, (position.y / Screen.height * 2 - 1) * tan, 1);
			// The ray starts at the camera's position here, while Unity's starts on the near
			// clipping plane.
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }
	public class Shader : Object { }
	public class GUISkin : Object { }
	public class AnimationClip : Object { }

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<object, object> values = new Dictionary<object, object>();

		public Material() { values["_Color"] = Color.white; }
		public Material(Material source) { shader = source.shader; values = new Dictionary<object, object>(source.values); }

		public Color color { get { return (Color)values["_Color"]; } set { values["_Color"] = value; } }
		/// <summary>
		/// This is true here only for _Color and for names already set on this material, while
		/// Unity asks the material's shader.
		/// </summary>
		public bool HasProperty(string propertyName) { return values.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color value) { values[propertyName] = value; }
		public Texture GetTexture(int nameID) { return values.TryGetValue(nameID, out object t) ? (Texture)t : null; }
		public void SetTexture(int nameID, Texture value) { values[nameID] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		Material instance;

		// As in Unity, reading material gives this renderer its own copy.
		public Material material
		{
			get { return instance ?? (instance = new Material(sharedMaterial)); }
			set { instance = value; }
		}

		public Material[] materials { get { return new[] { material }; } }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true, emit = true;
	}

	public enum WrapMode { Default = 0, Once = 1, PingPong = 4 }

	public class AnimationState
	{
		public WrapMode wrapMode;
		public float length = 1, time;
	}

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationState this[string name]
		{
			get
			{
				// An unknown name gets a new state of length 1 here, while Unity's indexer gives
				// null.
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
				return s;
			}
		}

		public bool Play(string name)
		{
			playing = name;
			this[name].time = 0;
			return true;
		}

		/// <summary>
		/// There is no blend here: the clip switches at once and restarts its time, while Unity
		/// fades between clips over 0.3 seconds by default.
		/// </summary>
		public void CrossFade(string name) { if (playing != name) Play(name); }
		public bool IsPlaying(string name) { return playing == name; }

		// A clip played once stops at its length; ping-pong ones go on.
		internal override void Tick(float deltaTime)
		{
			if (playing == null) return;
			AnimationState s = this[playing];
			s.time += deltaTime;
			WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
			if ((mode == WrapMode.Default || mode == WrapMode.Once) && s.time >= s.length) playing = null;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1)));
					min = new Vector3(Math.Min(min.x, corner.x), Math.Min(min.y, corner.y), Math.Min(min.z, corner.z));
					max = new Vector3(Math.Max(max.x, corner.x), Math.Max(max.y, corner.y), Math.Max(max.z, corner.z));
				}
				return new Bounds((min + max) / 2, max - min);
			}
		}

		// Slab test in the box's own space; the distance is measured along the world ray.
		internal bool Hit(Ray ray, out float distance)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float near = 0, far = float.MaxValue;
			distance = 0;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-7f)
				{
					if (Math.Abs(os[i]) > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - os[i]) / ds[i], t2 = (half[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			distance = near;
			return true;
		}
	}
}
