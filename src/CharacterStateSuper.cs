/*
 * Plays a super attack: the character faces the target unless the target is itself, the
 * SuperAttack clip plays, and the active super props get this character as parent. Enemy NPCs get
 * the dark effect and a hero knockback. All others get the white effect, a monster knockback and a
 * camera cut scene. A timed completion then tries to return to basic attack.
 */
using UnityEngine;

public class CharacterStateSuper : CharacterStateBase {
	public int activeSuperID;
	public Transform targetSuperTransform;

	void Start () {
	
	}

	public override void startState ()
	{
		if (targetSuperTransform != transform) {
			currentProperties.parentCharacter.lookAtObjectSmoothly(targetSuperTransform);
		}
		currentProperties.characterAnimator.Play ("SuperAttack");

		currentProperties.activeSuperProp.parentChar = currentProperties.parentCharacter;

		if (currentProperties.parentCharacter.isNPC && currentProperties.parentCharacter.isPlayerEnemy) {
			currentProperties.activeSuperProp.activateDarkSuper ();
			CancelInvoke ("knowckBackHero");
			Invoke ("knowckBackHero", 0.15f);
		} else {
			currentProperties.activeSuperProp.activateWhiteSuper ();
			GameController.Instance.Invoke ("knockBackMonsters", 0.15f);
			Invoke ("runCameraCutScene", 0.3f);
		}


		// Targets without a Character component get 3.1 seconds before completion, and character
		// targets get 2.1.
		if (targetSuperTransform.GetComponent<Character> () == null) {
			Invoke ("superAnimationCompletedOneRound",3.1f);
		} else {
			Invoke ("superAnimationCompletedOneRound",2.1f);
		}
	}

	private void knowckBackHero()
	{
		if (Vector3.Distance (InputController.Instance.selectedPlayer.transform.position, transform.position) < 1.75f) {
			InputController.Instance.selectedPlayer.knockBack (currentProperties.parentCharacter.transform);
		}
	}

	private void runCameraCutScene()
	{
		// A target within 0.3 units, including the character itself, gets no cut scene.
		if (Vector3.Distance (transform.position, targetSuperTransform.position) > 0.3f) {
			if (targetSuperTransform.GetComponent<Character> () == null) {
				CameraDialogCutScene.pointToNearestPointForSingleObject (targetSuperTransform, false, 2.5f);
			} else {
				CameraDialogCutScene.pointToNearestPointForSingleObject (targetSuperTransform, false, 2f);
			}
		}
	}

	public override void excuteState ()
	{

	}

	public override void endState ()
	{
		animationRunningCompleted ();
	}

	public void superAnimationCompletedOneRound()
	{
		currentProperties.parentCharacter.tryToGoBackToBasicAttack ();
	}
}
