using UnityEngine;

/// <summary>
/// On the game camera, beside CameraMoving: eases the camera's y toward the chopper's height,
/// never below where the camera started and never above maxHeight (a world y). x and z stay put.
/// </summary>
public class CameraFollow : MonoBehaviour {

	public float followSpeed = 3f;
	protected Vector3 defaultPosition;

	// Taken in Start, like CameraMoving's initialPos, so both return to the same place.
	void Start () {
		defaultPosition = transform.position;
	}

	public void follow(Vector3 pos, float maxHeight) {
		float y = pos.y;
		if (y > maxHeight) {
			y = maxHeight;
		}
		if (y < defaultPosition.y) {
			y = defaultPosition.y;
		}
		transform.position = Vector3.Lerp(transform.position, new Vector3(defaultPosition.x, y, defaultPosition.z), Time.deltaTime * followSpeed);
	}

	public void setFollowDefaultPosition() {
		transform.position = defaultPosition;
	}
}
