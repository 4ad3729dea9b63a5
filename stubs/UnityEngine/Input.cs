// Stand-in for UnityEngine's Input: axes, buttons, keys and the mouse, set by the host between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Space, LeftShift, RightShift, LeftControl, RightControl, LeftCommand, RightCommand, Mouse0, Mouse1, Mouse2 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), released = new HashSet<string>();
		public static Vector3 mousePosition;

		// Host side: "button:<name>", "key:<name>" and "mouse:<n>" go through SetHeld.
		public static void SetAxis (string name, float value) { axes[name] = value; }
		public static void SetHeld (string control, bool down)
		{
			if (down && held.Add(control)) pressed.Add(control);
			if (!down && held.Remove(control)) released.Add(control);
		}
		public static string KeyName (string name)
		{
			KeyCode code;
			if (!Enum.TryParse(name, out code)) return name.ToLowerInvariant();
			switch (code)
			{
				case KeyCode.Mouse0: return "mouse 0";
				case KeyCode.Mouse1: return "mouse 1";
				case KeyCode.Mouse2: return "mouse 2";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftCommand: return "left cmd";
				case KeyCode.RightCommand: return "right cmd";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
			}
			return code.ToString().ToLowerInvariant();
		}
		internal static void EndFrame () { pressed.Clear(); released.Clear(); }
		internal static void Reset () { axes.Clear(); held.Clear(); EndFrame(); mousePosition = Vector3.zero; }

		/// <summary>
		/// In this stub, an axis or button name that was never set reads as 0 or false; Unity
		/// throws an ArgumentException for one not set up in its input settings.
		/// </summary>
		public static float GetAxis (string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool GetButton (string name) { return held.Contains("button:" + name); }
		public static bool GetButtonDown (string name) { return pressed.Contains("button:" + name); }
		public static bool GetButtonUp (string name) { return released.Contains("button:" + name); }
		/// <summary>
		/// An unknown key name gives false here, unlike Unity, which throws an ArgumentException.
		/// </summary>
		public static bool GetKey (string name) { return held.Contains("key:" + KeyName(name)); }
		public static bool GetKey (KeyCode key) { return GetKey(key.ToString()); }
		public static bool GetKeyDown (string name) { return pressed.Contains("key:" + KeyName(name)); }
		public static bool GetKeyDown (KeyCode key) { return GetKeyDown(key.ToString()); }
		public static bool GetMouseButton (int button) { return GetKey("mouse " + button); }
		public static bool GetMouseButtonUp (int button) { return released.Contains("key:mouse " + button); }
		public static bool anyKeyDown { get { return pressed.Count > 0; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch (int index) { throw new ArgumentException("Index out of bounds."); }
		public static string[] GetJoystickNames () { return new string[0]; }
	}
}
