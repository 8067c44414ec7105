using UnityEngine;

/// <summary>
/// Walking driven by the on-screen joystick, the keys or a gamepad: each update gives a point just
/// ahead of the hero. The hero goes back to Idle once the updates stop, since keys send no release.
/// </summary>
public class CharacterStateJoystickWalking : CharacterStateBase {

	/// <summary>
	/// Frames without an update before the walk ends.
	/// </summary>
	private const int framesWithoutUpdateToStop = 2;

	private int lastUpdateFrame;
	private Vector3 prevPosition;

	public void joystickUpdate(Vector3 targetPosition)
	{
		lastUpdateFrame = Time.frameCount;
		ChangeCharacterState(this);
		if (currentProperties.parentCharacter.getCharacterState() != this)
		{
			return;
		}
		if (currentProperties.agent.enabled && currentProperties.agent.isOnNavMesh)
		{
			currentProperties.agent.Resume();
			currentProperties.agent.SetDestination(targetPosition);
		}
	}

	public override void startState()
	{
		lastUpdateFrame = Time.frameCount;
		prevPosition = transform.position;
		runAnimation("Run");
	}

	public override void excuteState()
	{
		if (Time.frameCount - lastUpdateFrame > framesWithoutUpdateToStop)
		{
			ChangeCharacterState(GetComponent<CharacterStateIdle>());
			return;
		}
		// Only x and z count, so the model turns on the horizontal plane.
		Vector3 moved = transform.position - prevPosition;
		moved.y = 0;
		prevPosition = transform.position;
		if (moved.sqrMagnitude > 0.000001f)
		{
			currentProperties.characterBlender.transform.rotation = Quaternion.Lerp(currentProperties.characterBlender.transform.rotation,
				Quaternion.LookRotation(moved), Time.deltaTime * currentProperties.lookSpeed);
			currentProperties.parentCharacter.increaseTotalDistance(moved.magnitude);
			Vector3 targetPosition = currentProperties.characterBlender.transform.position + currentProperties.characterBlender.transform.forward * -1;
			CameraController.Instance.smoothMoveToPosition(targetPosition);
		}
	}

	public override void endState()
	{
		if (currentProperties.agent.enabled && currentProperties.agent.isOnNavMesh)
		{
			currentProperties.agent.Stop(true);
		}
		animationRunningCompleted();
	}
}
