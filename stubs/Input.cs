// Stand-in for the Unity engine, written for this project: input as fed by the host, holding only the members the
// game calls plus the host's setters.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, RightShift = 303, LeftShift = 304, Menu = 319 }

	public struct Touch
	{
		public Touch(Vector2 position, int fingerId) { this.position = position; this.fingerId = fingerId; }
		public Vector2 position { get; set; }
		public int fingerId { get; set; }
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> buttons = new HashSet<string>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static Touch[] touchList = new Touch[0];

		// Pixels, origin bottom-left.
		public static Vector3 mousePosition { get; set; }

		public static float GetAxis(string axisName) => axisName != null && axes.TryGetValue(axisName, out float v) ? v : 0f;
		public static bool GetButton(string buttonName) => buttonName != null && buttons.Contains(buttonName);
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static Touch[] touches => (Touch[])touchList.Clone();
		public static string[] GetJoystickNames() => new string[0];

		// Host feeding: held states stay until changed.
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetButton(string buttonName, bool held) { if (held) buttons.Add(buttonName); else buttons.Remove(buttonName); }
		public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }

		// Touch positions in pixels (origin bottom-left); no arguments = no touch.
		public static void SetTouches(params Vector2[] positions)
		{
			touchList = new Touch[positions.Length];
			for (int i = 0; i < positions.Length; i++) touchList[i] = new Touch(positions[i], i);
		}

		public static void Reset()
		{
			axes.Clear();
			buttons.Clear();
			keys.Clear();
			touchList = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
