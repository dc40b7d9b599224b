// Stand-in for the Unity engine (4.6): sound, particles, renderers, animation, camera and textures as plain values (nothing is drawn or heard).
namespace UnityEngine {
	public class AudioClip : Object {
		public float length;
	}

	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1;
		public float volume = 1;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public sealed class ParticleSystem : Component {
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public float startSize = 1;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}

	// Placeholder art is a blank 1x1 sprite: the bounds are the transform's position and scale.
	public class Renderer : Component {
		public bool enabled = true;
		public int sortingOrder;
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
		public bool Play(string animation) { return true; }
		public void Stop() { }
		public bool isPlaying { get { return false; } }
	}

	// An orthographic camera looking down +z from its transform; rotation ignored.
	public sealed class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float depth;
		public Color backgroundColor = Color.black;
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
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
		}
	}

	public class Texture : Object {
		public int width, height;
	}

	public sealed class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
}
