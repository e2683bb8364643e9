// Stand-in for the Unity engine: Input, which reports what host/ feeds it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323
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

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}
	}
}
