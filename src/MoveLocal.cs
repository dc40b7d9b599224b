/*
 * Moves an object in local space from where it stands to the target given to flyTo, using linear
 * interpolation each frame, and mirrors its x scale to face the way it travels or the side passed
 * to setWatchLeft.
 */
using UnityEngine;

public class MoveLocal : MonoBehaviour {




	public float flySpeed = 1.0f;

	
	protected Vector3 localDest;
	protected Vector3 localStart;
	
	protected bool flying = false;
	
	protected float flyTime = 0;
	
	
	void Start () {
	}
	
	public void setWatchLeft(bool left)
	{
		if(!left)
		{
			transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			transform.localScale = new Vector3(-1, 1, 1);
		}	
	}
	
	public void flyTo(Vector3 pos)
	{
		localDest = pos;
		flyTime = 0;
		localStart = transform.localPosition;
		flying = true;

		// An equal x counts as moving left, so a purely vertical flight flips the object to face
		// left.
		if(pos.x > transform.localPosition.x)
		{
			transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			transform.localScale = new Vector3(-1, 1, 1);
		}
		}
	
	// Update is called once per frame
	void Update () {
		if(flying)
		{
			if(flyTime < 1.0f)
			{
				// flyTime goes from 0 to 1 at flySpeed per second, so flySpeed 2 takes about half
				// a second. Lerp clamps at 1, so the last step lands exactly on the target.
				flyTime += Time.deltaTime * flySpeed;
				transform.localPosition = Vector3.Lerp(localStart, localDest, flyTime);
			}
			else
			{
				flying = false;
			}
		}
	}
}
