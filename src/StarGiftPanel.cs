/*
 * Runs the star gift flow. Show computes the next star goal from the number of gifts already taken
 * and enables the gift button only when the player's total stars reach it. Pressing get swaps the
 * main panel for a congratulations panel. Confirming then awards 200 money, counts the gift and
 * refreshes the level select gift button. Each button shows a highlight first and acts after a
 * 0.05 s delay.
 */
using UnityEngine;
using System.Collections;

public class StarGiftPanel : MonoBehaviour {

	public UIPanel panel;
	public UIPanel buttonPanel;
	public UIPanel confirmButtonPanel;
	public UIPanel congratsPanel;

	public UIButton giftButton;

	public SpriteText titleText;
	public SpriteText confirmTitleText;
	public SpriteText starValueText;
	public SpriteText youHaveStarValueText;

	public bool IsVisible{ get{return isVisible; }}
	
	private bool isVisible = false;

	public void Show()
	{
		GUIController.instance.greyPanel.BringIn();
		panel.BringIn();

		int giftsTaken = GameManager.instance.GiftTaken;
		// The goal grows by 18 per gift: 0 taken gives 18, and 2 taken gives 54.
		int goal = 18 + giftsTaken*18;

		titleText.Text = string.Format("NO. {0} STAR GIFT", goal);
		confirmTitleText.Text = titleText.Text;
		starValueText.Text = goal.ToString();
		youHaveStarValueText.Text = GameManager.instance.GetAllStars().ToString();

		if(GameManager.instance.GetAllStars() >= goal)
		{
			giftButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		else
		{
			giftButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}

		isVisible = true;
	}
	
	public void OnHide()
	{
		isVisible = false;
		GUIController.instance.greyPanel.Dismiss();
		panel.Dismiss(); 
	}

	/// <summary>
	/// Dismisses only the main panel, with DismissBack. isVisible and the grey overlay stay as they
	/// are.
	/// </summary>
	public void HideNow()
	{
		panel.DismissBack();
	}

	public void OnGetButton()
	{
		buttonPanel.BringIn();
		StartCoroutine(scheduledHide(buttonPanel, 0.05f));

	}

	IEnumerator scheduledHide(UIPanel p, float time)
	{
		yield return new WaitForSeconds(time);
		p.Dismiss();
		
		// The confirm press claims the gift, closes the congratulations panel and the grey
		// overlay, and marks the panel hidden.
		if (p == confirmButtonPanel)
		{
			GameManager.instance.increaseMoney(200);
			GameManager.instance.IncreaseGiftTaken();
			GUIController.instance.levelsSelectPanel.UpdateGiftButton();
			isVisible = false;
			GUIController.instance.greyPanel.Dismiss();
			congratsPanel.Dismiss();
		}
		else
		{
			// The get press keeps isVisible true and leaves the grey overlay up, so the
			// congratulations step is still covered.
			congratsPanel.BringIn();
			HideNow();
		}
	}

	public void OnCloseButton()
	{
		OnHide();
	}

	public void OnConfirmButton()
	{
		confirmButtonPanel.BringIn();
		StartCoroutine(scheduledHide(confirmButtonPanel, 0.05f));
	}
}
