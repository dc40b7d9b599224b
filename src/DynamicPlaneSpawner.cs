using UnityEngine;

/// <summary>
/// A track slot that sends planes across: its children with PathMovingObject fly their paths.
/// When the slot is reused from the pool, the planes start their paths again.
/// </summary>
public class DynamicPlaneSpawner : DynamicMountain {

	protected bool used;

	public override void init(ChopperLevel level, MountainContainer container) {
		base.init(level, container);
		// On first use the planes start in their own Start, which has not run yet.
		if (used) {
			PathMovingObject[] planes = GetComponentsInChildren<PathMovingObject>();
			for (int i = 0; i < planes.Length; i++) {
				planes[i].reset();
				planes[i].setNewMove();
			}
		}
		used = true;
	}
}
