/*
 * Knocks the character about 2 units back from targetToLookAt while playing FallBack, then stands
 * it up 3 to 5 s later. standUpCompleted asks the parent to return to basic attack 1.5 s after
 * that. For the player character, the camera position and rotation are also reset 0.3 s in.
 * targetToLookAt must be set before entry.
 */
using UnityEngine;

public class CharacterStateFallBack : CharacterStateBase {
	Vector3 positionBehindPlayer;
	private float knockBackSpeed = 4.0f;
	
	public Transform targetToLookAt;
	
	#region METHODS
	
	#region UNITY
	
	private void Start () {
		
	}
	
	public override void startState ()
	{
		// A temporary object at the character's position is aimed at the target only to get that
		// direction. The point 2 units opposite it becomes the knockback goal, and the helper is
		// then destroyed.
		GameObject backDetect = new GameObject("KnockBackPosCounter");
		backDetect.transform.position = transform.position;
		backDetect.transform.LookAt(targetToLookAt);
		positionBehindPlayer = currentProperties.characterBlender.transform.position + (backDetect.transform.forward * -2);
		
		currentProperties.characterAnimator.Play("FallBack");
		Invoke("standUp", UnityEngine.Random.Range(3f, 5f));
		currentProperties.parentCharacter.lookAtObjectSmoothly(targetToLookAt);
        Destroy(backDetect);
        if (!currentProperties.parentCharacter.isNPC && !currentProperties.parentCharacter.isPlayerEnemy) {
            Invoke("runCameraCutScene", .3f);
        }
	}
	
	
	public override void excuteState ()
	{
		
		
		
		// Moves through the agent at 4 units per second until within 0.25 of the goal, so the full
		// 2 units take about half a second.
		if (Vector3.Distance(transform.position, positionBehindPlayer) > .25f) {
			Vector3 heading = positionBehindPlayer - transform.position;
			heading.Normalize();
			Vector3 distaneToCover = heading * knockBackSpeed * Time.deltaTime;
			currentProperties.agent.Move(distaneToCover);
		}
	}
	
	private void standUp() {
		runAnimation("StandUp");
		Invoke("standUpCompleted", 1.5F);
        if (!currentProperties.parentCharacter.isNPC && !currentProperties.parentCharacter.isPlayerEnemy) {
        }
	}
    
    void runCameraCutScene() {
		CameraController.Instance.resetCameraPosWithAnimation();
		CameraController.Instance.resetCameraRotationWithAnimation();
    }
	
	
	void standUpCompleted() {
		currentProperties.parentCharacter.tryToGoBackToBasicAttack();
	}
	
	public override void endState ()
	{
		// Cancelling both timers stops an interrupted knockback from standing up or resuming
		// attack later.
		CancelInvoke("standUpCompleted");
		CancelInvoke("standUp");
		animationRunningCompleted();
	}
	
	#endregion
	#endregion
}
