using UnityEngine;

public class AlwaysTop : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	// Rotation is reset every frame so the object stays upright whatever its parent does.
	transform.rotation = Quaternion.identity;
	}
}
