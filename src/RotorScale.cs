using UnityEngine;

/// <summary>
/// Rotor blur done by scaling: while moving, the x scale swings between minScale and full,
/// faster with the speed factor (the engine pitch).
/// </summary>
public class RotorScale : MonoBehaviour {

	public float speed = 8f;
	public float minScale = 0.2f;
	public bool moving = true;

	protected float speedFactor = 1f;
	protected float phase;
	protected Vector3 initialScale;

	void Awake () {
		initialScale = transform.localScale;
	}

	/// <summary>
	/// forced restarts the swing even when the state is unchanged.
	/// </summary>
	public void setMoving(bool flag, bool forced) {
		if (moving != flag || forced) {
			moving = flag;
			phase = 0f;
			transform.localScale = initialScale;
		}
	}

	public void setSpeedFactor(float f) {
		speedFactor = f;
	}

	void Update () {
		if (moving && GameEngine.instance.shouldAnimate()) {
			phase += Time.deltaTime * speed * speedFactor;
			if (phase > 1f) {
				phase -= 2f;
			}
			transform.localScale = new Vector3(initialScale.x * (minScale + (1f - minScale) * Mathf.Abs(phase)), initialScale.y, initialScale.z);
		}
	}
}
