// Stand-in for the Unity engine (UnityEngine): time, screen, input, the application, saved
// preferences, resources, the debug log and the layer names, as the host feeds and reads them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
		public static int frameCount;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed starting sizes, where Unity reports the actual screen or window size.
		/// </summary>
		public static int width = 1024, height = 840;
	}

	public enum KeyCode { None, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// Everything here is this frame's input, set by the host before the frame.
	public static class Input
	{
		public static Vector3 mousePosition, acceleration;
		internal static bool mouseDown, mouseUp;
		internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static readonly List<Touch> touches = new List<Touch>();

		/// <summary>
		/// Only button 0 can report a press here, unlike Unity, which also tracks the right and
		/// middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		// The default input settings: the arrow keys drive the two axes.
		public static float GetAxisRaw(string axis)
		{
			if (axis == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
			if (axis == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
			// Other axis names give 0 here, where Unity throws for an axis that is not set up;
			// Unity's default axes also read the A, D, W and S keys.
			return 0;
		}

		internal static void EndFrame()
		{
			mouseDown = mouseUp = false;
			keysHeld.Clear();
			keysUp.Clear();
			touches.Clear();
		}
	}

	public enum RuntimePlatform { WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, IPhonePlayer, Android }

	public enum SystemLanguage { English, Spanish, French }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName = "";
		public static int loadedLevel = -1;

		// Takes effect at the start of the next frame.
		public static void LoadLevel(string name)
		{
			if (Engine.scenes.ContainsKey(name)) Engine.pendingLevel = name;
			else Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		public static void LoadLevel(int index)
		{
			if (index >= 0 && index < Engine.sceneOrder.Count) LoadLevel(Engine.sceneOrder[index]);
			else Debug.LogError("Level " + index + " couldn't be loaded.");
		}

		public static void Quit() { Ask("Quit"); }
		public static void OpenURL(string url) { Ask("OpenURL " + url); }
		public static void ExternalEval(string script) { Ask("ExternalEval " + script); }

		static void Ask(string what)
		{
			Console.WriteLine("Application." + what);
			Host.asked.Add(what);
		}
	}

	// Kept in a file beside the program, so that what is saved lasts across runs.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string file { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, int>();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
				{
					int tab = line.LastIndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
				}
			return values;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values().TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values()[key] = value; }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in Values()) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(file, lines);
		}

		internal static void Clear(bool deleteFile)
		{
			values = null;
			if (deleteFile && File.Exists(file)) File.Delete(file);
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(), placeholders = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		// A prefab that the host registered, else a blank placeholder made from the file with that
		// path under Resources/, typed by its extension.
		public static Object Load(string path)
		{
			if (assets.TryGetValue(path, out Object asset) || placeholders.TryGetValue(path, out asset)) return asset;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(file) != name) continue;
				switch (Path.GetExtension(file))
				{
					case ".wav": asset = new AudioClip(); break;
					case ".png": asset = new Texture2D(); break;
					case ".ttf": asset = new Font(); break;
					case ".shader": asset = new Shader(); break;
					case ".prefab": asset = Host.NewPrefab(path); break;
					default: continue;
				}
				asset.name = name;
				return placeholders[path] = asset;
			}
			return null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Draws nothing, unlike Unity, which shows the ray in the Scene view for the given
		/// duration.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		internal static readonly List<string> names = new List<string>();

		// The built-in layers, then the project's own layers from 8 on, in the order first asked.
		public static int NameToLayer(string layerName)
		{
			int i = Array.IndexOf(builtIn, layerName);
			if (i >= 0) return i;
			// An unknown name is given the next number from 8 here, where Unity returns -1 for an
			// undefined layer.
			if (!names.Contains(layerName)) names.Add(layerName);
			return 8 + names.IndexOf(layerName);
		}
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// Nearest hit among the enabled box colliders on the masked layers.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy || go.isAsset || (layerMask & (1 << go.layer)) == 0) continue;
				BoxCollider box = go.GetComponent<BoxCollider>();
				// Only box colliders are tested and triggers are skipped, while Unity hits every
				// collider type and, by default, triggers too.
				if (box == null || !box.enabled || box.isTrigger) continue;
				if (box.Hit(ray, out float distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
				{
					found = true;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = box };
				}
			}
			return found;
		}
	}
}
