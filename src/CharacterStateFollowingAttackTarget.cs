/*
 * Chases targetBasicAttack with the NavMeshAgent and switches to CharacterStateAttacking once
 * within minAttackDistance, checking both on entry and every frame. The destination is the
 * target's position plus destinationVector. That offset is built by refreshDestinationVector from
 * the selected player's forward and right axes, scaled in units of minAttackDistance. Facing
 * follows the agent's movement from frame to frame.
 */
using UnityEngine;

public class CharacterStateFollowingAttackTarget : CharacterStateBase {

	
	#region VARIABLES
	
	private int isGroundedCounter;
	
	private Vector3 currLocation = new Vector3();
	public float rightMuliplier = 0.0f;
	public float frontMultiplier = 0.0f;
	/// <summary>
	/// Stays zero until refreshDestinationVector runs. For example, front 1 and right -0.5 with
	/// distance 4 give 4 units along the player's forward and 2 units to its left.
	/// </summary>
	Vector3 destinationVector;
	
	
	#endregion
	#region METHODS

	private void Start() {

        rightMuliplier = 0.0f;
		frontMultiplier = 0.0f;
	}
	
	public override void startState ()
	{
		// startState needs a non-null target, because it dereferences the target directly.
		float distan = Vector3.Distance(currentProperties.parentCharacter.transform.position, currentProperties.targetBasicAttack.transform.position);
		if (distan < currentProperties.minAttackDistance) {
			ChangeCharacterState(this.GetComponent<CharacterStateAttacking>());
			return;
		}
		
		// Seeds currLocation with the agent's planned x and z so the first frame has a previous
		// point; y stays 0.
		currLocation.x = currentProperties.agent.nextPosition.x;
            currLocation.z = currentProperties.agent.nextPosition.z;
		runAnimation("Run");
	}
	
	public override void excuteState ()
	{
		
		if (currentProperties.targetBasicAttack == null) {
			currentProperties.parentCharacter.pointToClosestCharacter();
			return;
		}
		
		
		
		Vector3 destination = getDestination();
		// Resume and SetDestination run every frame so the path follows a moving target.
		currentProperties.agent.Resume();
		currentProperties.agent.SetDestination(destination);
			
		float distan = Vector3.Distance(currentProperties.parentCharacter.transform.position, currentProperties.targetBasicAttack.transform.position);
		if (distan <= currentProperties.minAttackDistance) {
			ChangeCharacterState(this.GetComponent<CharacterStateAttacking>());
		}
		else {
			Vector3 prevCurrPos = currLocation;
			currLocation.x = currentProperties.agent.nextPosition.x;
                currLocation.z = currentProperties.agent.nextPosition.z;
			// Only x and z change, so the look rotation is level. The turn is skipped when there
			// is no movement, which avoids a zero look direction.
			if (currLocation != prevCurrPos) {
				currentProperties.characterBlender.transform.rotation = Quaternion.Lerp(currentProperties.characterBlender.transform.rotation , Quaternion.LookRotation(currLocation - prevCurrPos) , Time.deltaTime * currentProperties.lookSpeed);
			}
		}
	}
	
	public Vector3 getDestination() {
		return (currentProperties.targetBasicAttack.transform.position  + destinationVector);
	}
	
	public void refreshDestinationVector() {
		destinationVector = (InputController.Instance.selectedPlayer.transform.forward * frontMultiplier * currentProperties.minAttackDistance) + (InputController.Instance.selectedPlayer.transform.right * rightMuliplier * currentProperties.minAttackDistance);
	}
	
	public override void endState ()
	{
		animationRunningCompleted();
		if (currentProperties.agent.enabled) {
			// Stop is called only on an enabled agent.
			currentProperties.agent.Stop(true);
		}
	}
	#endregion
}
