/*
 * Fits a splash image to the camera view, then waits one frame and waitTime seconds before loading
 * the next scene asynchronously. It loads by name when nextSceneName is set, and otherwise loads
 * build index 1.
 */
using UnityEngine;
using System.Collections;

public class MMSplashScene : MonoBehaviour {
    public string nextSceneName;
    public Transform splash;
    public Camera cam;
    public float waitTime = 1.5f;

    private IEnumerator Start() {
        if (cam == null) {
            cam = Camera.main;
        }
        if (splash != null) {
            AutoScale(splash);
        }
        // Wait for screen rendering to complete
        yield return null;
        // Wait time
        yield return new WaitForSeconds(waitTime);
        // Load next scene
        if (string.IsNullOrEmpty(nextSceneName)) {
            yield return Application.LoadLevelAsync(1);
        } else {
            yield return Application.LoadLevelAsync(nextSceneName);
        }
    }

    private void AutoScale(Transform tr) {
        // Adapt to Camera
        Bounds bounds = tr.renderer.bounds;
        // Scale on (0,0,0)
        float cameraHeight = 2 * cam.orthographicSize;
        float cameraWidth = cam.aspect * cameraHeight;
        float scale = 1;
        // Fits the image inside the view. For a camera 10 units tall at aspect 1.6, the view is 16
        // wide. A 4 by 2 image first gets scale 5, which makes it 20 wide, too wide, so the scale
        // drops to 16 / 4 = 4.
        if (cameraWidth > cameraHeight) {
            scale = cameraHeight / bounds.size.y;
            if (bounds.size.x * scale > cameraWidth) {
                scale = cameraWidth / bounds.size.x;
            }
        } else {
            scale = cameraWidth / bounds.size.x;
            if (bounds.size.y * scale > cameraHeight) {
                scale = cameraHeight / bounds.size.y;
            }
        }
        // Only x and y are scaled, so depth stays the same.
        Vector3 localSacle = tr.localScale;
        localSacle.x *= scale;
        localSacle.y *= scale;
        tr.localScale = localSacle;
    }
}
