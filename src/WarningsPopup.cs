/*
 * Shows warning messages one at a time from a queue. A message punches the box in and fades the
 * backdrop to alpha 0.7. While one is active, new texts wait in the queue. hideWarningMessageBoard
 * either shows the next queued text after 0.7 seconds or clears the active flag, fades out, and
 * deactivates the object five seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarningsPopup : Singleton<WarningsPopup> {
	
	public UILabel text;
	public GameObject messageBoxParent;
	private bool isNotifcationActive = false;
	private float time = 0.5f;
	
	private List<string> notificationsQ = new List<string>();
	void Start() {
		GetComponent<BoxCollider>().enabled = false;
		_ = WarningsPopup.Instance;
		messageBoxParent.transform.localScale = Vector3.zero;
		setAlpha(0);
		hideWarningMessageBoard();
	}
	
	public void showWarningMessageBoard(string pWarninigText) {
		// add the text to the text queue
		if ((!notificationsQ.Contains (pWarninigText)) && pWarninigText.Length > 2){
			Debug.Log("Showing warning message, text = " + pWarninigText);
			notificationsQ.Add(pWarninigText);
		}
		// The queue is tried even when nothing was added, which restarts display if the board is
		// idle.
		runQueuedMessage();
	}
	
	private void runQueuedMessage() {
		if (notificationsQ.Count > 0 && !isNotifcationActive){
			// if there are any waiting texts, we should call the update current message that will, update the ui and clearthe text and delete the notification from the q
			updateCurrentMessage();
		}
	}
	
	private void updateCurrentMessage() {
		// The active flag stays true until the queue is empty at hide time, which blocks
		// runQueuedMessage from overlapping messages.
		isNotifcationActive = true;
		string currentText = notificationsQ[0];
		notificationsQ.RemoveAt(0);
		text.text = currentText;
		// The collider is enabled only while a message shows, as the receiver for dismissing it.
		GetComponent<BoxCollider>().enabled = true;
		
		iTween.ScaleToPunch(messageBoxParent, Vector3.one, 0.5f);
		FadeIn();
	}
	
	public void hideWarningMessageBoard() {
		GetComponent<BoxCollider>().enabled = false;
		iTween.ScaleTo(messageBoxParent, Vector3.zero, 0.2f);
		
		if (notificationsQ.Count > 0){
			// The flag is left true during this delay so new texts are queued rather than shown at
			// once.
			Invoke("updateCurrentMessage", 0.7f);
		}
		else {
			isNotifcationActive = false;
			FadeOut();
		}
	}
	
	void FadeOut() {
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", getAlpha(), "to", 0.0f, "time", time, "easetype", "linear", "onupdate", "setAlpha"));
		
		CancelInvoke("DisableWaitingScreen");
		// The five-second delay outlasts the 0.5-second fade, so the object is deactivated only
		// after it is fully transparent.
		Invoke("DisableWaitingScreen",5);
	}
	void FadeIn() {
		EnableWaitingScreen();
		
		CancelInvoke("DisableWaitingScreen");
		
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", getAlpha(), "to", 0.7f, "time", time, "easetype", "linear", "onupdate", "setAlpha"));
	}
	float getAlpha() {
		return transform.GetComponent<UITexture>().color.a;
	}
	
	void setAlpha(float newAlpha) {
		transform.GetComponent<UITexture>().color = new Color(1,1,1,newAlpha);
	}
	
	public void EnableWaitingScreen() {
		gameObject.SetActive(true);
	}
	public void DisableWaitingScreen() {
		gameObject.SetActive(false);
	}
}
