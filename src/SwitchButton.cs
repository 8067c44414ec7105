/*
 * A pressure plate that latches on when a non-trigger collider tagged Player or Box enters it, and
 * stores that state per zone in SharedStorage. Start restores a stored on state by calling
 * switchOn. switchOn starts the AnimationBase animations on this object and its children and
 * reports a press to the parent PuzzleGroup. Once on, nothing in this class turns it off.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour {
    private PuzzleGroup mPuzzleGroup;
    private bool isSwitechOn;
    private string keyName;
	// Use this for initialization
	void Start () {
        // Without a BoxCollider only a warning is shown; Start carries on.
        if (GetComponent<BoxCollider>() == null)
        {
            Singleton<WarningsPopup>.Instance.showWarningMessageBoard("No box collider attached to SwitchButton");
        }
        else
        {
            GetComponent<BoxCollider>().isTrigger = true;
        }
        mPuzzleGroup = GetComponentInParent<PuzzleGroup>();

        if (transform.GetOrAddComponent<CustomObjectID>().mID == -1)
        {
            Debug.LogError("Serious error, custom ID is -1", gameObject);
            Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Serious error, custom ID is -1 for GameObject named " + gameObject.name);

        }
        // The key is built even after the -1 warning. Example: zone "Cave" and ID 3 give
        // "switch_Cave_3".
        keyName = "switch_" + Singleton<LevelController>.Instance.currentZoneName + "_" + GetComponent<CustomObjectID>().mID;
        isSwitechOn = Singleton<SharedStorage>.Instance.getSwitchState(keyName);
        if (isSwitechOn)
        {
            Debug.Log("is switched on by default");
            switchOn();
        }
        // A fully frozen kinematic Rigidbody lets Unity report trigger entries while the plate
        // never moves.
        gameObject.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
        gameObject.GetComponent<Rigidbody>().isKinematic = true;
	}

    void switchOn()
    {
        if (GetComponent<AnimationBase>() != null)
        {
            AnimationBase mAni = GetComponent<AnimationBase>();
            // Animations start 0.1 s later, invoked by method name.
            mAni.Invoke("runAnimation", 0.1f);
        }

        AnimationBase[] childAnime = gameObject.GetComponentsInChildren<AnimationBase>();
        foreach (AnimationBase ani in childAnime)
        {
            ani.Invoke("runAnimation", 0.1f);
        }
        mPuzzleGroup.onePuzzleButtonPressed();
        // Outside level optimization, a press plays a sound and walks the selected player onto the
        // plate, then repeats the move 0.2 s later.
        if (Singleton<LevelController>.Instance.isLevelOptmizationInProgress == false)
        {
            Singleton<SoundEffectsController>.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("groun_button", 0.5f);
            Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateWalking>().moveToPosition(transform.position);

            CancelInvoke("movePlayerToPositionAgain");
            Invoke("movePlayerToPositionAgain", 0.2f);
        }
    }

    void movePlayerToPositionAgain()
    {
        Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateWalking>().moveToPosition(transform.position);

    }

    void OnTriggerEnter(Collider collision)
    {
        // Trigger colliders are ignored, so only solid bodies press the plate.
        if(collision.isTrigger == true)
        {
            return;
        }
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Box")
        {
            // After the first press, later entries only rewrite the stored on state.
            if (isSwitechOn == true)
            {

                
            }
            else
            {
                switchOn();
                isSwitechOn = true;
                Debug.Log("To On");

            }
            Singleton<SharedStorage>.Instance.setSwitchState(keyName, isSwitechOn);
        }
    }
}
