/*
 * Drives an AI melee attack on targetBasicAttack. It starts the Attack animation on entry and
 * turns the body toward the target each frame. Once the target has stayed far away for more than
 * half a second, it hands over to CharacterStateFollowingAttackTarget.
 */
using UnityEngine;

public class CharacterStateAttacking : CharacterStateBase {
	
	#region VARIABLES
	/// <summary>
	/// Accumulates time spent out of range. It is reset on entry and exit but not when the target
	/// comes back in range.
	/// </summary>
	private float timeSinceFarAway = 0.0f;
	#endregion
	#region METHODS
	private void Start() {
		
	}
	
	public override void startState ()
	{
		timeSinceFarAway = 0.0f;
		runAnimation("Attack");
	}
	
	public override void excuteState ()
	{
		// With no target it asks the parent to point to the closest character and skips this
		// frame.
		if (currentProperties.targetBasicAttack == null) {
			currentProperties.parentCharacter.pointToClosestCharacter();
			return;
		}
		
		float distan = Vector3.Distance(currentProperties.parentCharacter.transform.position, currentProperties.targetBasicAttack.transform.position);
		// The exit distance is larger than the 4 units at which Following enters this state, so a
		// target hovering near the edge does not cause constant switching.
		if (distan > currentProperties.minAttackDistance*1.4f) {
			timeSinceFarAway += Time.deltaTime;
			if (timeSinceFarAway > .5f) {
				ChangeCharacterState(this.GetComponent<CharacterStateFollowingAttackTarget>());
			}
		}
		else if (Vector3.Distance(currentProperties.parentCharacter.transform.position, currentProperties.targetBasicAttack.transform.position) > 0.0f)
		{
			currentProperties.characterBlender.transform.rotation = Quaternion.Lerp(currentProperties.characterBlender.transform.rotation , Quaternion.LookRotation(currentProperties.targetBasicAttack.transform.position - currentProperties.parentCharacter.transform.position) , Time.deltaTime * currentProperties.lookSpeed);
			// Zeroing x and z keeps only the yaw, so the body never tilts toward a higher or lower
			// target.
			currentProperties.characterBlender.transform.eulerAngles = new Vector3(0.0f, currentProperties.characterBlender.transform.eulerAngles.y, 0.0f);
		}
	}
	
	public override void endState ()
	{
		timeSinceFarAway = 0.0f;
		animationRunningCompleted();
	}
	#endregion
}
