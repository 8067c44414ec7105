/*
 * Invisible checkpoint that saves the zone name and player position when the player walks in
 * outside combat. Execute shows a text board that offers a full refill for 150 gold. The board is
 * given this component and the method names replenishClicked and exitClicked for its two choices.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {
    Vector3 currentCharacterPos;
    // Use this for initialization
    void Start() {
        // Removes the visuals and the Rigidbody, then adds a Snapper.
        Destroy(GetComponent<MeshRenderer>());
        Destroy(GetComponent<MeshFilter>());
        Destroy(GetComponent<Rigidbody>());
        gameObject.AddComponent<Snapper>();

    }

    public void OnTriggerEnter(Collider other) {
        // Trigger colliders are ignored, so only a solid collider can save.
        if (other.isTrigger) {
            return;
        }
        // No saving happens during combat mode.
        if (GameController.Instance.isOnCombatMode()) {
            return;
        }
        if (other.tag == "Player") {
            saveCheckPoint();
        }
    }

    public void saveCheckPoint() {
        // Nothing is saved or shown while level optimization is in progress.
        if (!LevelController.Instance.isLevelOptmizationInProgress) {
            SoundEffectsController.Instance.playSoundEffectOneShot("CheckPoint");
            SharedStorage.Instance.setCheckPoint(LevelController.Instance.currentZoneName);
            SharedStorage.Instance.setCheckPointPOS(InputController.Instance.selectedPlayer.transform.position);
            AnimationBase.runAllAnimations(gameObject, true, true, false);
            NotificationsManager.Instance.showNotificationMessage("Check point");
        }
    }

    public void Execute() {
        TextBoard.Instance.showOptionsTextBoard("Crystal", "Welcome! Replenish your health and mana for 150 gold?", this, "Yes (150 Gold)", "replenishClicked", "No", "exitClicked");
    }

    void replenishClicked() {
        // Gold is checked before it is deducted. For example, 149 gold fails with the
        // "Insufficient gold" message and nothing is charged.
        if (SharedStorage.Instance.getCurrentGold() >= 150) {
            SharedStorage.Instance.decreaseGoldBy(150);
            NGUIManager.Instance.refreshGoldAmount();
            // Passes 999999 to both the health and mana increases.
            InputController.Instance.selectedPlayer.increaseHealthBy(999999);
            InputController.Instance.selectedPlayer.increaseManaBy(999999);
            SoundEffectsController.Instance.playSoundEffectOneShot("collect_drop");
            // Buying a refill also saves the checkpoint at the current position.
            saveCheckPoint();
            TextBoard.Instance.hideTextBoard();
        } else {
            NotificationsManager.Instance.showNotificationMessage("Insufficient gold");
            SoundEffectsController.Instance.playSoundEffectOneShot("error");
        }
    }
    void exitClicked() {
        TextBoard.Instance.hideTextBoard();
    }



}
