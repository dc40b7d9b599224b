using UnityEngine;

/// <summary>
/// An icon with a lit (enabledObject) and an unlit (disabledObject) look, e.g. a level's star.
/// </summary>
public class TwoStateImage : MonoBehaviour {

	public GameObject enabledObject;
	public GameObject disabledObject;

	public void setEnabled(bool flag) {
		enabledObject.SetActive(flag);
		disabledObject.SetActive(!flag);
	}

	public bool isEnabled() {
		return enabledObject.activeSelf;
	}
}
