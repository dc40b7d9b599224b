/*
 * Runs the gold shop screen on top of a scrolled area. Each BuyProduct_N method starts an in-app
 * purchase of one product through the game manager and passes the same success and failure
 * callbacks. On success, the amount the purchase reports is added to the player's money, the total
 * on screen is refreshed, a player stat is raised and a message is shown. On failure, a try-later
 * message is shown. Update runs the base scrolling only while the in-app screen is visible and the
 * chopper panel is hidden.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class GoldShop : ScrolledArea {

    public void BuyProduct_1() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_40, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    public void BuyProduct_2() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_100, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    public void BuyProduct_3() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_250, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    public void BuyProduct_4() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_350, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    public void BuyProduct_5() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_450, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    public void BuyProduct_6() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_1, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    public void BuyProduct_7() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_150, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    public void BuyProduct_8() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_600, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    public void BuyProduct_9() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_800, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    public void BuyProduct_10() {
        GameManager.instance.PurchaseProduct(InAppProduct.BUY_1000, new OnMoneyPurchased(onProductSuccess), new OnActionDone(onProductFailed));
    }

    void onProductSuccess(int money) {
        // money is the amount the purchase callback reports, so it never comes from the product
        // button that was pressed.
        GameManager.instance.increaseMoney(money);
        GUIController.instance.showTotalMoney(GameManager.instance.getCurrentMoney(), true);
        GameManager.instance.IncreasePlayerStat(StatType.InAppsBoughtCount, 0);
        string message = "Gold purchased!\nYou have " + money + " more!";
        GUIController.instance.ShowInAppsProgressMessage(message);
    }

    void onProductFailed() {
        string message = "Operation failed, please try later";
        GUIController.instance.ShowInAppsProgressMessage(message);
    }


    public override void setVisible(bool flag) {
        base.setVisible(flag);
        if (flag) {
            // Each time the shop becomes visible, it focuses on the point (0, 4, 0).
            focusOn(new Vector3(0, 4, 0));
        }
    }

    protected override void handleScrollig() {
        // On the frame the mouse is pressed, records the world-space press point and the scrolled
        // object's local position before the base drag code runs, so a drag is measured from where
        // the press began.
        if (Input.GetMouseButtonDown(0)) {
            startPressPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            startTransformPos = scrolledObject.localPosition;
        }
        base.handleScrollig();
    }

    protected override void Update() {
        // While the chopper panel is open over the shop, scrolling input is ignored.
        if (!GUIController.instance.IsInAppVisible || GUIController.instance.chopperPanel.IsVisible) {
            return;
        }
        base.Update();
    }
    
    /// <summary>
    /// Waits half a second, then shows the chopper panel for the given id. Input is enabled again
    /// only after the panel is shown.
    /// </summary>
    IEnumerator WaitForShowPanel(int chopperId) {
        yield return new WaitForSeconds(0.5f);
        GUIController.instance.chopperPanel.OnShow(chopperId);
        GameManager.instance.EnableInput();
    }

}
