using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses despawned clones of a prefab instead of instantiating new ones.
/// </summary>
public class PoolManager {

	protected static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	protected static Dictionary<GameObject, List<GameObject>> free = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// An active clone of prefab: a despawned one if there is one (clones destroyed with a scene
	/// are skipped), else a new one.
	/// </summary>
	public static GameObject Spawn(GameObject prefab) {
		List<GameObject> list;
		if (free.TryGetValue(prefab, out list)) {
			while (list.Count > 0) {
				GameObject obj = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
				if (obj != null) {
					obj.SetActive(true);
					return obj;
				}
			}
		}
		GameObject clone = (GameObject)Object.Instantiate(prefab);
		prefabOf[clone] = prefab;
		return clone;
	}

	/// <summary>
	/// Deactivates obj; a clone made by Spawn is kept for reuse.
	/// </summary>
	public static void Despawn(GameObject obj) {
		obj.SetActive(false);
		GameObject prefab;
		if (prefabOf.TryGetValue(obj, out prefab)) {
			if (!free.ContainsKey(prefab)) {
				free[prefab] = new List<GameObject>();
			}
			free[prefab].Add(obj);
		}
	}
}
