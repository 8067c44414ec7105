/*
 * Shows or hides an event object with the same stage rules as EventCharacter, but uses an existing
 * MeshRenderer instead of loading a mesh, and never walks. Hiding shrinks it and deactivates that
 * renderer's object after 1 s; showing cancels that and restores the saved scale at once. Execute
 * turns the player and camera to it and opens the dialog 0.8 s later.
 */
using UnityEngine;

public class EventObject : MonoBehaviour {

	
	public int eventID;
	
	int subEventID;
	
	public enum ObjectStage
	{
		initStage,
		finalStage,
	}
	
	public ObjectStage mObjectStage;
	
	GameObject objectBlender;
	
	Vector3 originalObjectScale;
	
	// Use this for initialization
	void Start () {
		// The first MeshRenderer on this object or below; its object is the one hidden and shown.
		objectBlender = GetComponentInChildren<MeshRenderer>().gameObject;
		
		Singleton<GameController>.Instance.subscribeToGameEventChanges(this);
		
		originalObjectScale = transform.localScale;
		
		GameEventUpdated();
	}
	
	
	/// <summary>
	/// Init objects show at sub-stages 0 and 1; final objects show at 2 for three-stage events,
	/// else at 1. subEventID is set here for the guide arrow only when the stage number equals
	/// eventID.
	/// </summary>
	bool enableEventCharacter()
	{
		EventStage mEventStage = Singleton<SharedStorage>.Instance.getCurrentEvent();
		if (mEventStage.eventStageNumber == eventID)
		{
			if (mObjectStage == ObjectStage.initStage)
			{
				subEventID = 0;
				//then we can enable init or final dialog, depends on current eventStageNumber number
				if (mEventStage.subEventStageNumber == 0 || mEventStage.subEventStageNumber == 1)
				{
					return (true);
				}
			}else if (mObjectStage == ObjectStage.finalStage)
			{
				
				if (Singleton<EventList>.Instance.isThreeStagesEvent(eventID))
				{
					subEventID = 2;
						//then we can enable init or final dialog, depends on current eventStageNumber number
					if (mEventStage.subEventStageNumber == 2)
					{
						return (true);
					}
				}else{
					subEventID = 1;
					if (mEventStage.subEventStageNumber == 1)
					{
						return (true);
					}
				}
			}
		}
		
		return (false);
		
	}
	
	
	
	
	public void GameEventUpdated()
	{
		if (enableEventCharacter())
		{
			showEventCharacter();
		}else{
			hideEventCharacter();
		}
	}
	
	// -------------------------------> 

	void hideEventCharacter()
	{
		if (objectBlender.activeInHierarchy)
		{
			TeleportationPortalTrigger.activateTeleportationEffect(transform.position);
		}
		
		
		CancelInvoke("setEventCharacterDisabled");
		Invoke("setEventCharacterDisabled",1);
		
		GetComponent<CapsuleCollider>().enabled = false;
		
		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject,Vector3.zero,0.2f);
		Singleton<ActionButton>.Instance.cleanListFromObject(gameObject);
		
	}
	
	 void showEventCharacter()
	{

		Singleton<EventList>.Instance.evaluatePointToGuideArrow(gameObject,eventID,subEventID);

		
		// A show within 1 s of a hide leaves the object visible, since the pending deactivation is
		// cancelled.
		CancelInvoke("setEventCharacterDisabled");
		if (!objectBlender.activeInHierarchy)
		{
			TeleportationPortalTrigger.activateTeleportationEffect(transform.position);
		}
		
		objectBlender.SetActive(true);
		
		GetComponent<CapsuleCollider>().enabled = true;
		
		iTween.Stop(gameObject);
		
		// Scale is set straight back instead of tweened, undoing the zero a hide left.
		transform.localScale = originalObjectScale;
		
	}
	
	void setEventCharacterDisabled()
	{
		objectBlender.SetActive(false);
	}

	// <------------------------------------
	// <------------------------------------

	public void Execute()
	{

		Singleton<InputController>.Instance.selectedPlayer.lookAtObjectSmoothly(transform);
		CameraDialogCutScene.pointToNearestPoint(transform, true,1.0f);

		Invoke("showMessageBoard",0.8f);
	}
	
	public void showMessageBoard()
	{
		string message = string.Empty;
		if (mObjectStage == ObjectStage.initStage)
		{
			message = Singleton<EventList>.Instance.getEventDetails(eventID).initDialog;
		}else if (mObjectStage == ObjectStage.finalStage)
		{
			message = Singleton<EventList>.Instance.getEventDetails(eventID).finalDialog;
		}
		
		Singleton<TextBoard>.Instance.showTextBoard(Singleton<EventList>.Instance.getEventDetails(eventID).eventName, message, this);
	}
	
	/// <summary>
	/// Unlike a character, nothing resumes here; an EventChanger on this object, if any, advances
	/// the event.
	/// </summary>
	public void MessageBoardClosedCallback()
	{
		Singleton<CameraController>.Instance.pointBackToMainFollowObject();
		
		if (GetComponent<EventChanger>() != null)
		{
			//change to next stage over here
			GetComponent<EventChanger>().Excute();
		}
	}

}
