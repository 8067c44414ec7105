/*
 * Runs the player-driven attack. Pressing the action button switches the character into this
 * state, and excuteState keeps the Attack animation playing, picks or re-picks the closest enemy
 * in front, and turns toward it. oneHitCompleted applies each hit, and outside combat mode with no
 * target it breaks queued BreakableItems instead. After each hit the state stays while the button,
 * Space or joystick buttons 8 to 11 are held; otherwise it drops to idle 0.085 s later.
 */
using UnityEngine;
using System.Collections.Generic;
public class CharacterStateActionButtonAttack : CharacterStateBase {
	
	
	#region VARIABLES
	/// <summary>
	/// Breakables are kept in the order they were added. Index 0 is the next one a hit will break,
	/// and entries that can no longer be broken are pruned from the front whenever the queue is
	/// checked.
	/// </summary>
	private List<BreakableItem> breakablesQ = new List<BreakableItem>();
	#endregion
	
	#region METHODS
	
	#region BREAKABLE
	
	
	public void addBoxToQ(BreakableItem pBreakable) {
		breakablesQ.Add(pBreakable);
	}
	
	/// <summary>
	/// Drops unbreakable items from the front until a breakable one leads, leaving later items
	/// unchecked. An empty or all-unbreakable queue ends up emptied and gives false.
	/// </summary>
	public bool breakablesAvailable() {
		if (breakablesQ.Count > 0) {
			while(breakablesQ.Count > 0) {
				if (! breakablesQ[0].ableToBeBrokenByHero()) {
					breakablesQ.RemoveAt(0);
				}
				else {
					break;	
				}
			}
			if (breakablesQ.Count > 0) {
				return true;
			}
		}
		return false;
	}
	
	#endregion
	private void Start() {
		
	}
	
	public override void startState () {
		
	}
	
	/// <summary>
	/// Cancelling a pending setAsIdle lets a press right after a hit keep the state instead of
	/// being dropped to idle.
	/// </summary>
	public void onActionButtonPressed() {
		SuperItemsContainer.Instance.disableActiveSuperIfAny();
		ChangeCharacterState(this);
		CancelInvoke ("setAsIdle");
	}
	
	
	
	
	
	/// <summary>
	/// Damage is basicAttackPower times powerMultiplier, so 10 power with 1.5 deals 15. It lands
	/// only if the target is closer than minAttackDistance.
	/// </summary>
	public void oneHitCompleted(float powerMultiplier = 1f) {
		if (currentProperties.targetBasicAttack != null) {
			float distan = Vector3.Distance(currentProperties.targetBasicAttack.transform.position, transform.position);
			if (distan < currentProperties.minAttackDistance) {
				currentProperties.targetBasicAttack.decreaseHealthBy(currentProperties.parentCharacter.basicAttackPower * powerMultiplier, currentProperties.parentCharacter);
				if (currentProperties.targetBasicAttack != null) {
					currentProperties.targetBasicAttack.runEffect5();
				}
			}
		}
		else if (! GameController.Instance.isOnCombatMode()) {
			if (breakablesQ.Count > 0) {
				while(breakablesQ.Count > 0) {
					if (! breakablesQ[0].ableToBeBrokenByHero()) {
						breakablesQ.RemoveAt(0);
					}
					else {
						break;	
					}
				}
				if (breakablesQ.Count > 0) {
					breakablesQ[0].Execute();
					breakablesQ.RemoveAt(0);
				}
			}
		}
		
		
		// Restarting the invoke means only the latest hit's timer can switch the state to idle.
		if(!continueState()) {
			CancelInvoke ("setAsIdle");
			Invoke ("setAsIdle", 0.085F);
		}
	}
	
	private void setAsIdle() {
		ChangeCharacterState(GetComponent<CharacterStateIdle>());
	}
	
	public bool continueState() {
		if (ActionButton.Instance.isPressed) {
			return true;
		}
		if (Input.GetKey (KeyCode.Space) || Input.GetKey (KeyCode.JoystickButton8) || Input.GetKey (KeyCode.JoystickButton9) || Input.GetKey (KeyCode.JoystickButton10) || Input.GetKey (KeyCode.JoystickButton11)) {
			return true;
		}
		return false;
	}
	
	public override void excuteState () {
		// Attack is restarted only when the current layer-0 state is not tagged Attack, so a
		// running attack is not reset every frame.
		if (Animator.StringToHash("Attack") != currentProperties.characterAnimator.GetCurrentAnimatorStateInfo(0).tagHash) {
			currentProperties.characterAnimator.Play("Attack");
		}
		
		// A target within minAttackDistance is kept. Otherwise it is replaced by the enemy closest
		// to a point 0.75 units ahead of characterBlender, and that result may be null.
		if (currentProperties.targetBasicAttack != null) {
			float distan = Vector3.Distance(currentProperties.targetBasicAttack.transform.position, transform.position);
			if (distan < currentProperties.minAttackDistance) {
			}
			else {
				currentProperties.targetBasicAttack = GameController.Instance.getClosestEnemy(getPosInFrontOfCharacter());
			}
		}
		else {
			currentProperties.targetBasicAttack = GameController.Instance.getClosestEnemy(getPosInFrontOfCharacter());
		}
		
		
		if (currentProperties.targetBasicAttack != null) {
			// The target's x and z are used with the character's own height, so the turn stays
			// level.
			Vector3 lookAtPos = new Vector3(currentProperties.targetBasicAttack.transform.position.x, transform.position.y, currentProperties.targetBasicAttack.transform.position.z);
			currentProperties.characterBlender.transform.rotation = Quaternion.Lerp(currentProperties.characterBlender.transform.rotation , Quaternion.LookRotation(lookAtPos - transform.position) , Time.deltaTime * currentProperties.lookSpeed);
		}
	}
	
	
	public Vector3 getPosInFrontOfCharacter() {
		return currentProperties.characterBlender.transform.position + (currentProperties.characterBlender.transform.forward * .75f);
	}
	
	public override void endState () {
		animationRunningCompleted();
	}
	
	
	#endregion
}
