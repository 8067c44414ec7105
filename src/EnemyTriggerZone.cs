/*
 * Combat zone that gathers enemies entering its volume and freezes them in place. When the player
 * arrives, it releases up to three of them at a time to GameController. A zone fires only when
 * more than 180 play minutes have passed since the last-play minute stored for its key. After each
 * wave the collider is off for 300 seconds before the zone can fire again. Once the list is empty,
 * the object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyTriggerZone : MonoBehaviour {

    bool isTriggered;
    string keyName;
    List<Character> monestorsList = new List<Character>();
    bool moveToNextFriend = true;
    // Use this for initialization
    void Start() {
        Destroy(GetComponent<MeshFilter>());
        Destroy(GetComponent<MeshRenderer>());
        // The key depends on sibling order. For example, third child in zone "Cave" gives
        // "combatzone_Cave_2", and reordering siblings changes it.
        keyName = "combatzone_" + LevelController.Instance.currentZoneName + "_" + transform.GetSiblingIndex();
    }

    public void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            if (LevelController.Instance.isCutSceneRunning) {
                return;
            }
            if (LevelController.Instance.isLoadingLevel) {
                return;
            }
            playerTriggered();
        } else if (other.tag == "Enemy") {
            // Removes every existing copy before adding the enemy again, so each enemy appears
            // only once, at the end of the list.
            while (monestorsList.Contains(other.gameObject.GetComponent<Character>())) {
                monestorsList.Remove(other.gameObject.GetComponent<Character>());
            }
            monestorsList.Add(other.gameObject.GetComponent<Character>());
            other.gameObject.GetComponent<Character>().moveToGround();
            // Every enemy after the first turns to face the first one.
            if (monestorsList.Count > 1) {
                other.gameObject.GetComponent<Character>().lookAtObject(monestorsList[0].transform);
            }
            // The collider, nav agent and Rigidbody are removed so the enemy stays put until
            // runNextTrigger re-enables its agent.
            other.gameObject.GetComponent<CapsuleCollider>().enabled = false;
            other.gameObject.GetComponent<Character>().currentProperties.agent.enabled = false;
            Destroy(other.gameObject.GetComponent<Rigidbody>());

        }
    }

    public void playerTriggered() {
        if (monestorsList.Count > 0) {
            // Example: 400 total minutes with a last play at 250 gives 150, which is not over 180,
            // so the zone does not fire.
            int diffMinutesSinceLastPlay = SharedStorage.Instance.getgamePlayTotalMinutes() - SharedStorage.Instance.getCombatZoneLastPlayMinute(keyName);
            if (diffMinutesSinceLastPlay > 180) {
                // isTriggered blocks re-entry until activateBoxColliderAgain clears it.
                if (!isTriggered) {
                    isTriggered = true;
                    runNextTrigger();
                }
            }
        }
    }

    public void runNextTrigger() {
        Debug.Log("Trigger entered for EnemyTriggerZone");
        int monestors_to_activate = 0;
        // Enemies that already have a basic-attack target are dropped without counting toward the
        // three. For example, [busy, B, C, D, E] activates B, C and D and leaves E.
        while (monestors_to_activate < 3 && monestorsList.Count > 0) {
            if (monestorsList[0].currentProperties.targetBasicAttack == null) {
                monestors_to_activate++;
                monestorsList[0].currentProperties.agent.enabled = true;
                GameController.Instance.monestorActivated(monestorsList[0]);
                monestorsList.RemoveAt(0);
            } else {
                monestorsList.RemoveAt(0);
            }
        }
        GameController.Instance.addCombatZoneKey(keyName);
        // An emptied zone destroys itself. Otherwise it waits 300 seconds and re-arms for the
        // remaining enemies.
        if (monestorsList.Count <= 0) {
            Destroy(gameObject);
        } else {
            GetComponent<BoxCollider>().enabled = false;
            Invoke("activateBoxColliderAgain", 300f);
        }
    }

    void activateBoxColliderAgain() {
        GetComponent<BoxCollider>().enabled = true;
        isTriggered = false;
    }
}
