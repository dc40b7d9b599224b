/*
 * Controls one chopper slot in the selection grid, showing an active circle for an unlocked
 * chopper or its buy button otherwise, refreshed from GameEngine on Start and OnShow. Clicks open
 * ChopperPanel at this index. That panel calls back into the gold and RMB purchase methods here,
 * which record the stat, perform the buy and refresh the slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChopperCircle : MonoBehaviour {
    public int chopperIndex;
    public GameObject circleActive;
    protected GameEngine gameEngine;
    public bool unlockedByFacebook;
    public GameObject chopperObj;
    public ChopperBuyButton buyButton;
    private UIPanel pan;

    public ChopperCircle() {
    }

    void Start() {
        gameEngine = GameEngine.getInstance();
        // gameEngine is first assigned here, so OnShow and the buy methods rely on Start having
        // run.
        setActive(gameEngine.isChopperUnlocked(chopperIndex));
        pan = GetComponent<UIPanel>();
    }

    public void OnShow() {
        setActive(gameEngine.isChopperUnlocked(chopperIndex));
    }

    public void OnChopperClick() {
        showClick();
        GUIController.instance.chopperPanel.OnShow(chopperIndex);
    }

    public bool OnBuyChopperForGold() {
        // Returns false and plays the locked sound when the chopper cannot be bought; ChopperPanel
        // switches to its select button only on true.
        if (gameEngine.canBuyChopper(chopperIndex)) {
            GameManager.instance.IncreasePlayerStat(StatType.ChopperBoughtCount, 0);
            gameEngine.performBuyChopper(chopperIndex);
            if (!unlockedByFacebook) {
                gameEngine.playBought();
                setActive(gameEngine.isChopperUnlocked(chopperIndex));
            } else {
                // For Facebook-unlocked slots the sound and slot refresh come after 2 s instead of
                // at once.
                StartCoroutine(scheduledShow(2f));
            }
            return true;
        } else {
            gameEngine.playLocked();
            return false;
        }
    }

    public void OnBuyChopperForRMB() {
        GameManager.instance.IncreasePlayerStat(StatType.ChopperBoughtCount, 0);
        gameEngine.performBuyChopperForRMB(chopperIndex);
        gameEngine.playBought();
        setActive(gameEngine.isChopperUnlocked(chopperIndex));
    }

    IEnumerator scheduledShow(float time)
	{
		yield return new WaitForSeconds(time);
        gameEngine.playBought();
        setActive(gameEngine.isChopperUnlocked(chopperIndex));
    }

    public void selectChopper() {
        showClick();
        GUIController.instance.chopperPanel.OnShow(chopperIndex);
    }

    protected void showClick() {
        // pan is the UIPanel on this same object; without one, a click still opens the panel but
        // with no flash.
        if (pan != null) {
            pan.BringIn();
            StartCoroutine(scheduledHide(pan, 0.05f));
        }
    }

    IEnumerator scheduledHide(UIPanel p, float time)
	{
		yield return new WaitForSeconds(time);
		p.Dismiss();
	}

    protected void setActive(bool flag) {
        if (flag) {
            buyButton.gameObject.SetActive(false);
            circleActive.SetActive(true);
        } else {
            circleActive.SetActive(false);
            buyButton.gameObject.SetActive(true);
            // Redraws price and currency icons each time the buy button reappears.
            buyButton.OnShow();
        }
    }
}
