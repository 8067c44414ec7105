/*
 * Places a talking villager whose mesh, material, dialog and visibility come from its InfoList
 * entry. Start loads and parents the mesh and records two points: its own position and a FaceChild
 * position. It subscribes to game-event changes, so GameEventUpdated shows or hides the villager
 * as events pass. A walking villager patrols between the two points with a NavMeshAgent. A
 * standing one swaps the agent for a carving obstacle and faces the second point. Execute pauses
 * the villager, turns it to the player and shows its dialog. MessageBoardClosedCallback restores
 * the camera and resumes the idle behaviour.
 */
using UnityEngine;

public class InfoCharacter : MonoBehaviour
{
	//needed objects
	public int dummyInfoID;
	/// <summary>
	/// The instantiated mesh child. Its active state is what counts as visible, and it is the part
	/// that gets rotated for facing.
	/// </summary>
	GameObject characterBlender;
	string characterBlenderPath;
	Vector3 originalCharScale;
	Vector3 originalRotation;
	
	public bool walk;
	/// <summary>
	/// Patrol ends: walkPointA is the spawn position, and walkPointB is where FaceChild stood.
	/// </summary>
	Vector3 walkPointA;
	Vector3 walkPointB;
	Animator characterAnimationComponent;
	
	public string walkingAnimationName = "Walking";
	public string idleAnimationName = "DwarfIdle";
	
	void Start ()
	{
		// The same string names the mesh file, the material folder and file, and the dialog title.
		characterBlenderPath = Singleton<InfoList>.Instance.getDetails (dummyInfoID).characterBlender;
		
		characterBlender = Instantiate (Resources.Load ("Characters/Citizens/MeshFiles/" + characterBlenderPath, 
			                                    typeof(GameObject))) as GameObject;
		
		characterBlender.transform.parent = transform;
		characterBlender.transform.localPosition = new Vector3 (0, 0.4f, 0);
		characterBlender.transform.localScale = Vector3.one * 1.85f;
		
		GetComponent<Snapper> ().minDistanceFromSnapper = 1.5f;
		GetComponent<Snapper> ().infrontOfTransform = characterBlender.transform;
		
		loadAllAnimations ();
		loadCharacterMatrial ();
		
		// Taken after setup; showEventCharacter scales back to it after a hide has shrunk the
		// object to zero.
		originalCharScale = transform.localScale;
		
		// FaceChild is unparented first so the walkPointB read next is a world position that will
		// not move with this object later. Both points are set before GameEventUpdated, whose show
		// turns a standing villager towards walkPointB.
		GameObject faceChild = transform.FindChild ("FaceChild").gameObject;
		faceChild.transform.parent = null;
		
		walkPointA = transform.position;
		walkPointB = faceChild.transform.position;
		
		Singleton<GameController>.Instance.subscribeToGameEventChanges (this);
		// Called once here so the starting visibility matches events already passed, not only
		// later changes.
		GameEventUpdated ();//refresh character visibility
		
		//magic to make the dwarf look past hero
		transform.gameObject.AddComponent <NavMeshAgent> ();
		// The agent moves the root but doesn't rotate it. Facing is done by tweening only the mesh
		// child's yaw in lookAtObjectSmoothly.
		transform.gameObject.GetComponent<NavMeshAgent> ().updateRotation = false;
		transform.gameObject.GetComponent<NavMeshAgent> ().autoBraking = false;
		transform.gameObject.GetComponent<NavMeshAgent> ().speed = 0.75f;

		// Two seconds after start, the villager either begins patrolling or drops its agent.
		if (walk) {
			Invoke ("walkToNextPoint", 2f);
		} else {
			Invoke ("DeleteAgent", 2f);
		}
		
		characterBlender.transform.LookAt (faceChild.transform.position);
		// Keeps only the yaw from LookAt so the mesh never tilts towards a point at a different
		// height.
		characterBlender.transform.eulerAngles = new Vector3 (0, characterBlender.transform.eulerAngles.y, 0);
		
		originalRotation = characterBlender.transform.eulerAngles;
		
		Destroy (faceChild);
	}
	//magic to fix dwarf looking past hero
	void DeleteAgent(){
		Destroy (GetComponent<NavMeshAgent>());
		// A carving obstacle cuts the standing villager out of the navmesh, so other agents path
		// around it.
		gameObject.AddComponent<NavMeshObstacle> ().carving = true;
	}

	/// <summary>
	/// This function is called whenever game event change
	/// </summary>
	public void GameEventUpdated ()
	{
		if (enableDummyCharacter ()) {
			showEventCharacter ();
		} else {
			hideEventCharacter ();
		}
	}

