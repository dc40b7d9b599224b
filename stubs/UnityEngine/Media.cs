// Stand-in for the Unity engine (4.6): sound, particles, renderers, animation, camera and textures as plain values (nothing is drawn or heard).
namespace UnityEngine {
	public class AudioClip : Object { }

	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1;
		public bool loop;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
	}

	public sealed class ParticleSystem : Component {
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public void Play() { }
	}

	// Placeholder art is a blank 1x1 sprite: the bounds are the transform's position and scale.
	public class Renderer : Component {
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0));
			}
		}
	}

	public sealed class SpriteRenderer : Renderer {
		public Color color = Color.white;
	}

	public sealed class Animation : Behaviour {
		public bool Play() { return true; }
	}

	// An orthographic camera looking down +z from its transform; rotation ignored.
	public sealed class Camera : Behaviour {
		public float orthographicSize = 5;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main {
			get {
				Camera first = null;
				foreach (Component c in Runtime.comps) {
					Camera cam = c as Camera;
					if (cam == null || cam.destroyed || !cam.enabled || !cam.go.activeInHierarchy) continue;
					if (cam.go.tag == "MainCamera") return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
	}

	public sealed class Texture2D : Object { }
}
