/*
 * One slot button for a super item. updateItemButtonInfo picks the item for the slot named by the
 * object's name. A click checks mana and game state before asking GameController to start the
 * power. enemySelected later charges the mana unless cancelPower ran in between. The static
 * lastActivatedButton holds the button whose power is in progress until enemySelected clears it.
 */
using UnityEngine;

public class SuperItemButton : MonoBehaviour 
{
	/// <summary>
	/// -1 means the slot is empty, and isSuperAllowed refuses it.
	/// </summary>
	public int superItemID = -1 ;

	public static SuperItemButton lastActivatedButton ;

	private bool isPowerCanceled;

	void Start () 
	{
		GetComponent<UIButton>().onClick.Add(new EventDelegate(this,"onSuperItemButtonClicked"));
	}

	public void onSuperItemButtonClicked() 
	{
		// Reset on every click, so an earlier cancel does not waive the mana cost of this
		// activation.
		isPowerCanceled = false;

		if(isSuperAllowed()) {

			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");

			lastActivatedButton = this;

			ButtonPop.popGameObjectAsButton(gameObject, 1.5f);

			Singleton<GameController>.Instance.superItemButtonClicked(superItemID);

		} else if(!Singleton<NGUIManager>.Instance.getMenuPopup().gameObject.activeInHierarchy) {

			// Error feedback is given only while the pause popup is closed.
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");

			iTween.ShakeRotation(gameObject,Vector3.one * 10, 0.7f);
		}
	}

	public void cancelPower() 
	{
		isPowerCanceled = true;

		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");
		
		Debug.Log("Calling slow mo done");
		
		Singleton<GameController>.Instance.spellActionCompleted();
	}
	
	private bool isSuperAllowed() 
	{
		if(superItemID == -1) {
			return false;

		}
	
		// Items flagged multi need twice their mana points, so 10 becomes 20; enemySelected
		// charges the same doubled amount.
		if(Singleton<ItemsList>.Instance.isMulti(superItemID)) {
			if(!Singleton<InputController>.Instance.selectedPlayer.isManaAvailable(Singleton<ItemsList>.Instance.getItemDetails(superItemID).mpPoints * 2)) {
				return false;
			}
		} else {
			if(!Singleton<InputController>.Instance.selectedPlayer.isManaAvailable(Singleton<ItemsList>.Instance.getItemDetails(superItemID).mpPoints)) {
				return false;
			}
		}

		// When general input is blocked, only anti items still pass, and only in combat with the
		// player not already in the super state.
		if(Singleton<NGUIManager>.Instance.isGUIAllowed() == false) {

			if(Singleton<ItemsList>.Instance.isAnti(superItemID)) {
				if(!Singleton<GameController>.Instance.isOnCombatMode()) {
					return false;
				}
				if(Singleton<InputController>.Instance.selectedPlayer.getCharacterState() == Singleton<InputController>.Instance.selectedPlayer.gameObject.GetComponent<CharacterStateSuper>()) {
					return false;
				}
			} else {
				return false;
			}

		}
			
		return true;
	}

	public void enemySelected() 
	{
		if(isPowerCanceled == false) {
			if(Singleton<ItemsList>.Instance.isMulti(superItemID)) {
				Singleton<InputController>.Instance.selectedPlayer.decreaseManaBy(Singleton<ItemsList>.Instance.getItemDetails(superItemID).mpPoints * 2) ;
			} else {
				Singleton<InputController>.Instance.selectedPlayer.decreaseManaBy(Singleton<ItemsList>.Instance.getItemDetails(superItemID).mpPoints);
			}
		}

		lastActivatedButton = null;
	}
	
	public void updateItemButtonInfo() 
	{
		// The object's name must be the slot number, since int.Parse throws on any other text.
		superItemID = Singleton<SharedStorage>.Instance.getSpellAtSlot(int.Parse(gameObject.name));

		transform.GetComponent<UITexture>().mainTexture =Singleton<ItemsList>.Instance.getIconTextureForItemID(superItemID);
	}
}
