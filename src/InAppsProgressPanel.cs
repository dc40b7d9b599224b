/*
 * Shows purchase status in two states. Show brings the panel in with only the processing
 * indicator. SetProgressText swaps that for the message and an OK button and re-enables input. OK
 * flashes the button panel, dismisses it after 0.05 s and hides the dialog after another 0.05 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InAppsProgressPanel : MonoBehaviour {
    public UIPanel panel;
    public UIPanel buttonPanel;
    public SpriteText progressText;
    public GameObject processingObj;
    public GameObject buttonObj;

    public void Show() {
        panel.BringIn();
        processingObj.SetActive(true);
        progressText.gameObject.SetActive(false);
        buttonObj.SetActive(false);
    }

    public void SetProgressText(string msgText) {
        processingObj.SetActive(false);
        progressText.gameObject.SetActive(true);
        progressText.Text = msgText;
        buttonObj.SetActive(true);
        GameManager.instance.EnableInput();
    }

    public void Hide() {
        panel.Dismiss();
    }

    public void OnOkButton() {
        showClick();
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

        yield return new WaitForSeconds(time);
        Hide();
	}
}
