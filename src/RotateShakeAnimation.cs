/*
 * Shakes this object's rotation with iTween ShakeRotation. shakeAmount is a shake size rather than
 * a target state, so copyCurrentProperties has nothing to capture.
 */
using UnityEngine;

public class RotateShakeAnimation : AnimationTweenBase 
{
	/// <summary>
	/// Per-axis amount passed to iTween as "amount".
	/// </summary>
	public Vector3 shakeAmount;
	// Use this for initialization
	void Start () 
	{
		if(autoStart)runAnimation();
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		iTween.ShakeRotation(gameObject,iTween.Hash("time",time,"delay",delay,"amount",shakeAmount,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType));
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		iTween.ShakeRotation(gameObject,iTween.Hash("time",time,"delay",delay,"amount",shakeAmount,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType,"oncompletetarget",onCompleteObject,"oncomplete",onCompleteMethode));
	}

	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
	}
}
