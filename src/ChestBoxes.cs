/*
 * Chest that stores its opened state under a per-zone key and, when opened, runs a timed sequence:
 * camera cut, lid animation, glow, the reward rising out, a message board, then the hand-over.
 * Start reads SharedStorage to decide whether the chest is still locked. A locked chest creates
 * its hidden reward object from rewardPrefab at that point. Execute schedules the steps at 0.75,
 * 1, 1.5 and 2.5 seconds. MessageBoardClosedCallback schedules GiveRewardToPlayer one second
 * later, which grants the reward, hides the glow and restores the camera and touch input. Chests
 * linked to an EventChanger also subscribe to game event changes so the guide arrow can be
 * refreshed.
 */
using UnityEngine;

public class ChestBoxes : MonoBehaviour {

    /// <summary>
    /// Transform of a child camera whose Camera component is removed in Start. Only its position
    /// and angles are kept, as the cut-scene viewpoint.
    /// </summary>
    Transform mCamera;
    bool isChestLocked;
    string keyName;
    public GameObject rewardPrefab;
    GameObject rewardObject;
    public Reward dropReward;
    GameObject boxGlow;
    /// <summary>
    /// How far the reward rises above the lower part of the chest, in local units.
    /// </summary>
    float rewardObjectMoveUpMargine = 0.5f;
    // Use this for initialization
    void Start() {
        // A Camera is required somewhere under the chest, or this line throws.
        mCamera = transform.GetComponentInChildren<Camera>().transform;
        Destroy(mCamera.GetComponent<Camera>());
        if (transform.FindChild("Chestbox Glow") != null) {
            boxGlow = transform.FindChild("Chestbox Glow").gameObject;
            boxGlow.gameObject.SetActive(false);
        }
        // GetOrAddComponent guarantees a CustomObjectID exists. An mID of -1 is reported, but
        // Start continues and builds the key with -1.
        if (transform.GetOrAddComponent<CustomObjectID>().mID == -1) {
            Debug.LogError("Serious error, custom ID is -1", this.gameObject);
            WarningsPopup.Instance.showWarningMessageBoard("Serious error, custom ID is -1 for GameObject named " + this.gameObject.name);

        }

        // Builds the storage key. For example, zone "Cave" with mID 3 gives "chestbox_Cave_3".
        keyName = "chestbox_" + LevelController.Instance.currentZoneName + "_" + GetComponent<CustomObjectID>().mID;
        // A true result from isChestBoxEnabled means the chest is still locked. setChestBoxDisable
        // is what records it as opened.
        isChestLocked = SharedStorage.Instance.isChestBoxEnabled(keyName);
        if (!isChestLocked) {
            // An already opened chest jumps straight to the open pose and loses its collider, so
            // Execute can no longer be reached through it.
            AnimationBase.runAnimationNamed(gameObject, "open_chest", true, false, true);
            Destroy(GetComponent<BoxCollider>());
            notifyParentGroup();
            if (boxGlow != null) {
                Destroy(boxGlow);
            }

        } else {
            if (rewardPrefab != null) {
                // The reward prefab must carry a DropItem. Its collider is removed and the object
                // is hidden, so the player cannot pick it up before the chest opens.
                rewardObject = Instantiate(rewardPrefab);

                rewardObject.GetComponent<DropItem>().isInsideChestBox = true;
                rewardObject.GetComponent<DropItem>().parentChestBox = this;
                Destroy(rewardObject.GetComponent<BoxCollider>());
                rewardObject.SetActive(false);
                // The chest's own reward replaces the prefab's reward unless the chest's type is
                // none.
                if (dropReward.reward != Reward.RewardTypes.none) {
                    rewardObject.GetComponent<DropItem>().dropReward = dropReward;
                }
            } else {
                Debug.LogError("Empty chestbox");
            }
        }
        // Requires a Snapper component on the chest.
        GetComponent<Snapper>().minDistanceFromSnapper = 1.1f;
        // The chest subscribes if either the chest or its reward prefab carries an EventChanger.
        // The first refresh is delayed one second.
        if (GetComponent<EventChanger>() != null || (rewardPrefab != null && rewardPrefab.GetComponent<EventChanger>() != null)) {
            Invoke("GameEventUpdated", 1f);
            GameController.Instance.subscribeToGameEventChanges(this);
        }
    }

