// Stand-in for UnityEngine's immediate-mode GUI: each OnGUI pass records the controls drawn; the host queues clicks and typed text.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, KeyUp, Repaint, Layout }

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), window = new GUIStyle(), textField = new GUIStyle(), toggle = new GUIStyle();
	}

	public class Event
	{
		public EventType type = EventType.Repaint;
		public static Event current = new Event();
	}

	public static class GUI
	{
		public struct Control
		{
			public string kind, text;
			public Rect rect;
			public override string ToString () { return kind + " [" + rect.x + "," + rect.y + "," + rect.width + "," + rect.height + "] " + text; }
		}
		public delegate void WindowFunction (int id);

		public static List<Control> controls = new List<Control>(), lastPass = new List<Control>();
		static List<string> clicks = new List<string>(), typed = new List<string>();
		// A click on the n-th of several controls showing the same text, and how many of each text this pass has drawn.
		static List<KeyValuePair<string, int>> nthClicks = new List<KeyValuePair<string, int>>();
		static Dictionary<string, int> drawn = new Dictionary<string, int>();
		static GUISkin defaultSkin = new GUISkin(), currentSkin = defaultSkin;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;

		public static GUISkin skin
		{
			get { return currentSkin; }
			set { currentSkin = value ?? defaultSkin; }
		}

		public static void Click (string text) { clicks.Add(text); }
		public static void Click (string text, int n) { nthClicks.Add(new KeyValuePair<string, int>(text, n)); }
		// Typed text goes to the text fields drawn next, one field each, in the order they are drawn.
		public static void Type (string text) { typed.Add(text); }
		internal static void Reset () { clicks.Clear(); nthClicks.Clear(); typed.Clear(); controls.Clear(); lastPass.Clear(); enabled = true; skin = null; }
		internal static void BeginPass () { controls = new List<Control>(); drawn.Clear(); }
		// Each script's OnGUI starts with the GUI state at its defaults.
		internal static void BeginScript () { enabled = true; skin = null; matrix = Matrix4x4.identity; color = Color.white; }
		internal static void EndPass ()
		{
			lastPass = controls;
			foreach (string text in clicks) Debug.Log("click: no control \"" + text + "\"");
			foreach (KeyValuePair<string, int> click in nthClicks) Debug.Log("click: no control " + click.Value + " \"" + click.Key + "\"");
			clicks.Clear();
			nthClicks.Clear();
		}

		static void Record (string kind, Rect rect, string text)
		{
			Control c = new Control();
			c.kind = kind; c.rect = rect; c.text = text ?? string.Empty;
			controls.Add(c);
		}
		static bool Clicked (string text)
		{
			int n;
			drawn.TryGetValue(text, out n);
			drawn[text] = ++n;
			int nth = nthClicks.FindIndex(c => c.Key == text && c.Value == n);
			if (enabled && nth >= 0)
			{
				nthClicks.RemoveAt(nth);
				return true;
			}
			if (!enabled || !clicks.Contains(text)) return false;
			clicks.Remove(text);
			return true;
		}
		static string Name (Object o) { return Object.Alive(o) ? o.name : string.Empty; }

		public static void Label (Rect rect, string text) { Record("Label", rect, text); }
		/// <summary>
		/// The style is ignored in this stub; Unity draws with it.
		/// </summary>
		public static void Label (Rect rect, string text, GUIStyle style) { Record("Label", rect, text); }
		public static void Label (Rect rect, Texture image) { Record("Label", rect, Name(image)); }
		public static void Box (Rect rect, string text) { Record("Box", rect, text); }
		public static void Box (Rect rect, string text, GUIStyle style) { Record("Box", rect, text); }
		public static void Box (Rect rect, Texture image) { Record("Box", rect, Name(image)); }
		public static void DrawTexture (Rect rect, Texture image) { Record("Texture", rect, Name(image)); }
		public static void DrawTexture (Rect rect, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { Record("Texture", rect, Name(image)); }
		public static bool Button (Rect rect, string text)
		{
			Record("Button", rect, text);
			return Clicked(text);
		}
		/// <summary>
		/// xCount is ignored in this stub; Unity lays the grid out by it.
		/// </summary>
		public static int SelectionGrid (Rect rect, int selected, string[] texts, int xCount)
		{
			Record("SelectionGrid", rect, string.Join(" | ", texts));
			for (int i = 0; i < texts.Length; i++) if (Clicked(texts[i])) return i;
			return selected;
		}
		public static bool Toggle (Rect rect, bool value, string text)
		{
			Record("Toggle", rect, text + (value ? " [x]" : " [ ]"));
			return Clicked(text) ? !value : value;
		}
		public static string TextField (Rect rect, string text) { return Field("TextField", rect, text, text); }
		public static string PasswordField (Rect rect, string password, char maskChar) { return Field("PasswordField", rect, password, new string(maskChar, password.Length)); }
		static string Field (string kind, Rect rect, string text, string shown)
		{
			if (enabled && typed.Count > 0)
			{
				text = typed[0];
				typed.RemoveAt(0);
				Record(kind, rect, kind == "TextField" ? text : new string('*', text.Length));
			}
			else Record(kind, rect, shown);
			return text;
		}
		/// <summary>
		/// The rect is returned unchanged in this stub; in Unity, dragging can move the window.
		/// </summary>
		public static Rect Window (int id, Rect rect, WindowFunction func, string text)
		{
			Record("Window", rect, text);
			func(id);
			return rect;
		}
		public static void DragWindow () {}
		/// <summary>
		/// No clipping or offset in this stub, unlike Unity, which does both for controls inside a
		/// group.
		/// </summary>
		public static void BeginGroup (Rect rect) {}
		public static void EndGroup () {}
	}
}
