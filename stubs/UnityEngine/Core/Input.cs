// Stand-in for UnityEngine.Input, KeyCode and Touch (Unity engine API, not rebuilt): the host sets keys and fingers.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		LeftShift = 304, Mouse0 = 323
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public int fingerId { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public sealed class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> before = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> frameHeld = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		static readonly List<Vector2> fingers = new List<Vector2>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(KeyCode key) { return frameHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return frameHeld.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !frameHeld.Contains(key) && before.Contains(key); }

		// The host: a key held down or let go, fingers held at screen points, for the frames that follow.
		internal static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		internal static void SetFingers(IEnumerable<Vector2> points) { fingers.Clear(); fingers.AddRange(points); }

		internal static void BeginFrame()
		{
			before.Clear(); before.UnionWith(frameHeld);
			frameHeld.Clear(); frameHeld.UnionWith(held);
			var old = new List<Touch>(touches);
			touches.Clear();
			// Touches keep their list index as fingerId and are only ever Began or Stationary: a
			// lifted finger just drops out and a moved one stays Stationary, where Unity reports
			// Ended and Moved.
			for (var i = 0; i < fingers.Count; i++)
				touches.Add(new Touch { position = fingers[i], fingerId = i, phase = i < old.Count ? TouchPhase.Stationary : TouchPhase.Began });
		}

		internal static void Reset() { held.Clear(); before.Clear(); frameHeld.Clear(); touches.Clear(); fingers.Clear(); }
	}
}
