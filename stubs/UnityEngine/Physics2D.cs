// Stand-in for the Unity engine (4.6): 2D colliders and the contact messages (no dynamics; rotation ignored).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public abstract class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public Vector2 center { get { return offset; } set { offset = value; } }
		internal abstract Vector2 Half(Vector3 scale);
		internal abstract float Radius(Vector3 scale);
		internal Vector2 Centre(Vector3 scale) {
			Vector3 p = transform.position;
			return new Vector2(p.x + offset.x * scale.x, p.y + offset.y * scale.y);
		}
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				Vector2 h = Half(s);
				Vector3 c = Centre(s);
				c.z = transform.position.z;
				return new Bounds(c, new Vector3(h.x * 2, h.y * 2, 0));
			}
		}
		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		public bool OverlapPoint(Vector2 p) {
			Contacts.Shape s = new Contacts.Shape(this);
			return Contacts.Overlap(s, new Contacts.Shape { c = p, half = Vector2.zero, r = 0 });
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		internal override Vector2 Half(Vector3 s) { return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
		internal override float Radius(Vector3 s) { return -1; }
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal override float Radius(Vector3 s) { return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
		internal override Vector2 Half(Vector3 s) { float r = Radius(s); return new Vector2(r, r); }
	}

	public class Rigidbody2D : Component {
		public bool isKinematic;
		public float gravityScale = 1;
		public float mass = 1;
		public bool fixedAngle;
	}

	public struct ContactPoint2D {
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
	}

	public class Collision2D {
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Vector2 relativeVelocity { get { return Vector2.zero; } }
	}

	// After the frame's updates: every overlapping pair gets Enter on its first frame, then Stay, and Exit when it parts.
	internal static class Contacts {
		internal struct Shape {
			internal Collider2D col;
			internal Rigidbody2D rb;
			internal Vector2 c, half;
			internal float r;
			internal Shape(Collider2D col) {
				Vector3 s = col.transform.lossyScale;
				this.col = col;
				rb = col.attachedRigidbody;
				c = col.Centre(s);
				half = col.Half(s);
				r = col.Radius(s);
			}
		}

		static Dictionary<(Collider2D, Collider2D), bool> last = new Dictionary<(Collider2D, Collider2D), bool>();

		internal static bool Overlap(Shape a, Shape b) {
			if (a.r >= 0 && b.r >= 0) return (a.c - b.c).sqrMagnitude < (a.r + b.r) * (a.r + b.r);
			if (a.r >= 0) { Shape t = a; a = b; b = t; }
			if (b.r < 0) return Math.Abs(a.c.x - b.c.x) < a.half.x + b.half.x && Math.Abs(a.c.y - b.c.y) < a.half.y + b.half.y;
			Vector2 q = new Vector2(Mathf.Clamp(b.c.x, a.c.x - a.half.x, a.c.x + a.half.x), Mathf.Clamp(b.c.y, a.c.y - a.half.y, a.c.y + a.half.y));
			return (q - b.c).sqrMagnitude < b.r * b.r || (b.r == 0 && q == b.c);
		}

		internal static void Step() {
			List<Shape> shapes = new List<Shape>();
			foreach (Component k in Runtime.comps) {
				Collider2D c = k as Collider2D;
				if (c != null && !c.destroyed && c.enabled && c.go.activeInHierarchy) shapes.Add(new Shape(c));
			}
			Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
			List<KeyValuePair<Shape, Shape>> hits = new List<KeyValuePair<Shape, Shape>>();
			List<int> withBody = new List<int>();
			for (int i = 0; i < shapes.Count; i++) if (!ReferenceEquals(shapes[i].rb, null)) withBody.Add(i);
			for (int i = 0; i < shapes.Count; i++) {
				bool body = !ReferenceEquals(shapes[i].rb, null);
				for (int n = body ? i + 1 : 0; n < (body ? shapes.Count : withBody.Count); n++) {
					int j = body ? n : withBody[n];
					if (j <= i) continue;
					Shape a = shapes[i], b = shapes[j];
					if (ReferenceEquals(a.rb, b.rb)) continue;
					if (!Overlap(a, b)) continue;
					now[(a.col, b.col)] = true;
					hits.Add(new KeyValuePair<Shape, Shape>(a, b));
				}
			}
			Dictionary<(Collider2D, Collider2D), bool> before = last;
			last = now;
			foreach (KeyValuePair<Shape, Shape> h in hits) {
				Shape a = h.Key, b = h.Value;
				bool stay = before.ContainsKey((a.col, b.col));
				bool trigger = a.col.isTrigger || b.col.isTrigger;
				Vector2 lo = new Vector2(Math.Max(a.c.x - a.half.x, b.c.x - b.half.x), Math.Max(a.c.y - a.half.y, b.c.y - b.half.y));
				Vector2 hi = new Vector2(Math.Min(a.c.x + a.half.x, b.c.x + b.half.x), Math.Min(a.c.y + a.half.y, b.c.y + b.half.y));
				Vector2 point = (lo + hi) / 2;
				string msg = trigger ? (stay ? "OnTriggerStay2D" : "OnTriggerEnter2D") : (stay ? "OnCollisionStay2D" : "OnCollisionEnter2D");
				Deliver(a.col, a.rb, b.col, b.rb, msg, trigger, point);
				Deliver(b.col, b.rb, a.col, a.rb, msg, trigger, point);
			}
			foreach ((Collider2D, Collider2D) p in before.Keys)
				if (!now.ContainsKey(p) && !p.Item1.destroyed && !p.Item2.destroyed) {
					bool trigger = p.Item1.isTrigger || p.Item2.isTrigger;
					string msg = trigger ? "OnTriggerExit2D" : "OnCollisionExit2D";
					Vector2 point = ((Vector2)p.Item1.transform.position + (Vector2)p.Item2.transform.position) / 2;
					Deliver(p.Item1, p.Item1.attachedRigidbody, p.Item2, p.Item2.attachedRigidbody, msg, trigger, point);
					Deliver(p.Item2, p.Item2.attachedRigidbody, p.Item1, p.Item1.attachedRigidbody, msg, trigger, point);
				}
		}

		// To the collider's object and, when it differs, to the object of its rigidbody.
		static void Deliver(Collider2D self, Rigidbody2D rb, Collider2D other, Rigidbody2D otherRb, string msg, bool trigger, Vector2 point) {
			object arg = other;
			if (!trigger) {
				ContactPoint2D cp = new ContactPoint2D { point = point, collider = self, otherCollider = other };
				arg = new Collision2D { collider = other, rigidbody = otherRb, contacts = new ContactPoint2D[] { cp } };
			}
			GameObject go = self.gameObject;
			if (!go.destroyed && go.activeInHierarchy) Runtime.Send(go, msg, arg);
			if (!ReferenceEquals(rb, null) && rb.gameObject != go && !rb.destroyed && rb.gameObject.activeInHierarchy) Runtime.Send(rb.gameObject, msg, arg);
		}

		internal static void Reset() { last.Clear(); }
	}
}
