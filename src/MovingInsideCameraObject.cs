using UnityEngine;

/// <summary>
/// Keeps its offset to the given object (the camera), so it stays at the same place on screen.
/// </summary>
public class MovingInsideCameraObject : MonoBehaviour {

	protected Transform relativeObject;
	protected Vector3 offset;

	public void setRelativeObject(Transform t) {
		relativeObject = t;
		offset = transform.position - t.position;
	}

	void Update () {
		transform.position = relativeObject.position + offset;
	}
}
