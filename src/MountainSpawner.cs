using UnityEngine;

/// <summary>
/// One side of the endless track: mountains are placed between leftLoc and rightLoc.
/// </summary>
public class MountainSpawner : MonoBehaviour {

	public Transform leftLoc;
	public Transform rightLoc;

	public float getRandomXPos() {
		return leftLoc.position.x + Random.value * (rightLoc.position.x - leftLoc.position.x);
	}
}
