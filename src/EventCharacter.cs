/*
 * Spawns an event character's mesh under this object and shows it only while the current event
 * stage matches its eventID and stage. Otherwise it shrinks the character and deactivates the mesh
 * after 1 s. GameEventUpdated applies this at Start and on every change it is subscribed to.
 * Talking runs Execute, then showMessageBoard 0.8 s later, then MessageBoardClosedCallback, which
 * pauses and then resumes the patrol. A walking character shuttles on a NavMeshAgent between its
 * start and FaceChild positions; a standing one swaps the agent for a carving obstacle after 2 s.
 */
using UnityEngine;

public class EventCharacter : MonoBehaviour {

	public int eventID;

	/// <summary>
	/// Set by enableEventCharacter only when the stage number equals eventID; otherwise it keeps
	/// its last value.
	/// </summary>
	int subEventID;

	public enum CharacterStage
	{
		initStage,
		finalStage,
	}
	
	public CharacterStage mCharacterStage;

	GameObject characterBlender;

	string characterBlenderPath;

	Vector3 originalCharScale;

	Vector3 originalRotation;

	public bool walk;

	Vector3 walkPointA;

	Vector3 walkPointB;

	public string walkingAnimationName = "Walking";
	public string idleAnimationName = "DwarfIdle";

	Animator characterAnimationComponent;

	// Use this for initialization
	void Start () {

		if (mCharacterStage == CharacterStage.initStage)
		{
			characterBlenderPath = Singleton<EventList>.Instance.getEventDetails(eventID).dialogInitBlender;
		}else if (mCharacterStage == CharacterStage.finalStage)
		{
			characterBlenderPath = Singleton<EventList>.Instance.getEventDetails(eventID).dialogFinalBlender;
		}
		
		//load blender object
		characterBlender = Instantiate(Resources.Load ("Characters/Citizens/MeshFiles/"+characterBlenderPath,typeof(GameObject))) as GameObject;
		// The mesh loaded from Characters/Citizens/MeshFiles/ plus the asset path becomes a child
		// 0.4 units up at 1.85 scale, so it moves with this object's agent.
		characterBlender.transform.parent = transform;
		characterBlender.transform.localPosition = new Vector3(0,0.4f,0);
		characterBlender.transform.localScale = Vector3.one  * 1.85f;

		GetComponent<Snapper>().minDistanceFromSnapper = 1.5f;

		GetComponent<Snapper>().infrontOfTransform = characterBlender.transform;
		
		loadAllAnimations();
		loadCharacterMatrial();
		// Captured before GameEventUpdated, because a hide scales this object to zero.
		originalCharScale = transform.localScale;

		// Start throws if no child named FaceChild exists. Its world position becomes the second
		// walk point and the initial facing; it is read before GameEventUpdated, whose show turns
		// a standing character towards walkPointB.
		GameObject faceGuide = transform.FindChild("FaceChild").gameObject;

		faceGuide.transform.parent = null;

		walkPointA = transform.position;
		walkPointB = faceGuide.transform.position;
		
		Singleton<GameController>.Instance.subscribeToGameEventChanges(this);
		GameEventUpdated();

		// Added after GameEventUpdated; a walk that call schedules 0.1 s ahead still finds the
		// agent, since Invoke runs in a later frame.
		gameObject.AddComponent<NavMeshAgent>();
		// Facing is tweened on the mesh child, so the agent must not rotate this object.
		gameObject.GetComponent<NavMeshAgent>().updateRotation = false;
		gameObject.GetComponent<NavMeshAgent>().autoBraking = false;
		gameObject.GetComponent<NavMeshAgent>().speed = 0.75f;

		if (walk)
		{
			Invoke("walkToNextPoint",2);
		}else{
			Invoke("DeleteAgent",2);
		}



		characterBlender.transform.LookAt(faceGuide.transform.position);

		// Keep only the yaw so the mesh stays upright, e.g. (12, 90, 3) becomes (0, 90, 0).
		characterBlender.transform.eulerAngles = new Vector3(0,characterBlender.transform.eulerAngles.y,0);

		originalRotation = characterBlender.transform.eulerAngles;

		Destroy(faceGuide);
	}

