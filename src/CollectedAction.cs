using UnityEngine;

/// <summary>
/// A level event: when the collected count reaches neededPoints, target is shown (or hidden).
/// </summary>
public class CollectedAction : MonoBehaviour {

	public int neededPoints = 1;
	public GameObject target;
	public bool show = true;

	public void checkPerformAction(int points, ChopperLevel level) {
		if (points == neededPoints) {
			target.SetActive(show);
		}
	}
}
