/*
 * Shows short messages one at a time in a bar that slides in and out, and queues the rest.
 * showNotificationMessage adds to the queue, and runQueuedMessage starts the next message only
 * when none is active. Timed Invoke calls slide the bar in, slide it out and then mark the message
 * finished, which pulls the next one.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationsManager : Singleton<NotificationsManager> 
{

	private bool isNotifcationActive = false;
	
	private UILabel notificationsText;
	private float lastMessageAppearedTime = 0f;
	
	private Vector3 showPos = new Vector3(0f, 420f, 0f);
	private Vector3 hidePos = new Vector3(0f, 650f, 0f);
	private List <string> notificationsQ = new List<string>();

	void Start () 
	{
		_ = Singleton<NotificationsManager>.Instance;
		
		// The bar starts at its hidden position and stays inactive until the first message.
		transform.localPosition = hidePos;
		
		notificationsText = transform.FindChild("Text").GetComponent<UILabel>();
		
		disableNotificationBar();

		GetComponent<UIWidget>().depth = 300;
	}
	
	public void showNotificationMessage(string notifcationMessage)
	{
		// Duplicates of a queued message and messages of two characters or fewer are dropped, but
		// the queue is still checked.
		if ( !notificationsQ.Contains(notifcationMessage) && notifcationMessage.Length > 2 )
		{
			Debug.Log("Showing notification message, text = " + notifcationMessage);
			notificationsQ.Add(notifcationMessage);
		}
		
		runQueuedMessage();
	}
	
	private void runQueuedMessage()
	{
		if (notificationsQ.Count > 0 && !isNotifcationActive)
		{
			lastMessageAppearedTime = Time.realtimeSinceStartup;
			isNotifcationActive = true;

			string notificationMessage = notificationsQ[0];
			notificationsQ.RemoveAt(0);
			notificationsText.text = notificationMessage;
			
			enableNotficationBar();
						
			CancelInvoke("runShowPosAnimation");
			// Timeline for each message: slide in at 0.5 s, slide out at 4.5 s, and the next
			// message at 5.5 s.
			Invoke("runShowPosAnimation", .5f);
			
			CancelInvoke("runHidePosAnimation");
			Invoke("runHidePosAnimation", 4.5f);
			
			CancelInvoke("notificationMessageFinished");
			Invoke("notificationMessageFinished", 5.5f);
		}
		else
		{
			if ( notificationsQ.Count <= 0 && !isNotifcationActive )
			{
				disableNotificationBar();
			}
			// If messages are still waiting more than 15 s after the last one appeared, the active
			// one is forced to finish so the queue moves on.
			if ( notificationsQ.Count > 0 && 
			     Time.realtimeSinceStartup - lastMessageAppearedTime > 15 )
			{
				Debug.LogWarning("there are some queded messages, and error, one message is lagged more than 15 seconds", this.gameObject);
				notificationMessageFinished();
			}
		}
	}

	private void runShowPosAnimation()
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("notification");
		// Stopping running tweens keeps a slide-in and a slide-out from fighting over the
		// position.
		iTween.Stop(this.gameObject);
		iTween.MoveTo(this.gameObject, 
		              iTween.Hash("position", showPos, 
		                          "time" , .3f, 
		                          "islocal", true,
		                          "easetype", iTween.EaseType.easeOutExpo));
	}
	
	private void runHidePosAnimation()
	{
		iTween.Stop(this.gameObject);
		iTween.MoveTo(this.gameObject, 
		              iTween.Hash("position", hidePos, 
		                          "time" , .3f, 
		                          "islocal", true));
	}

	private void enableNotficationBar()
	{
		this.gameObject.SetActive(true);
	}
	
	private void disableNotificationBar()
	{
		this.gameObject.SetActive(false);
	}
	
	private void notificationMessageFinished()
	{
		isNotifcationActive = false;
		runQueuedMessage();
	}
}
