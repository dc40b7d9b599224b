using UnityEngine;

/// <summary>
/// This class just locks the local z coordinate of the object to the value it had at start.
/// </summary>
public class ConstantLocalZ : MonoBehaviour {
	protected float localZ;

	void Start () {
			localZ = transform.localPosition.z;

	}
	
	void Update () {
				// Only z is restored each frame, so x and y keep any movement applied elsewhere.
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y,localZ);
	}


}
