/*
 * Puts the character at rest by playing Idle and stopping the agent both immediately and 0.3 s
 * later. Outside combat it shows the guide arrow after 3 s. Enemy NPCs in combat retry basic
 * attack at 10, 20 and 30 s, while other characters play IdleBored after 30 s. endState cancels
 * all of these timers and advances the guide arrow.
 */
using UnityEngine;

public class CharacterStateIdle : CharacterStateBase {
	
	
	#region METHODS
    private void Start() {
		
	}
	
	[ContextMenu("Start state")]
	public override void startState ()
	{
		if (! GameController.Instance.isOnCombatMode() && currentProperties.guideArrow != null) {
			Invoke("showArrow", 3f);
		}
		
		
		
		
		currentProperties.characterAnimator.Play("Idle");
		stopAgent();
		// The first call skips an agent that is not yet enabled or not on the NavMesh, and this
		// repeat stops it if that has changed by then.
		Invoke("stopAgent", .3F);
		
		if (currentProperties.parentCharacter.isNPC && currentProperties.parentCharacter.isPlayerEnemy) {
			if (GameController.Instance.isOnCombatMode()) {
				// Cancelling first keeps a re-entry from stacking retries on top of those already
				// pending.
				CancelInvoke ("retryToPointToHeroAgain");
				Invoke("retryToPointToHeroAgain",  10);
				Invoke("retryToPointToHeroAgain",  20);
				Invoke("retryToPointToHeroAgain",  30);
			}
		}
		else {
			CancelInvoke ("delayedIdle");
			Invoke("delayedIdle", 30);
		}
		
	}
	
	private void showArrow() {
		currentProperties.guideArrow.showArrow();
	}
	

	private void stopAgent() {
		if (currentProperties.agent != null && currentProperties.agent.enabled && currentProperties.agent.isOnNavMesh) {
			currentProperties.agent.Stop(true);
		}
	}
	
	public void delayedIdle() {
		runAnimation("IdleBored");
	}
	
	public void retryToPointToHeroAgain() {
		currentProperties.parentCharacter.tryToGoBackToBasicAttack();
	}
	
	public override void excuteState ()
	{
		
	}
	
	public override void endState ()
	{
		CancelInvoke ("retryToPointToHeroAgain");
		CancelInvoke("delayedIdle");
		CancelInvoke("stopAgent");
		CancelInvoke("showArrow");
		if (currentProperties.guideArrow != null) {
			currentProperties.guideArrow.SecondStep();
			
		}
		animationRunningCompleted();
	}
	#endregion
}
