/*
 * Applies the active super move to a batch of enemies one at a time. handleEnemiesList copies the
 * list and starts the super on the selected player. processNextEnemy then reschedules itself with
 * Invoke until the queue is empty, and the object destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaAttackHandler : MonoBehaviour {

	public static int activeSuperID;

	private List<Character> enemiesList = new List<Character>();

	// Use this for initialization
	void Start () {
	}
	
	public void handleEnemiesList(List<Character> pEnemiesList){
		// Copying, rather than keeping the caller's list, means later changes to pEnemiesList do
		// not alter the queue.
		enemiesList.Clear();
		foreach(Character curEnemy 	in pEnemiesList){
			enemiesList.Add(curEnemy);
		}
		// destroy and start the game
		Singleton<GameController>.Instance.spellActionCompleted();

		if (enemiesList.Count > 0)
		{
			Singleton<InputController>.Instance.selectedPlayer.startSuper(activeSuperID,Singleton<InputController>.Instance.selectedPlayer.transform);
			Invoke("processNextEnemy", .1f);
		}else{
			Destroy(gameObject);
		}

	}

	public void processNextEnemy(){
		if (enemiesList.Count != 0){
			Character curEnemy = enemiesList[0];
            // Missing or dead enemies are skipped after a 0.1 s delay, while a hit enemy waits 0.4
            // s before the next one.
            enemiesList.RemoveAt(0);

            if (curEnemy == null) 
            {
                Invoke("processNextEnemy", .1f);
                return;
            }

			if (curEnemy.isDead()){
				Invoke("processNextEnemy", .1f);
				return;
			}

			curEnemy.runSuperOnSelf(activeSuperID,Singleton<InputController>.Instance.selectedPlayer);
			Invoke("processNextEnemy", .4f);
		}else{
			Destroy(gameObject);
		}
	}
}
