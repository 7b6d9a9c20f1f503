// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. Nothing is rendered; every
// draw of the frame is kept for the host to read, and buttons answer this frame's click.
using System;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, MiddleCenter }

	public enum ScaleMode { StretchToFill }

	public enum EventType { MouseDown, Repaint, Layout }

	// The GUI event that OnGUI is running for.
	public class Event
	{
		public static Event current;
		public EventType type;
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap, richText, stretchWidth, stretchHeight;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static GUISkin skin;
		static bool clickUsed;

		internal static void BeginFrame()
		{
			Host.draws.Clear();
			clickUsed = false;
			color = Color.white;
		}

		// Only the repaint draws.
		static void Record(string kind, Rect rect, string text, Texture texture)
		{
			if (Event.current.type != EventType.Repaint) return;
			Host.draws.Add(new Host.Draw { kind = kind, rect = rect, text = text, texture = texture == null ? null : texture.name, color = color });
		}

		public static void Label(Rect position, string text) { Record("Label", position, text, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, null, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }

		// At the click's event, the first button that the click lies in takes it, as Event.Use does.
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("Button", position, text, null);
			Vector2 click = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (clickUsed || Event.current.type != EventType.MouseDown || !position.Contains(click)) return false;
			clickUsed = true;
			return true;
		}
	}
}
