/*
 * Rolls the character forward. The roll animation plays, and setIdle is scheduled on the parent
 * 0.7 seconds later to end the roll. Each frame, the agent moves toward a point three units ahead
 * of the model's facing.
 */
using UnityEngine;

public class CharacterStateRollFront : CharacterStateBase {
	private Vector3 positionInFrontOfPlayer;
	private float rollSpeed = 9f;

    public override void startState()
	{
		currentProperties.characterAnimator.Play("Roll");
		currentProperties.parentCharacter.Invoke("setIdle",0.7f);
		SoundEffectsController.Instance.playSoundEffectOneShot("footstep_grass");
	}

    public override void excuteState()
	{
		positionInFrontOfPlayer = currentProperties.characterBlender.transform.position
				+ currentProperties.characterBlender.transform.forward * 3;
		
		
		Vector3 rollDir = positionInFrontOfPlayer - transform.position;
		// The vector is normalised, so the speed comes only from rollSpeed, which is 9 units
		// per second.
		rollDir.Normalize();
		
		Vector3 rollMove = rollDir * rollSpeed * Time.deltaTime;
		currentProperties.agent.Move(rollMove);

        if (CameraController.Instance.isFollowingObject())
		{
			CameraController.Instance.resetCameraPos();
		}
	}

    public override void endState()
    {
        // Cancelling here keeps the pending setIdle from firing after the roll has already been
        // left for another state.
        currentProperties.parentCharacter.CancelInvoke("setIdle");
		animationRunningCompleted();
	}
}
