// Stand-in for the Unity engine (UnityEngine): the engine loop that calls the scripts' messages
// by reflection, scene loading, the Unity serializer's defaults and Instantiate's cloning.
// Not the engine itself: no renderer, no physics engine, no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static List<MonoBehaviour> pendingAwake;
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static string pendingLevel;
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static void Walk(Transform t, Action<Transform> action)
		{
			if (!t.gameObject.activeInHierarchy) return;
			action(t);
			foreach (Transform child in t.Children.ToArray()) Walk(child, action);
		}

		// Calls a Unity message on a script, private or public, as Unity does by reflection.
		internal static void Call(MonoBehaviour mb, string message, params object[] args)
		{
			if (mb == null) return;
			MethodInfo m = mb.GetType().GetMethod(message, Members);
			if (m != null && m.GetParameters().Length == args.Length) m.Invoke(mb, args);
		}

		// A message to every script on the object.
		internal static void Send(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) Call(mb, message, args);
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (pendingAwake != null) pendingAwake.Add(mb);
			else Call(mb, "Awake");
		}

		static void AwakeAll(Action create)
		{
			List<MonoBehaviour> outer = pendingAwake, awake = pendingAwake = new List<MonoBehaviour>();
			try { create(); }
			finally { pendingAwake = outer; }
			// Awake reaches scripts on inactive objects here too, while Unity holds back Awake
			// until the object is first active.
			foreach (MonoBehaviour mb in awake) if (mb != null) Call(mb, "Awake");
		}

		// Unity's serializer never leaves a serializable public field null.
		internal static void SerializerDefaults(MonoBehaviour mb)
		{
			foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				if (f.GetValue(mb) != null || typeof(Object).IsAssignableFrom(t)) continue;
				if (t == typeof(string)) f.SetValue(mb, "");
				else if (t.IsArray) f.SetValue(mb, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsClass && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(IList).IsAssignableFrom(t)) && t.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(mb, Activator.CreateInstance(t));
			}
		}

		internal static GameObject Clone(GameObject original)
		{
			GameObject copy = null;
			AwakeAll(() =>
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>();
				copy = CloneTree(original, null, map);
				foreach (Object o in map.Values)
					if (o is Component c && !(c is Transform))
						foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
							if (f.GetValue(c) is Object r && map.TryGetValue(r, out Object mapped)) f.SetValue(c, mapped);
			});
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			copy.SetActive(original.activeSelf);
			map[original] = copy;
			Transform from = original.transform, to = copy.transform;
			map[from] = to;
			to.SetParentRaw(parent);
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			foreach (Component c in original.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = copy;
				// Only public fields are copied here. Unity's Instantiate also copies private
				// fields marked SerializeField and deep-copies serializable class fields, which
				// the original and the copy share as one object here.
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					object v = f.GetValue(c);
					f.SetValue(n, v is Array a ? a.Clone() : v);
				}
				copy.components.Add(n);
				map[c] = n;
				if (n is MonoBehaviour mb) { behaviours.Add(mb); Awake(mb); }
			}
			foreach (Transform child in from.Children) CloneTree(child.gameObject, to, map);
			return copy;
		}

		internal static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.Children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb) behaviours.Remove(mb);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keep && !go.asset) Object.DestroyImmediate(go);
			touching.Clear();
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			AwakeAll(scenes[name]);
		}

		static bool Live(Component c) { return c != null && c.gameObject.activeInHierarchy && !c.gameObject.isAsset; }

		static void Each(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Live(mb) && mb.enabled && mb.started) Call(mb, message, args);
		}

		internal static void Frame(float deltaTime)
		{
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			Triggers();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Live(mb) && mb.enabled && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			Each("Update");
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy && !go.isAsset)
					foreach (Component c in go.components.ToArray()) c.Tick(Time.deltaTime);
			Each("LateUpdate");
			// As in Unity, OnGUI runs once for each of the frame's GUI events: a layout before the
			// click, if there is one, then a layout before the repaint that draws.
			GUI.BeginFrame();
			foreach (EventType type in Input.GetMouseButtonDown(0)
				? new[] { EventType.Layout, EventType.MouseDown, EventType.Layout, EventType.Repaint }
				: new[] { EventType.Layout, EventType.Repaint })
			{
				Event.current = new Event { type = type };
				Each("OnGUI");
			}
			foreach (Object o in destroyQueue.ToArray()) Object.DestroyImmediate(o);
			destroyQueue.Clear();
			Input.EndFrame();
		}

		// OnTriggerEnter reaches both objects when a collider starts to overlap a trigger collider.
		static void Triggers()
		{
			// Each collider's bounds once a frame, not once a pair.
			List<(Collider collider, Bounds bounds)> colliders = new List<(Collider, Bounds)>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is Collider col && col.enabled && Live(col)) colliders.Add((col, col.bounds));
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i].collider, b = colliders[j].collider;
					// Overlap is tested here by world bounds, with no Rigidbody needed, while
					// Unity sends trigger messages only when one of the pair has a Rigidbody.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !colliders[i].bounds.Intersects(colliders[j].bounds)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					Send(a.gameObject, "OnTriggerEnter", b);
					Send(b.gameObject, "OnTriggerEnter", a);
				}
			touching.Clear();
			touching.UnionWith(now);
		}
	}

	/// <summary>
	/// The host's part of the stand-in: what Unity's editor, player and scenes would do. It registers
	/// scenes and prefabs, starts the first scene, runs frames, feeds this frame's input and shows
	/// what the scripts drew and asked for.
	/// </summary>
	public static class Host
	{
		public struct Draw
		{
			public string kind, text, texture;
			public Rect rect;
			public Color color;
		}

		public static readonly List<Draw> draws = new List<Draw>();
		public static readonly List<string> asked = new List<string>();

		public static void RegisterScene(string name, Action build)
		{
			if (!Engine.scenes.ContainsKey(name)) Engine.sceneOrder.Add(name);
			Engine.scenes[name] = build;
		}

		// A prefab lives outside every scene: its scripts don't run and Find doesn't see it.
		public static GameObject NewPrefab(string path)
		{
			GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { asset = true };
			Resources.assets[path] = go;
			return go;
		}

		public static void LoadFirstScene() { Engine.LoadScene(Engine.sceneOrder[0]); }

		public static void Frame(float deltaTime = 0.05f) { Engine.Frame(deltaTime); }

		public static void Run(float seconds, float deltaTime = 0.05f)
		{
			for (float t = 0; t < seconds; t += deltaTime) Engine.Frame(deltaTime);
		}

		// Input for the next frame; GUI points have their origin at the top left.
		public static void Mouse(float guiX, float guiY, bool down, bool up = false)
		{
			Input.mousePosition = new Vector3(guiX, Screen.height - guiY, 0);
			Input.mouseDown = down;
			Input.mouseUp = up;
		}

		public static void Click(float guiX, float guiY) { Mouse(guiX, guiY, true); }

		public static void Key(KeyCode key, bool released = false)
		{
			(released ? Input.keysUp : Input.keysHeld).Add(key);
		}

		public static void Touch(int fingerId, TouchPhase phase, float guiX, float guiY)
		{
			Input.touches.Add(new Touch { fingerId = fingerId, phase = phase, position = new Vector2(guiX, Screen.height - guiY) });
		}

		public static void Tilt(Vector3 acceleration) { Input.acceleration = acceleration; }

		public static bool Shows(string text)
		{
			foreach (Draw d in draws) if (d.text == text) return true;
			return false;
		}

		public static void Reset(bool keepPrefs = false)
		{
			foreach (GameObject go in Engine.objects.ToArray()) if (go.transform.parent == null) Object.DestroyImmediate(go);
			Engine.behaviours.Clear();
			Engine.destroyQueue.Clear();
			Engine.scenes.Clear();
			Engine.sceneOrder.Clear();
			Engine.pendingLevel = null;
			Resources.assets.Clear();
			Resources.placeholders.Clear();
			PlayerPrefs.Clear(!keepPrefs);
			LayerMask.names.Clear();
			draws.Clear();
			asked.Clear();
			Input.EndFrame();
			Input.mousePosition = Vector3.zero;
			Input.acceleration = Vector3.zero;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Screen.width = 1024;
			Screen.height = 840;
			Application.platform = RuntimePlatform.WindowsPlayer;
			Application.systemLanguage = SystemLanguage.English;
			Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			AudioListener.pause = false;
		}
	}
}
