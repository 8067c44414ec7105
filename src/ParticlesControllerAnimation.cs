/*
 * Sets loop and emission on this object's ParticleSystem and plays it, after delay when run.
 */
using UnityEngine;

public class ParticlesControllerAnimation : AnimationBase 
{
	public bool loop;
	public bool emission;
	// Use this for initialization
	void Start () 
	{
		if(autoStart)Invoke("setAnimationValues",delay);
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		Invoke("setAnimationValues",delay);
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		Invoke("setAnimationValues",delay);
		// Sent immediately, while the particle change is still waiting for its delay.
		onCompleteObject.SendMessage(onCompleteMethode);
	}

	public override void setAnimationValues()
	{
		GetComponent<ParticleSystem>().loop=loop;
		GetComponent<ParticleSystem>().enableEmission = emission;
		// Play(true) also starts particle systems on child objects.
		GetComponent<ParticleSystem>().Play(true);
	}

	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
		loop=GetComponent<ParticleSystem>().loop;
		emission = GetComponent<ParticleSystem>().enableEmission;
	}
}
