/*
 * Offers the plane spawner as a dynamic mountain when the mountain count is a multiple of
 * emitEveryPoints above minPoints; emittObstacle does nothing.
 */
using UnityEngine;

public class PlaneSpecialEmiter : SpecialObstacleEmiter {

	public DynamicPlaneSpawner planeSpawner;

	public int emitEveryPoints = 5;
	public int minPoints = 5;
	public override bool shouldUseObstacleEmitter(int points, int mountains, float playTime)
	{
		// With the defaults, 10 and 15 qualify but 5 does not.
		return (mountains % emitEveryPoints == 0 && mountains > minPoints);
	}

	public override bool useAsDynamicMountain()
	{
		return true;
	}

	public override void emittObstacle()
	{

	}

	public override DynamicMountain getDynamicMountainPrefab()
	{
		return planeSpawner;
	}
}
