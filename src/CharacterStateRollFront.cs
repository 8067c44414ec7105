using UnityEngine;

public class CharacterStateRollFront : CharacterStateBase {
	private Vector3 positionInFrontOfPlayer;
	private float knockBackSpeed = 9f;

    public override void startState()
	{
		currentProperties.characterAnimator.Play("Roll");
		// The roll lasts 0.7 s. endState cancels this timer so an interrupted roll doesn't force
		// Idle later.
		currentProperties.parentCharacter.Invoke("setIdle",0.7f);
		SoundEffectsController.Instance.playSoundEffectOneShot("footstep_grass");
	}

    public override void excuteState()
	{
		// The aim point is recomputed every frame, 3 units ahead of the model, so the roll follows
		// the model's facing.
		positionInFrontOfPlayer = currentProperties.characterBlender.transform.position
				+ currentProperties.characterBlender.transform.forward * 3;
		
		
		Vector3 knockBackDir = positionInFrontOfPlayer - transform.position;
		// The vector is normalised, so the speed comes only from knockBackSpeed, which is 9 units
		// per second.
		knockBackDir.Normalize();
		
		Vector3 knockbackForce = knockBackDir * knockBackSpeed * Time.deltaTime;
		currentProperties.agent.Move(knockbackForce);

        if (CameraController.Instance.isFollowingObject())
		{
			CameraController.Instance.resetCameraPos();
		}
	}

    public override void endState()
    {
        currentProperties.parentCharacter.CancelInvoke("setIdle");
		animationRunningCompleted();
	}
}
