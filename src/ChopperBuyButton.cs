/*
 * Shows a chopper's price, switching between the coin and RMB icons by unlockedByRMB, and forwards
 * clicks to its ChopperCircle.
 */
using UnityEngine;

public class ChopperBuyButton : MonoBehaviour {
    public ChopperCircle chopperCircle;
    public bool unlockedByRMB;
    public SpriteText priceText;
    public GameObject coinObj;
    public GameObject rmbObj;
    public int cost = 100;

    public ChopperBuyButton() {
    }

    public void OnShow() {
        if (unlockedByRMB) {
            rmbObj.SetActive(true);
            coinObj.SetActive(false);
        } else {
            rmbObj.SetActive(false);
            coinObj.SetActive(true);
        }
        // Callers that change cost or unlockedByRMB must call OnShow again for the display to
        // follow.
        priceText.Text = cost.ToString();
    }

    public void OnClick() {
        chopperCircle.OnChopperClick();
    }
}
