// Stand-in for the Unity engine (4.6): Object (identity, Instantiate, Destroy), the serializer that clones, and field attributes.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public class Object {
		string m_Name = "";
		internal bool destroyed;

		public string name {
			get { Component c = this as Component; return c != null ? c.gameObject.name : m_Name; }
			set { Component c = this as Component; if (c != null) c.gameObject.name = value; else m_Name = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }
		public static void Destroy(Object obj) { Runtime.Destroy(obj); }
		public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }
		public static T FindObjectOfType<T>() where T : Object {
			foreach (GameObject go in Runtime.objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.comps) if (!c.destroyed && c is T) return (T)(Object)c;
			return null;
		}
	}

	// Copies what Unity's serializer copies: serialized fields of each component, with references into the cloned tree remapped.
	internal static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type t) {
			FieldInfo[] r;
			if (fieldCache.TryGetValue(t, out r)) return r;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(Object) && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						l.Add(f);
			return fieldCache[t] = l.ToArray();
		}

		static bool Plain(Type t) {
			// Generic types such as List<T> never pass this test, so their fields are not copied
			// into a clone, unlike Unity, which serializes List<T> fields.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || CustomClass(t);
		}
		static bool CustomClass(Type t) {
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}
		static bool Serializable(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Plain(t.GetElementType());
			return Plain(t);
		}

		// A fresh value for a null field: Unity's serializer never leaves arrays, strings or serializable classes null.
		static object Empty(Type t, int depth) {
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t == typeof(string)) return "";
			if (CustomClass(t) && depth < 7) { object o = New(t); Fill(o, depth + 1); return o; }
			return null;
		}
		static object New(Type t) {
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		internal static void Fill(object o, int depth) {
			foreach (FieldInfo f in Fields(o.GetType())) {
				object v = f.GetValue(o);
				if (v == null) f.SetValue(o, Empty(f.FieldType, depth));
				else if (CustomClass(f.FieldType) && depth < 7) Fill(v, depth + 1);
			}
		}

		static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth) {
			if (v == null) return typeof(Object).IsAssignableFrom(t) ? null : Empty(t, depth);
			if (v is Object) { Object m; return map.TryGetValue((Object)v, out m) ? m : v; }
			if (t.IsArray) {
				Array src = (Array)v, dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(Copy(src.GetValue(i), t.GetElementType(), map, depth), i);
				return dst;
			}
			if (CustomClass(t)) {
				if (depth >= 7) return null;
				object o = New(t);
				CopyFields(v, o, map, depth + 1);
				return o;
			}
			return v;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, depth));
		}

		internal static Object Instantiate(Object original) {
			// Only a GameObject can be cloned here, because passing a component or another Object
			// throws InvalidCastException. Unity instead clones a component's whole GameObject and
			// returns the matching component.
			GameObject src = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> pairs = new List<Component>();
			Runtime.defer++;
			GameObject clone;
			try {
				clone = Build(src, null, map, pairs);
				clone.name = src.name + "(Clone)";
				foreach (Component c in pairs) CopyFields(c, map[c], map, 0);
			} finally { Runtime.defer--; }
			Runtime.Refresh(clone);
			return clone;
		}

		static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.active = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			pairs.Add(src.transform);
			if (parent != null) go.transform.Attach(parent);
			foreach (Component c in src.comps.ToArray()) {
				if (c is Transform || c.destroyed) continue;
				map[c] = go.AddComponentRaw(c.GetType());
				pairs.Add(c);
			}
			foreach (Transform child in src.transform.children.ToArray())
				Build(child.gameObject, go.transform, map, pairs);
			return go;
		}
	}
}
