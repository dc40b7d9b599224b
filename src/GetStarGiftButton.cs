/*
 * Displays progress toward an 18-star gift. SetUp fills the bar, writes count/18 and enables the
 * button only at 18 or more. A click flashes the panel for 0.05 s, then opens the star gift panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GetStarGiftButton : MonoBehaviour {
    public UIPanel panel;
    public Image progessBar;
    public SpriteText giftText;
    public UIButton giftButton;

    public void SetUp(float lerp, int count) {
        progessBar.fillAmount = lerp;
        giftText.Text = string.Format("{0}/18", count);
        if (count < 18) {
            giftButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        } else {
            giftButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

    public void OnButtonClick() {
        panel.BringIn();
        StartCoroutine(scheduledHide(panel, 0.05f));
    }

    IEnumerator scheduledHide(UIPanel p, float time)
	{
		yield return new WaitForSeconds(time);
		p.Dismiss();
        GUIController.instance.starGiftPanel.Show();
    }
}
