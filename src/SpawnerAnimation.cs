using UnityEngine;

public class SpawnerAnimation : AnimationBase 
{
	public bool loop;
	public GameObject mGameObject;
	public float spawnRepeatAfter;
	// Use this for initialization
	void Start () 
	{
		if(autoStart)Invoke("runAnimation",delay);
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		spawnObject();
	}

	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		Invoke("runAnimation",delay);
		onCompleteObject.SendMessage(onCompleteMethode);
	}
	
	public override void setAnimationValues()
	{
		runAnimation();
	}
	
	[ContextMenu("Copy current properties")]
	public override void copyCurrentProperties()
	{
	}

	public void stopSpawning()
	{
		loop = false;
		// Cancels both pending calls, so neither a queued spawn nor a delayed start fires later.
		CancelInvoke("spawnObject");
		CancelInvoke("runAnimation");
	}

	void spawnObject()
	{
		// The clone copies the template's parent and local transform and is then activated, so the
		// template itself can stay inactive.
		GameObject mGameObjectL = GameObject.Instantiate(mGameObject) as GameObject;
		mGameObjectL.transform.parent = mGameObject.transform.parent;
		mGameObjectL.transform.localPosition = mGameObject.transform.localPosition;
		mGameObjectL.transform.localEulerAngles = mGameObject.transform.localEulerAngles;
		mGameObjectL.transform.localScale = mGameObject.transform.localScale;
		mGameObjectL.SetActive (true);

		if(loop)
		{
			// Re-arms every spawnRepeatAfter seconds until stopSpawning clears loop.
			Invoke("spawnObject",spawnRepeatAfter);
		}
	}

}
