using UnityEngine;

/// <summary>
/// A person to rescue, on an object tagged "collectable" with a trigger collider. It disappears
/// once collected or dead. Uses no Start/Update (Fuel defines its own empty ones).
/// </summary>
public class Victim : MonoBehaviour {

	public int points = 1;

	protected bool collected;
	protected bool dead;
	protected DynamicMountain mountain;

	/// <summary>
	/// Called by the mountain that placed it (also when reused from the pool).
	/// </summary>
	public void init(DynamicMountain mount) {
		mountain = mount;
		collected = false;
		dead = false;
	}

	public bool canBeCollected() {
		return !collected && !dead;
	}

	public bool canBeCollected(Chopper chop) {
		return canBeCollected() && !chop.Dead();
	}

	public void setCollected(Chopper chop) {
		collected = true;
		gameObject.SetActive(false);
	}

	public void handleDied() {
		dead = true;
		gameObject.SetActive(false);
	}

	public DynamicMountain getMountain() {
		return mountain;
	}
}
