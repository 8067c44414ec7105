using UnityEngine;

public class CharacterStateWaitingSuper : CharacterStateBase {
	void Start () {
	
	}

	public override void startState ()
	{
		float strAtkRate = 1f / Time.timeScale;
		// Holds the Idle pose while the character waits to use a super.
		runAnimation ("Idle");
	}

	public override void excuteState ()
	{
		
	}

	public override void endState ()
	{
		animationRunningCompleted ();
	}
}
