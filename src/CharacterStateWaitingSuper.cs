/*
 * Holds the character in the idle animation, doing nothing per frame, until another state takes
 * over.
 */
using UnityEngine;

public class CharacterStateWaitingSuper : CharacterStateBase {
	void Start () {
	
	}

	public override void startState ()
	{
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
