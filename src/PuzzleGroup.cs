using UnityEngine;

/// <summary>
/// Unlocks every child LockedGate once the pressed count reaches the number of gate buttons, switch
/// buttons and spell switches found at Start.
/// </summary>
public class PuzzleGroup : MonoBehaviour
{
	bool isPuzzleSolved = false;

	int totalButtons;
	int totalPressedButtons;

	bool useCutScene = true;

	// Use this for initialization
	void Start ()
	{
		// switch and gate button no need to be connected with puzzle group
		// otherwise you will need gate animation and restriction to be reconstructed
		// timed switch will be default for timed animations
		// a bools to indecate if no cut scene will be displayed

		int gateButtons = this.GetComponentsInChildren<GateButton>().Length;
		// The total is counted once at Start, so buttons added later are not included.
		int switchButtons = this.GetComponentsInChildren<SwitchButton>().Length;
		int spellSwitchs = this.GetComponentsInChildren<SpellSwitch>().Length;
		// spell switch and timed switch are single only but cant pass alone
		totalButtons = switchButtons + gateButtons + spellSwitchs;

		// Gates start locked with no animation, so the level opens already in its locked state.
		disableGate(false);
		// A TimedSwitch anywhere in the group turns off the unlock cut scene for every gate.
		if (this.GetComponentInChildren<TimedSwitch> () != null) {
			useCutScene = false;
		} else {
			useCutScene = true;
		}
	}

	public int getTotalButtons()
	{
		return totalButtons;
	}

	public void onePuzzleButtonPressed()
	{
		totalPressedButtons ++;
		// Restarting the 0.2 second wait merges quick press and unpress pairs into one check, so
		// the gates do not flicker.
		CancelInvoke("refreshPuzzleStatus");
		Invoke("refreshPuzzleStatus", 0.2f);
	}

	public void onePuzzleButtonUnPressed()
	{
		totalPressedButtons --;
		CancelInvoke("refreshPuzzleStatus");
		Invoke("refreshPuzzleStatus", 0.2f);
	}

	public void refreshPuzzleStatus ()
	{
		if ( ! isPuzzleSolved )
		{
			// Uses >= so an unlock still happens if presses are counted more than once.
			if ( totalPressedButtons >= totalButtons )
			{
				isPuzzleSolved = true;
				enableGate();
			}
		} else {
			// A solved group locks again, with animation, as soon as any counted button is
			// released.
			if ( totalPressedButtons < totalButtons )
			{
				isPuzzleSolved = false;
				disableGate();
			}
		}
	}

	private void enableGate()
	{
		LockedGate[] gates = transform.GetComponentsInChildren<LockedGate>();
		foreach ( LockedGate gate in gates )
		{
			gate.runUnlockGateAnimation(useCutScene);
		}
	}

	private void disableGate(bool withAnimation = true)
	{
		LockedGate[] gates = transform.GetComponentsInChildren<LockedGate>();
		foreach ( LockedGate gate in gates )
		{
			gate.runLockGateAnimation(withAnimation);
		}
	}
}
