/*
 * Runs a scripted recruitment scene for a hero. When the selected player walks into the trigger,
 * the collider is removed and the camera is moved to a fixed view. Enemy NPCs among the children
 * are paused and aimed at the hero. After three seconds, the hero and the player face each other
 * and a text board shows the hero's name and story. MessageBoardClosedCallback then summons the
 * hero away and runs Execute, which marks the hero as purchased, returns the camera and removes
 * this object one second later.
 */
using UnityEngine;

public class HeroPurchaseable : MonoBehaviour {
	public int heroID;
	GameObject purchaseableHero;
	string characterBlenderPath;
	Vector3 originalCharScale;
	Vector3 originalRotation;
	/// <summary>
	/// Guards Execute against repeated runs while the sequence plays; only purchasingFailed clears
	/// it again.
	/// </summary>
	bool isPurchasing;

	Transform mCamera;

	void Start(){
		Destroy (gameObject);
	}
	
	
	public void Execute(){
		if (!isPurchasing) {
			isPurchasing = true;//to make sure player doesn't click multiple times during the animation
		}else{
			return;
		}
		
		string characterName = Singleton<HeroesList>.Instance.getHeroDetails (heroID).name.ToLower ().Replace (" ", "_");
		while(characterName.Contains(" ")){
			characterName = characterName.Replace(" ", "_");
		}
		
		purchasingSuccess ();
	
	}
	
	public void purchasingSuccess(){
		Singleton<NotificationsManager>.Instance.showNotificationMessage (Singleton<HeroesList>.Instance.getHeroDetails (heroID).name + " is now on your team!");
		Singleton<SharedStorage>.Instance.setHeroToPurchased (heroID, true);
		
		Singleton<CameraController>.Instance.pointBackToMainFollowObject();

		// Destruction is delayed by one second through a name-based Invoke rather than done at
		// once.
		Invoke ("DestroySelf", 1f);
	}

	
	void DestroySelf(){
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Clearing isPurchasing lets a later Execute call start over after the failure message.
	/// </summary>
	public void purchasingFailed(){
		isPurchasing = false;
		Singleton<WaitBlackScreen>.Instance.hideWaitScreen ();
		
		Singleton<NotificationsManager>.Instance.showNotificationMessage ("Unable to contact server!");
	}
	
	/// <summary>
	/// Every child Character that is an NPC and a player enemy turns to the hero. The hero then
	/// looks at the last such match, and is taken out of the GameController battle list.
	/// </summary>
	public void fixPlayersLookAt(){
		Debug.Log ("playerEnteredTrigger");
		
		GameObject playerNPC = null;
		//first look for any player's NPC
		Character[] characters = GetComponentsInChildren<Character> ();
		foreach (Character character in characters) {
			if(character.isNPC && character.isPlayerEnemy){
				character.lookAtObject(purchaseableHero.transform);
				playerNPC = character.gameObject;
			}
		}
		purchaseableHero.GetComponent<Character> ().lookAtObject (playerNPC.transform);
		
		//remove hero from battle list
		Singleton<GameController>.Instance.removePlayer (purchaseableHero.GetComponent<Character> ());
	}

	
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			Debug.Log ("Player entered hero trigger");
			if(other.gameObject == Singleton<InputController>.Instance.selectedPlayer.gameObject){
				// Removing the BoxCollider stops this trigger from starting the sequence a second
				// time.
				Destroy(GetComponent<BoxCollider>());
				playerEnteredTrigger();
			}
		}

	}
	
	public void playerEnteredTrigger(){
		Debug.Log ("playerEnteredTrigger");
		
		playCameraCutScene ();
		
		GameObject playerNPC = null;
		//first look for any player's NPC
		Character[] characters = GetComponentsInChildren<Character> ();
		foreach (Character character in characters) {
			if(character.isNPC && character.isPlayerEnemy){
				character.pauseCharacter(true);
				character.setBasicAttackTarget(purchaseableHero.GetComponent<Character>());
				playerNPC = character.gameObject;
			}
		}
		
		// Sets the hero's hit to twice the last matched NPC's max health, truncated to an int. For
		// example, maxHealth 150 gives basicAttackPower 300.
		purchaseableHero.GetComponent<Character> ().basicAttackPower = (int)(playerNPC.GetComponent<Character> ().currentProperties.maxHealth * 2);
		purchaseableHero.GetComponent<Character> ().setBasicAttackTarget (playerNPC.GetComponent<Character> ());
		
		Singleton<InputController>.Instance.selectedPlayer.setIdle ();//stop movement, might be still playing walk animation
		
		//look at character
		Singleton<InputController>.Instance.selectedPlayer.lookAtObjectSmoothly (purchaseableHero.transform);	
		
		
		// Gives the player's turn and the camera move three seconds before the story board
		// appears.
		Invoke ("lookAtSelectedCharacter", 3f);
	}

	
	void playCameraCutScene(){
		Singleton<CameraController>.Instance.pointToPermenant (mCamera.position, mCamera.eulerAngles);
	}
	
	public void lookAtSelectedCharacter(){
		//look at my character
		purchaseableHero.GetComponent<Character> ().lookAtObjectSmoothly (Singleton<InputController>.Instance.selectedPlayer.transform);
		//look at character
		Singleton<InputController>.Instance.selectedPlayer.lookAtObjectSmoothly (purchaseableHero.transform);	
		
		string heroName = Singleton<HeroesList>.Instance.getHeroDetails (heroID).name;
		string heroStory = Singleton<HeroesList>.Instance.getHeroDetails (heroID).story;
		
		Singleton<TextBoard>.Instance.showTextBoard (heroName, heroStory, this);
	}
	
	
	/// <summary>
	/// Sends the hero back to the sky, then runs Execute half a second later to finish the
	/// purchase.
	/// </summary>
	public void MessageBoardClosedCallback(){
		purchaseableHero.GetComponent<Character> ().summonBackToSky ();
		Invoke ("Execute", 0.5f);
	}
}
