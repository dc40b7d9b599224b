/*
 * Shows the detail popup for one chopper. OnShow, given an index into chopperCircles, swaps in a
 * fresh preview model and shows a select button or a buy button copied from that circle's price
 * settings. It also lays out the stats, lives and smoke indicators. Buying charges gold through
 * the circle, or for RMB choppers starts an in-app purchase whose success unlocks the chopper and
 * enables a map level. Selecting hides the popup after 0.1 s and tells GameEngine to use
 * currentIndex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChopperPanel : MonoBehaviour {
    public UIPanel panel;
    public ChopperStats chopperStats;
    public Transform chopperParent;
    public ChopperCircle[] chopperCircles;
    public ChopperBuyButton buyButton;
    public GameObject selectButton;
    public Transform livesTransform;
    public Transform smokeTransform;
    public SpriteText chopperNameText;
    public SpriteText unlockText;
    public UIPanel buttonPanel;
    private bool isVisible;
    private Chopper currentChopper;
    /// <summary>
    /// Index of the chopper last shown; purchase callbacks and selection read it, so a later OnShow
    /// retargets them.
    /// </summary>
    private int currentIndex;

	public bool IsVisible
	{
		get { return isVisible; }
	}

    public void OnShow(int chopperIndex) {
        currentIndex = chopperIndex;
        if (currentChopper != null) {
            // Removes the previous preview at once so repeated opens do not stack models under
            // chopperParent.
            DestroyImmediate(currentChopper.gameObject);
        }
        GUIController.instance.greyPanel.BringIn();
        panel.BringIn();
        isVisible = true;
        // chopperIndex must be valid for chopperCircles; that circle supplies the price settings
        // and the preview position.
        ChopperCircle circle = chopperCircles[chopperIndex];
        if (GameEngine.instance.isChopperUnlocked(chopperIndex)) {
            buyButton.gameObject.SetActive(false);
            selectButton.SetActive(true);
        } else {
            buyButton.gameObject.SetActive(true);
            selectButton.SetActive(false);
            // Copies price and currency from the circle's own button, then OnShow redraws this
            // popup's button with them.
            buyButton.cost = circle.buyButton.cost;
            buyButton.unlockedByRMB = circle.buyButton.unlockedByRMB;
            buyButton.OnShow();
        }
        currentChopper = GameEngine.instance.InstantiateChopper(chopperIndex);
        if (currentChopper != null) {
            // Disabling the component and its colliders leaves the instance as a display model;
            // the layer change below applies to all its children.
            currentChopper.enabled = false;
            currentChopper.DeactivateColliders();
            currentChopper.transform.parent = chopperParent;
            // Places the model at the circle's own offset scaled by 1.42 and doubles its size.
            currentChopper.transform.localPosition = circle.chopperObj.transform.localPosition * 1.42f;
            currentChopper.transform.localScale = new Vector3(2f, 2f, 2f);
            GameEngine.instance.SetLayerRecursively(currentChopper.gameObject, LayerMask.NameToLayer("UI"));
            chopperNameText.Text = currentChopper.chopperName;
            CheckStageUnlockText(chopperIndex);

            bool hasLives = (currentChopper.lives > 1);
            // Smoke counts only when there is a single life, so lives and smoke are never both
            // shown.
            bool hasSmoke = (currentChopper.smokeEmitter != null && !hasLives);
            chopperStats.ChangeLivesState(hasLives);
            chopperStats.SetStatValue(ChopperStat.Speed, currentChopper.initialSpeed);
            chopperStats.SetStatValue(ChopperStat.Acceleration, currentChopper.speedChangeDelta);
            chopperStats.SetStatValue(ChopperStat.Deceleration, currentChopper.speedChangeDeltaFall);
            if (hasSmoke) {
                chopperStats.SetSmoke(currentChopper.smokeEmitter.startColor);
            } else {
                chopperStats.HideSmoke();
            }
            // With neither indicator the stats block sits at y 0.3; otherwise it rises to 0.6, and
            // because only one indicator can apply, the active one is placed at x 0.
            if (!hasLives && !hasSmoke) {
                chopperStats.transform.localPosition = new Vector3(0f, 0.3f, 0f);
            } else {
                chopperStats.transform.localPosition = new Vector3(0f, 0.6f, 0f);
                if (hasLives && !hasSmoke) {
                    livesTransform.localPosition = new Vector3(0f, -1.6f, 0f);
                } else {
                    livesTransform.localPosition = new Vector3(1f, -1.6f, 0f);
                }
                if (!hasLives && hasSmoke) {
                    smokeTransform.localPosition = new Vector3(0f, -1.6f, 0f);
                } else {
                    smokeTransform.localPosition = new Vector3(-1f, -1.6f, 0f);
                }
            }
        }
    }

    public void OnHide() {
        isVisible = false;
        GUIController.instance.greyPanel.Dismiss();
        panel.Dismiss();
    }

    private void CheckStageUnlockText(int index) {
        unlockText.gameObject.SetActive(false);
        int stage = -1;
        // Indices 13, 15, 19 and 21 get a stage label and move the name up by 0.25; every other
        // index hides the label and keeps the name at y 0.
        switch (index) {
            case 13: stage = 2; break;
            case 15: stage = 4; break;
            case 19: stage = 6; break;
            case 21: stage = 8; break;
        }
        if (stage > 0) {
            unlockText.gameObject.SetActive(true);
            chopperNameText.transform.localPosition = new Vector3(2.2f, 0.25f, -0.1f);
            switch (stage) {
                case 2: unlockText.Text = string.Format("解锁第二阶段"); break;
                case 4: unlockText.Text = string.Format("解锁第四阶段"); break;
                case 6: unlockText.Text = string.Format("解锁第六阶段"); break;
                case 8: unlockText.Text = string.Format("解锁第八阶段"); break;
            }
        } else {
            chopperNameText.transform.localPosition = new Vector3(2.2f, 0f, -0.1f);
        }
    }

    public void OnSelectButton() {
        showClick();
        // Started by name, so the coroutine method must keep the name OnSelectDelay.
        StartCoroutine("OnSelectDelay");
    }

    IEnumerator OnSelectDelay() {
        // Input is disabled before the 0.1 s wait so no further taps land while the popup closes.
        GameManager.instance.DisableInput();
        yield return new WaitForSeconds(0.1f);
        OnHide();
        GameEngine.instance.playSelected();
        GameEngine.instance.selectChopper(currentIndex);
	}

    public void OnBuyButton() {
        showClick();
        if (!buyButton.unlockedByRMB) {
            // Gold path: a successful buy swaps to the select button and refreshes the gold
            // display, if a GameEngine object is found by name.
            if (chopperCircles[currentIndex].OnBuyChopperForGold()) {
                ChangeBuyButtonForSelect();
                GameObject gameEngine = GameObject.Find("GameEngine");
                if (gameEngine != null) {
                    gameEngine.GetComponent<GameEngine>().UpdateGold();
                }
            }
        } else {
            // Indices 15, 19 and 21 have their own products; every other RMB chopper, index 13
            // included, uses BUY_CHOPPER_4.
            InAppProduct prod = InAppProduct.BUY_CHOPPER_4;
            switch (currentIndex) {
                case 15: prod = InAppProduct.BUY_CHOPPER_6; break;
                case 19: prod = InAppProduct.BUY_CHOPPER_20; break;
                case 21: prod = InAppProduct.BUY_CHOPPER_30; break;
            }
            GameManager.instance.PurchaseProduct(prod, new OnMoneyPurchased(onProductSuccess),
                                                 new OnActionDone(onProductFailed));
        }
    }

    public void OnCloseButton() {
        OnHide();
    }

    protected void showClick() {
        if (buttonPanel != null) {
            buttonPanel.BringIn();
            StartCoroutine(scheduledHide(buttonPanel, 0.05f));
        }
    }

    IEnumerator scheduledHide(UIPanel p, float time)
	{
		yield return new WaitForSeconds(time);
		p.Dismiss();
	}

    private void ChangeBuyButtonForSelect() {
        buyButton.gameObject.SetActive(false);
        selectButton.SetActive(true);
    }

    private void onProductSuccess(int money) {
        chopperCircles[currentIndex].OnBuyChopperForRMB();
        ChangeBuyButtonForSelect();
        GameEngine.instance.playBought();
        // Enables the level after 0, 2, 4 or 6, that is level 1, 3, 5 or 7, when GameManager
        // reports it unlocked.
        switch (currentIndex) {
            case 13: GameEngine.instance.levelsSelectHandler.enableNextLevel(0, LevelType.NORMAL); break;
            case 15: GameEngine.instance.levelsSelectHandler.enableNextLevel(2, LevelType.NORMAL); break;
            case 19: GameEngine.instance.levelsSelectHandler.enableNextLevel(4, LevelType.NORMAL); break;
            case 21: GameEngine.instance.levelsSelectHandler.enableNextLevel(6, LevelType.NORMAL); break;
        }
        GameManager.instance.IncreasePlayerStat(StatType.InAppsBoughtCount, 0);
        // Reads the name from the label OnShow set, so the message names the chopper shown at
        // purchase time.
        string addMessage = string.Format("Operation success, You have unlocked {0}!", chopperNameText.Text);
        GUIController.instance.ShowInAppsProgressMessage(addMessage);
    }

    private void onProductFailed() {
        string infoMessage = "Operation failed, please try later";
        GUIController.instance.ShowInAppsProgressMessage(infoMessage);
    }
}
