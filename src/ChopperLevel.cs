/*
 * Runs one helicopter level. init swaps the scene's starting pad for the current landing prefab,
 * places the chopper on it, and binds decorations, camera-bound objects and the death area to this
 * level. During play, handleLevel and handleEnvironment tick the dynamic mountains, the special
 * emitters and the decoration generators. changePoints counts the current chopper's victims. When
 * the count equals victimsToCollect, shouldLand is set and the destination pad is highlighted;
 * handleLanded finishes the level only after that. Dying and finishing both stop the rising water
 * and are reported to the GameEngine.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChopperLevel : MonoBehaviour, MountainContainer {
	
	public string levelTitle = "EASY TAKE OFF";
	public string hint = string.Empty;
	
	public ObscuredString levelKey = "sdfs1fsdfsdf";
	public bool expertLevel; 
	public AudioClip music;
	
	public Landing initialLanding;
	public Landing destLanding;
	public Landing[] landings;
	
	protected GameEngine gameEngine;
	/// <summary>
	/// Set only by handleDestPointsAchieved and cleared by setScore; until it is true, handleLanded
	/// ignores every landing.
	/// </summary>
	protected ObscuredBool shouldLand = false;

	public ObscuredString iosLeaderboard = "";
	public ObscuredString androidLeaderboard = "";
	
	/// <summary>
	/// Victims collected by the current chopper; changePoints compares it to victimsToCollect for
	/// exact equality only.
	/// </summary>
	protected ObscuredInt currentPointResult;

	public bool cameraFollow = true;
	public int victimsToCollect = 0;
	
	protected Chopper currentChopper;

	public bool cameraMoving = false;

	public Vector3 higlightDelta = new Vector3(0f, 0.3f, 0f);
	
	public DecorationsGenerator[] decorationGenerators;
	public SpecialObstacleEmiter[] specialsEmitters;
	
	public Transform removeMountainPosition;
	protected List<SpecialObstacleEmiter> currentSpecialEmitters;
	
	public float initialHiglightTime = 3f;
	public float maxFollowHeight = 10f;
	
	public MovingInsideCameraObject[] movingCameraObjects;
	
	public Transform initialElementToHiglight;

	protected List<DynamicMountain> dynamicMountains;
	
	public DeathArea deathArea;
	
	public MovingWater water;

	public Transform cameraBottomPoint;

	/// <summary>
	/// Vertical distance between the follow camera and the destination pad beyond which the chopper
	/// shows an up or down cue.
	/// </summary>
	protected float higlightLandingDelta = 5f;
	
	protected GameManager gameManager;

	public bool leftOriented = false;

	public CollectedAction[] actions;

	/// <summary>
	/// Order matters here. gameManager must be fetched before initLandings asks it for the prefab,
	/// and the pad must be replaced before initChopper parents the chopper to initialLanding.
	/// currentSpecialEmitters and dynamicMountains are created only here, so clear, handleLevel and
	/// the other list users need init to have run first.
	/// </summary>
	public virtual void init(GameEngine main, Chopper chop) {
		gameEngine = main;
		gameManager = GameManager.getGameManager();
		initLandings();
		initChopper(chop);

		// Objects that travel with the view are tied to the engine's moving camera.
		for (int i = 0; i < movingCameraObjects.Length; i++) {
			movingCameraObjects[i].setRelativeObject(gameEngine.cameraMoving.transform);
		}

		initDecorations();

		currentSpecialEmitters = new List<SpecialObstacleEmiter>();
		if (deathArea != null) {
			deathArea.initGameEngine(this);
		}
		dynamicMountains = new List<DynamicMountain>();

		if (initialElementToHiglight != null) {
			gameEngine.showHiglightForTime(initialElementToHiglight.position + higlightDelta, initialElementToHiglight, initialHiglightTime);
		}
	}

	public virtual int getMoneyForStars(int stars) {
		return 10;
	}

	/// <summary>
	/// Indexes past the list end are ignored, and only victim slot 0 of the chosen mountain is
	/// marked.
	/// </summary>
	public void setVictimCollected(Chopper chop, int mountainIndex) {
		if (dynamicMountains.Count > mountainIndex) {
			dynamicMountains[mountainIndex].setVictimCollected(0, chop);
		}
	}

	public virtual void notifyCollectedFromMountain(Chopper chop, DynamicMountain mount) {
	}

	public string getLeaderboardId() {
		return androidLeaderboard;
	}

	public void notifyChopperStateChanged(Chopper chopper, ChopperState st, float speed) {
		gameEngine.notifyChopperStateChanged(chopper, st, speed);
	}

	protected virtual void initChopper(Chopper chop) {
		currentChopper = chop;
		// Parenting to the pad makes the chopper move with it; the spawn position is applied after
		// the chopper's own init.
		currentChopper.transform.parent = initialLanding.transform;
		currentChopper.init(this);
		currentChopper.setPosition(initialLanding.chopperSpawnPoint.position);
		if (leftOriented) {
			currentChopper.setModelScale(Direction.LEFT, false);
		}
	}
	
	protected virtual void initLandings() {
		// The placeholder pad is replaced by a new instance at the same position and parent.
		// destLanding and any matching landings entry are pointed at the new pad before the old
		// one is destroyed, so these fields never keep the destroyed object.
		GameObject landingObj = (GameObject)Instantiate(gameManager.getCurrentLandingPrefab());
		landingObj.transform.position = initialLanding.transform.position;
		landingObj.transform.parent = initialLanding.transform.parent;
		Landing land = landingObj.GetComponent<Landing>();
		if (initialLanding == destLanding) {
			destLanding = land;
		}
		for (int i = 0; i < landings.Length; i++) {
			if (landings[i] == initialLanding) {
				landings[i] = land;
			}	
		}
		Destroy(initialLanding.gameObject);
		initialLanding = land;
	}
	
	public void setScore(int val) {
		currentPointResult = 0;
		shouldLand = false;
	}
	
	public string getLevelTitle() {
		return levelTitle;
	}
	
	public void showHiglight(Vector3 position, Transform parent) {
		gameEngine.showHiglight(position, parent);
	}
	
	public void handleLostVictim() {
		gameEngine.handleLostVictim();
	}
	
	protected void initDecorations() {
		for (int i = 0; i < decorationGenerators.Length; i++) {
			decorationGenerators[i].init(this);
		}
	}
	
	protected void spawnDecorations() {
		for (int i = 0; i < decorationGenerators.Length; i++) {
			decorationGenerators[i].handleGenerator();
		}
	}

	/// <summary>
	/// Mountains are ticked here only while waiting; handleLevel also ticks them.
	/// </summary>
	public virtual void handleEnvironment(bool isWaiting) {
		spawnDecorations();
		if (isWaiting) {
			handleDynamicMountains();
		}	
	}

	protected void randomizeLandings() {
	}
	
	public virtual bool hasTimeResult() {
		return true;
	}

	public virtual bool hasPointResult() {
		return true;
	}

	public int getCurrentPoints() {
		return currentPointResult;
	}

	public int getDestPoints() {
		return victimsToCollect;
	}
	
	public virtual int getStarsForTime(float time) {
		return 3;
	}
	
	/// <summary>
	/// Returns true only when the target has been reached, the pad is the destination and the
	/// chopper is alive; it then hides the highlight and finishes the level. Any other landing
	/// returns false.
	/// </summary>
	public bool handleLanded(Landing land) {
		if (shouldLand && land == destLanding) {
			if (!currentChopper.Dead()) {
				gameEngine.hideHglight();
				handleFinishedLevel();
				return true;
			}
		}	
		return false;
	}

	protected void handleFinishedLevel() {
		// The chopper is marked finished before the engine hears the game ended.
		currentChopper.setFinished();
		onLevelFinished();
	}
	
	protected virtual void onLevelFinished() {
		gameEngine.handleGameFinished();
		if (water != null) {
			water.stop();
		}
	}
	
	public virtual void onPlayerDied(Chopper player, bool isCrash) {
		gameEngine.handlePlayerDied(player, isCrash);
		if (water != null) {
			water.stop();
		}
	}
	
	public virtual bool isEndless() {
		return false;
	}
	
	public virtual void handleLevelStarted() {
		gameEngine.hideHglight();
		if (water != null) {
			water.startMove(cameraBottomPoint);
		}
	}

	public void ResumeWaterMove() {
		if (water != null) {
			water.startMove(cameraBottomPoint);
		}
	}
	
	protected void handleSpecialEmitters() {
		for (int i = 0; i < currentSpecialEmitters.Count; i++) {
			currentSpecialEmitters[i].handleEmitter();
		}
	}
	
	public void handleMountainRemoved(DynamicMountain m) {
		dynamicMountains.Remove(m);
	}
	
	protected void handleDynamicMountains() {
		for (int i = 0; i < dynamicMountains.Count; i++) {
			dynamicMountains[i].handleMountain();
		}
	}
	
	/// <summary>
	/// The while loop ends only if each mountain's clear removes it from dynamicMountains, for
	/// example through handleMountainRemoved. Index 0 is read again on every pass because the list
	/// shrinks.
	/// </summary>
	public virtual void clear() {
		for (int i = 0; i < decorationGenerators.Length; i++) {
			decorationGenerators[i].clear();
		}	
		for (int i = 0; i < currentSpecialEmitters.Count; i++) {
			currentSpecialEmitters[i].clear();
		}
		while (dynamicMountains.Count > 0) {
			dynamicMountains[0].clear();
		}
	}

	/// <summary>
	/// Arms landing, picks a random pad if no destination is set, then flashes the destination
	/// highlight for initialHiglightTime.
	/// </summary>
	protected virtual void handleDestPointsAchieved() {
		shouldLand = true;
		if (destLanding == null) {	
			// With no destination set, one pad is picked at random.
			destLanding = landings[Random.Range(0, landings.Length)];
		}
		gameEngine.allVictimsCollected();
		gameEngine.showHiglightForTime(destLanding.transform.position + destLanding.getHiglightDiff(), destLanding.transform, initialHiglightTime);
		destLanding.showHiglight(true);

		// Example: camera at y 20 and pad at y 12 gives 8, which is above 5, so the chopper shows
		// a down cue. Camera at 10 and pad at 18 gives a gap of -8, so it shows an up cue. Within
		// ±5 no cue is shown.
		if (gameEngine.cameraFollow.transform.position.y - destLanding.transform.position.y > higlightLandingDelta) {
			currentChopper.showDown();
		} else if (gameEngine.cameraFollow.transform.position.y - destLanding.transform.position.y < -higlightLandingDelta) {
			currentChopper.showUp();
		}
	}
	
	/// <summary>
	/// Only the current chopper's points count, but the engine hears about every collection.
	/// Actions are checked against the new total before the target test, so an action at the target
	/// count runs before the destination is armed.
	/// </summary>
	public virtual void changePoints(Chopper chopper, int val) {
		if (chopper == currentChopper) {
			currentPointResult += val;

			checkCollectedActions();
		}

		gameEngine.onVictimCollected(chopper);
		if (chopper == currentChopper) {
			if (currentPointResult == victimsToCollect) {
				handleDestPointsAchieved();
			} 
		}
	}

	/// <summary>
	/// Each action decides from the running total whether to fire.
	/// </summary>
	protected void checkCollectedActions() {
		for (int i = 0; i < actions.Length; i++) {
			actions[i].checkPerformAction(currentPointResult, this);
		}
	}

	public virtual void handleLevel() {
		handleDynamicMountains();
		handleSpecialEmitters();
	}
}
