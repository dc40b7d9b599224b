// Stand-in for the Unity engine (4.6): UnityEngine.UI.Image, a plain value holder.
namespace UnityEngine.UI {
	public class Image : MonoBehaviour {
		public float fillAmount = 1;
	}
}