    public bool isChestOpen() {
        return !isChestLocked;
    }

    public void GameEventUpdated() {
        EventChanger tempEventChanger = GetComponent<EventChanger>();
        if (tempEventChanger == null) {
            // Falls back to the prefab's EventChanger. Under the condition in Start, this fallback
            // is only reached when rewardPrefab is set.
            tempEventChanger = rewardPrefab.GetComponent<EventChanger>();
        }
        if (tempEventChanger != null) {
            // Points the guide arrow at the chest for the event stage before the one the changer
            // will switch to.
            EventStage previousEvent = EventList.Instance.getPreviousEvent(tempEventChanger.newEventNumber, tempEventChanger.newSubEventNumber);
            EventList.Instance.evaluatePointToGuideArrow(this.gameObject, previousEvent.eventStageNumber, previousEvent.subEventStageNumber);
        }
    }

    void notifyParentGroup() {
        ChestBoxesGroup parentGroup = GetComponentInParent<ChestBoxesGroup>();
        if (parentGroup != null) {
            parentGroup.reCheckMaxChestBoxes();
        }
    }

    public void Execute() {
        // Runs only while locked. It sets the flag and removes the collider, so a second Execute
        // does nothing.
        if (isChestLocked) {
            Debug.Log("Chest Opened");

            SoundEffectsController.Instance.playSoundEffectOneShot("chestbox");
            // rewardObject exists only if rewardPrefab was set in Start. Item unlocks, and keys
            // whose object name contains "MASTER", also play the reward music.
            if (rewardObject.GetComponent<DropItem>().dropReward.reward == Reward.RewardTypes.ItemUnlock) {
                SoundEffectsController.Instance.playSoundEffectOneShot("chestbox_reward_music");
            }
            if (rewardObject.GetComponent<DropItem>().dropReward.reward == Reward.RewardTypes.DoorKey) {
                if (rewardObject.gameObject.name.Contains("MASTER")) {
                    SoundEffectsController.Instance.playSoundEffectOneShot("chestbox_reward_music");
                }
            }
            // Removes the chest from the action button's list so the prompt is not offered again.
            ActionButton.Instance.cleanListFromObject(gameObject);

            isChestLocked = false;
            notifyParentGroup();
            InputController.Instance.selectedPlayer.lookAtObjectSmoothly(transform);
            playCameraCutScene();
            // Each step cancels any pending call of the same name first, so a step runs once per
            // opening.
            CancelInvoke("runOpenChestAnimation");
            Invoke("runOpenChestAnimation", 0.75f);
            CancelInvoke("runGlowAnimation");
            Invoke("runGlowAnimation", 1f);
            CancelInvoke("animateRewardObject");
            Invoke("animateRewardObject", 1.5f);
            CancelInvoke("showChestBoxRewardMessageBox");
            Invoke("showChestBoxRewardMessageBox", 2.5f);

            Destroy(GetComponent<BoxCollider>());
        }
    }

    void runOpenChestAnimation() {
        AnimationBase.runAnimationNamed(gameObject, "open_chest", true, false, false);
        SoundEffectsController.Instance.playSoundEffectOneShot("open_treasure_box");
    }

