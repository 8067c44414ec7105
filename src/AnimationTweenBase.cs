/*
 * Adds the iTween settings shared by the tween-driven animations, and jumps to the target by
 * running a 0.1 s tween with no delay.
 */
using UnityEngine;

public abstract class AnimationTweenBase : AnimationBase 
{
	public float time;
	public bool isLocal=true;
	public iTween.EaseType easeType=iTween.EaseType.linear;
	public bool ignoreTimeScale;
	public iTween.LoopType loopType;

	public override void setAnimationValues ()
	{
		float origTime = time;
		float origDelay = delay;
		delay = 0;
		time = 0.1f;
		runAnimation();

		// Restoring afterwards works because the hash was already built; time 2 and delay 1 come
		// back unchanged.
		time = origTime;
		delay = origDelay;
	}

}
