/*
 * Destroys its GameObject after delay seconds, first sending the stored completion message when
 * the callback overload was used.
 */
using UnityEngine;

public class DestroyController : AnimationBase 
{
	GameObject onCompleteObject;
	string onCompleteMethode;
	// Use this for initialization
	void Start () 
	{
		// With autoStart the object is destroyed after delay, e.g. 1 s with delay 1.
		if(autoStart)Invoke("destroySelf",delay);
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		Invoke("destroySelf",delay);
	}

	public override void runAnimation(GameObject p_onCompleteObject,string p_onCompleteMethode)
	{
		// Stored for destroySelf, because the message has to go out before the object is
		// destroyed.
		onCompleteObject = p_onCompleteObject;
		onCompleteMethode = p_onCompleteMethode;
		Invoke("destroySelf",delay);
	}


	public override void setAnimationValues ()
	{
		// Jumping to the end state here also means destroying, after the same delay.
		runAnimation();
	}

	void destroySelf()
	{
		if(onCompleteObject!=null && onCompleteMethode!=string.Empty)
		{
			onCompleteObject.SendMessage(onCompleteMethode);
		}

		Destroy(gameObject);
	}

	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
		Debug.Log("This Animation componenet have nothing to copy");
	}
}
