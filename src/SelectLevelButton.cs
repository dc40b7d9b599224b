/*
 * Drives one level button on the level select screen. init labels it and hooks the press handler.
 * updateUnlockedState toggles the locked and unlocked visuals, lights stars up to the earned
 * count, and for levels 20, 28, 36 and 44 shows a chopper icon until the matching chopper is
 * unlocked. A press either starts the level through GameEngine or, after a 0.1 s input block,
 * opens the unlock-character or unlock-stage panel. The animate methods use delayed coroutines to
 * reveal stars and dismiss the lock overlay.
 */
using UnityEngine;
using System.Collections;

public class SelectLevelButton : MonoBehaviour {

	protected GameEngine gameEngine;
	public int buttonId = 0;

    public GameObject unlockedObject;
	public GameObject lockedObject;
	public UIButton3D button;

	protected LevelType type;

	protected bool unlocked = false;
	public SpriteText buttonLabel;
	
	public TwoStateImage[] stars;

	protected UIPanel pan;

	public StageChopperIcon chopperIcon;

	public void init(GameEngine en, LevelType t, int id, bool un, int stars)
	{
		buttonId = id;

		// The label is 1-based while buttonId stays 0-based.
		buttonLabel.Text = string.Empty + (id+1);
		gameEngine = en;
		type = t;
		button.AddValueChangedDelegate(onPressed);
		updateUnlockedState(un, stars);
			
		// The UIPanel is looked up last, so onPressed cannot run correctly before init.
		pan = GetComponent<UIPanel>();
	}

	public void setUnlocked()
	{
		unlocked = true;

		unlockedObject.SetActive(true);
		lockedObject.SetActive(false);
		chopperIcon.Hide();
	}
	
	/// <summary>
	/// Lit stars are switched off and then brought back one by one, 0.2 s apart. Example: time 1
	/// with three lit stars reveals them at 1, 1.2 and 1.4.
	/// </summary>
	public void animateStars(float time)
	{
		float startTime = time; 
		float diffTime = 0.2f;
		
		for(int i = 0; i < stars.Length; i++)
		{
			if(stars[i].isEnabled())
			{
				stars[i].setEnabled(false);
				StartCoroutine(scheduledPanelShowHide(true, stars[i].enabledObject.GetComponent<UIPanel>(), startTime));
				startTime += diffTime;
			}
		}
	}

	/// <summary>
	/// Only for an unlocked level: the lock overlay is shown again and then dismissed after the
	/// delay, animating the unlock.
	/// </summary>
	public void animateUnlocked(float time)
	{
		if(unlocked)
		{
			lockedObject.SetActive(true);

			UIPanel locPan = lockedObject.GetComponent<UIPanel>();

			StartCoroutine(scheduledPanelShowHide(false, locPan, time));
		}
	}
	
	IEnumerator scheduledPanelShowHide(bool show, UIPanel pan, float time)
	{
		yield return new WaitForSeconds(time);
		if(show)
		{
			// The star's enabled object may have been deactivated, and it has to be active before
			// BringIn.
			if(!pan.gameObject.activeInHierarchy)
			{
				pan.gameObject.SetActive(true);
			}
			pan.BringIn();
		}
		else
		{
			pan.Dismiss(); 
		}
	}

	public void updateUnlockedState(bool un, int starsL)
	{
		unlocked = un; 

		if(unlocked)
		{
            unlockedObject.SetActive(true);
			lockedObject.SetActive(false);

			// Example: starsL 2 with three stars lights the first two and clears the third.
			for(int i = 0; i < stars.Length; i++)
			{
				if(i < starsL)
				{
					stars[i].setEnabled(true);
				}
				else
				{
					stars[i].setEnabled(false);
				}
			}

			chopperIcon.Hide();
		}
		else
		{
			// Each of these levels is tied to a chopper id: 20 to 13, 28 to 15, 36 to 19 and 44 to
			// 21. The icon shows only while that chopper is still locked.
			if(buttonId == 20 || buttonId == 28 || buttonId == 36 || buttonId == 44)
			{
				switch(buttonId)
				{
				case 20:
					if(!GameManager.instance.isChopperUnlocked(13))
					{
						chopperIcon.Show(buttonId);
					}
					else{chopperIcon.Hide();}
					break;
				case 28:
					if(!GameManager.instance.isChopperUnlocked(15))
					{
						chopperIcon.Show(buttonId);
					}
					else{chopperIcon.Hide();}
					break;
				case 36:
					if(!GameManager.instance.isChopperUnlocked(19))
					{
						chopperIcon.Show(buttonId);
					}
					else{chopperIcon.Hide();}
					break;
				case 44:
					if(!GameManager.instance.isChopperUnlocked(21))
					{
						chopperIcon.Show(buttonId);
					}
					else{chopperIcon.Hide();}
					break;
				}
			}
			else
			{
				chopperIcon.Hide();
			}

			unlockedObject.SetActive(false);
			lockedObject.SetActive(true);

        }
	}

    public void onPressed(IUIObject obj)
	{
		// The press highlight is brought in on both the unlocked and the locked path.
		pan.BringIn();
		if(unlocked)
		{
			gameEngine.onLevelPressed(buttonId, type);
		}
		else
		{
			// The same four level ids send the player to the character unlock panel instead of the
			// stage one.
			if(buttonId == 20 || buttonId == 28 || buttonId == 36 || buttonId == 44)
			{
				StartCoroutine(ShowUnlockCharacterPanel());
			}
			else
			{
				StartCoroutine(ShowUnlockStatePanel());
			}

			gameEngine.playLocked();

		}
	}

	IEnumerator ShowUnlockCharacterPanel()
	{
		// Blocking input for 0.1 s stops further taps while the panel is on its way in.
		GameManager.instance.DisableInput();
		yield return new WaitForSeconds(0.1f);
		GameManager.instance.EnableInput();
		GUIController.instance.unlockCharacterPanel.Show(buttonId, true);
		
	}

	IEnumerator ShowUnlockStatePanel()
	{
		GameManager.instance.DisableInput();
		yield return new WaitForSeconds(0.1f);
		GameManager.instance.EnableInput();
		GUIController.instance.unlockStagePanel.Show(buttonId);
	}
}
