using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Water rises each frame and, when it falls below the tracked chopper, is pulled toward the
/// chopper's height before the rise is added.
/// </summary>
public class MovingWater : CameraMoving
{
	protected override void handleMove()
	{
		// Speed eases toward the target speed instead of jumping, so changes stay smooth.
		this.currentMoveSpeed = Mathf.Lerp(this.currentMoveSpeed, this.currentDestSpeed, Time.deltaTime * this.speedChangeSpeed);
		Vector3 movement = Vector3.up * Time.deltaTime * this.currentMoveSpeed;
		if (base.transform.position.y + movement.y < this.trackedChopper.transform.position.y)
		{
			base.transform.position = Vector3.Lerp(base.transform.position, new Vector3(this.initialPos.x, this.trackedChopper.transform.position.y, this.initialPos.z), Time.deltaTime * this.followSpeed);
		}
		base.transform.position += movement;
	}
}
