// Stand-in for the Unity engine (4.6): GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true, wasActive;
		readonly Transform m_Transform;
		/// <summary>
		/// A plain field that takes any string, where Unity throws when a tag is set that the
		/// project does not define.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) {
			this.name = name;
			Runtime.objects.Add(this);
			m_Transform = (Transform)AddComponentRaw(typeof(Transform));
			Runtime.Refresh(this);
		}

		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			Runtime.Refresh(this);
		}

		public T AddComponent<T>() where T : Component {
			Component c = AddComponentRaw(typeof(T));
			Cloner.Fill(c, 0);
			Runtime.Added(c);
			return (T)c;
		}
		internal Component AddComponentRaw(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Runtime.comps.Add(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in comps) if (c is T) return (T)(object)c; return default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> r = new List<T>();
			Collect(this, includeInactive, r);
			return r.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> r) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.comps) if (c is T) r.Add((T)(object)c);
			foreach (Transform ch in go.transform.children) Collect(ch.gameObject, includeInactive, r);
		}

		public static GameObject Find(string name) {
			// Matches the whole name only, where Unity's Find also takes a path with slashes.
			foreach (GameObject go in Runtime.objects) if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { T[] all = go.GetComponentsInChildren<T>(false); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour) Runtime.UpdateLive((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, live;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) {
			IEnumerator e = Runtime.Call(this, methodName) as IEnumerator;
			return e == null ? null : Runtime.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Runtime.Stop(this, r => r.name == methodName); }
		public void StopAllCoroutines() { Runtime.Stop(this, r => true); }
	}
}
