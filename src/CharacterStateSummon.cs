/*
 * Plays a summon entrance: the model's animator is enabled and the Summon clip plays. The effect,
 * sounds and screen shake run unless level optimisation is in progress. After 1.4166666 seconds
 * the character is marked as summoned. It is then set idle if it is neither NPC nor enemy, and
 * otherwise pointed at the closest character.
 */
using UnityEngine;

public class CharacterStateSummon : CharacterStateBase {
    public override void startState()
    {
        currentProperties.characterBlender.GetComponent<Animator>().enabled = true;
        currentProperties.characterBlender.GetComponent<Animator>().Play("Summon");
        Invoke("animationDone", 1.4166666f);
        runSummonEffectOnPlayer();
    }

    public void runSummonEffectOnPlayer()
    {
        currentProperties.parentCharacter.enableCharacterBlender(true);

        if (!LevelController.Instance.isLevelOptmizationInProgress)
        {
            GameObject summonEffect = SpecialEffectsController.Instance.getSpecialEffectNewCopy("summon_hero");
            summonEffect.transform.position = transform.position;
            summonEffect.AddComponent<SpecialEffectAutoDestroy>();
            summonEffect.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(false, 0);
            SoundEffectsController.Instance.playSoundEffectOneShot("groun_button");
            SoundEffectsController.Instance.playSoundEffectOneShot("basic_fireball_hit");
            GameController.Instance.ShakeScreenAfter(0.1f);
        }
    }

    public override void excuteState()
    {
    }

    private void animationDone()
    {
        currentProperties.parentCharacter.isEnemyNotSummoned = false;
        if (!currentProperties.parentCharacter.isNPC && !currentProperties.parentCharacter.isPlayerEnemy)
        {
            currentProperties.parentCharacter.setIdle();
        }
        else
        {
            currentProperties.parentCharacter.pointToClosestCharacter();
        }
    }

    public override void endState()
    {
    	// Leaving the state early cancels the pending completion, so it cannot clear the summon
    	// flag or redirect the character afterwards.
    	CancelInvoke("animationDone");
		animationRunningCompleted();
	}
}
