/*
 * Plays the SummonUp animation. Unless level optimisation is running or the state is used for a
 * level load, a summon effect and sound also play at the character's position. After 1.5833334
 * seconds the animator is disabled and enableCharacterBlender(false) is called. Ending the state
 * reverses both.
 */
using UnityEngine;

public class CharacterStateSummonUp : CharacterStateBase {
    public bool isForLevelLoad;

    public override void startState()
	{    
		currentProperties.characterBlender.GetComponent<Animator>().enabled = true;
		currentProperties.characterBlender.GetComponent<Animator>().Play("SummonUp");
		Invoke("animationDone",1.5833334f);
		runSummonEffectOnPlayer();
	}

	public void runSummonEffectOnPlayer()
	{
        currentProperties.parentCharacter.enableCharacterBlender(true);
        if (!LevelController.Instance.isLevelOptmizationInProgress && !isForLevelLoad)
        {
            runSummonEffectOnPlayerWithoutChecks();
        }
	}

    /// <summary>
    /// This entry plays the effect and sound without checking the level-load flag or optimisation.
    /// </summary>
    public void runSummonEffectOnPlayerWithoutChecks()
    {
        GameObject summonEffect = SpecialEffectsController.Instance.getSpecialEffectNewCopy("summon_hero");
        summonEffect.transform.position = transform.position;
        summonEffect.AddComponent<SpecialEffectAutoDestroy>();
        summonEffect.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(false, 0);
        SoundEffectsController.Instance.playSoundEffectOneShot("camera_cutscene");
    }

    public override void excuteState()
    {
    }

	private void animationDone()
	{
		currentProperties.characterBlender.GetComponent<Animator>().enabled = false;
	    currentProperties.parentCharacter.enableCharacterBlender(false);
	}

    public override void endState()
	{
		currentProperties.characterBlender.GetComponent<Animator>().enabled = true;
		currentProperties.parentCharacter.enableCharacterBlender(true);
		animationRunningCompleted();
	}
}
