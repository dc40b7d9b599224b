using UnityEngine;

/// <summary>
/// A landing pad, on the object whose collider is tagged "landing". higlight marks it as the
/// destination; its offset from the pad is where the engine's arrow goes.
/// </summary>
public class Landing : MonoBehaviour {

	public Transform chopperSpawnPoint;
	public GameObject higlight;

	public Vector3 getHiglightDiff() {
		return higlight.transform.position - transform.position;
	}

	public void showHiglight(bool flag) {
		higlight.SetActive(flag);
	}
}
