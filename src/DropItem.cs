/*
 * Collectible pickup that spins, is shown and collectable only during its activation event, and on
 * contact grants its reward. After pickup it attaches to the selected player. It then flies away,
 * or, for door keys, joins the player's key list. The static sharedDrop holds the latest non-key
 * pickup still animating, so the next pickup can end it early with hideFast; MoveUp and
 * DestroySelf finish the exit. Items inside a chest skip the event gating, and ChestBoxes calls
 * triggerHitMainPlayer for them.
 */
using UnityEngine;

public class DropItem : MonoBehaviour {

    bool isItemEnabled;
    public Reward dropReward;
    public Transform rotatingChild;
    public int activateStartingEvent;
    public int activateStartingSubEvent;
    public bool isInsideChestBox;
    public ChestBoxes parentChestBox;
    /// <summary>
    /// Static, so it is one slot shared by every DropItem in the scene.
    /// </summary>
    public static DropItem sharedDrop = null;
    public float rotationSpeed = 60f;
    /// <summary>
    /// Keys are never hurried off by a later pickup.
    /// </summary>
    private bool allowFastHide = true;
    void Start() {
        isItemEnabled = true;
        // Requires a child named "ItemParent", which Update rotates every frame.
        rotatingChild = transform.FindChild("ItemParent");
        GetComponentInChildren<MeshRenderer>().receiveShadows = false;
        GetComponentInChildren<MeshRenderer>().castShadows = false;
        if (dropReward.reward != Reward.RewardTypes.ChangeEvent) {
            if (!isInsideChestBox) {
                // Drops placed in the world, other than event-change drops, are lifted 0.75 units.
                transform.position = transform.position + new Vector3(0f, 0.75f, 0f);
            }

        }
        if (!isInsideChestBox) {
            // Stays hidden and uncollectable until GameEventUpdated checks the current event.
            rotatingChild.gameObject.SetActive(false);
            GetComponent<BoxCollider>().enabled = false;
            Invoke("GameEventUpdated", 0.1f);
            GameController.Instance.subscribeToGameEventChanges(this);
        }
        if (dropReward.reward == Reward.RewardTypes.DoorKey) {
            allowFastHide = false;
        } else {
            allowFastHide = true;
        }
    }

    public void GameEventUpdated() {
        if (!isInsideChestBox) {
            // An activation event of 0/0 means the item is always active.
            if (EventList.isCurrentEvent(activateStartingEvent, activateStartingSubEvent) || (activateStartingEvent == 0 && activateStartingSubEvent == 0)) {
                if (dropReward.reward == Reward.RewardTypes.ChangeEvent) {
                    EventList.Instance.evaluatePointToGuideArrow(this.gameObject, activateStartingEvent, activateStartingSubEvent);
                }
                rotatingChild.gameObject.SetActive(true);
                GetComponent<BoxCollider>().enabled = true;
            } else {
                rotatingChild.gameObject.SetActive(false);
                GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    void Update() {
        // Spins about Y. For example, 60 degrees per second over a 0.02 second frame adds 1.2
        // degrees.
        rotatingChild.eulerAngles = rotatingChild.eulerAngles + new Vector3(0f, rotationSpeed * Time.deltaTime, 0f);
    }

    public void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player") && !LevelController.Instance.isLevelOptmizationInProgress) {
            triggerHitMainPlayer();
        }
    }

    public void triggerHitMainPlayer() {
        // isItemEnabled is cleared below, so each item rewards only once.
        if (isItemEnabled) {
            SoundEffectsController.Instance.playSoundEffectOneShot("collect_drop");
            if (sharedDrop != null) {
                // A previous drop that allows a fast hide is sent off at once, and this item takes
                // the slot. Otherwise this item hides itself after 0.2 seconds.
                if (sharedDrop.allowFastHide) {
                    sharedDrop.hideFast();
                    sharedDrop = this;
                } else {
                    Invoke("hideFast", 0.2f);
                }
            } else {
                sharedDrop = this;
            }
            Debug.Log("<color=green>OnTriggerEnter, item rewarded </color>" + gameObject.name);
            // Parenting to the player makes the local target (0, 1.7, 0) a point above the player
            // that follows them.
            transform.parent = InputController.Instance.selectedPlayer.transform;
            if (dropReward.reward != Reward.RewardTypes.DoorKey) {
                iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 1.7f, 0), "time", 0.5f, "islocal", true));
                CancelInvoke("MoveUp");
                Invoke("MoveUp", 1.5f);
            } else {
                // Keys leave the shared slot and stay with the player in playerKeys instead of
                // flying away.
                sharedDrop = null;
                InputController.Instance.selectedPlayer.playerKeys.Add(this);
                InputController.Instance.selectedPlayer.reOrgnizePlayerKeys();
            }
            isItemEnabled = false;

            // The reward is granted after the item is disabled, so a trigger re-entering during
            // the grant cannot reward twice.
            dropReward.giveReward();
            if (GetComponent<EventChanger>() != null) {
                GetComponent<EventChanger>().Excute();
            }
        }
    }

    void MoveUp() {
        // Flies 20 local units up over one second, then the object is destroyed 1.3 seconds later.
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 20, 0), "time", 1f, "islocal", true));
        CancelInvoke("DestroySelf");
        Invoke("DestroySelf", 1.3f);
    }

    void DestroySelf() {
        // Clears the shared slot only if a newer drop has not already taken it.
        if (sharedDrop == this) {
            sharedDrop = null;
        }
        GameController.Instance.deSubscribeToGameEventChanges(this);
        Destroy(this.gameObject);
    }

    void hideFast() {
        // Cancels the pending MoveUp so the exit animation does not start a second time.
        CancelInvoke("MoveUp");
        MoveUp();
    }
}
