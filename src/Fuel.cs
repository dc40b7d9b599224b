using UnityEngine;

/// <summary>
/// Adds no behaviour beyond Victim. The empty Start and Update are kept as they stand.
/// </summary>
public class Fuel : Victim
{
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
