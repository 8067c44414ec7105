/*
 * Rotates this object to the Euler angles in rotateTo with iTween RotateTo, in local or world
 * space according to isLocal.
 */
using UnityEngine;

public class RotaterAnimation : AnimationTweenBase 
{
	public Vector3 rotateTo;
	// Use this for initialization
	void Start () 
	{
		if(autoStart)runAnimation();
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		iTween.RotateTo(gameObject,iTween.Hash("time",time,"delay",delay,"rotation",rotateTo,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType));
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		iTween.RotateTo(gameObject,iTween.Hash("time",time,"delay",delay,"rotation",rotateTo,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType,"oncompletetarget",onCompleteObject,"oncomplete",onCompleteMethode));
	}

	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
		// Captures the angles in the space isLocal selects, matching how the tween will read them.
		if(isLocal)rotateTo = transform.localEulerAngles; 
		else rotateTo = transform.eulerAngles; 
	}
}
