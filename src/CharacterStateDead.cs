/*
 * Handles death. On entry it unsubscribes the character from game events, clears targets aimed at
 * it, fires EventChanger triggers for the killer and for itself, counts enemy kills and plays Die.
 * Two seconds later dieAnimationCompletedOneRound either sinks an enemy 3 units over 6 s or
 * summons other characters back to the sky. DestroyAfterDieAnimationComplete then destroys the
 * object, first killing all monsters if it was a boss.
 */
using UnityEngine;

public class CharacterStateDead : CharacterStateBase {
	#region METHODS
	
	
	#region UNITY
	
	private void Start() {
		
	}
	
	public override void startState ()
	{
		GameController.Instance.deSubscribeToGameEventChanges(currentProperties.parentCharacter);
        GameController.Instance.removeAllTargetsToCharacter(currentProperties.parentCharacter);
		// lastDamagedByCharacter must be set before this state starts, since it is dereferenced
		// without a null check. The killer's changer runs on whenVectory and this character's own
		// changer on whenDefeated.
		if (currentProperties.lastDamagedByCharacter.GetComponent<EventChanger>() != null && currentProperties.lastDamagedByCharacter.EventChangerTrigger == Character.eventChangerStyle.whenVectory) {
			currentProperties.lastDamagedByCharacter.GetComponent<EventChanger>().Excute();
		}
		
		if (this.GetComponent<EventChanger>() != null && currentProperties.parentCharacter.EventChangerTrigger == Character.eventChangerStyle.whenDefeated) {
			this.GetComponent<EventChanger>().Excute();
		}
        
        if (currentProperties.parentCharacter.isNPC && currentProperties.parentCharacter.isPlayerEnemy) {
            SharedStorage.Instance.setgamePlayTotalKilledEnemies(SharedStorage.Instance.getgamePlayTotalKilledEnemies() + 1);
        }
        
        if (currentProperties.parentCharacter.isNPC && currentProperties.parentCharacter.isPlayerEnemy) {
            SoundEffectsController.Instance.playSoundEffectOneShot("die_effect");
        }
        
        Invoke("dieAnimationCompletedOneRound", 2f);
        runAnimation("Die");
	}
	
	public override void excuteState ()
	{    
        
	}
	
	public override void endState ()
	{
		animationRunningCompleted();
	}
    
    public void dieAnimationCompletedOneRound() {
        // Applies the anti effect of the character's own super element, so the object must carry a
        // SuperApplier.
        GetComponent<SuperApplier>().applyAnti(GetComponent<SuperApplier>().superDetails.element);
        if (currentProperties.parentCharacter.isNPC && currentProperties.parentCharacter.isPlayerEnemy) {
            Vector3 belowGroundPos = transform.position + new Vector3(0, -3, 0);
            // Disabling the agent leaves the tween free to move the transform below the NavMesh
            // surface.
            currentProperties.agent.enabled = false;
            // iTween sends the oncomplete name to this object, so DestroyAfterDieAnimationComplete
            // runs when the 6 s move ends.
            iTween.MoveTo(gameObject, iTween.Hash("position", belowGroundPos, "time", 6.0f, "oncomplete", "DestroyAfterDieAnimationComplete"));
            
            GameController.Instance.monestorDeactivated();
            
        } else {
            currentProperties.parentCharacter.summonBackToSky();
            GameController.Instance.removeAllTargetsToCharacter(currentProperties.parentCharacter);
            Invoke("DestroyAfterDieAnimationComplete", 3);
        }
    }
    
	
	void DestroyAfterDieAnimationComplete() {
        if (currentProperties.parentCharacter.isBoss) {
            GameController.Instance.killAllMonsters();
            // A boss whose name contains oracle, in any letter case, also starts the credits
            // cutscene.
            if (currentProperties.parentCharacter.characterName.ToLower().Contains("oracle")) {
                GameCredits.Instance.runCreditsCutScene();
            }
        }
        Destroy(this.gameObject);
	}
	
	#endregion
	#endregion
}
