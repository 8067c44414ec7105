/*
 * Plays a short hit reaction: the Damaged animation and a random hurt sound. After 0.18333334 s it
 * hands control back, either resuming the player's button attack or asking the parent to return to
 * basic attack. mIsDamageEffectAllowed throttles reactions: it is cleared on entry and set again
 * by allowDamageEffect after a delay scheduled in Start and endState. isDamagedEffectAllowed
 * further requires the character to be in one of five listed states.
 */
using UnityEngine;



public class CharacterStateDamaged : CharacterStateBase {
	
	
	#region VARIABLES
	
    bool mIsDamageEffectAllowed = false;
	#endregion
	#region METHODS

	private void Start() {
		mIsDamageEffectAllowed = false;
		// The integer Random.Range excludes its max, so the first reaction is unlocked 2 to 6
		// seconds after Start.
		Invoke("allowDamageEffect", UnityEngine.Random.Range(2, 7));
	}
	
	
	public override void startState ()
	{
		mIsDamageEffectAllowed = false;
        currentProperties.characterAnimator.Play("Damaged");
        runDamagedSoundEffect();
		Invoke ("animationDone", 0.18333334F);
	}

    public void runDamagedSoundEffect() {
        // The integer range gives 1 or 2, which picks one of two clips for each gender.
        int soundNum = Random.Range(1, 3);
        // Non-boss enemy NPCs use one monster clip through the allowance-gated call with 0.5, and
        // every other character gets a gendered clip. The last argument is always a random float
        // from 1 to 1.25.
        if (currentProperties.parentCharacter.isNPC && currentProperties.parentCharacter.isPlayerEnemy && !currentProperties.parentCharacter.isBoss)
        {
            SoundEffectsController.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("monestor_damaged", .5f, Random.Range(1f, 1.25f));
        }
        else {
            if (currentProperties.parentCharacter.isMale)
            {
                if (soundNum == 1)
                {
                    SoundEffectsController.Instance.playSoundEffectOneShot("male_damaged_1", Random.Range(1f, 1.25f));
                }
                else
                {
                    SoundEffectsController.Instance.playSoundEffectOneShot("male_damaged_2", Random.Range(1f, 1.25f));
                }
            }
            else
            {
                if (soundNum == 1)
                {
                    SoundEffectsController.Instance.playSoundEffectOneShot("female_damaged_1", Random.Range(1f, 1.25f));
                }
                else
                {
                    SoundEffectsController.Instance.playSoundEffectOneShot("female_damaged_2", Random.Range(1f, 1.25f));
                }
            }
        }
    }
	
	public override void excuteState ()
	{
        
	}
	
	void animationDone() {
		// Only a player character in combat mode that still holds the attack input goes straight
		// back into the button attack. tryToGoBackToBasicAttack is then called in every case.
		if (!currentProperties.parentCharacter.isNPC && GameController.Instance.isOnCombatMode() && GetComponent<CharacterStateActionButtonAttack>().continueState()) {
			GetComponent<CharacterStateActionButtonAttack>().onActionButtonPressed();
		}
		currentProperties.parentCharacter.tryToGoBackToBasicAttack();
	}
	
	
	public override void endState ()
	{
		animationRunningCompleted();
        int decreaseAmount = 0;
        if (!currentProperties.parentCharacter.isNPC && !currentProperties.parentCharacter.isPlayerEnemy) {
            decreaseAmount = 3;
        }
        Invoke("allowDamageEffect", UnityEngine.Random.Range(1 + decreaseAmount, 2));
	}
    
    /// <summary>
    /// Compares the parent's current state with this object's components. A reaction may interrupt
    /// attacking, button attack, idle, walking or joystick walking, and no other state.
    /// </summary>
    public bool isDamagedEffectAllowed()
    {
        if (mIsDamageEffectAllowed)
        {
             
             if (currentProperties.parentCharacter.getCharacterState() == this.GetComponent<CharacterStateAttacking>())
             {
                return true;
             }
             else if (currentProperties.parentCharacter.getCharacterState() == this.GetComponent<CharacterStateActionButtonAttack>())
             {
                 return true;
             }
             else if (currentProperties.parentCharacter.getCharacterState() == this.GetComponent<CharacterStateIdle>())       
             {
                 return true;
             }
             else if (currentProperties.parentCharacter.getCharacterState() == this.GetComponent<CharacterStateWalking>())      
             {
                 return true;
             }
             else if (currentProperties.parentCharacter.getCharacterState() == this.GetComponent<CharacterStateJoystickWalking>())      
             {
                 return true;
             }

             return false;               
        }
        return false;
    }
    
    public void allowDamageEffect()
    {
        mIsDamageEffectAllowed = true;
    }
	
	#endregion
}
