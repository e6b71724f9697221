// Stand-in for the Unity engine: the immediate-mode GUI. Nothing is drawn: each label, box, button and
// texture of a frame becomes a line of text, and the host clicks a button by its text or image name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyle
	{
		public string name = string.Empty;
	}

	[Serializable]
	public class GUIContent
	{
		public string text = string.Empty;
		public Texture2D image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, Texture2D image) { this.text = text; this.image = image; }
	}

	public class GUISkin : Object
	{
		Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			if (!styles.ContainsKey(styleName))
				styles[styleName] = new GUIStyle { name = styleName };
			return styles[styleName];
		}
	}

	public class GUILayoutOption { }

	public class Event
	{
		public static Event current = new Event();
		/// <summary>
		/// Does nothing in this stub; in Unity, Use marks the current event as used so that later
		/// controls ignore it.
		/// </summary>
		public void Use() { }
	}

	public static class GUI
	{
		class Drawn
		{
			public string kind, text, image, style;
			public Component owner;
			public Rect rect;
			public bool placed;
			public string line { get { return kind + ":" + (text == "" ? "" : " " + text) + (image == null ? "" : " " + image) + (style == "" ? "" : " (" + style + ")"); } }
		}

		public static GUISkin skin;
		public static Color color = Color.white;
		public static int depth;
		internal static Component owner;
		static List<Drawn> drawn = new List<Drawn>(), last = new List<Drawn>();
		static Stack<Rect> areas = new Stack<Rect>();
		static Drawn click;
		internal static List<string> lines = new List<string>();

		internal static void Reset()
		{
			drawn.Clear();
			last.Clear();
			lines.Clear();
			click = null;
		}

		internal static void BeginFrame()
		{
			drawn = new List<Drawn>();
			areas.Clear();
			skin = null;
			color = Color.white;
			depth = 0;
		}

		internal static void EndFrame()
		{
			last = drawn;
			lines = drawn.ConvertAll(d => d.line);
			click = null;
		}

		/// <summary>Host: clicks, in the next frame, the last-drawn button of the last frame with this text or image name,
		/// unless a button that another live script drew later at its own rect covers it.</summary>
		internal static bool Click(string label)
		{
			int index = last.FindLastIndex(d => d.kind == "Button" && (d.text == label || d.image == label));
			if (index < 0)
				return false;
			click = last[index];
			Vector2 point = new Vector2(click.rect.x + click.rect.width * 0.5f, click.rect.y + click.rect.height * 0.5f);
			for (int i = index + 1; i < last.Count; i++)
			{
				if (last[i].kind == "Button" && last[i].placed && last[i].owner != null && last[i].owner != last[index].owner && last[i].rect.Contains(point))
					click = last[i];
			}
			return true;
		}

		internal static bool Draw(string kind, Rect? rect, string text, Texture2D image, GUIStyle style)
		{
			Drawn d = new Drawn { kind = kind, text = text ?? "", image = image == null ? null : image.name, style = style == null ? "" : style.name, owner = owner, placed = rect != null };
			d.rect = rect ?? (areas.Count > 0 ? areas.Peek() : new Rect(0, 0, Screen.width, Screen.height));
			drawn.Add(d);
			if (click != null && kind == "Button" && click.owner == owner && click.text == d.text && click.image == d.image)
			{
				click = null;
				return true;
			}
			return false;
		}

		internal static void PushArea(Rect rect) { areas.Push(rect); }
		internal static void PopArea() { if (areas.Count > 0) areas.Pop(); }

		public static void Label(Rect position, string text) { Draw("Label", position, text, null, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text, null, style); }
		public static bool Button(Rect position, string text) { return Draw("Button", position, text, null, null); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Draw("Button", position, text, null, style); }
		public static bool Button(Rect position, Texture2D image) { return Draw("Button", position, null, image, null); }
		public static void DrawTexture(Rect position, Texture2D image) { Draw("Texture", position, null, image, null); }
	}

	public static class GUILayout
	{
		/// <summary>
		/// Width and Height drop their value and return an empty option, unlike Unity, where the
		/// option sizes the control.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void BeginArea(Rect screenRect) { GUI.PushArea(screenRect); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { GUI.PushArea(screenRect); }
		public static void EndArea() { GUI.PopArea(); }
		/// <summary>
		/// Layout groups do nothing in this stub, unlike Unity, which stacks controls inside them;
		/// a layout control here takes the rect of the innermost open area, or else the whole
		/// screen.
		/// </summary>
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		/// <summary>
		/// Returns the position it is given, whereas Unity returns the scroll position as changed
		/// by the user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw("Label", null, text, null, null); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("Label", null, text, null, style); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("Label", null, content.text, content.image, style); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("Box", null, content.text, content.image, style); }
		public static void Box(Texture2D image, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("Box", null, null, image, style); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Draw("Button", null, text, null, null); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Draw("Button", null, text, null, style); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Draw("Button", null, content.text, content.image, style); }
	}
}
