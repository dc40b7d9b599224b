using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Background decorations: one random prefab every distance units upward from the generator, up
/// to a screen above the camera, spread randomly over width around the generator's x. Those below
/// the level's removeMountainPosition go back to the pool.
/// </summary>
public class DecorationsGenerator : MonoBehaviour {

	public GameObject[] prefabs;
	public float distance = 4f;
	public float width = 2f;

	protected ChopperLevel level;
	protected float nextY;
	protected List<GameObject> decorations = new List<GameObject>();

	public void init(ChopperLevel level) {
		this.level = level;
		nextY = transform.position.y;
	}

	public void handleGenerator() {
		Camera cam = Camera.main;
		while (nextY < cam.transform.position.y + 2f * cam.orthographicSize) {
			GameObject decoration = PoolManager.Spawn(prefabs[Random.Range(0, prefabs.Length)]);
			decoration.transform.position = new Vector3(transform.position.x + (Random.value - 0.5f) * width, nextY, transform.position.z);
			decorations.Add(decoration);
			nextY += distance;
		}
		if (level.removeMountainPosition != null && decorations.Count > 0 && decorations[0].transform.position.y < level.removeMountainPosition.position.y) {
			PoolManager.Despawn(decorations[0]);
			decorations.RemoveAt(0);
		}
	}

	public void clear() {
		for (int i = 0; i < decorations.Count; i++) {
			PoolManager.Despawn(decorations[i]);
		}
		decorations.Clear();
	}
}
