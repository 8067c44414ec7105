/*
 * Relays animation events from the object holding the Animator to the Character in
 * parentCharacter. Each public method takes no arguments and calls the method of the same name on
 * that Character, so events set on animation clips can reach Character logic.
 */
using UnityEngine;

public class CharacterAnimationEventsHandler : MonoBehaviour {
	
	#region VARIABLES
	
	/// <summary>
	/// Must be assigned before any event fires, because every relay dereferences it without a null
	/// check.
	/// </summary>
	public Character parentCharacter;
	
	#endregion
	#region UNITY
	
	#region BULLET
	
	public void attachBulletLeftHand() {
		parentCharacter.attachBulletLeftHand();
	}
	
	
	public void attachBulletRightHand() {
		parentCharacter.attachBulletRightHand();
	}
	
	public void fireBulletOnTarget() {
		parentCharacter.fireBulletOnTarget();
	}
	
	#endregion
	#region SOUND_EFFECT
	
	public void playLeftFootStepsSound() {
		parentCharacter.playLeftFootStepsSound();
	}
	
	public void playRightFootStepsSound() {
		parentCharacter.playRightFootStepsSound();
	}
	
	
	
	#endregion
	#region HUNTER
	public void playHunterBowAnimation() {
		parentCharacter.playHunterBowAnimation();
	}
	
	public void attachHunterArrowToRightHand() {
		parentCharacter.attachHunterArrowToRightHand();
	}
	#endregion
	
	
	#region MONSTERS_SUPER_EFFECTS
	/// <summary>
	/// The numbered effect hooks pass straight through, and what each number runs is decided in
	/// Character.
	/// </summary>
	public void runEffect1() {
		parentCharacter.runEffect1();
	}
	
	public void runEffect2()  {
		parentCharacter.runEffect2();
	}
	
	public void runEffect3() {
		parentCharacter.runEffect3();
	}
	
	public void runEffect4()  {
		parentCharacter.runEffect4();
	}
	
	public void runEffect5()  {
		parentCharacter.runEffect5();
	}
	
	public void runHeroLastEffect()  {
		parentCharacter.runHeroLastEffect();
	}
	#endregion
	
	#region CAT
	
	public void rollAnimationCompleted() {
		parentCharacter.rollAnimationCompleted();
	}
	
	#endregion
	#endregion
}
