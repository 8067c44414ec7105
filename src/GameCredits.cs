/*
 * Plays the end credits as a full-screen overlay: runCreditsCutScene shows the hidden object,
 * fades its texture in over 0.5 seconds, then starts the child MoverAnimation and ends the scene 2
 * seconds after that animation's time. Ending fades out over one second, then stops animations and
 * hides the object. A click on the overlay, or any key once 10 seconds have passed, ends the scene
 * early.
 */
using UnityEngine;
public class GameCredits : Singleton<GameCredits>
{
	Vector3 originalLabelPos;
	bool isCutSceneActive;
	bool allowDissapear;
	void Start()
	{
		transform.GetComponent<UITexture>().width = (int)NGUIManager.Instance.screenWidth + 10;
		transform.GetComponent<UITexture>().height = (int)NGUIManager.Instance.screenHeight + 10;

		transform.GetComponent<UITexture>().color = new Color (1, 1, 1, 0);
		originalLabelPos = GetComponentInChildren<UILabel> ().transform.localPosition;
		_ = GameCredits.Instance;
		this.gameObject.SetActive (false);

		// The added button lets a click on the overlay end the scene through cutSceneCompleted.
		gameObject.AddComponent<UIButton>();
		GetComponent<UIButton> ().onClick.Add (new EventDelegate (this, "cutSceneCompleted"));
	}

	public void runCreditsCutScene() {
		allowDissapear = false;
		// Key skipping is allowed only 10 seconds after the run starts.
		Invoke ("setAllowDissapear", 10f);
		isCutSceneActive = true;
		transform.GetComponent<UITexture>().color = new Color (1, 1, 1, 0);
		this.gameObject.SetActive (true);
		GetComponentInChildren<UILabel> ().transform.localPosition = originalLabelPos;
		// FadeIn returns its duration, so the animation starts 0.6 seconds later, after the fade
		// to full alpha.
		Invoke ("actuallyStartCutScene", FadeIn () + 0.1f);
	}

	void setAllowDissapear() {
		allowDissapear = true;
	}

	void actuallyStartCutScene() {
		transform.GetComponent<UITexture>().color = new Color (1, 1, 1, 1);
		MoverAnimation pAni = GetComponentInChildren<MoverAnimation> ();
		pAni.runAnimation ();
		// Example: an animation time of 30 ends the scene 32 seconds after it starts.
		Invoke ("cutSceneCompleted", pAni.time + 2f);
	}

	void cutSceneCompleted() {
		// A skip also drops the run's pending start and timed end, so neither reaches a later run.
		CancelInvoke ();
		isCutSceneActive = false;
		this.FadeOut ();
		// Hiding waits the one second that the fade-out takes.
		Invoke ("setInActive", 1f);
	}

	void setInActive() {
		AnimationBase.stopAnimations (this.gameObject, true);
		this.gameObject.SetActive (false);
	}

	public void FadeOut () {FadeOut (1.0f);}
	public void FadeOut(float time) {
		iTween.Stop (this.gameObject);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", transform.GetComponent<UITexture>().color.a, "to", 0f, "time", time, "easetype", "linear",
			"onupdate", "setAlpha"));
	}


	public float FadeIn () {return FadeIn (0.5f);}
	public float FadeIn (float time) {
		iTween.Stop (this.gameObject);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", transform.GetComponent<UITexture>().color.a, "to", 1f, "time", time, "easetype", "linear",
			"onupdate", "setAlpha"));
		return time;
	}

	void setAlpha(float newAlpha){
		transform.GetComponent<UITexture>().color = new Color(1, 1, 1, newAlpha);
	}

	void Update() {
		if(allowDissapear) {
			if(isCutSceneActive) {
				if(Input.anyKeyDown) {
					cutSceneCompleted();
				}
			}
		}
	}
}
