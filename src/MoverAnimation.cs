/*
 * Moves this object to moveToPosition with iTween MoveTo, in local or world space according to
 * isLocal.
 */
using UnityEngine;

public class MoverAnimation : AnimationTweenBase 
{
	public Vector3 moveToPosition;

	// Use this for initialization
	void Start () 
	{
		if(autoStart)runAnimation();
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		iTween.MoveTo(gameObject,iTween.Hash("time",time,"delay",delay,"position",moveToPosition,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType));
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		iTween.MoveTo(gameObject,iTween.Hash("time",time,"delay",delay,"position",moveToPosition,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType,"oncompletetarget",onCompleteObject,"oncomplete",onCompleteMethode));
	}


	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
		// Captures the position in the space isLocal selects, so a later run with the same setting
		// ends exactly where the object is now.
		if(isLocal)moveToPosition = transform.localPosition; 
		else moveToPosition = transform.position; 
	}
}
