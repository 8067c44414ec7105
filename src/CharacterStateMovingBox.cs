/*
 * Runs one box push: the character turns toward the box, and 0.3 seconds later hides its weapon,
 * plays the push animation and sets the box moving. After Box.boxMoveTime the agent stops and the
 * state switches to idle.
 */
using UnityEngine;

public class CharacterStateMovingBox : CharacterStateBase {
	public Box currentPushingBox;

	void Start () {
	
	}

	public override void startState()
	{
        currentProperties.parentCharacter.lookAtObjectSmoothly(currentPushingBox.transform);
		Invoke("startPushingTheBox",0.3f);
		runAnimation("Idle");
	}

	private void startPushingTheBox()
	{
        currentProperties.parentCharacter.characterWeapon.SetActive(false);
		Invoke("pushingBoxOneLoopDone",Box.boxMoveTime);
		runAnimation("PushBox");
		currentPushingBox.moveToNextPos();
	}

	public override void excuteState()
	{
		// The position is set from the box every frame instead of by the agent, so the character
		// travels along with the box.
		transform.position = currentPushingBox.getPositionBehindBoxPush();

        if (!currentProperties.parentCharacter.isPlayerEnemy && !currentProperties.parentCharacter.isNPC)
        {
            Vector3 targetPosition = currentProperties.characterBlender.transform.position + currentProperties.characterBlender.transform.forward * -1;
            CameraController.Instance.smoothMoveToPosition(targetPosition);
        }
	}

	public override void endState()
	{
        currentProperties.parentCharacter.characterWeapon.SetActive(true);
		animationRunningCompleted();
	}

	public void pushingBoxOneLoopDone()
	{
		Debug.Log("Moving box done");
		currentProperties.agent.Stop(true);
		ChangeCharacterState(GetComponent<CharacterStateIdle>());
	}
}
