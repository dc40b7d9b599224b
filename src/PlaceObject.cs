/*
 * Every frame, logs this object's name and copies relativeTransform's world position onto it.
 */
using UnityEngine;

public class PlaceObject : MonoBehaviour {
	public Transform relativeTransform;

	void Start () {
		
	}
	
	void Update () {
		Debug.Log(this.gameObject.name);
		transform.position=relativeTransform.position;
	}
}
