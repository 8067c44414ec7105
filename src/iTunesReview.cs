/*
 * Shows a one-time rating prompt when the player enters a trigger zone, keyed by tutorialName in
 * SharedStorage. Entering disables touch and removes the box collider so the prompt fires once.
 * Choosing rate opens the store page, marks three prompt keys done and grants 500 gold.
 * MessageBoardClosedCallback destroys the object, whose OnDestroy re-enables touch.
 */
using UnityEngine;

public class iTunesReview : MonoBehaviour {

	public string tutorialName = "itunesReviewTuturial1";

	bool isShown;

	// Use this for initialization
	void Start () {
		// check database
		if (Singleton<SharedStorage>.Instance.isTutrialCompleted(tutorialName))
		{
			Destroy(gameObject); // already showed
		}
	}
	
	void OnDestroy(){
		// Only a prompt that was shown counts as completed, not one whose zone was left first.
		if(isShown) Singleton<SharedStorage>.Instance.setTutorialCompleted(tutorialName,true);
		Singleton<InputController>.Instance.isTouchEnabled = true;
	}	

	public void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player") //player trigger enter
		{
			Singleton<TextBoard>.Instance.showOptionsTextBoard("Love Oraia Rift?","Rate Oraia Rift and get 500 Gold!.",
				this,"Rate (Get 500 Gold)", "rateClicked","No, thanks", "noClicked");

			Destroy(GetComponent<BoxCollider>());
			isShown = true;
			Singleton<InputController>.Instance.isTouchEnabled = false;
		}
	}
	public void rateClicked(){
		Application.OpenURL("market://details?id=com.lorbeto.oraiarift");
		// All three keys are marked, so no prompt instance using any of these names shows again
		// after one rating.
		Singleton<SharedStorage>.Instance.setTutorialCompleted("itunesReviewTuturial1",true);
		Singleton<SharedStorage>.Instance.setTutorialCompleted("itunesReviewTuturial2",true);
		Singleton<SharedStorage>.Instance.setTutorialCompleted("itunesReviewTuturial3",true);

		Singleton<SharedStorage>.Instance.increaseGoldBy(500);
		
		noClicked();
	}
	
	public void noClicked(){
		Singleton<TextBoard>.Instance.hideTextBoard();
	}

	void MessageBoardClosedCallback()
	{
		Singleton<CameraController>.Instance.pointBackToMainFollowObject();
		Destroy(gameObject);
		
	}
}
