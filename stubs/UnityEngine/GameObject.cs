// Stand-in for the Unity engine (4.6): GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true, wasActive, keep;
		readonly Transform m_Transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			Runtime.objects.Add(this);
			m_Transform = (Transform)AddComponentRaw(typeof(Transform));
			Runtime.Refresh(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			Runtime.Refresh(this);
		}
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = AddComponentRaw(type);
			Cloner.Fill(c, 0);
			Runtime.Added(c);
			return c;
		}
		internal Component AddComponentRaw(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Runtime.comps.Add(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in comps) if (c is T) return (T)(object)c; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { List<T> r = new List<T>(); foreach (Component c in comps) if (c is T) r.Add((T)(object)c); return r.ToArray(); }
		public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(false); return all.Length > 0 ? all[0] : default(T); }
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
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { Runtime.Send(this, methodName, value); }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public static GameObject Find(string name) {
			foreach (GameObject go in Runtime.objects) if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { GameObject[] all = FindGameObjectsWithTag(tag); return all.Length > 0 ? all[0] : null; }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Runtime.objects.FindAll(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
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
		public bool isActiveAndEnabled { get { return m_Enabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, live;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator e = Runtime.Call(this, methodName, value) as IEnumerator;
			return e == null ? null : Runtime.StartCoroutine(this, e, methodName, null);
		}
		public void StopCoroutine(string methodName) { Runtime.Stop(this, r => r.name == methodName); }
		public void StopCoroutine(IEnumerator routine) { Runtime.Stop(this, r => r.first == routine); }
		public void StopCoroutine(Coroutine routine) { Runtime.Stop(this, r => r == routine); }
		public void StopAllCoroutines() { Runtime.Stop(this, r => r.invoke == null); }

		public void Invoke(string methodName, float time) { Runtime.StartCoroutine(this, Runtime.Later(this, methodName, time), null, methodName); }
		public void CancelInvoke() { Runtime.Stop(this, r => r.invoke != null); }
		public void CancelInvoke(string methodName) { Runtime.Stop(this, r => r.invoke == methodName); }
		public bool IsInvoking(string methodName) { return routines.Exists(r => r.invoke == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