	void DeleteAgent()
	{
		// A carving obstacle lets other agents path around a character that no longer moves.
		Destroy(GetComponent<NavMeshAgent>());
		gameObject.AddComponent<NavMeshObstacle>().carving = true;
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

	void hideEventCharacter()
	{
		// The portal effect plays only if the mesh is still visible, so repeated hides don't
		// replay it.
		if (characterBlender.activeInHierarchy)
		{
			TeleportationPortalTrigger.activateTeleportationEffect(transform.position);
		}

		// The 1 s delay lets the 0.2 s shrink finish before deactivation; cancelling first stops
		// repeated hides from stacking timers.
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

		// Cancelling the pending deactivation means a show within 1 s of a hide leaves the mesh
		// visible.
		CancelInvoke("setEventCharacterDisabled");
		if (!characterBlender.activeInHierarchy)
		{
			TeleportationPortalTrigger.activateTeleportationEffect(transform.position);
		}
		
		characterBlender.SetActive(true);

		GetComponent<CapsuleCollider>().enabled = true;

		iTween.Stop(gameObject);
		iTween.ScaleToPunch(gameObject,originalCharScale,0.3f);
		if (walk)
		{
			CancelInvoke("walkToNextPoint");
			Invoke("walkToNextPoint",0.1f);
		}else{
			lookAtObjectSmoothly(walkPointB);

			characterAnimationComponent.Play(idleAnimationName);
		}
	}
	
	void setEventCharacterDisabled()
	{
		characterBlender.SetActive(false);
	}

	/// <summary>
	/// Decides visibility and sets subEventID for the guide arrow. An init character shows at
	/// sub-stages 0 and 1; a final one shows at 2 for three-stage events, else at 1. Example: a
	/// two-stage event at sub-stage 1 shows both its init and final characters.
	/// </summary>
	bool enableEventCharacter()
	{
		EventStage mEventStage = Singleton<SharedStorage>.Instance.getCurrentEvent();
		if (mEventStage.eventStageNumber == eventID)
		{
			if (mCharacterStage == CharacterStage.initStage)
			{
				subEventID = 0;
				//then we can enable init or final dialog, depends on current eventStageNumber number
				if (mEventStage.subEventStageNumber == 0 || mEventStage.subEventStageNumber == 1)
				{
					return (true);
				}
			}else if (mCharacterStage == CharacterStage.finalStage)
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


	
	/// <summary>
	/// The talk state stops the patrol and turns the mesh to the player while the camera moves; the
	/// board opens 0.8 s later.
	/// </summary>
	public void Execute()
	{
		//point camera to this object
		Singleton<InputController>.Instance.selectedPlayer.lookAtObjectSmoothly(transform);
		CameraDialogCutScene.pointToNearestPoint(characterBlender.transform, true,1.0f);

		talkToHeroStateStart();//switch in 0.8f
		Invoke("showMessageBoard",0.8f);
	}
	
	public void showMessageBoard()
	{
		string message = string.Empty;
		if (mCharacterStage == CharacterStage.initStage)
		{
			message = Singleton<EventList>.Instance.getEventDetails(eventID).initDialog;
		}else if (mCharacterStage == CharacterStage.finalStage)
		{
			message = Singleton<EventList>.Instance.getEventDetails(eventID).finalDialog;
		}
		
		
		
		Singleton<TextBoard>.Instance.showTextBoard(Singleton<EventList>.Instance.getEventDetails(eventID).eventName, message, this);
	}
	
	/// <summary>
	/// An EventChanger on this object, if present, advances the event before the patrol or idle
	/// pose resumes.
	/// </summary>
	public void MessageBoardClosedCallback()
	{
		Singleton<CameraController>.Instance.pointBackToMainFollowObject();


		if (GetComponent<EventChanger>() != null)
		{
			//change to next stage over here
			GetComponent<EventChanger>().Excute();
		}

		talkToHeroStateComplete();
	}
	
	/// <summary>
	/// Only direct children are searched; the first with a SkinnedMeshRenderer gets the material
	/// from Characters/Citizens/&lt;path&gt;/Materials/&lt;path&gt; and the UnderWater layer, then
	/// the loop stops.
	/// </summary>
	void loadCharacterMatrial()
	{
		foreach(Transform tchild in characterBlender.transform)
		{
			SkinnedMeshRenderer skinmesh = tchild.GetComponent<SkinnedMeshRenderer>();
			if (skinmesh != null)
			{
				tchild.gameObject.GetComponent<Renderer>().sharedMaterial = Resources.Load ("Characters/Citizens/"+characterBlenderPath+"/Materials/"+characterBlenderPath,typeof(Material)) as Material;
				
				tchild.gameObject.layer = LayerMask.NameToLayer("UnderWater");
				
				return;
			}
		}
	}

	void loadAllAnimations()
	{
		characterAnimationComponent = characterBlender.GetComponent<Animator>();

		if (characterAnimationComponent == null)
		{
			characterAnimationComponent = characterBlender.AddComponent<Animator>();
		}
		
		// Each character gets its own instance of the shared controller.
		characterAnimationComponent.runtimeAnimatorController = Instantiate(Resources.Load ("Characters/Animations/AnimationController",typeof(RuntimeAnimatorController))) as  RuntimeAnimatorController;
		
		characterAnimationComponent.Play(idleAnimationName);  
		
	}

	//-----------characterRotationFucntions---------->

	
	public void lookAtObjectSmoothly(Transform pObjectToLookAt)
	{
		// Snaps to the target to read its yaw, restores the old angles, then tweens to that yaw
		// alone over 0.4 s, so the mesh turns smoothly without tilting.
		Vector3 mSaveAngle = characterBlender.transform.eulerAngles;
		characterBlender.transform.LookAt(pObjectToLookAt.position);
		Vector3 mTargetRotation = characterBlender.transform.eulerAngles;
		
		characterBlender.transform.eulerAngles = mSaveAngle;
		iTween.RotateTo(characterBlender,new Vector3(0,mTargetRotation.y,0),0.4f);
	}

	public void lookAtObjectSmoothly(Vector3 pObjectToLookAt)
	{
		Vector3 mSaveAngle = characterBlender.transform.eulerAngles;
		characterBlender.transform.LookAt(pObjectToLookAt);
		Vector3 mTargetRotation = characterBlender.transform.eulerAngles;
		
		characterBlender.transform.eulerAngles = mSaveAngle;
		iTween.RotateTo(characterBlender,new Vector3(0,mTargetRotation.y,0),0.4f);
	}

	//------------>characterRotationFucntions----------

	public void walkToNextPoint()
	{
		CancelInvoke("walkToNextPoint");

		if (characterBlender.activeInHierarchy)
		{
			Vector3 walkTowards = Vector3.zero;

			// Heads for the farther endpoint: standing at A, the distance to A is 0, less than to
			// B, so it walks to B.
			if (Vector3.Distance(transform.position,walkPointA) < Vector3.Distance(transform.position,walkPointB))
			{
				walkTowards = walkPointB;
			}else{
				walkTowards = walkPointA;
			}

			GetComponent<NavMeshAgent>().Resume();
			GetComponent<NavMeshAgent>().SetDestination(walkTowards);
			
			lookAtObjectSmoothly(walkTowards);
			
			// The walking handler gets this object and the method name characterWalkCompleted,
			// with no delay.
			transform.GetOrAddComponent<NPCCharacterWalkingHandler>().callBackObject = this;
			transform.GetOrAddComponent<NPCCharacterWalkingHandler>().callBackMethode = "characterWalkCompleted";
			transform.GetOrAddComponent<NPCCharacterWalkingHandler>().callBackDelay = 0;
			
			characterAnimationComponent.Play(walkingAnimationName);  
		}
	}


	/// <summary>
	/// Ends a leg: idle and stopped now, already facing the next endpoint, with the next leg
	/// starting 2 s later.
	/// </summary>
	public void characterWalkCompleted()
	{
		characterAnimationComponent.Play(idleAnimationName); 
		
		GetComponent<NavMeshAgent>().Stop();
		Invoke("walkToNextPoint",2);


		Vector3 walkTowards = Vector3.zero;
		
		if (Vector3.Distance(transform.position,walkPointA) < Vector3.Distance(transform.position,walkPointB))
		{
			walkTowards = walkPointB;
		}else{
			walkTowards = walkPointA;
		}

		lookAtObjectSmoothly(walkTowards);
	}

	public void talkToHeroStateStart()
	{
		// Removing the walking handler and cancelling scheduled legs stop the patrol; the null
		// check covers standing characters whose agent DeleteAgent removed.
		Destroy(GetComponent<NPCCharacterWalkingHandler>());
		if (GetComponent<NavMeshAgent>() != null)
		{
			GetComponent<NavMeshAgent>().Stop();
		}
		CancelInvoke("walkToNextPoint");

		lookAtObjectSmoothly(Singleton<InputController>.Instance.selectedPlayer.transform.position);
		characterAnimationComponent.Play(idleAnimationName);
	}
	
	/// <summary>
	/// Walkers resume 1 s after the talk; standing characters turn back towards walkPointB and
	/// idle.
	/// </summary>
	public void talkToHeroStateComplete()
	{
		
		if (walk)
		{
			Invoke("walkToNextPoint",1);
		}else{
			lookAtObjectSmoothly(walkPointB);
			characterAnimationComponent.Play(idleAnimationName);
		}
	}
	
	/// <summary>
	/// Editor context-menu helper logging the event name, character asset name and dialog for this
	/// stage.
	/// </summary>
	[ContextMenu ("Print name and message")]
	public void printNameAndMessage()
	{
		
		string message = string.Empty;
		
		string characterName = string.Empty;

		if (mCharacterStage == CharacterStage.initStage)
		{
			message = Singleton<EventList>.Instance.getEventDetails(eventID).initDialog;
			characterName = Singleton<EventList>.Instance.getEventDetails(eventID).dialogInitBlender;
		}else if (mCharacterStage == CharacterStage.finalStage)
		{
			message = Singleton<EventList>.Instance.getEventDetails(eventID).finalDialog;
			characterName = Singleton<EventList>.Instance.getEventDetails(eventID).dialogFinalBlender;
		}

		Debug.Log("Event name: "+Singleton<EventList>.Instance.getEventDetails(eventID).eventName);
		Debug.Log("Name: "+characterName);
		Debug.Log("Dialogue: "+message);
	}
}