    void showChestBoxRewardMessageBox() {
        switch (rewardObject.GetComponent<DropItem>().dropReward.reward) {
            case Reward.RewardTypes.Gold:
                TextBoard.Instance.showTextBoard("Gold", "You got " + rewardObject.GetComponent<DropItem>().dropReward.rewardValue + " gold", this);
                break;
            case Reward.RewardTypes.ItemUnlock:
                // rewardValue is parsed as an integer item id. A non-numeric value makes int.Parse
                // throw.
                string itemName = ItemsList.Instance.getItemDetails(int.Parse(rewardObject.GetComponent<DropItem>().dropReward.rewardValue)).name;
                TextBoard.Instance.showTextBoard(itemName, "You have learned how to use the " + itemName + " spell, use it to defeat the Rift dwellers", this);
                break;
            case Reward.RewardTypes.ChangeEvent:
                EventChanger tempEventChanger = GetComponent<EventChanger>();
                if (tempEventChanger == null) {
                    tempEventChanger = rewardPrefab.GetComponent<EventChanger>();
                }
                // Fallback title used when neither the chest nor the prefab has an EventChanger.
                string eventName = "Error: Unkowen";
                if (tempEventChanger != null) {
                    EventStage previousEvent = EventList.Instance.getPreviousEvent(tempEventChanger.newEventNumber, tempEventChanger.newSubEventNumber);
                    eventName = EventList.Instance.getEventDetails(previousEvent.eventStageNumber).eventName;
                    EventList.Instance.evaluatePointToGuideArrow(this.gameObject, previousEvent.eventStageNumber, previousEvent.subEventStageNumber);
                }

                TextBoard.Instance.showTextBoard(eventName, "You got " + eventName, this);
                break;
            case Reward.RewardTypes.DoorKey:
                TextBoard.Instance.showTextBoard("Key", "You got a key", this);
                break;
            default:
                Debug.LogError("Can't display chest box message board, unkowen reward!");
                break;
        }
    }

    void MessageBoardClosedCallback() {
        CancelInvoke("GiveRewardToPlayer");
        Invoke("GiveRewardToPlayer", 1f);
    }

    void animateRewardObject() {
        rewardObject.SetActive(true);
        Vector3 originalSize = rewardObject.transform.localScale;
        // The reward starts at the ChestBoxLowerPart child with zero scale, then grows back to its
        // saved size and rises by the margin over one second.
        rewardObject.transform.position = transform.FindChild("ChestBoxLowerPart").position;
        rewardObject.transform.localScale = Vector3.zero;
        iTween.ScaleTo(rewardObject, iTween.Hash("scale", originalSize, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(rewardObject, iTween.Hash("position", rewardObject.transform.localPosition + new Vector3(0f, rewardObjectMoveUpMargine, 0f), "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));

    }

    void runGlowAnimation() {
        if (boxGlow != null) {
            boxGlow.gameObject.SetActive(true);
            AnimationBase.runAnimationNamed(gameObject, "showGlow", true, false, false);
        }
    }

    void hideGlowAnimation() {
        if (boxGlow != null) {
            boxGlow.GetComponent<AnimationSequenceRunner>().startAnimationSequence();
        }
    }


    public void cameraAnimationCompleted() {
        InputController.Instance.isTouchEnabled = true;
    }

    void GiveRewardToPlayer() {
        // Hands the reward over through the same path a pickup uses, so DropItem grants it and
        // animates it onto the player.
        rewardObject.GetComponent<DropItem>().triggerHitMainPlayer();
        if (GetComponent<EventChanger>() != null) {
            GetComponent<EventChanger>().Excute();
        }
        // Door key chests are not written to storage as opened here, so on the next Start they are
        // still read as locked.
        if (rewardObject.GetComponent<DropItem>().dropReward.reward != Reward.RewardTypes.DoorKey) {
            setChestBoxDisabled();
        }
        hideGlowAnimation();
        // The camera returns to its follow object after 1 second, and touch is re-enabled at 1.8
        // seconds.
        CameraController.Instance.Invoke("pointBackToMainFollowObject", 1f);
        Invoke("cameraAnimationCompleted", 1.8f);
    }

    public void setChestBoxDisabled() {
        SharedStorage.Instance.setChestBoxDisable(keyName);
    }

    void playCameraCutScene() {
        // Holds the camera at the pose of the stripped child camera.
        CameraController.Instance.pointToPermenant(mCamera.position, mCamera.eulerAngles);
    }
}
