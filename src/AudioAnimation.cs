/*
 * Plays the AudioSource on this object and fades its volume to audioTo with iTween, optionally
 * notifying a target when the fade ends.
 */
using UnityEngine;

public class AudioAnimation : AnimationTweenBase 
{
	public float audioTo;
	public bool restartOnRun;

	// Use this for initialization
	void Start () 
	{
		if(autoStart)runAnimation();
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		// The source is enabled and started before any fade; restartOnRun stops it first so Play
		// begins from the start instead of continuing.
		GetComponent<AudioSource>().enabled=true;
		if(restartOnRun)GetComponent<AudioSource>().Stop();
		if(!GetComponent<AudioSource>().isPlaying)GetComponent<AudioSource>().Play();
		if(GetComponent<AudioSource>().volume!=audioTo)
			iTween.AudioTo(gameObject,iTween.Hash("time",time,"delay",delay,"volume",audioTo,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType));
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		GetComponent<AudioSource>().enabled=true;
		if(restartOnRun)GetComponent<AudioSource>().Stop();
		if(!GetComponent<AudioSource>().isPlaying)GetComponent<AudioSource>().Play();
		// When the volume already equals audioTo no tween starts, so the completion callback is
		// not sent.
		if(GetComponent<AudioSource>().volume!=audioTo)
			iTween.AudioTo(gameObject,iTween.Hash("time",time,"delay",delay,"volume",audioTo,"islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,"looptype",loopType,"oncompletetarget",onCompleteObject,"oncomplete",onCompleteMethode));
	}
	
	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
		// Captures the current volume as the fade target for later runs.
		audioTo = GetComponent<AudioSource>().volume; 
	}
}
