/*
 * A spell switch that turns on 0.45 s after the player uses it and turns off again 4.5 s later.
 * Each change is reported to the PuzzleGroup of the SpellSwitch on the same object. While it is
 * on, allowedSpellActivated locks it on for good. activatePermnantlyWittoutAnimation jumps
 * straight to that solved state.
 */
using UnityEngine;

public class TimedSwitch : MonoBehaviour {
    bool isSwitchActive = false;
    bool isPermenentSolved = false;
    // Use this for initialization
    void Start () {
        isSwitchActive = false;
	}

    /// <summary>
    /// Each use plays the player's attack and faces the spell parent. Once solved, nothing else
    /// happens; using it while on turns it off at once.
    /// </summary>
    public void Execute()
    {
        Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateActionButtonAttack>().onActionButtonPressed();
        Singleton<InputController>.Instance.selectedPlayer.lookAtObject(GetComponent<SpellSwitch>().getSpellParent());

        if (isPermenentSolved == false)
        {
            if (isSwitchActive)
            {
                deActivateSwitch();
            }
            else
            {
                // Cancelling before Invoke keeps a single pending activation even when pressed
                // several times within 0.45 s.
                CancelInvoke("activateSwitch");
                Invoke("activateSwitch", 0.45f);
            }
        }
    }
    void activateSwitch()
    {
        // The guard stops a second activation from counting another puzzle press.
        if (isSwitchActive == false)
        {
            AnimationBase.runAnimationNamed(gameObject, "on", true, false, false);
            isSwitchActive = true;
            if (GetComponent<SpellSwitch>().mPuzzleGroup != null)
            {
                GetComponent<SpellSwitch>().mPuzzleGroup.onePuzzleButtonPressed();
            }
            CancelInvoke("deActivateSwitch");
            // Activated at t, it turns off at t+4.5 s unless allowedSpellActivated cancels that
            // first.
            Invoke("deActivateSwitch", 4.5f);
        }
    }

    void deActivateSwitch()
    {
        if (isSwitchActive == true)
        {
            CancelInvoke("deActivateSwitch");
            AnimationBase.runAnimationNamed(gameObject, "off", true, false, false);
            isSwitchActive = false;
            if (GetComponent<SpellSwitch>().mPuzzleGroup != null)
            {
                GetComponent<SpellSwitch>().mPuzzleGroup.onePuzzleButtonUnPressed();
            }
        }
    }



    public void allowedSpellActivated()
    {
        // Locks the switch only while it is currently on; otherwise the spell has no effect.
        if (isSwitchActive == true)
        {
            CancelInvoke("deActivateSwitch");
            AnimationBase.runAnimationNamed(gameObject, "permnt", true, false, false);
            isPermenentSolved = true;
            GetComponent<SpellSwitch>().setAsSolved();
        }
        
    }

    /// <summary>
    /// Puts the switch straight into the solved state. Non-looping AudioAnimation components are
    /// destroyed, the press is counted and the collider removed. The final animation states are
    /// applied 0.5 s later.
    /// </summary>
    public void activatePermnantlyWittoutAnimation()
    {
        isSwitchActive = true;

        AudioAnimation[] audioAnimations = GetComponentsInChildren<AudioAnimation>();
        foreach(AudioAnimation audioAnimation in audioAnimations)
        {
            if(audioAnimation.GetComponent<AudioSource>().loop == false)
            {
                Destroy(audioAnimation);
            }
        }

        if (GetComponent<SpellSwitch>().mPuzzleGroup != null)
        {
            GetComponent<SpellSwitch>().mPuzzleGroup.onePuzzleButtonPressed();
        }
        isPermenentSolved = true;
        Invoke("setDirectValues", 0.5f);
        Destroy(GetComponent<Collider>());
    }

    public void setDirectValues()
    {
        AnimationBase.runAnimationNamed(gameObject, "on", true, false, true);
        AnimationBase.runAnimationNamed(gameObject, "permnt", true, false, true);
    }
}
