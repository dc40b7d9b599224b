/*
 * Raises this object each frame at a speed easing toward the destination speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovingWater : CameraMoving
{
	protected override void handleMove()
	{
		currentMoveSpeed = Mathf.Lerp(currentMoveSpeed, currentDestSpeed, Time.deltaTime * speedChangeSpeed);
		Vector3 movement = Vector3.up * Time.deltaTime * currentMoveSpeed;
		// If still below the chopper after this step, ease toward its height at the initial x and
		// z.
		if (transform.position.y + movement.y < trackedChopper.position.y)
		{
			transform.position = Vector3.Lerp(transform.position, new Vector3(initialPos.x, trackedChopper.position.y, initialPos.z), Time.deltaTime * followSpeed);
		}
		transform.position += movement;
	}
}
