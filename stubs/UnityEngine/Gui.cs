// Stand-in for the Unity engine: the immediate-mode GUI. Nothing is drawn: the texts are kept for the host
// (EngineHost.GuiTexts), and a button returns true once when the host pressed it (EngineHost.PressButton: its text and number).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GUIStyle { public TextAnchor alignment { get; set; } }
	public sealed class GUISkin { public GUIStyle button { get; } = new GUIStyle(); }
	public sealed class GUILayoutOption { }

	public static class GUI
	{
		internal static List<KeyValuePair<string, int>> s_pressed = new List<KeyValuePair<string, int>>();
		internal static List<KeyValuePair<string, string>> s_typed = new List<KeyValuePair<string, string>>();
		internal static List<string> s_texts = new List<string>(), s_lastTexts = new List<string>(), s_buttons = new List<string>();
		static GUISkin s_skin = new GUISkin();

		internal static void BeginFrame() { s_texts.Clear(); s_buttons.Clear(); }
		internal static void EndFrame() { s_lastTexts = new List<string>(s_texts); }
		internal static void Text(string t) { s_texts.Add(t ?? ""); }
		// A text field returns what the host typed into it: the field drawn right after the label it was typed for.
		internal static string Field(string text)
		{
			string label = s_texts.Count > 0 ? s_texts[s_texts.Count - 1] : null;
			int i = s_typed.FindIndex(p => p.Key == label);
			if (i >= 0) { text = s_typed[i].Value; s_typed.RemoveAt(i); }
			Text(text);
			return text;
		}
		internal static bool Pressed(string text)
		{
			s_texts.Add("[" + text + "]");
			// (the nth button of this text drawn in the frame)
			string key = (text ?? "").Trim();
			int n = s_buttons.Count(b => b == key);
			s_buttons.Add(key);
			int i = s_pressed.FindIndex(p => p.Key.Trim() == key && p.Value == n);
			if (i < 0) return false;
			s_pressed.RemoveAt(i);
			return true;
		}

		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static GUISkin skin { get { return s_skin; } }
		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static void Label(Rect position, string text) { Text(text); }
		public static void Box(Rect position, string text) { Text(text); }
		public static string TextArea(Rect position, string text) { return Field(text); }
	}

	public static class GUILayout
	{
		/// <summary>
		/// Width and Height ignore their argument in this stub and return an empty option, unlike
		/// Unity's, which carry the size to the layout; nothing here uses the options at all.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Text(text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Text(text); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Pressed(text) ? !value : value; }
		/// <summary>
		/// The scroll position comes back unchanged, and the Begin and End calls below do nothing,
		/// so this stub has no layout groups, areas or spacing.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
	}
}
