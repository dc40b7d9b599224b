/*
 * Specialises the scrolled area for the shop. Drags count only when they start inside a fixed
 * vertical band of world space. All scrolling pauses while the in-app purchase panel or the
 * chopper panel is visible. Showing a chopper jumps to its circle, then opens the chopper panel
 * half a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopPanel : ScrolledArea {

	public ChopperCircle[] chopperCircles;

	public override void setVisible(bool flag) 
	{
		base.setVisible(flag);
		if(flag)
		{
			// The offset is 4 - 4 * the child's y scale, so at scale 1 the list returns to its
			// initial position.
			focusOn(new Vector3(0,4,0));

		}

		foreach(ChopperCircle c in chopperCircles)
		{
			c.OnShow();
		}
	}

	protected override void handleScrollig()
	{
		if (Input.GetMouseButtonDown(0))
		{
			startPressPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			startTransformPos = scrolledObject.localPosition;
		}

		// Presses outside y -2.6..4.5 skip the base method entirely, including its easing step.
		if(startPressPos.y < 4.5f && startPressPos.y > -2.6f)
		{
			base.handleScrollig();

		}
	}

	protected override void Update()
	{
		if(!GUIController.instance.IsInAppVisible && !GUIController.instance.chopperPanel.IsVisible)
		{
			base.Update();
		}
	}

	public void OnShowChopper(int chopperId)
	{
		// The circle's local y is taken as positive and used as the absolute scroll value.
		FocusAtValue(Mathf.Abs(chopperCircles[chopperId].transform.localPosition.y));

		StartCoroutine(WaitForShowPanel(chopperId));
	}

	IEnumerator WaitForShowPanel(int chopperId)
	{
		yield return new WaitForSeconds(0.5f);
		GUIController.instance.chopperPanel.OnShow(chopperId);
		// Input comes back only after the panel opens, and the caller is left to disable it
		// beforehand.
		GameManager.instance.EnableInput();
	}
}
