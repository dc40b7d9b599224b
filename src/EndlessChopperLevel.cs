/*
 * Builds an upward climb of mountains spawned at run time. After base init, it stacks
 * initialMountainsNumber mountains, and each handleLevel adds one when the top mountain gets close
 * to the moving camera. Each victim collected may speed up the helicopter, the camera and the
 * water through handleChangeSpeed. A victimsToCollect of -1 makes the level endless. Any other
 * value turns the mountain after that many victim mountains into a landing mountain, which becomes
 * the destination. Special emitters can supply a mountain themselves or run alongside spawning.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessChopperLevel : ChopperLevel {
	
	public DynamicMountain[] mountainsPrefabs;
	
	public MountainSpawner[] mountainSpawners;
	/// <summary>
	/// Cycles through mountainSpawners; in border mode, index 1 picks the right border location and
	/// other indexes pick the left one.
	/// </summary>
	public int currentMountainSpawnerIndex = 1;
	
	protected int obstaclesGenerated = 0;
	public Transform baseFirstSpawn;
	public int initialMountainsNumber = 4;

	/// <summary>
	/// Counts ordinary mountains plus the landing mountain; it decides when the landing mountain
	/// appears and which prefabs are eligible.
	/// </summary>
	protected int victimGenerated = 0;

	/// <summary>
	/// Two draw-without-replacement bags of prefabs, one per side index, refilled when the needed
	/// side runs empty.
	/// </summary>
	protected List<DynamicMountain>[] obstaclesLists;

	public DynamicMountain landingMountainPrefab;

	protected float yDiffToSpawn = 6f;

	public float minYMargin = 0.2f;
	public float maxYMargin = 2f;

	public float basicCameraSpeedFactor = 0.5f;
	public float minCameraSpeedDifference = 0.1f;
	
	public float helicopterSpeed = 1f;

	/// <summary>
	/// The three tables share currentChangeValIndex: the helicopter multiplier per victim, the step
	/// by which the camera's lag shrinks, and the camera speed that moves to the next stage.
	/// </summary>
	protected float[] heliSpeedIncreaseFactors = new float[] {1.05f, 1.03f, 1.01f, 1.0005f};
	protected float[] cameraDifferences = new float[] {0.01f, 0.0075f, 0.005f, 0.003f};
	protected float[] changeFactorVals = new float[] {0.8f, 1f, 1.2f, 1.5f};
	
	protected float currentCameraSpeed;
	protected float currentCameraSpeedFactor;
	
	protected int currentChangeValIndex = 0;

	protected int currentMaxVictims = 1;
	
	protected Vector3 removePointDelta = new Vector3(0, 10, 0);

	public override void init(GameEngine main, Chopper chop) {
		base.init(main, chop);
		spawnInitialMountains();

		currentCameraSpeedFactor = basicCameraSpeedFactor;

		showInitialHiglight();
	}

	protected virtual void showInitialHiglight() {
		// Needs the first spawned mountain to hold a victim in slot 0.
		gameEngine.showHiglightForTime(dynamicMountains[0].getVictim(0).transform.position + 2f * higlightDelta, dynamicMountains[0].getVictim(0).transform, 2f);
	}

	protected virtual void spawnInitialMountains() {
		for (int i = 0; i < initialMountainsNumber; i++) {
			spawnNewMountain();
		}
	}

	public override bool hasTimeResult() {
		return victimsToCollect != -1;
	}


	protected void handleSpawningNewMountain() {
		if (shouldSpawnNewMountain()) {
			spawnNewMountain();
		}
	}

	/// <summary>
	/// Example: 40 stars gives val 4 and 4 * 2 * 10 = 80, so 120; 10 stars gives 10 + 10 = 20.
	/// </summary>
	public override int getMoneyForStars(int stars) {
		//f(x) = x + (x/10) * sqrt(x/10) *10
		float val = stars / 10f;
		return stars + (int)(val * Mathf.Sqrt(val) * 10);
	}

	protected bool shouldSpawnOnBorders() {
		for (int i = 0; i < currentSpecialEmitters.Count; i++) {
			if (currentSpecialEmitters[i] is RocketSpawner && ((RocketSpawner)currentSpecialEmitters[i]).shouldSpawnMountainOnBorder()) {
				return true;
			}
		}
		return false;
	}

	public float getCurrentCameraSpeed() {
		return currentCameraSpeed;
	}

	public float getCurrentCameraHeight() {
		return gameEngine.cameraMoving.transform.position.y;
	}

	protected void higlightFirstNotCollected() {
		for (int i = 0; i < dynamicMountains.Count; i++) {
			if (dynamicMountains[i].getVictim(0) != null && dynamicMountains[i].getVictim(0).gameObject.activeInHierarchy && dynamicMountains[i].getVictim(0).canBeCollected()) {
				Victim victim = dynamicMountains[i].getVictim(0);
				gameEngine.showHiglightForTime(victim.transform.position + 2f * higlightDelta, victim.transform, 1f);
				return;
			}
		}
	}

	public override void notifyCollectedFromMountain(Chopper chop, DynamicMountain mount) {
		// Only while the total is 0, 1 or 2 is the next uncollected victim highlighted.
		if (getCurrentPoints() < 3) {
			higlightFirstNotCollected();
		}
	}

	protected virtual bool shouldSpawnNewMountain() {
		if (dynamicMountains.Count > 0) {
			// A mountain is due when the top one is less than yDiffToSpawn above the camera. In a
			// finite level, spawning stops once victimGenerated passes victimsToCollect, which the
			// landing mountain's increment causes.
			if (dynamicMountains[dynamicMountains.Count - 1].transform.position.y - gameEngine.cameraMoving.transform.position.y < yDiffToSpawn) {
				if (victimsToCollect == -1 || victimGenerated < victimsToCollect + 1) {
					return true;
				}	
			}	
		}	
		return false;
	}

	protected float getNextMountainYMargin() {
		// The first two gaps are a fixed 2. Later gaps are uniform between the margins; with the
		// defaults and a random value of 0.5, the gap is 0.2 + 0.5 * 1.8 = 1.1.
		if (obstaclesGenerated > 1) {
			return minYMargin + Random.value * (maxYMargin - minYMargin);
		}
		return 2f;
	}

	protected override void handleDestPointsAchieved() {
		// Endless levels never arm a destination.
		if (victimsToCollect != -1) {
			base.handleDestPointsAchieved();
		}
	}
	
	public override bool isEndless() {
		return victimsToCollect == -1;
	}

	protected virtual bool shouldPlaceOnCenter() {
		return false;
	}

	protected void spawnNewMountain() {
		// X comes from the current spawner, is overridden by center placement and then by a border
		// position when a rocket spawner asks for it. The very first mountain uses the spawner's
		// left location at baseFirstSpawn height, and a prefab's predefined X overrides all of
		// these.
		float xPos = mountainSpawners[currentMountainSpawnerIndex].getRandomXPos();
		int spawnerIndexBackUp = currentMountainSpawnerIndex;
		if (shouldPlaceOnCenter()) {
			xPos = 0f;
		}

		if (shouldSpawnOnBorders()) {
			xPos = currentMountainSpawnerIndex == 1 ? mountainSpawners[currentMountainSpawnerIndex].rightLoc.position.x :
				mountainSpawners[currentMountainSpawnerIndex].leftLoc.position.x;
		}
		float yPos = 0f;
		if (dynamicMountains.Count == 0) {
			yPos = this.baseFirstSpawn.position.y;
			xPos = mountainSpawners[currentMountainSpawnerIndex].leftLoc.position.x;
		} else {
			yPos = dynamicMountains[dynamicMountains.Count - 1].victimSpawnPoint.position.y + getNextMountainYMargin();
		}

		// The spawner advances on every spawn, and once more when an emitter supplies the
		// mountain.
		currentMountainSpawnerIndex = (currentMountainSpawnerIndex + 1) % mountainSpawners.Length;
		bool landing = false;
		DynamicMountain mountainPref = null;
		// The landing mountain is used exactly when victimGenerated equals the target; the
		// increment keeps it from being chosen twice.
		if (victimsToCollect != -1 && victimGenerated == victimsToCollect)  {
			mountainPref = landingMountainPrefab;
			victimGenerated++;
			landing = true;
		} else {
			mountainPref = handleSpecialObstacleSpawnersWhenSpawning();
			if (mountainPref == null) {
				// Draws for the spawner index from before advancing.
				mountainPref = getRandomMountainPrefab(spawnerIndexBackUp);
				victimGenerated++;
			} else {
				currentMountainSpawnerIndex = (currentMountainSpawnerIndex + 1) % mountainSpawners.Length;
			}
		}

		float diff = mountainPref.getSpawnDifference();
		if (dynamicMountains.Count == 0) {
			// The first mountain is offset by the prefab's base difference instead of its usual
			// spawn difference.
			diff = mountainPref.getBaseDiffernece();
		}
		yPos += diff;
		
		GameObject mount = PoolManager.Spawn(mountainPref.gameObject);
		DynamicMountain mountScript = mount.GetComponent<DynamicMountain>();
		if (mountScript.hasPredefinedXPos) {
			xPos = mountScript.predefinedPos.x;
		}
		if (landing) {
			DynamicLandingMountain lMountain = mount.GetComponent<DynamicLandingMountain>();
			// The landing pad becomes the destination and fills slot 1 of landings, so that array
			// needs at least two entries.
			destLanding = lMountain.landing;
			landings[1] = destLanding;
		}

		mount.transform.position = new Vector3(xPos, yPos, baseFirstSpawn.position.z);
		mountScript.init(this, this);
		mountScript.placeVictims(currentMaxVictims, true);
		
		// A chopper that tracks victims gets every victim on the new mountain.
		if (currentChopper != null && currentChopper.needsVictims()) {
			Debug.Log("Handling generated victims: " + mountScript.getVictimsNumber());
			for (int i = 0 ; i < mountScript.getVictimsNumber(); i++) {
				currentChopper.addVictim(mountScript.getVictim(i));
			}
		}
		dynamicMountains.Add(mountScript);
		handleMountainGenerated();
	}

	/// <summary>
	/// Emitters are notified first, then every emitter not preparing emits. Finally, any emitter
	/// reporting shouldBeRemoved is cleared and dropped by rebuilding the list rather than removing
	/// it mid-loop.
	/// </summary>
	protected void handleMountainGenerated() {
		obstaclesGenerated++;

		for (int i = 0 ; i < currentSpecialEmitters.Count; i++) {
			currentSpecialEmitters[i].handleMountainGenerated();
		}
		
		for (int i = 0 ; i < currentSpecialEmitters.Count; i++) {
			if (!currentSpecialEmitters[i].isPreparing()) {
				currentSpecialEmitters[i].emittObstacle();
			}
		}

		List<SpecialObstacleEmiter> copyEmitters = new List<SpecialObstacleEmiter>();
		for (int i = 0 ; i < currentSpecialEmitters.Count; i++) {
			if (!currentSpecialEmitters[i].shouldBeRemoved()) {
				copyEmitters.Add(currentSpecialEmitters[i]);
			} else {
				currentSpecialEmitters[i].clear();
			}
		}
		currentSpecialEmitters = copyEmitters;
	}

	/// <summary>
	/// The first emitter that wants to act and works as a mountain returns its prefab and ends the
	/// search, so later emitters are not checked this time. Earlier emitters that wanted to act
	/// have started preparing and joined the active list, never twice.
	/// </summary>
	protected DynamicMountain handleSpecialObstacleSpawnersWhenSpawning() {
		for (int i = 0 ; i < specialsEmitters.Length; i++) {
			if (specialsEmitters[i].shouldUseObstacleEmitter(currentPointResult, obstaclesGenerated, gameEngine.getTimePlay())) {
				if (specialsEmitters[i].useAsDynamicMountain()) {
					return specialsEmitters[i].getDynamicMountainPrefab();
				} else {
					specialsEmitters[i].startPreparation();
					if (!currentSpecialEmitters.Contains(specialsEmitters[i])) {
						currentSpecialEmitters.Add(specialsEmitters[i]);		
					}
				}
			}
		}
		return null;
	}

	protected DynamicMountain getRandomMountainPrefab(int side) {
		// Both bags are rebuilt when either is missing or the requested side's bag is empty.
		if (obstaclesLists == null || obstaclesLists[side].Count == 0) {
			prepareObstaclesList();
		}
		
		int index = Random.Range(0, obstaclesLists[side].Count);
		DynamicMountain result = obstaclesLists[side][index];
		obstaclesLists[side].RemoveAt(index);

		// One copy of the drawn prefab is also taken from the other side's bag.
		int oppositeSide = (side + 1) % 2;
		if (obstaclesLists[oppositeSide].Contains(result)) {
			obstaclesLists[oppositeSide].Remove(result);
		}

		return result;
	}
	
	protected void prepareObstaclesList() {
		obstaclesLists = new List<DynamicMountain>[2];
		obstaclesLists[0] = new List<DynamicMountain>();
		obstaclesLists[1] = new List<DynamicMountain>();
		
		for (int i = 0; i < mountainsPrefabs.Length; i++) {
			// A prefab qualifies when victimGenerated is strictly above its minimum and below its
			// maximum, or the maximum is -1. It is added numberInList times for each supported
			// side. Example: minimum 2 and maximum 6 qualify for victimGenerated 3 to 5.
			if (victimGenerated > mountainsPrefabs[i].minimalPointsToSpawn) {
				if (mountainsPrefabs[i].maximalPointsToSpawn == -1 || mountainsPrefabs[i].maximalPointsToSpawn > victimGenerated) {
					for (int j = 0; j < mountainsPrefabs[i].numberInList; j++) {
						if (mountainsPrefabs[i].sideSupported[0]) {
							obstaclesLists[0].Add(mountainsPrefabs[i]);
						}
						if (mountainsPrefabs[i].sideSupported[1]) {
							obstaclesLists[1].Add(mountainsPrefabs[i]);
						}
						
					}
				}
			}

		}
	}
	
	public override void handleLevel() {
		base.handleLevel();
		handleSpawningNewMountain();
	}
	
	public override void handleLevelStarted() {
		// Also starts the camera climbing; water is used here without a null check, so this level
		// needs it set.
		water.startMove(cameraBottomPoint);
		gameEngine.startCameraMove();
		gameEngine.hideHglight();
	}
	
	public override void changePoints(Chopper chop, int val) {
		base.changePoints(chop, val);
		handleChangeSpeed(val);
	}

    protected virtual void setChopperSpeed(float helicopterSpeed) {
        currentChopper.setCurrentFlySpeed(helicopterSpeed);
    }

	protected void handleChangeSpeed(int val) {
		// Victim counts 0 and 1 keep the starting speed; from the third victim on, the speed is
		// multiplied by the stage factor.
		if (currentPointResult == 0 || currentPointResult == 1) {
			//keep starting speed

		} else {
			helicopterSpeed *= heliSpeedIncreaseFactors[currentChangeValIndex];

            setChopperSpeed(helicopterSpeed);
		}


		// Camera speed trails the helicopter by a factor that shrinks on each call while it is
		// above minCameraSpeedDifference. Example at stage 0: speed 1.05 and factor 0.5 give a
		// camera speed of 0.55, and the factor drops to 0.49. The stage advances once camera speed
		// exceeds 0.8.
		currentCameraSpeed = helicopterSpeed - currentCameraSpeedFactor;
		if (currentCameraSpeedFactor > minCameraSpeedDifference) {
			currentCameraSpeedFactor -= cameraDifferences[currentChangeValIndex];
		}
		if (currentCameraSpeed > changeFactorVals[currentChangeValIndex] && currentChangeValIndex < changeFactorVals.Length - 1) {
			currentChangeValIndex++;
		}

		// The water moves at the camera's speed, so it keeps pace with the view.
		gameEngine.cameraMoving.setSpeed(currentCameraSpeed);
		water.setSpeed(currentCameraSpeed);
	}
}
