using UnityEngine;

/// <summary>
/// Base of every character state. The character runs excuteState each frame, and on a change
/// calls endState on the old state before startState on the new one. All states of a character
/// share its one CharacterProperties.
/// </summary>
public abstract class CharacterStateBase : MonoBehaviour {

	public CharacterProperties currentProperties;

	public abstract void startState();

	public abstract void excuteState();

	public abstract void endState();

	public void runAnimation(string animationName)
	{
		currentProperties.characterAnimator.Play(animationName);
	}

	/// <summary>
	/// Called as a state ends: timers it scheduled are cancelled, so none fires after another state
	/// has taken over.
	/// </summary>
	public void animationRunningCompleted()
	{
		CancelInvoke();
	}

	public void ChangeCharacterState(CharacterStateBase targetState)
	{
		currentProperties.parentCharacter.ChangeCharacterState(targetState);
	}
}
