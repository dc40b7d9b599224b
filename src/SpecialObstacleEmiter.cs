using UnityEngine;

/// <summary>
/// A special obstacle of an endless level. Either it takes a mountain slot
/// (useAsDynamicMountain, getDynamicMountainPrefab) or it is prepared, emits while not preparing,
/// and leaves the level when shouldBeRemoved. By default it is ready after one more mountain and
/// leaves once it has emitted.
/// </summary>
public abstract class SpecialObstacleEmiter : MonoBehaviour {

	protected bool preparing;

	public abstract bool shouldUseObstacleEmitter(int points, int mountainsGenerated, float playTime);

	public abstract bool useAsDynamicMountain();

	public abstract void emittObstacle();

	public abstract DynamicMountain getDynamicMountainPrefab();

	public bool isPreparing() {
		return preparing;
	}

	public virtual void startPreparation() {
		preparing = true;
	}

	public virtual void handleMountainGenerated() {
		preparing = false;
	}

	public virtual bool shouldBeRemoved() {
		return !preparing;
	}

	public virtual void handleEmitter() {
	}

	public virtual void clear() {
		preparing = false;
	}
}
