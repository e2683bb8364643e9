// Stand-in for the Unity engine: Input, which reports what host/ feeds it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// the keys the scripts ask for, with Unity's values
	public enum KeyCode
	{
		C = 99,
		F = 102,
		W = 119
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly List<Touch> held = new List<Touch>();
		static Vector3 mouse;
		static bool mouseHeld;

		// ---- host-facing feeding ----

		public static void FeedKeyDown(KeyCode key)
		{
			keysDown.Add(key);
		}

		public static void FeedTouch(int fingerId, Vector2 position)
		{
			int i = held.FindIndex(t => t.fingerId == fingerId);
			var touch = new Touch { fingerId = fingerId, position = position };
			if (i < 0) held.Add(touch);
			else held[i] = touch;
		}

		public static void ReleaseTouch(int fingerId)
		{
			held.RemoveAll(t => t.fingerId == fingerId);
		}

		public static void FeedMouse(Vector3 position, bool held)
		{
			mouse = position;
			mouseHeld = held;
		}

		internal static void EndFrame()
		{
			keysDown.Clear();

		}

		internal static void Reset()
		{
			keysDown.Clear();
			held.Clear();
			mouse = Vector3.zero;
			mouseHeld = false;
		}

		// ---- Unity members ----

		public static bool touchSupported { get { return false; } }
		public static int touchCount { get { return held.Count; } }
		public static Touch[] touches { get { return held.ToArray(); } }
		public static Vector3 mousePosition { get { return mouse; } }

		public static Touch GetTouch(int index)
		{
			return held[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>
		/// Only button 0 can ever read as held here, whereas Unity reports the other mouse buttons
		/// as well.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}
	}
}