	void hideEventCharacter ()
	{
		// The portal effect plays only if the villager was visible, so a repeat hide shows
		// nothing.
		if (characterBlender.activeInHierarchy) {
			TeleportationPortalTrigger.activateTeleportationEffect (transform.position);
		}
		
		// The mesh is turned off one second after the 0.2-second shrink starts. Cancelling first
		// keeps a single pending call, and showEventCharacter cancels it so a quick re-show stays
		// visible.
		CancelInvoke ("setEventCharacterDisabled");
		Invoke ("setEventCharacterDisabled", 1f);
		
		//disable collider
		GetComponent<CapsuleCollider> ().enabled = false;
		
		iTween.Stop (gameObject);//cancel all active animation (Rotation and scale animation)
		iTween.ScaleTo (gameObject, Vector3.zero, 0.2f);

		//remove any action for this character
		Singleton<ActionButton>.Instance.cleanListFromObject (gameObject);
	}

	void showEventCharacter ()
	{
		CancelInvoke ("setEventCharacterDisabled");
		
		if (!characterBlender.activeInHierarchy) {
			TeleportationPortalTrigger.activateTeleportationEffect (transform.position);
		}
		
		characterBlender.SetActive (true);
		
		//enable touch
		GetComponent<CapsuleCollider> ().enabled = true;
		
		iTween.Stop (gameObject);//cancel all active animation (Rotation and scale animation)
		iTween.ScaleToPunch (gameObject, originalCharScale, 0.3f);
		
		// A walker restarts its patrol almost at once; a standing villager turns back towards
		// walkPointB and idles.
		if (walk) {
			CancelInvoke ("walkToNextPoint");
			Invoke ("walkToNextPoint", 0.1f);
		} else {
			lookAtObjectSmoothly (walkPointB);
			characterAnimationComponent.Play (idleAnimationName);
		}
	}

	void setEventCharacterDisabled ()
	{
		characterBlender.SetActive (false);
	}
	
	/// <summary>
	/// The villager is visible only once its appearance event has passed and there is no passed
	/// disappearance event. For example, appearance passed with disappearanceEvent -1 gives true.
	/// Appearance passed with disappearanceEvent 3 also passed gives false.
	/// </summary>
	bool enableDummyCharacter(){
		_ = Singleton<SharedStorage>.Instance.getCurrentEvent ();
		InfoStruct currentDetails = Singleton<InfoList>.Instance.getDetails (dummyInfoID);
		
		if(EventList.eventPassed(currentDetails.appearanceEvent, currentDetails.appearanceSubEvent)){
			// Any negative disappearanceEvent means the villager never disappears.
			if(currentDetails.disappearanceEvent < 0){//has no disappearance option
				return true;
			}else{//has disappearance option
				if(EventList.eventPassed(currentDetails.disappearanceEvent, currentDetails.disappearanceSubEvent)){
					return false;
				}else{
					return true;
				}
			}
		}else{
			return false;
		}
	}
	
	public void MessageBoardClosedCallback(){
		Singleton<CameraController>.Instance.pointBackToMainFollowObject ();
		
		talkToHeroStateComplete ();
	}
	
	public void Execute(){
		//look at this character
		Singleton<InputController>.Instance.selectedPlayer.lookAtObjectSmoothly (transform);

		CameraDialogCutScene.pointToNearestPoint (characterBlender.transform, true, 1f);

		talkToHeroStateStart();
		
		
		// The 0.8-second delay lets the camera move and the turns start before the board opens.
		Invoke("showMessageBoard", 0.8f);
	}
	
	public void showMessageBoard(){
		Singleton<TextBoard>.Instance.showTextBoard (Singleton<InfoList>.Instance.getDetails (dummyInfoID).characterBlender, 
		                             Singleton<InfoList>.Instance.getDetails (dummyInfoID).mainDialog, this);
	}
	
	//animation methodes
	void loadCharacterMatrial(){
		// Only direct children are checked. The first one with a SkinnedMeshRenderer gets the
		// material, for example "Characters/Citizens/dwarf_a/Materials/dwarf_a" for path dwarf_a,
		// and the break stops there.
		foreach (Transform child in characterBlender.transform) {
			SkinnedMeshRenderer skinnedMesh = child.GetComponent<SkinnedMeshRenderer>();
			if(skinnedMesh == null){
				//not our character material
			}else{
				child.gameObject.GetComponent<Renderer>().sharedMaterial = Resources.Load ("Characters/Citizens/" 
				                                  + characterBlenderPath + "/Materials/" + characterBlenderPath, 
				                                         typeof(Material)) as Material;
				child.gameObject.layer = LayerMask.NameToLayer("UnderWater");
				break;
			}
		}
	}
	
