/*
 * Tweens this object's color to colorTo with iTween ColorTo, optionally notifying a target when
 * the tween ends.
 */
using UnityEngine;

public class ColorAnimation : AnimationTweenBase {
	public Color colorTo;
	// Use this for initialization
	void Start () 
	{
		if(autoStart)runAnimation();
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{

		iTween.ColorTo(gameObject,iTween.Hash("time",time,"delay",delay,"color",colorTo,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType));
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		iTween.ColorTo(gameObject,iTween.Hash("time",time,"delay",delay,"color",colorTo,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType,"oncompletetarget",onCompleteObject,"oncomplete",onCompleteMethode));
	}
	
	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
		// Reads the shared material's color, which needs a MeshRenderer on this object; the value
		// becomes the target for later runs.
		colorTo = GetComponent<MeshRenderer>().GetComponent<Renderer>().sharedMaterial.color;
	}
}
