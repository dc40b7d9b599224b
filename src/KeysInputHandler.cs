/*
 * Maps the LEFT direction and every other direction to two configurable keys, and answers held,
 * just-pressed and just-released queries with Unity's per-frame key checks.
 */
using UnityEngine;
public class KeysInputHandler : InputHandler
{
	public KeyCode leftKey = KeyCode.LeftArrow;
	public KeyCode rightKey = KeyCode.RightArrow;
	
	public override bool directionHold(Direction dir)
	{
		// Any direction other than LEFT falls through to the right key.
		if(dir == Direction.LEFT)
			return Input.GetKey(leftKey);
		else
			return Input.GetKey(rightKey);
	}
	
	public override bool directionPressed(Direction dir)
	{
		if(dir == Direction.LEFT)
			return Input.GetKeyDown(leftKey);
		else
			return Input.GetKeyDown(rightKey);
	}
	
	public override bool directionReleased(Direction dir)
	{
		if(dir == Direction.LEFT)
			return Input.GetKeyUp(leftKey);
		else
			return Input.GetKeyUp(rightKey);
	}
}
