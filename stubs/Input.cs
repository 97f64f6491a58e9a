// Stand-in for Unity's engine: Input (keys, mouse, touches as the host sets them through Host.SetKey/SetMouse/SetTouches).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, D, H, J, M, N, S, T, V, W, Y, Z
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		internal static bool mouseHeld;

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		/// <summary>
		/// Only button 0 can ever read as held in this stub; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		internal static void EndFrame()
		{
			lastKeys = new HashSet<KeyCode>(keys);
		}
		internal static void Clear()
		{
			keys.Clear();
			lastKeys.Clear();
			mouseHeld = false;
			mousePosition = Vector3.zero;
			touches = new Touch[0];
		}
	}
}
