/*
 * Full-width text label that hides itself at startup and shows a given message on request.
 */
using UnityEngine;

public class OnScreenInstructions : Singleton<OnScreenInstructions> 
{
	void Start () 
	{
		_ = Singleton<OnScreenInstructions>.Instance;

		// Leaves 100 units on each side: a virtual width of 1728 gives 1528. Because Start
		// deactivates the object, later activations do not rerun it.
		GetComponent<UILabel>().width = (int)(Singleton<NGUIManager>.Instance.screenWidth - 200);

		gameObject.SetActive(false);
	}
	
	public void showInstructionsLabel (string pWaitingText = "Please wait...") 
	{
		GetComponent<UILabel>().text = pWaitingText;

		gameObject.SetActive(true);
	}

	public void hideInstructionsLable () 
	{
		gameObject.SetActive(false);
	}
}
