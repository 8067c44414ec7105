/*
 * Hides all direct children at Start and shows them again when run, after delay when started
 * automatically.
 */
using UnityEngine;

public class GOActivationController : AnimationBase 
{
	// Use this for initialization
	void Start () 
	{
		// Only direct children are switched; deeper descendants keep their own active flag.
		foreach(Transform child in transform)child.gameObject.SetActive(false);

		if(autoStart)Invoke("runAnimation",delay);
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		foreach(Transform child in transform)child.gameObject.SetActive(true);
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		Invoke("runAnimation",delay);
		// The callback is sent at once, before the delayed activation, so a sequence moves on
		// without waiting.
		onCompleteObject.SendMessage(onCompleteMethode);
	}

	public override void setAnimationValues ()
	{
		runAnimation();
	}
	
	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
	}
}
