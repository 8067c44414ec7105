/*
 * Plays the hero upgrade: the character faces the camera and plays HeroUpgrade, then three timed
 * steps follow. At 0.5 seconds the upgrade effect and sound play, at 1.25 seconds max health, max
 * mana and weapon are refreshed, and at 2 seconds the character returns to idle. Each step is
 * cancelled before it is scheduled and again when the state ends, so a restart or early exit
 * leaves no stale step pending.
 */
using UnityEngine;

public class CharacterStateUpgrading : CharacterStateBase {
	void Start () {
	
	}

	public override void startState()
	{
		currentProperties.parentCharacter.lookAtObject(CameraController.Instance.transform);
        currentProperties.characterAnimator.Play("HeroUpgrade");
        CancelInvoke("runUpgradeEffectOnPlayer");
        CancelInvoke("runUpgradeEffectCompleted");
        CancelInvoke("refreshCharacterUpgrades");
        Invoke("runUpgradeEffectOnPlayer", 0.5f);
        Invoke("runUpgradeEffectCompleted", 2f);
        Invoke("refreshCharacterUpgrades", 1.25f);
    }

    public void runUpgradeEffectOnPlayer()
    {
        GameObject upgradeEffect = SpecialEffectsController.Instance.getSpecialEffectNewCopy("hero_upgrade");
        upgradeEffect.transform.position = transform.position;
        upgradeEffect.AddComponent<SpecialEffectAutoDestroy>();
        upgradeEffect.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(false, 0);
        SoundEffectsController.Instance.playSoundEffectOneShot("hero_upgrade");
    }

    public void refreshCharacterUpgrades()
    {
        currentProperties.parentCharacter.refreshMaxHealth();
        currentProperties.parentCharacter.refreshMaxMana();
        currentProperties.parentCharacter.refreshCharacterWeapon();

        // This runs after the refresh calls, so the refill applies once the new maximums are in
        // place.
        currentProperties.parentCharacter.increaseHealthBy(999999);
        currentProperties.parentCharacter.increaseManaBy(999999);
    }

    public void runUpgradeEffectCompleted()
    {
        currentProperties.parentCharacter.setIdle();
    }

    public override void excuteState()
	{
		
	}

	public override void endState()
	{
        CancelInvoke("runUpgradeEffectOnPlayer");
        CancelInvoke("runUpgradeEffectCompleted");
        CancelInvoke("refreshCharacterUpgrades");
        animationRunningCompleted();
	}

	public void superAnimationCompletedOneRound()
	{
		
	}
}
