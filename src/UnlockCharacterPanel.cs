/*
 * Shows which chopper must be unlocked to play a gated level, mapping the level id to one of four
 * icons and a chopper id. The back button closes the panel and the grey overlay. The shop button
 * closes only the panel and asks GameEngine to open the shop at that chopper. Both buttons show a
 * highlight and act after a 0.05 s delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockCharacterPanel : MonoBehaviour {

	public UIPanel panel;
	public GameObject[] chopperObjs;
	public UIPanel shopBtnPanel;
	public UIPanel backBtnPanel;
	public SpriteText toPlayMsgText;
	
	public bool IsVisible{ get{return isVisible; }}
	
	private bool isVisible = false;
	private int currentChopperId = -1;

	
	public void Show(int levelId, bool fromLevelSelect)
	{
		GUIController.instance.greyPanel.BringIn();
		panel.BringIn();

		for(int i = 0; i < chopperObjs.Length; i++)
		{
			chopperObjs[i].SetActive(false);
		}

		// Stays -1 for any level id outside the four cases, and that value is what the shop button
		// then passes on.
		currentChopperId = -1;

		// Same level-to-chopper mapping that SelectLevelButton uses for its lock check.
		switch(levelId)
		{
		case 20:
			chopperObjs[0].SetActive(true);
			currentChopperId = 13;
			break;
		case 28:
			chopperObjs[1].SetActive(true);
			currentChopperId = 15;
			break;
		case 36:
			chopperObjs[2].SetActive(true);
			currentChopperId = 19;
			break;
		case 44:
			chopperObjs[3].SetActive(true);
			currentChopperId = 21;
			break;
		}

		if(fromLevelSelect)
		{
			toPlayMsgText.Text = "才可以玩这一关噢!";
		}
		else
		{
			toPlayMsgText.Text = "才可以玩这一关噢!";
		}

		isVisible = true;
	}
	
	/// <summary>
	/// The shop path passes false, so the grey overlay stays up for the shop.
	/// </summary>
	public void Hide(bool dismissGrey)
	{
		isVisible = false;
		if(dismissGrey)
		{
			GUIController.instance.greyPanel.Dismiss();
		}
		panel.Dismiss(); 
	}

	/// <summary>
	/// Uses DismissBack on both the overlay and the panel, not Dismiss.
	/// </summary>
	public void HideNow()
	{
		isVisible = false;
		GUIController.instance.greyPanel.DismissBack();
		panel.DismissBack(); 
	}
	
	public void OnShopButton()
	{
		shopBtnPanel.BringIn();
		StartCoroutine(scheduledHide(shopBtnPanel, 0.05f));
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

		// back button pressed
		if (p == backBtnPanel)
		{
            Hide(true);
        }
        else
        {
            Hide(false);
            // currentChopperId comes from the last Show call.
            GameEngine.instance.ShowShopHideAll(currentChopperId);
        }
    }
}
