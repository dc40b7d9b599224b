/*
 * Spawns one item from its spawner per preparation and is chosen whenever the mountain count is a
 * positive multiple of rocketMountainsNumber. startPreparation resets the one-shot emit flag and a
 * countdown to mountainsToBorderNumber. Each handleMountainGenerated decrements that countdown and
 * ends preparation once it reaches zero. The emitter asks to be removed when the countdown reaches
 * -2 and the spawner has no moving objects left.
 */
using UnityEngine;

public class RocketSpawner : SpecialObstacleEmiter {

	public int rocketMountainsNumber = 11;
	public int mountainsToBorderNumber = 6;

	protected int currentMountainsToBorderNumber;
	protected bool emitted = false;

	public DynamicSpawner spawner;

	public override void emittObstacle()
	{
		if(!emitted)
		{
			this.spawner.spawnNewItem();
			this.emitted = true;
		}

	}

	public override bool useAsDynamicMountain()
	{
		return false;
	}

	protected float getDifficultyFactor(int points)
	{
		return 1 + (points / 100f);
	}

	public override bool shouldUseObstacleEmitter(int points, int mountainsGenerated, float playTime)
	{
		if(mountainsGenerated % this.rocketMountainsNumber == 0 && mountainsGenerated > 0)
		{
			// Choosing this emitter also initializes the spawner with the mountain count, so 22
			// mountains gives a factor of 1.22.
			this.spawner.init(this.getDifficultyFactor(mountainsGenerated));
			return true;
		}
		return false;
	}

	public bool shouldSpawnMountainOnBorder()
	{
		// True while at least two mountains remain in the countdown.
		return currentMountainsToBorderNumber >= 2;
	}

	public override void clear()
	{
		base.clear();
		this.spawner.clear();
	}

	public override bool shouldBeRemoved()
	{
		return (this.currentMountainsToBorderNumber <= - 2 && this.spawner.getMovingObjectsNumber() == 0);
	}

	public override void handleEmitter()
	{
		this.spawner.handleSpawner();
	}

	public override void handleMountainGenerated ()
	{
		this.currentMountainsToBorderNumber --;
		if(this.currentMountainsToBorderNumber <= 0)
		{
			this.preparing = false;
		}
	}

	public override DynamicMountain getDynamicMountainPrefab()
	{
		return null;
	}

	public override void startPreparation()
	{
		base.startPreparation();
		emitted = false;
		this.currentMountainsToBorderNumber = this.mountainsToBorderNumber;
	}
}
