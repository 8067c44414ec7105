/*
 * Applies a received super to its own character. applySuper records the attacker, cuts damage to a
 * quarter when an enemy NPC hits another character, and starts the effect one second later for 15
 * seconds. If the character holds a defense of the same element, that defense is cast on itself
 * instead; otherwise damage, attacker healing, bleed, slow and freeze apply. oneRoundCompleted
 * advances the effect by half a second per round, and isTurnAllowed reports whether freeze or the
 * alternating slow skips this turn.
 */
using UnityEngine;

public class SuperApplier : MonoBehaviour {
	public int superID;
	public ItemStruct superDetails;
	public CharacterProperties currentProperties;
	private Character fromChar;
	private int bleedsRemaining;
	private float totalDuration;
	private bool flipFlapSlowDown;
	public SpecialEffectAutoDestroy animationEnder;
	public bool isActivated;

	private float damageMultiplier = 1;
	
	void Start () {
		isActivated = false;
	}

	public void applySuper(int pSuperID,Character pFromChar){
		fromChar = pFromChar;
        if (fromChar != currentProperties.parentCharacter && fromChar.isNPC && fromChar.isPlayerEnemy)
        {
            damageMultiplier = 0.25f;
        }else{
			damageMultiplier = 1;
		}
		superID = pSuperID;
		superDetails = ItemsList.Instance.getItemDetails(superID);
		isActivated = true;
		Invoke ("StartEffect",1f);
	}

	private void StartEffect(){
		
		totalDuration = 15;
		Invoke ("EndEffect",totalDuration);
		string targetElement = string.Empty;
		// For AI characters the defense is looked up from their antis for the incoming element,
		// and it becomes -1 when none matches.
		if (GetComponent<SupersListAI> () != null) {
			GetComponent<Character> ().specialDefensePowerID = GetComponent<SupersListAI> ().getDefenseIDForElement (superDetails.element);
		}
		if (GetComponent<Character> ().specialDefensePowerID != -1) {
			targetElement = ItemsList.Instance.getItemDetails (GetComponent<Character> ().specialDefensePowerID).element;
		}
		if (targetElement == superDetails.element) {
			GetComponent<Character>().startSuper(GetComponent<Character>().specialDefensePowerID,transform);
			GetComponent<Character>().runSuperOnSelf(GetComponent<Character>().specialDefensePowerID,GetComponent<Character>());
		} else {
			
			if(superDetails.damageVal != 0){
				GetComponent<Character>().decreaseHealthBy (superDetails.damageVal * damageMultiplier, fromChar);
			}
			if(superDetails.hpValue != 0 && fromChar != null){
				fromChar.increaseHealthBy(superDetails.hpValue);
			}
			if(superDetails.bleedVal != 0){
				// (int)totalDuration*2 gives 15*2 = 30 ticks, repeated every 0.49 seconds,
				// matching the divisor of 30 in bleedEffect.
				bleedsRemaining = (int)totalDuration*2;
				InvokeRepeating("bleedEffect",0,0.49f);
			}
			
			if(superDetails.isSlow){
				flipFlapSlowDown = false;
				GetComponent<Character>().slowDownCharacter();
			}
			
			if(superDetails.isFreeze){
				GetComponent<Character>().freezeCharacter();
			}
		}
	}
	
	public void oneRoundCompleted(){
		if (isActivated) {
			if (bleedsRemaining > 0) {
				bleedEffect ();
				GameController.Instance.ShakeScreenAfter (0);
			}

			if (superDetails.isSlow) {
				// The slow flag toggles each round, so the character loses every other turn while
				// slowed.
				flipFlapSlowDown = !flipFlapSlowDown;
			}

			totalDuration -= 0.5f;
			if (totalDuration <= 0) {
				EndEffect ();
			}
		}
	}
	
	public bool isTurnAllowed(){
		if (isActivated) {
			if (superDetails.isFreeze) {
				return false;
			}
			if (superDetails.isSlow && flipFlapSlowDown) {
				return false;
			}
		}
		return true;
	}
	
	private void bleedEffect(){
		
		// The bleed is split evenly over its 30 ticks: bleedVal 60 deals 60/30 = 2 per tick, or 0.5
		// at the 0.25 multiplier.
		GetComponent<Character>().decreaseHealthBy (superDetails.bleedVal/30f * damageMultiplier, fromChar);
		bleedsRemaining --;
		if(bleedsRemaining <= 0){
			CancelInvoke("bleedEffect");
		}
	}
	
	private void EndEffect(){
		// CancelInvoke with no name stops every pending call on this component, including a
		// StartEffect that has not run yet and the repeating bleed.
		CancelInvoke ();
		if (superDetails.isSlow) {
			GetComponent<Character>().unSlowDownCharacter();
		}
		
		if (superDetails.isFreeze) {
			GetComponent<Character>().unFreezeCharacter();
		}
		
		if (animationEnder) {
			animationEnder.startHideAnimation ();
		}

		isActivated = false;
	}
	
	public void killEffect(){
		bleedsRemaining = 0;
		EndEffect ();
	}
	
	public void applyAnti(string pAntiElementName){
		if (superDetails.element == pAntiElementName) {
			EndEffect ();
			// Setting -1 keeps oneRoundCompleted from applying any further bleed.
			bleedsRemaining = -1;
			CancelInvoke ("bleedEffect");
		}
	}
}
