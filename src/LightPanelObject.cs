using UnityEngine;
/// <summary>
/// A wrapper class that manages whether a panel should be shown.
/// </summary>
public class LightPanelObject : LightObject {

	public UIPanel lightPanel;

	public override void showLight(){
			// Checked before the base call sets the flag, so repeated calls bring the panel in
			// only once.
			if(!lightShown){
				lightPanel.BringIn();
			}
			base.showLight();
	}

	public override void hideLight(){
			if(lightShown){
				lightPanel.Dismiss();
			}
			base.hideLight();
	}

	
}
