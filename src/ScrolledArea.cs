/*
 * Lets the player drag a child transform up and down with the mouse while the panel is shown and
 * UIManager is not blocking input. The press position and the child's start position are recorded
 * on mouse-down. Each held frame sets a target y clamped to minLocalY..maxLocalY, and the child
 * eases toward that target every frame. focusOn and FocusAtValue jump directly to a clamped y and
 * also reset the target, so the easing does not pull the child back. init must run before any of
 * this, which Awake ensures.
 */
using UnityEngine;

public class ScrolledArea : MonoBehaviour {


	
	protected Vector3 startPressPos = Vector3.zero;
	
	protected Vector3 startTransformPos = Vector3.zero;
	
	protected Vector3 destPosition = Vector3.zero;
	
	public Transform scrolledObject;
	
	/// <summary>
	/// World units the content moves per world unit the pointer is dragged.
	/// </summary>
	protected float scrollFactor = 2;

	/// <summary>
	/// Easing rate: each frame the child covers Time.deltaTime * 5 of the remaining gap.
	/// </summary>
	protected float scrollSpeed = 5;

	public float minLocalY = 0;
	public float maxLocalY = 0;

	protected bool shown = false;
	
	protected UIPanel panel;

	protected Vector3 initialPos;
	
	
	// Use this for initialization
	void Awake () {
		init();
	}
	
	protected virtual  void handleScrollig()
	{
		if (Input.GetMouseButtonDown(0))
		{
			startPressPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			startTransformPos = scrolledObject.localPosition;
		}
		else if(Input.GetMouseButton(0))
		{

			// Example: a 1-unit upward drag with scrollFactor 2 gives scrolledDist 2. From y 5
			// with maxLocalY 6, it is cut to 1. The min check runs last, so it wins if the limits
			// cross.
			float val = Camera.main.ScreenToWorldPoint(Input.mousePosition).y - startPressPos.y;
			float scrolledDist = val * scrollFactor;
			if(startTransformPos.y + scrolledDist > maxLocalY)
			{
				scrolledDist = maxLocalY - startTransformPos.y;
			}

			if(startTransformPos.y + scrolledDist < minLocalY)
			{
				scrolledDist = minLocalY - startTransformPos.y;
			}
			
			destPosition = startTransformPos + new Vector3(0, scrolledDist, 0);
		}
		
		// smooth transition on ease
		scrolledObject.localPosition = Vector3.Lerp(scrolledObject.localPosition, destPosition, Time.deltaTime * scrollSpeed);
	}
	
	public void focusOn(Vector3 localPos)
	{

		// The offset aims to bring a content point at local y to 4, scaled by the child's y scale.
		// Example: y 10 at scale 0.5 gives -1, so the target is initialPos.y - 1, clamped.
		float dist = 4- localPos.y*scrolledObject.transform.localScale.y;
		if(initialPos.y + dist > maxLocalY)
			{
				dist = maxLocalY - initialPos.y;
			}

			if(initialPos.y + dist < minLocalY)
			{
				dist = minLocalY - initialPos.y;
			}

		scrolledObject.localPosition = new Vector3(scrolledObject.localPosition.x,initialPos.y + dist, scrolledObject.localPosition.z);
		// Resetting the easing target keeps the per-frame Lerp from pulling the child back to its
		// old place.
		destPosition = scrolledObject.localPosition;
	}

	/// <summary>
	/// Unlike focusOn, this takes an absolute local y, not an offset from the initial position.
	/// </summary>
	public void FocusAtValue(float yValue)
	{
		if(yValue > maxLocalY)
		{
			yValue = maxLocalY;
		}

		if(yValue < minLocalY)
		{
			yValue = minLocalY;
		}

		scrolledObject.localPosition = new Vector3(scrolledObject.localPosition.x,yValue, scrolledObject.localPosition.z);
		destPosition = scrolledObject.localPosition;
	}
	
	protected virtual void init()
	{
		// Assumes a UIPanel on this object; show, hide and getPanel use it.
		panel = GetComponent<UIPanel>();
		initialPos = scrolledObject.localPosition;
		destPosition = initialPos;
	}
	
	public virtual void show()
	{
		shown = true;
		panel.BringIn(); 
	}

	public virtual void setVisible(bool flag)
	{
		shown = flag;
	}
	
	public void hide()
	{
		shown = false;
		panel.Dismiss(); 
	}
	
	public UIPanel getPanel()
	{
		return panel;
	}
	
	protected virtual void Update () {
		if(shown && !UIManager.instance.blockInput)
		{
			handleScrollig();
		}
	}
}
