/*
 * Clones mGameObject under the same parent with the same local transform and activates the clone,
 * so the template can stay inactive in the scene. With loop set, each spawn schedules the next one
 * after spawnRepeatAfter seconds. This continues until stopSpawning clears loop and cancels
 * pending invokes.
 */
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
		// The callback goes out at once, not after the delayed spawn.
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
		CancelInvoke("spawnObject");
		// Both names are cancelled because a spawn may be waiting either on the start delay or on
		// the repeat interval.
		CancelInvoke("runAnimation");
	}

	void spawnObject()
	{
		GameObject spawnedObject = GameObject.Instantiate(mGameObject);
		spawnedObject.transform.parent = mGameObject.transform.parent;
		spawnedObject.transform.localPosition = mGameObject.transform.localPosition;
		spawnedObject.transform.localEulerAngles = mGameObject.transform.localEulerAngles;
		spawnedObject.transform.localScale = mGameObject.transform.localScale;
		spawnedObject.SetActive (true);

		if(loop)
		{
			Invoke("spawnObject",spawnRepeatAfter);
		}
	}

}
