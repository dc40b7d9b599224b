// Stand-in for the EZ GUI / SpriteManager 2 UI asset: panels, sprite texts, packed sprites and buttons.
using System;
using System.Reflection;
using UnityEngine;

public interface IUIObject { }

public delegate void EZValueChangedDelegate(IUIObject obj);

public class UIManager : MonoBehaviour {
	public static UIManager instance;
	public bool blockInput;

	void Awake() {
		instance = this;
	}
}

public class UIPanel : MonoBehaviour {
	/// <summary>
	/// BringIn and both dismiss calls only show or hide the panel at once, without the transitions
	/// EZ GUI plays.
	/// </summary>
	public void BringIn() { gameObject.SetActive(true); }
	public void Dismiss() { gameObject.SetActive(false); }
	public void DismissBack() { gameObject.SetActive(false); }
}

public class SpriteText : MonoBehaviour {
	public string text = "";
	/// <summary>
	/// The setter only stores the string; EZ GUI also rebuilds the displayed text mesh.
	/// </summary>
	public string Text { get { return text; } set { text = value; } }
}

public class PackedSprite : MonoBehaviour {
	public Color color = Color.white;
	public float width;
	public float height;
	public Vector3 offset;

	public void SetColor(Color c) { color = c; }
	public void SetSize(float w, float h) { width = w; height = h; }
	public void SetOffset(Vector3 o) { offset = o; }
}

public class UIButton : MonoBehaviour, IUIObject {
	public enum CONTROL_STATE { NORMAL, DISABLED }

	public CONTROL_STATE controlState;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	protected EZValueChangedDelegate changeDelegate;

	public virtual void SetControlState(CONTROL_STATE s) { controlState = s; }

	// Host side: a touch on the button.
	public void Click() {
		if ((UIManager.instance != null && UIManager.instance.blockInput) || controlState == CONTROL_STATE.DISABLED || !gameObject.activeInHierarchy)
			return;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke)) {
			MethodInfo m = scriptWithMethodToInvoke.GetType().GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			m.Invoke(scriptWithMethodToInvoke, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
		if (changeDelegate != null)
			changeDelegate(this);
	}
}

public class UIButton3D : UIButton {
	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate += del; }
}
