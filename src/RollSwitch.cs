/*
 * Label button that cycles the stored roll setting through its three values and shows the matching
 * text.
 */
using UnityEngine;

public class RollSwitch: Singleton<RollSwitch>
{
	public int currentRollState;

	void Start () 
	{
		_ = Singleton<RollSwitch>.Instance;

		refreshRollStateText();
	}

	public void refreshRollStateText() 
	{
		currentRollState = Singleton<SharedStorage>.Instance.getCurrentRollState();

		if(currentRollState == 0) {
			GetComponent<UILabel>().text = "ALWAYS ON";

		} else if(currentRollState == 1) {
			GetComponent<UILabel>().text = "OFF IN COMBAT";

		} else if(currentRollState == 2) {
			GetComponent<UILabel>().text = "ALWAYS OFF";

		} else {
			Debug.LogError("Unkowen roll state");
		}
	}

	public void onRollSwitchClicked() 
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");

		// Steps 0 → 1 → 2, then wraps back to 0.
		currentRollState ++;

		if(currentRollState > 2) {
			currentRollState= 0;
		}

		// The setting is stored first, and the label is then reread from storage.
		Singleton<SharedStorage>.Instance.setCurrentRollState(currentRollState);

		refreshRollStateText();
	}
}
