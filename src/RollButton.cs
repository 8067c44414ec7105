/*
 * Slides the roll button on or off screen depending on the stored roll setting and combat mode,
 * and on a click makes the selected player roll forward. Start fixes an on-screen spot and a
 * hidden spot 500 units to the right. Show and hide use the same arrive-or-retry pattern as
 * NGUIManager's pause button.
 */
using UnityEngine;

public class RollButton : Singleton<RollButton> 
{
	private Vector3 showPos;

	private Vector3 hidePos;

	private GameObject buttonTexture;
	
	void Start () 
	{
		_ = Singleton<RollButton>.Instance;

		// Placed 50 units in from the right edge and 280 above the bottom, using NGUIManager's
		// virtual size, which is set only once NGUIManager.Start has run.
		transform.localPosition = new Vector3(Singleton<NGUIManager>.Instance.screenWidth/2-50,-Singleton<NGUIManager>.Instance.screenHeight/2+280);

		buttonTexture = transform.FindChild("Texture").gameObject;

		showPos = transform.localPosition;

		hidePos = showPos + new Vector3(500,0,0);

		transform.localScale *= 0.7f;
	}
	
	public void showRollButton()
	{
		// When the setting rules rolling out, a show request becomes a hide.
		if(!isRollOffered()) {
			hideRollButton();
			return;
		}

		// Only x is checked, since both spots share the same height.
		if(GetComponent<iTween>() != null || Mathf.Abs(transform.localPosition.x - showPos.x) >1 ) {
			
			GetComponent<BoxCollider>().enabled = true;

			iTween.Stop(gameObject);

			iTween.MoveTo( gameObject, iTween.Hash("position",showPos, "islocal",true, "time",NGUIManager.guiAnimationSpeed, "easetype", iTween.EaseType.easeInOutQuad));

			CancelInvoke("hideRollButton");

			CancelInvoke("showRollButton");

			Invoke("showRollButton",NGUIManager.guiAnimationSpeed * 2);
		}
	}
	
	public void hideRollButton() 
	{
		if(GetComponent<iTween>() != null || Mathf.Abs(transform.localPosition.x - hidePos.x) >1 ) {
			
			GetComponent<BoxCollider>().enabled = false;

			iTween.Stop(gameObject);

			iTween.MoveTo( gameObject, iTween.Hash("position",hidePos, "islocal",true, "time",NGUIManager.guiAnimationSpeed, "easetype", iTween.EaseType.easeInOutQuad));

			CancelInvoke("showRollButton");

			CancelInvoke("hideRollButton");

			Invoke("hideRollButton",NGUIManager.guiAnimationSpeed * 2);
		}
	}
	
	/// <summary>
	/// The roll setting: 0 always on, 1 off in combat, 2 always off.
	/// </summary>
	private bool isRollOffered()
	{
		int rollState = Singleton<SharedStorage>.Instance.getCurrentRollState();

		return rollState == 0 || (rollState == 1 && !Singleton<GameController>.Instance.isOnCombatMode());
	}

	public void onRollButtonClicked() 
	{
		// A click is ignored when rolling is not offered, even if the button has not finished
		// sliding away.
		if(!isRollOffered()) {
			return;
		}

		// The texture pops to 1.2 as feedback before the roll starts.
		ButtonPop.popGameObjectAsButton(buttonTexture, 1.2f);

		Singleton<InputController>.Instance.selectedPlayer.rollFront();
	}
	
}
