/*
 * Rotates this object by rotateBy with iTween RotateBy, where iTween treats the amount as full
 * turns per axis.
 */
using UnityEngine;

public class RotaterByAnimation : AnimationTweenBase 
{
	public Vector3 rotateBy;
	// Use this for initialization
	void Start () 
	{
		if(autoStart)Invoke("runAnimation",delay);
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		// The hash carries no delay; delay takes effect only through the Invoke in Start.
		iTween.RotateBy(gameObject,iTween.Hash("time",time,"amount",rotateBy,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType));
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		iTween.RotateBy(gameObject,iTween.Hash("time",time,"amount",rotateBy,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType,"oncompletetarget",onCompleteObject,"oncomplete",onCompleteMethode));
	}

	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
		// Converts degrees to turns: a local angle of 90 on Y gives 0.25.
		rotateBy = transform.localEulerAngles / 360;
	}
}
