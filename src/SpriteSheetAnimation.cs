/*
 * Steps through the direct children as frames, showing one at a time and advancing every
 * changeSpriteAfter seconds in an endless cycle.
 */
using UnityEngine;

public class SpriteSheetAnimation : AnimationBase 
{
	public float changeSpriteAfter;
	
	int activeSpriteIndex;
	// Use this for initialization
	void Start () 
	{
		// Starting at the last child makes the first step hide it and show child 0; with 3
		// children, index 2 becomes 3 and wraps to 0.
		activeSpriteIndex = transform.childCount-1;
		if(autoStart)Invoke("nextSprite",delay);
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		Invoke("nextSprite",delay);
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		Invoke("nextSprite",delay);
		onCompleteObject.SendMessage(onCompleteMethode);
	}

	public override void setAnimationValues()
	{
		nextSprite();
	}
	
	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
	}

	void nextSprite()
	{
		GameObject activeChild = transform.GetChild(activeSpriteIndex).gameObject;
		activeChild.SetActive(false);
		activeSpriteIndex++;
		if(activeSpriteIndex>=transform.childCount)activeSpriteIndex=0;
		activeChild = transform.GetChild(activeSpriteIndex).gameObject;
		activeChild.SetActive(true);

		// Reschedules itself, so each step queues the next one.
		Invoke("nextSprite",changeSpriteAfter);
	}
}
