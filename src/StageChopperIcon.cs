/*
 * Shows the one chopper icon matching a gated level id, or hides the whole group. Show always
 * activates the parent and clears every icon first, so only the matching icon stays visible.
 */
using UnityEngine;

public class StageChopperIcon : MonoBehaviour {

	public GameObject parentObj;
	public GameObject[] chopperObjs;
	public bool IsVisible{ get{return isVisible; }}
	private bool isVisible = false;
	
	public void Show (int levelId) {

		parentObj.SetActive(true);
		for(int i = 0; i < chopperObjs.Length; i++)
		{
			chopperObjs[i].SetActive(false);
		}

		// Level ids outside 20, 28, 36 and 44 leave the parent active with no icon shown.
		switch(levelId)
		{
		case 20:
			chopperObjs[0].SetActive(true);
			break;
		case 28:
			chopperObjs[1].SetActive(true);
			break;
		case 36:
			chopperObjs[2].SetActive(true);
			break;
		case 44:
			chopperObjs[3].SetActive(true);
			break;
		}
		
		isVisible = true;
	}
	
	public void Hide()
	{
		isVisible = false;
		parentObj.SetActive(false);
	}
}
