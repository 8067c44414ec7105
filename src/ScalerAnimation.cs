/*
 * Scales this object to scaleTo with iTween ScaleTo, optionally notifying a target when the tween
 * ends.
 */
using UnityEngine;

public class ScalerAnimation : AnimationTweenBase 
{
	public Vector3 scaleTo;
	// Use this for initialization
	void Start () 
	{
		if(autoStart)runAnimation();
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		iTween.ScaleTo(gameObject,iTween.Hash("time",time,"delay",delay,"scale",scaleTo,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType));
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		iTween.ScaleTo(gameObject,iTween.Hash("time",time,"delay",delay,"scale",scaleTo,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType,"oncompletetarget",onCompleteObject,"oncomplete",onCompleteMethode));
	}


	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{	
		// Scale is captured as localScale whatever isLocal says, since a transform has no settable
		// world scale.
		scaleTo = transform.localScale; 
	}
}
