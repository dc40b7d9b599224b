using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends moving obstacles (rockets) across: a wave is one itemPrefab clone at each spawn point,
/// flying horizontally toward and past the spawner's x, removed after distance units. Speed and
/// spawn rate grow with the difficulty. With spawnInterval 0 waves come only from spawnNewItem.
/// </summary>
public class DynamicSpawner : MonoBehaviour {

	public GameObject itemPrefab;
	public Transform[] spawnPoints;
	public float speed = 2f;
	public float distance = 10f;
	public float spawnInterval = 0f;

	protected float difficulty = 1f;
	protected float lastSpawnTime;
	protected List<Transform> items = new List<Transform>();
	protected List<float> startX = new List<float>();

	public void init(float difficulty) {
		this.difficulty = difficulty;
		lastSpawnTime = Time.time;
	}

	public void spawnNewItem() {
		for (int i = 0; i < spawnPoints.Length; i++) {
			Transform item = PoolManager.Spawn(itemPrefab).transform;
			item.position = spawnPoints[i].position;
			items.Add(item);
			startX.Add(item.position.x);
		}
	}

	public void handleSpawner() {
		if (spawnInterval > 0f && Time.time - lastSpawnTime > spawnInterval / difficulty) {
			lastSpawnTime = Time.time;
			spawnNewItem();
		}
		for (int i = items.Count - 1; i >= 0; i--) {
			float dir = startX[i] > transform.position.x ? -1f : 1f;
			items[i].position += new Vector3(dir * speed * difficulty * Time.deltaTime, 0f, 0f);
			if (Mathf.Abs(items[i].position.x - startX[i]) > distance) {
				removeItem(i);
			}
		}
	}

	/// <summary>
	/// Items still flying.
	/// </summary>
	public int getMovingObjectsNumber() {
		return items.Count;
	}

	public void clear() {
		for (int i = items.Count - 1; i >= 0; i--) {
			removeItem(i);
		}
	}

	protected void removeItem(int i) {
		PoolManager.Despawn(items[i].gameObject);
		items.RemoveAt(i);
		startX.RemoveAt(i);
	}
}
