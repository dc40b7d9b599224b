// Stand-in for the Unity engine (4.6): keyboard and mouse input, fed by the host one frame at a time.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Only these key codes exist in this stub, while Unity's KeyCode also has function, keypad,
	/// modifier and most other keys, so code naming any other key fails to compile.
	/// </summary>
	public enum KeyCode {
		Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323,
	}

	public static class Input {
		struct Event { public KeyCode key; public bool? press; public Vector3? pos; }
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<Event> queue = new List<Event>();
		static Vector3 mouse;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return mouse; } }

		internal static void Queue(KeyCode key, bool press) { queue.Add(new Event { key = key, press = press }); }
		internal static void QueueMouse(Vector3? pos, bool? press) { queue.Add(new Event { key = KeyCode.Mouse0, press = press, pos = pos }); }

		// Applies the queued events, at most one per key a frame, so a press and its release land on different frames.
		internal static void BeginFrame() {
			down.Clear();
			up.Clear();
			HashSet<KeyCode> changed = new HashSet<KeyCode>();
			int i = 0;
			for (; i < queue.Count && changed.Add(queue[i].key); i++) {
				Event e = queue[i];
				if (e.pos.HasValue) mouse = e.pos.Value;
				if (e.press == true && held.Add(e.key)) down.Add(e.key);
				if (e.press == false && held.Remove(e.key)) up.Add(e.key);
			}
			queue.RemoveRange(0, i);
		}
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); queue.Clear(); mouse = Vector3.zero; }
	}
}