	void loadAllAnimations(){
		characterAnimationComponent = characterBlender.GetComponent<Animator>();	
		if(characterAnimationComponent == null){	
			characterAnimationComponent = characterBlender.AddComponent<Animator>();
		}
		
		// Each villager gets its own copy of the loaded controller instead of sharing the asset.
		characterAnimationComponent.runtimeAnimatorController = Instantiate( Resources.Load("Characters/Animations/AnimationController", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController);

		characterAnimationComponent.Play (idleAnimationName);

	}
	
	//character's methodes
	public void lookAtObjectSmoothly(Vector3 pObjectToLookAt){
		// LookAt is used only to measure the target yaw. The old angles are restored right away,
		// so the 0.4-second tween turns smoothly from the current facing.
		Vector3 oldEuluer = characterBlender.transform.eulerAngles;

		characterBlender.transform.LookAt (pObjectToLookAt);
		
		Vector3 newEuluer = characterBlender.transform.eulerAngles;
		characterBlender.transform.eulerAngles = oldEuluer;
		
		iTween.RotateTo (characterBlender, new Vector3 (0, newEuluer.y, 0), 0.4f);
	}
	
	
	public void walkToNextPoint(){
		// Clears any pending call so overlapping invokes can't start two legs.
		CancelInvoke ("walkToNextPoint");

		if (characterBlender.activeInHierarchy) {
			Vector3 patrollingPoint = Vector3.zero;
			
			// Heads for whichever point is farther. Standing nearer A picks B, otherwise A; an
			// exact tie goes to A.
			if (Vector3.Distance (transform.position, walkPointA) < Vector3.Distance (transform.position, walkPointB)) {
				patrollingPoint = walkPointB;
			} else {
				patrollingPoint = walkPointA;
			}
			
			// Resume is needed because characterWalkCompleted and talkToHeroStateStart stop the
			// agent.
			GetComponent<NavMeshAgent>().Resume ();
			GetComponent<NavMeshAgent>().SetDestination(patrollingPoint);
			
			lookAtObjectSmoothly(patrollingPoint);

			//start seeing patrolling
			transform.GetOrAddComponent<NPCCharacterWalkingHandler>().callBackObject = this;
			transform.GetOrAddComponent<NPCCharacterWalkingHandler>().callBackMethode = "characterWalkCompleted";
			transform.GetOrAddComponent<NPCCharacterWalkingHandler>().callBackDelay = 0f;//invoke causes walking animation to stop after it's triggered
			
			characterAnimationComponent.Play(walkingAnimationName);
		}
	}
	
	public void characterWalkCompleted(){
		characterAnimationComponent.Play (idleAnimationName);
		
		GetComponent<NavMeshAgent> ().Stop ();
		
		// Waits two seconds at each end before the next leg.
		Invoke ("walkToNextPoint", 2f);
		
		Vector3 patrollingPoint = Vector3.zero;
		
		//make the dwarf face the hero
		if (Vector3.Distance (transform.position, walkPointA) < Vector3.Distance (transform.position, walkPointB)) {
			patrollingPoint = walkPointB;
		} else {
			patrollingPoint = walkPointA;
		}
		
		lookAtObjectSmoothly (patrollingPoint);
	}
	
	public void talkToHeroStateStart(){	
		//remove agent, if any
		Destroy (GetComponent<NPCCharacterWalkingHandler>());
		// A standing villager has no agent after its first two seconds, because DeleteAgent
		// replaced it.
		if (GetComponent<NavMeshAgent> () != null) {
			GetComponent<NavMeshAgent> ().Stop ();
		}
			
		CancelInvoke ("walkToNextPoint");
		
		//look at player
		lookAtObjectSmoothly(Singleton<InputController>.Instance.selectedPlayer.transform.position);
		
		characterAnimationComponent.Play (idleAnimationName);
	}
	
	public void talkToHeroStateComplete(){
		// Restarts the patrol one second after the dialog closes.
		if (walk) {
			Invoke ("walkToNextPoint", 1f);
		} else {
			lookAtObjectSmoothly(walkPointB);
			characterAnimationComponent.Play (idleAnimationName);
		}
	}
	
	/// <summary>
	/// Lets the villager's name and dialog be printed from the component's context menu in the
	/// editor.
	/// </summary>
	[ContextMenu("Print name and message")]
	public void printNameAndMessage(){
		Debug.Log ("Name: " + Singleton<InfoList>.Instance.getDetails (dummyInfoID).characterBlender);
		Debug.Log ("Dialogue: " + Singleton<InfoList>.Instance.getDetails (dummyInfoID).mainDialog);
	}
}
