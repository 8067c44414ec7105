/*
 * Trigger volume that pulls the camera back to a wider view when the selected player enters, then
 * restores the previous angle and radius once combat mode ends. When an enemy enters instead, an
 * EnemyTriggerZone is added and the collider is forwarded to it. The camera steps run as an Invoke
 * chain: cameraFollowFirstMonestor, then setCameraPointToBattle 0.1 seconds later, then
 * resetCameraBack, which retries every second while combat continues. recordPrevCamValues must run
 * before setCameraPointToBattle scales the radius, because resetCameraBack writes those saved
 * values back.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour {
    private bool isForEnemies;
    float prev_minYDistance;
    float prev_maxYDistance;
    float prev_yDistance;
    float prev_angleDegree;
    float prev_radious;
    // Use this for initialization
    void Start() {
        // Strips the volume's mesh and its child camera component so nothing renders at runtime.
        // GetChild(0) requires at least one child.
        Destroy(GetComponent<MeshRenderer>());
        Destroy(GetComponent<MeshFilter>());
        Destroy(transform.GetChild(0).GetComponent<Camera>());
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            if (InputController.Instance.selectedPlayer == other.gameObject.GetComponent<Character>()) {
                // Removing the BoxCollider makes the player sequence happen only once.
                Destroy(GetComponent<BoxCollider>());
                recordPrevCamValues();
                // Cancelling before invoking keeps at most one pending call, even if several
                // triggers arrive together.
                CancelInvoke("cameraFollowFirstMonestor");
                Invoke("cameraFollowFirstMonestor", 0.1f);
            }
        } else if (other.tag == "Enemy") {
            isForEnemies = true;
            if (gameObject.GetComponent<EnemyTriggerZone>() == null) {
                gameObject.AddComponent<EnemyTriggerZone>();
            }
            gameObject.GetComponent<EnemyTriggerZone>().OnTriggerEnter(other);
        }
    }

    public void cameraFollowFirstMonestor() {
        CancelInvoke("setCameraPointToBattle");
        Invoke("setCameraPointToBattle", 0.1f);
    }

    void recordPrevCamValues() {
        prev_angleDegree = CameraController.Instance.angleDegree;
        prev_radious = CameraController.Instance.radious;
    }

    void setCameraPointToBattle() {

        // This object moves to the player's position and becomes the follow target, so the camera
        // stays anchored there while the player moves on.
        transform.position = InputController.Instance.selectedPlayer.transform.position;
        CameraController.Instance.objectToFollow = transform;
        // Widens the view by half. For example, a radius of 10 becomes 15.
        CameraController.Instance.radious *= 1.5f;
        CameraController.Instance.resetCameraPosWithAnimation();
        CameraController.Instance.resetCameraRotationWithAnimation();
        CancelInvoke("resetCameraBack");
        Invoke("resetCameraBack", 1f);
    }

    public void resetCameraBack() {
        // While combat mode is on, the method reschedules itself every second and changes nothing.
        if ( GameController.Instance.isOnCombatMode()) {
            CancelInvoke("resetCameraBack");
            Invoke("resetCameraBack", 1f);
            return;
        }
        CameraController.Instance.objectToFollow = InputController.Instance.selectedPlayer.transform;
        CameraController.Instance.angleDegree = prev_angleDegree;
        CameraController.Instance.radious = prev_radious;
        // The animated reset is skipped when the player's current state is its
        // CharacterStateSummonUp component.
        if (InputController.Instance.selectedPlayer.getCharacterState() != InputController.Instance.selectedPlayer.GetComponent<CharacterStateSummonUp>()) {
            CameraController.Instance.resetCameraPosWithAnimation();
            CameraController.Instance.resetCameraRotationWithAnimation();
        }
        InputController.Instance.isTouchEnabled = true;
        // Only a volume that saw an enemy is destroyed. A player-only volume stays, with its
        // collider already removed.
        if (isForEnemies) {
            Destroy(gameObject);
        }
    }
}
