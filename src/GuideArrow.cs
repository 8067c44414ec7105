/*
 * An arrow that turns in yaw towards the shared static target. When showArrow is called, it grows
 * in over 4 s, shrinks over 0.5 s, then deactivates 1 s later.
 */
using UnityEngine;

public class GuideArrow : MonoBehaviour {

	// Use this for initialization

	public static Transform mLookAtObject;
	void Start () {
		transform.localScale = Vector3.zero;
		mLookAtObject = null;
	}

	void Update () {
		transform.LookAt(mLookAtObject);
		transform.eulerAngles = new Vector3(0,transform.eulerAngles.y,0);
	}
	
	public void showArrow()
	{
		Debug.Log("showArrow");
		// Each step cancels pending steps, so a new call restarts the sequence.
		CancelInvoke("showArrow");
		CancelInvoke("SecondStep");
		CancelInvoke("ThirdStep");


		if (mLookAtObject == null)
		{
			return;
		}

		// No arrow is shown when there is no target or the player is within 3 units of it.
		if (Vector3.Distance(Singleton<InputController>.Instance.selectedPlayer.transform.position,mLookAtObject.position) < 3)
		{
			return;
		}

		gameObject.SetActive(true);
		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.one,"time",4f,"easetype",iTween.EaseType.easeOutElastic,"oncompletetarget",gameObject,"oncomplete","SecondStep"));
	}

	public void SecondStep()
	{
		CancelInvoke("showArrow");
		CancelInvoke("SecondStep");
		CancelInvoke("ThirdStep");

		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.zero,"time",0.5f));
		Invoke("ThirdStep",1);
	}

	void ThirdStep()
	{
		CancelInvoke("showArrow");
		CancelInvoke("SecondStep");
		CancelInvoke("ThirdStep");

		gameObject.SetActive(false);
	}
}
