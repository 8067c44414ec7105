/*
 * A placeholder state that plays Idle on entry, does nothing per frame and only signals animation
 * completion on exit.
 */
using UnityEngine;

public class CharacterStateEmpty : CharacterStateBase
{



    #region METHODS

    #region UNITY

    private void Start()
    {

    }

    public override void startState()
    {
        runAnimation("Idle");
    }

    public override void excuteState()
    {

    }

    public override void endState()
    {
        animationRunningCompleted();
    }

    #endregion
    #endregion
}
