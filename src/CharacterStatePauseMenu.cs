/*
 * Poses the character for the pause menu by turning its model to a fixed yaw of 230 degrees over
 * half a second.
 */
using UnityEngine;

public class CharacterStatePauseMenu : CharacterStateBase
{
    void Start()
    {
    }

    public override void startState()
    {
        iTween.RotateTo(currentProperties.characterBlender, new Vector3(0, 230, 0), 0.5f);
        runAnimation("Menu");
    }

    public override void excuteState()
    {
    }

    public override void endState()
    {
        animationRunningCompleted();
    }
}
