using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A stacked track segment carrying victims. The endless level spawns it from the pool, places
/// victims on its spots (victimSpots, or victimSpawnPoint when there are none) and stacks the next
/// segment above victimSpawnPoint. It is cleared once victimSpawnPoint sinks below the level's
/// removeMountainPosition.
/// </summary>
public class DynamicMountain : MonoBehaviour {

	public int minimalPointsToSpawn = -1;
	public int maximalPointsToSpawn = -1;
	public int numberInList = 1;
	public bool[] sideSupported = new bool[] {true, true};
	public bool hasPredefinedXPos;
	public Vector3 predefinedPos;

	public Transform victimSpawnPoint;
	public Transform[] victimSpots;
	public Victim victimPrefab;

	public float spawnDifference = 0f;
	public float baseDifference = 0f;

	protected ChopperLevel level;
	protected MountainContainer container;
	protected List<Victim> victims = new List<Victim>();

	public virtual void init(ChopperLevel level, MountainContainer container) {
		this.level = level;
		this.container = container;
	}

	/// <summary>
	/// Places up to maxVictims victims, one a spot; random picks the spots at random.
	/// </summary>
	public void placeVictims(int maxVictims, bool random) {
		if (victimPrefab == null) {
			return;
		}
		List<Transform> spots = new List<Transform>(victimSpots);
		if (spots.Count == 0) {
			spots.Add(victimSpawnPoint);
		}
		for (int i = 0; i < maxVictims && spots.Count > 0; i++) {
			int index = random ? Random.Range(0, spots.Count) : 0;
			Victim victim = PoolManager.Spawn(victimPrefab.gameObject).GetComponent<Victim>();
			victim.transform.parent = transform;
			victim.transform.position = spots[index].position;
			victim.init(this);
			victims.Add(victim);
			spots.RemoveAt(index);
		}
	}

	/// <summary>
	/// Null past the last victim (mountains without victims have none).
	/// </summary>
	public Victim getVictim(int index) {
		return index < victims.Count ? victims[index] : null;
	}

	public int getVictimsNumber() {
		return victims.Count;
	}

	public float getSpawnDifference() {
		return spawnDifference;
	}

	public float getBaseDiffernece() {
		return baseDifference;
	}

	/// <summary>
	/// Replays another chopper's pickup.
	/// </summary>
	public void setVictimCollected(int index, Chopper chop) {
		victims[index].setCollected(chop);
	}

	public void handleMountain() {
		if (level.removeMountainPosition != null && victimSpawnPoint.position.y < level.removeMountainPosition.position.y) {
			clear();
		}
	}

	/// <summary>
	/// Back to the pool with its victims; the container drops it from its list.
	/// </summary>
	public void clear() {
		for (int i = 0; i < victims.Count; i++) {
			PoolManager.Despawn(victims[i].gameObject);
		}
		victims.Clear();
		PoolManager.Despawn(gameObject);
		container.handleMountainRemoved(this);
	}
}
