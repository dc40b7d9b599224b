// Stand-in for the Unity engine (4.6): the frame loop, life-cycle messages, coroutines, Time, scenes and the host calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction {
		internal bool isDone;
	}
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int yieldFrame;
		internal bool done;
	}

	public static class Time {
		internal static double timeD;
		static float m_TimeScale = 1;
		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = value; } }
		internal static void Reset() { timeD = 0; deltaTime = 0; m_TimeScale = 1; }
	}

	internal static class Runtime {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly List<Object> pending = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int defer, frame;
		static int loadRequest = -1;
		static AsyncOperation loadOp;

		// Messages: found by name whatever the access, the most derived declaration wins.
		internal static MethodInfo Method(Type t, string name) {
			(Type, string) key = (t, name);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (MethodInfo x in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition) { m = x; break; }
			return methods[key] = m;
		}
		internal static object Call(MonoBehaviour mb, string name, object arg = null) {
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			try {
				return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { arg }, null);
			} catch (Exception e) {
				Error(e);
				return null;
			}
		}
		internal static void Error(Exception e) { Host.Print("Exception: " + e); }
		internal static void Send(GameObject go, string name, object arg) {
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Call((MonoBehaviour)c, name, arg);
		}

		// Life cycle: Awake when first active in the hierarchy; a behaviour is live (updated) while awake, enabled and active.
		internal static void Refresh(GameObject go) {
			if (defer > 0 || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now != go.wasActive) {
				go.wasActive = now;
				foreach (Component c in go.comps.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (now) {
						if (!go.wasActive) break;
						// No OnEnable or OnDisable is ever sent here, whereas Unity sends OnEnable
						// after Awake and OnDisable when the object goes inactive.
						if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
					} else Stop(mb, r => true);
					UpdateLive(mb);
				}
			}
			foreach (Transform ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
		}
		internal static void UpdateLive(MonoBehaviour mb) {
			mb.live = !mb.destroyed && mb.awoken && mb.enabled && mb.go.wasActive;
		}
		internal static void Added(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || defer > 0 || !c.go.wasActive) return;
			mb.awoken = true;
			Call(mb, "Awake");
			UpdateLive(mb);
		}

		// Coroutines: the first step runs at once; a routine dies with its object's activity.
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string name) {
			if (!mb.go.activeInHierarchy) {
				Host.Print("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine r = new Coroutine { owner = mb, name = name };
			r.stack.Push(e);
			mb.routines.Add(r);
			routines.Add(r);
			Advance(r);
			return r;
		}
		internal static void Stop(MonoBehaviour mb, Predicate<Coroutine> which) {
			foreach (Coroutine r in mb.routines.ToArray()) if (which(r)) Kill(r);
		}
		static void Kill(Coroutine r) { r.done = true; r.owner.routines.Remove(r); }
		static void Advance(Coroutine r) {
			while (!r.done) {
				if (r.stack.Count == 0) { Kill(r); return; }
				IEnumerator e = r.stack.Peek();
				bool more;
				try { more = e.MoveNext(); } catch (Exception ex) { Error(ex); Kill(r); return; }
				if (r.done) return;
				if (!more) { r.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
				r.wait = y;
				r.yieldFrame = frame;
				if (y is WaitForSeconds) r.until = Time.timeD + ((WaitForSeconds)y).seconds;
				return;
			}
		}
		static bool Ready(Coroutine r) {
			if (r.yieldFrame >= frame) return false;
			if (r.wait is WaitForSeconds) return Time.timeD + 1e-6 >= r.until;
			if (r.wait is AsyncOperation) return ((AsyncOperation)r.wait).isDone;
			return true;
		}

		// Destroy: at the end of the frame; DestroyNow sends OnDestroy first.
		internal static void Destroy(Object o) {
			if (o == null) return;
			pending.Add(o);
		}
		internal static void DestroyNow(Object o) {
			if ((object)o == null || o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null) {
				List<GameObject> all = new List<GameObject>();
				Subtree(g, all);
				foreach (GameObject x in all) foreach (Component k in x.comps.ToArray()) if (k is MonoBehaviour && ((MonoBehaviour)k).awoken) Call((MonoBehaviour)k, "OnDestroy");
				foreach (GameObject x in all) {
					foreach (Component k in x.comps) { if (k is MonoBehaviour) Stop((MonoBehaviour)k, r => true); k.destroyed = true; }
					x.destroyed = true;
				}
				g.transform.Attach(null);
			} else {
				Component c = (Component)o;
				if (c is Transform) return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken) Call(mb, "OnDestroy");
				if (mb != null) Stop(mb, r => true);
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
		}
		static void Subtree(GameObject g, List<GameObject> all) {
			all.Add(g);
			foreach (Transform ch in g.transform.children) Subtree(ch.gameObject, all);
		}

		// Scenes: a load destroys the current scene's objects, then builds the registered scene with Awake deferred until it is built.
		internal static AsyncOperation RequestLoad(int index) {
			if (!scenes.ContainsKey(index)) {
				Host.Print("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation();
			}
			loadRequest = index;
			return loadOp = new AsyncOperation();
		}
		internal static int SceneIndex(string name) {
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes) if (s.Value.Key == name) return s.Key;
			return -1;
		}
		internal static void LoadNow(int index) {
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			Compact();
			defer++;
			try { scenes[index].Value(); } finally { defer--; }
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) Refresh(go);
		}

		static void Compact() {
			objects.RemoveAll(x => x.destroyed);
			comps.RemoveAll(x => x.destroyed);
			routines.RemoveAll(x => x.done);
		}

		internal static void Step() {
			frame++;
			// deltaTime is always the fixed FrameTime of 1/30 s times timeScale, so it never
			// varies as Unity's does with real frame time. With timeScale 0.5 each frame adds
			// exactly 1/60 s.
			Time.deltaTime = Host.FrameTime * Time.timeScale;
			Time.timeD += Time.deltaTime;
			Input.BeginFrame();
			for (int i = 0; i < comps.Count; i++) {
				MonoBehaviour mb = comps[i] as MonoBehaviour;
				if (mb != null && mb.live && !mb.destroyed && !mb.started) {
					mb.started = true;
					IEnumerator e = Call(mb, "Start") as IEnumerator;
					if (e != null) StartCoroutine(mb, e, "Start");
				}
			}
			// Update is the only per-frame message. Unity also calls FixedUpdate, LateUpdate and
			// OnGUI, but none of them is called here, and a WaitForFixedUpdate resumes on the next
			// frame just like a null yield.
			Each("Update");
			for (int i = 0; i < routines.Count; i++) {
				Coroutine r = routines[i];
				if (!r.done && Ready(r)) Advance(r);
			}
			Contacts.Step();
			Object[] due = pending.ToArray();
			pending.Clear();
			foreach (Object o in due) DestroyNow(o);
			if (loadRequest >= 0) {
				int index = loadRequest;
				AsyncOperation op = loadOp;
				loadRequest = -1;
				LoadNow(index);
				op.isDone = true;
			}
			Compact();
		}
		static void Each(string message) {
			for (int i = 0; i < comps.Count; i++) {
				MonoBehaviour mb = comps[i] as MonoBehaviour;
				if (mb != null && mb.live && mb.started && !mb.destroyed && Method(mb.GetType(), message) != null) Call(mb, message);
			}
		}

		internal static void Reset() {
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.comps) c.destroyed = true; }
			foreach (Coroutine r in routines) r.done = true;
			objects.Clear(); comps.Clear(); routines.Clear(); scenes.Clear(); pending.Clear();
			defer = frame = 0;
			loadRequest = -1;
			loadOp = null;
		}
	}

	// The host side: what the example and the tests drive.
	public static class Host {
		public const float FrameTime = 1f / 30f;
		public static bool Quit;
		public static bool Echo = true;
		public static readonly List<string> Printed = new List<string>();
		public static string PrefsPath {
			get { return PlayerPrefs.path; }
			set { PlayerPrefs.path = value; PlayerPrefs.Unload(); }
		}

		public static void RegisterScene(int index, string name, Action build) { Runtime.scenes[index] = new KeyValuePair<string, Action>(name, build); }
		public static void LoadScene(int index) { Runtime.LoadNow(index); }
		public static void Step() { Runtime.Step(); }
		public static void Run(float seconds) {
			int n = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < n && !Quit; i++) Runtime.Step();
		}
		public static void Press(KeyCode key) { Input.Queue(key, true); }
		public static void Release(KeyCode key) { Input.Queue(key, false); }
		public static void MouseDown(Vector3 screenPos) { Input.QueueMouse(screenPos, true); }
		public static void MouseDrag(Vector3 screenPos) { Input.QueueMouse(screenPos, null); }
		public static void MouseUp() { Input.QueueMouse(null, false); }
		public static void Print(string line) {
			Printed.Add(line);
			if (Echo) Console.WriteLine(line);
		}
		public static void Reset() {
			Runtime.Reset();
			Time.Reset();
			Input.Reset();
			Contacts.Reset();
			PlayerPrefs.Unload();
			Random.Reset();
			Printed.Clear();
			Quit = false;
		}
	}
}
