using UnityEngine;

/// <summary>
/// The last segment of a finite endless-style level; it carries the destination pad.
/// </summary>
public class DynamicLandingMountain : DynamicMountain {

	public Landing landing;

	public override void init(ChopperLevel level, MountainContainer container) {
		base.init(level, container);
		// A pad reused from the pool may still be highlighted from an earlier level.
		landing.showHiglight(false);
	}
}
