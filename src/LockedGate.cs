using UnityEngine;

/// <summary>
/// Gate that opens with a key in the player's inventory and saves its unlocked state per zone and
/// object ID.
/// </summary>
public class LockedGate : MonoBehaviour {
	Transform keyGO;
	Transform mCamera;
	
	bool isUnlocked;
	string keyName;
	NavMeshObstacle mNavObstacle;
	bool isKeyDoor;
	public bool isUnderGround;
	public bool isMasterDoor;
	
	public DropItem keyFound;
	
	// Use this for initialization
	void Start () {
		//disable the proper key
		if(transform.parent.FindChild ("Key") != null){
			// The key model at the lock is hidden until a found key flies onto it during the
			// unlock.
			transform.parent.FindChild ("Key").GetComponent<MeshRenderer>().enabled = false;
		}
		
		if(transform.GetOrAddComponent<CustomObjectID>().mID == -1){
			Debug.LogError("Serious error, custom ID is -1", gameObject);
			Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Serious error, custom ID is -1 for GameObject named " + gameObject.name);
		}
		
		// The save key combines zone name and custom ID, so an ID of -1 could make several gates
		// share one saved state.
		keyName = "lockedgate_" + Singleton<LevelController>.Instance.currentZoneName + "_" +  GetComponent<CustomObjectID>().mID;
		
		
		mCamera = transform.parent.GetComponentInChildren<Camera> ().transform;
		// Only the camera's transform is kept as the cutscene pose; the Camera component is
		// removed so it never renders.
		Destroy (mCamera.GetComponent<Camera> ());
		
		isUnlocked = Singleton<SharedStorage>.Instance.isDoorUnlocked ( keyName);
		mNavObstacle = GetComponent<NavMeshObstacle> ();
		if(mNavObstacle == null){
			mNavObstacle = GetComponentInChildren<NavMeshObstacle> ();
			if(mNavObstacle == null){
				//gate might have navmeshobstacle in its parent
				mNavObstacle = transform.parent.GetComponentInChildren<NavMeshObstacle> ();
			}
		}
		if (isUnlocked) {
			disableNavMeshObstacle ();
			// The last argument true runs the saved state the same way the optimization pass does.
			AnimationBase.runAnimationNamed (transform.parent.gameObject, "unlockgate", true, true, true);
		}else{
			enableNavMeshObstacle ();
			AnimationBase.runAnimationNamed (transform.parent.gameObject, "lockgate", true, true, true);
		}
		
		if(GetComponent<Collider>() != null){
			//disable collider, only used for action button in PuzzleGroup door
			GetComponent<Collider>().isTrigger = false;
		}
		
		// Delayed two seconds, presumably so the PuzzleGroup has its buttons set up first.
		Invoke ("refreshIsKeyDoor", 2f);
	}
	
	public bool isGateLocked(){
		if (!isUnlocked) {
			return true;
		}
		return false;
	}
	
	void refreshIsKeyDoor(){
		PuzzleGroup puzzleGroup = GetComponentInParent<PuzzleGroup> ();
		if(puzzleGroup != null){
			//if puzzle has no buttons, then it's normal round key door
			if(puzzleGroup.getTotalButtons() == 0){
				isKeyDoor = true;
			}else{
				isKeyDoor = false;
				//disable collider, only used for action button in PuzzleGroup door
				Destroy (GetComponent<Collider>());
			}
		}
	}
	
	void disableNavMeshObstacle(){
		CancelInvoke ("enableNavMeshObstacle");
		if(!isUnderGround){
			// Underground gates never change their obstacle.
			mNavObstacle.enabled = false;
		}
	}
	void enableNavMeshObstacle(){
		if(!isUnderGround){
			mNavObstacle.enabled = true;
		}
	}
	
	public void tryToUnlockDoor(){
		if (!isUnlocked) {
			if (playerHaveProperKey()) {
				// Saved before the animation, so the door stays unlocked even if the sequence is
				// cut short.
				Singleton<SharedStorage>.Instance.setIsDoorUnlocked (keyName, true);
				
				keyFound.parentChestBox.setChestBoxDisabled ();
				
				runKeyAnimation ();
				
				//remove any action button near
				Singleton<ActionButton>.Instance.cleanListFromObject (gameObject);
			}else{
				if(isMasterDoor){
					Singleton<TextBoard>.Instance.showTextBoard("Locked", "You need the master key to unlock this door", null);	
				}else{
					Singleton<TextBoard>.Instance.showTextBoard("Locked", "You need a key to unlock this door", null);	
				}
			}
		}
	}
	
	bool playerHaveProperKey(){
		// Takes the first key of the right kind: a name with "MASTER" for master doors, any other
		// key for normal doors.
		foreach (DropItem key in Singleton<InputController>.Instance.selectedPlayer.playerKeys) {
			if(isMasterDoor){
				if(key.gameObject.name.Contains("MASTER")){
					keyFound = key;
					return true;
				}
			}else{//normal key door
				if(!key.gameObject.name.Contains("MASTER")){
					keyFound = key;
					return true;
				}
			}
		}
		return false;
	}
	
