/*
 * Tells the player a stage is locked, showing the given level number over a grey overlay. The back
 * button shows its highlight, then closes the panel and the overlay after a 0.05 s delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockStagePanel : MonoBehaviour {
	
	public UIPanel panel;
	public UIPanel backBtnPanel;
	public SpriteText levelIdText;
	
	public bool IsVisible{ get{return isVisible; }}
	
	private bool isVisible = false;
	private int currentChopperId = -1;
	
	
	public void Show(int levelId)
	{
		GUIController.instance.greyPanel.BringIn();
		panel.BringIn();
		// The number is shown exactly as passed in.
		levelIdText.Text= string.Format("{0}",levelId);

		isVisible = true;
	}
	
	public void Hide()
	{
		isVisible = false;
		GUIController.instance.greyPanel.Dismiss();
		panel.Dismiss(); 
	}
	
	
	public void OnBackButton()
	{
		backBtnPanel.BringIn();
		StartCoroutine(scheduledHide(backBtnPanel, 0.05f));
	}
	
	IEnumerator scheduledHide(UIPanel p, float time)
	{
		yield return new WaitForSeconds(time);
		p.Dismiss();
		// Hide also dismisses the grey overlay that Show brought in.
		Hide();
	}
}
