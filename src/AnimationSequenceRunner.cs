/*
 * Plays animationsList in order by passing its own GameObject and "runNextAnimation" as each
 * entry's completion callback.
 */
using UnityEngine;

public class AnimationSequenceRunner : MonoBehaviour {
	public bool autoStart = true;
	public AnimationBase[] animationsList;

	int currentAnimation=0;
	// Use this for initialization
	void Start () 
	{
		if(autoStart)startAnimationSequence();
	}

	[ContextMenu("Start Animation Sequence")]
	public void startAnimationSequence()
	{
		currentAnimation = 0;
		runNextAnimation();
	}

	void runNextAnimation()
	{
		if(currentAnimation<animationsList.Length)
		{
			// Incremented before the call because some entries send the callback at once, which
			// re-enters here and must see the next index; with 3 entries the chain ends when the
			// index reaches 3.
			currentAnimation++;
			animationsList[currentAnimation-1].runAnimation(gameObject,"runNextAnimation");
		}
	}
}
