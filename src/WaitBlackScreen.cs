/*
 * Shows a full-screen dim overlay with a message. Start hides it by setting alpha to 0 and
 * deactivating the object after one second. showWaitScreen sets the label and fades the texture to
 * alpha 0.7 over half a second. hideWaitScreen fades back to 0 and deactivates the object five
 * seconds later, unless a new fade-in cancels that.
 */
using UnityEngine;

public class WaitBlackScreen : Singleton<WaitBlackScreen> {
	
	private UILabel textLabel;
	private float time = 0.5f;
	
	void Start() {
		_ = WaitBlackScreen.Instance;
		setAlpha(0);
		Invoke("DisableWaitingScreen",1f);
		textLabel = GetComponentInChildren<UILabel>();
		// A depth of 1000 draws the overlay above widgets with lower depth.
		GetComponent<UITexture>().depth = 1000;
	}
	
	
	// Update is called once per frame
	void Update() {
		
	}
	
	public void showWaitScreen(string pWaitingText = "Please wait ...") {
		textLabel.text = pWaitingText;
		FadeIn();
	}
	
	public void hideWaitScreen() {
		FadeOut();
	}
	
	public void FadeOut() {
		
		CancelInvoke("DisableWaitingScreen");
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", getAlpha(), "to", 0.0f, "time", time, "easetype", "linear", "onupdate", "setAlpha"));
		Invoke("DisableWaitingScreen",5);
	}
	public void FadeIn() {
		// Activation comes first so the fade has an active object to run on. The cancel prevents
		// an earlier fade-out's pending disable from switching the screen off mid-display.
		EnableWaitingScreen();
		CancelInvoke("DisableWaitingScreen");
		
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", getAlpha(), "to", 0.7f, "time", time, "easetype", "linear", "onupdate", "setAlpha"));
	}
	
	float getAlpha(){
		return transform.GetComponent<UITexture>().color.a;
	}
	
	/// <summary>
	/// Called by iTween by name on each tween step, with the interpolated alpha. It keeps the
	/// colour white.
	/// </summary>
	void setAlpha(float newAlpha){
		transform.GetComponent<UITexture>().color = new Color(1,1,1,newAlpha);
	}
	
	public void EnableWaitingScreen() {
		gameObject.SetActive(true);
	}
	public void DisableWaitingScreen() {
		gameObject.SetActive(false);
	}
}