	void runKeyAnimation(){
		playCameraCutScene ();
		
		disableNavMeshObstacle ();
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot ("collect_drop");
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot ("key_unlock_sound");
		keyFound.enabled = false;
		Transform keyLocator = transform.parent.FindChild ("Key");
		Singleton<InputController>.Instance.selectedPlayer.lookAtObjectSmoothly (keyLocator);
		keyGO = keyFound.rotatingChild.GetChild (0);
		
		// The key model takes the locator's rotate animation so it can turn in the lock later.
		GameController.CopyComponent<RotaterAnimation> (keyLocator.GetComponent<RotaterAnimation>(), keyGO.gameObject);
		
		keyGO.parent = keyLocator.parent;
		DropItem.sharedDrop = null;
		
		iTween.MoveTo (keyGO.gameObject, keyLocator.position, 0.8f);
		iTween.RotateTo (keyGO.gameObject, keyLocator.eulerAngles, 0.8f);
		iTween.ScaleTo (keyGO.gameObject, iTween.Hash ("scale", keyLocator.localScale, "time", 0.8f, "islocal", true));
		
		// The key is moved out of the drop before the drop object is destroyed, so the animation
		// can go on.
		Singleton<InputController>.Instance.selectedPlayer.playerKeys.Remove (keyFound);
		Destroy (keyFound.gameObject);
		Singleton<InputController>.Instance.selectedPlayer.reOrgnizePlayerKeys ();
		// The steps are timed: 0.8s fly in, turn at 1s, shrink 0.7s later, then the gate opens
		// 0.4s after that.
		Invoke ("rotateKeyAnimation", 1f);
		
		
	}
	void rotateKeyAnimation(){
		keyGO.GetComponent<RotaterAnimation> ().runAnimation ();
		
		Invoke ("hideKeyAnimation", 0.7f);
	}
	
	void hideKeyAnimation(){
		iTween.ScaleTo (keyGO.gameObject, Vector3.zero, 0.2f);
		Invoke ("runUnlockGateAnimation", 0.4f);
	}
	
	public void runUnlockGateAnimation(){
		runUnlockGateAnimation (true);
	}
	
	public void runUnlockGateAnimation(bool playCutScene = true){
		if (!isUnlocked) {
			isUnlocked = true;
			// If Start has not set the save key yet, the save waits one second for it.
			if(keyName == string.Empty || keyName == null){//string is empty or null
				Invoke ("saveKeyValue", 1f);
			}else{
				saveKeyValue ();
			}
			
			
			if(keyGO != null){//just unlocked, key should still exist
				// The flown-in key is removed on its own after 20 seconds.
				keyGO.gameObject.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(20);
			}
			
			bool isInParseThrough = false;
			if(Singleton<LevelController>.Instance.isLevelOptmizationInProgress){//no need to play animation in parse
				disableNavMeshObstacle ();
				
				//don't show cutscence sicne it's in parsing mode
				isInParseThrough = true;
			}else{
				isInParseThrough = false;
				if(playCutScene){
					playCameraCutScene ();
				}else{
					// With no cutscene, the obstacle state is refreshed after four seconds, about
					// when the slide is done.
					Invoke ("enableTouchBack", 4f);
				}
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot ("sliding_door");
			}

			AnimationBase.runAnimationNamed (transform.parent.gameObject, "unlockgate", true, true, isInParseThrough);
		}//end of isUnlocked
	}
	
	public void runLockGateAnimation(bool withAnimation = true){
		// Locking without animation always runs, even on a gate already locked.
		if(isUnlocked || !withAnimation){//just lock if with no animation
			isUnlocked = false;
			
			if(keyName == string.Empty || keyName == null){//string is empty or null
				Invoke ("saveKeyValue", 1f);
			}else{
				saveKeyValue ();
			}
			
			bool isInParseThrough = !withAnimation;//no animation probably means in parse
			if(Singleton<LevelController>.Instance.isLevelOptmizationInProgress){//no need to play animation in parse
				isInParseThrough = true;
			}else{
				isInParseThrough = false;
				if(!withAnimation){//no animation means parse mode
					isInParseThrough = true;
				}else{
					Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot ("sliding_door");
				}
			}
			
			AnimationBase.runAnimationNamed (transform.parent.gameObject, "lockgate", true, true, isInParseThrough);
			CancelInvoke("enableTouchBack");//just incase it was called before the animation end
			Invoke ("enableTouchBack", 0.2f);
			
		}
	}
	
	void saveKeyValue(){
		Singleton<SharedStorage>.Instance.setIsDoorUnlocked (keyName, isUnlocked);
	}
	
	void playCameraCutScene(){
		// Underground gates keep the camera five seconds instead of four; touch comes back at five
		// either way.
		float timeStay = 4f;
		if (isUnderGround) {
			timeStay = 5f;
		}
		
		Singleton<CameraController>.Instance.pointTo (mCamera.position, mCamera.eulerAngles, timeStay);
		
		//enable touch back
		CancelInvoke ("enableTouchBack");
		Invoke ("enableTouchBack", 5f);
	}
	void enableTouchBack(){
		// Cancels any pending enableNavMeshObstacle, then sets the obstacle from the current lock
		// state.
		CancelInvoke ("enableNavMeshObstacle");
		if (isUnlocked) {
			disableNavMeshObstacle ();
		} else {
			enableNavMeshObstacle ();
		}
	}
		
	//remove action when player exit
	void OnTriggerExit (Collider other)
	{
		if(other.tag == "Player"){
			//not currently used, instead a trigger game object is plced in prefab for actionbutton, check this trigger to see if player entred
		}
	}
}
