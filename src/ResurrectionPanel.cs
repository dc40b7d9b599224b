/*
 * Runs the resurrection prompt shown after death. Each button first brings in its own highlight
 * panel. A short coroutine then dismisses the highlight and either gives up (back) or tries to pay
 * for a resurrection. If the player has too little money, the gold purchase panel opens and this
 * panel stays up.
 */
using UnityEngine;
using System.Collections;

public class ResurrectionPanel : MonoBehaviour {

	public UIPanel panel;
	public UIPanel resuBtnPanel;
	public UIPanel backBtnPanel;
	
	public bool IsVisible{ get{return isVisible; }}
	
	private bool isVisible = false;

	/// <summary>
	/// Price taken from GameManager's money on each successful resurrection.
	/// </summary>
	private int resurrectCost = 120;

	public void Show()
	{
		panel.BringIn();
		isVisible = true;
		// Input is re-enabled here, so the player can use the buttons as soon as the panel
		// appears.
		GameManager.instance.EnableInput();
	}
	
	public void Hide()
	{
		isVisible = false;
		panel.Dismiss(); 
	}
	
	public void OnResurrectionButton()
	{
		resuBtnPanel.BringIn();
		StartCoroutine(scheduledHide(resuBtnPanel, 0.05f));
	}
	
	public void OnBackButton()
	{
		backBtnPanel.BringIn();
		StartCoroutine(scheduledHide(backBtnPanel, 0.05f));
	}

	/// <summary>
	/// Only the goods name "汽水" is recognised. It needs at least 80, and the method returns a
	/// shortage or success message. Any other name returns the "not in shop" message.
	/// </summary>
	public string BuyGoods(int needMoney,string goods){
		if (goods == "汽水") {
			if (needMoney < 80){
				Debug.Log("你给我买"+ goods+"的钱不够");
				return "你给我买"+ goods + "的钱不够";
			}
			Debug.Log("我买到汽水了");
			return "我买到汽水了";
		}
		return "店里没有"+goods  ;
	}

	IEnumerator scheduledHide(UIPanel p, float time)
	{
		// The 0.05 s wait lets the pressed highlight show before the panel acts on the press.
		yield return new WaitForSeconds(time);
		p.Dismiss();
		
		// back button pressed
		if (p == backBtnPanel)
		{
			Hide();
			
			GameEngine.instance.ContinueDead(0);
			yield break;
		}
		else
		{
			// With 120 or more the money is deducted and the chopper resurrects. Otherwise the
			// gold panel opens.
			if(GameManager.instance.getCurrentMoney() >= resurrectCost)
			{
				OnResurect();
			}
			else
			{
				ShowMoreMoneyPanel();
			}
		}
	}
	
	private void OnResurect()
	{
		GameManager.instance.decreaseMoney(resurrectCost);
		GameEngine.instance.OnChopperResurrect();
		Hide();
	}
	
	private void ShowMoreMoneyPanel(){
		GUIController.instance.ShowGoldInAppsPanel();
		
	}
}
