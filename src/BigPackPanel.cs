/*
 * Runs a bundle purchase dialog. Show records which chopper the shop was showing and slides the
 * panel in. The buy and back buttons each flash their own small panel, and after 0.05 s a shared
 * coroutine either returns to the shop for that chopper or starts the BUY_BIG_PACK purchase. On
 * success the callback unlocks four choppers, selects one of them, rebuilds the map chopper,
 * refreshes four level buttons, reports a message and hides the dialog. On failure it only reports
 * a message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BigPackPanel : MonoBehaviour {
    public UIPanel panel;
    public UIPanel buyBtnPanel;
    public UIPanel backBtnPanel;
    private bool isVisible;
    /// <summary>
    /// Chopper index passed to Show and handed back to the shop by the back button; it stays -1
    /// until Show runs.
    /// </summary>
    private int currentChopperId = -1;
	
	public bool IsVisible
	{
		get { return isVisible; }
	}

    public void Show(int currentChopperId) {
        this.currentChopperId = currentChopperId;
        panel.BringIn();
        GameManager.instance.EnableInput();
        isVisible = true;
    }
    
    public void Hide() {
        isVisible = false;
        GUIController.instance.greyPanel.Dismiss();
        panel.Dismiss();
    }
    
    public void HideNow() {
        isVisible = false;
		GUIController.instance.greyPanel.DismissBack();
        panel.DismissBack();
    }

    public void OnBuyPanel() {
        buyBtnPanel.BringIn();
        StartCoroutine(scheduledHide(buyBtnPanel, 0.05f));
    }

    public void OnBackButton() {
        backBtnPanel.BringIn();
        StartCoroutine(scheduledHide(backBtnPanel, 0.05f));
    }

    IEnumerator scheduledHide(UIPanel p, float time)
	{
		yield return new WaitForSeconds(time);
        p.Dismiss();
        // Both buttons share this coroutine, so the panel reference decides which action follows
        // the flash.
        if (p == backBtnPanel) {
            GameEngine.instance.ShowShopHideAll(currentChopperId);
        } else {
            GameManager.instance.PurchaseProduct(InAppProduct.BUY_BIG_PACK,
                                                 new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
        }
    }

    void onProductSuccess(int money) {
        GameEngine.instance.playBought();
        GameEngine.instance.performBuyChopperForRMB(13);
        GameEngine.instance.performBuyChopperForRMB(15);
        GameEngine.instance.performBuyChopperForRMB(21);
        GameEngine.instance.performBuyChopperForRMB(19);
        
        // Makes index 21, one of the four just bought, the current chopper before the menu and map
        // are refreshed.
        GameManager.instance.setCurrentChopperIndex(21); 
        GameEngine.instance.showSelectedChopper();
        int cLevel = GameManager.instance.getCurrentLevelIndex();
        GameEngine.instance.levelsSelectHandler.setChopper(GameEngine.instance.menuChopper,
                                                           cLevel, cLevel);
        // Levels 1, 3, 5 and 7 are the ones ChopperPanel unlocks when the same four choppers are
        // bought singly, since enableNextLevel(0, 2, 4, 6) enables number + 1.
        GameEngine.instance.levelsSelectHandler.UpdateUnlockState(1);
        GameEngine.instance.levelsSelectHandler.UpdateUnlockState(3);
        GameEngine.instance.levelsSelectHandler.UpdateUnlockState(5);
        GameEngine.instance.levelsSelectHandler.UpdateUnlockState(7);
        GameManager.instance.IncreasePlayerStat(StatType.InAppsBoughtCount, 0);
        string addMessage = string.Format("Operation success, You have unlocked choppers big pack!");
        GUIController.instance.ShowInAppsProgressMessage(addMessage);
        Hide();
    }

    void onProductFailed() {
        string infoMessage = "Operation failed, please try later";
        GUIController.instance.ShowInAppsProgressMessage(infoMessage);
    }
}
