/*
 * Shows the stored killed-enemy total in its UILabel at start and on each EnemiesStatusUpdate.
 */
using UnityEngine;

public class EnemiesStatusText : Singleton<EnemiesStatusText>
{
	void Start() {
		EnemiesStatusUpdate ();
	}

	public void EnemiesStatusUpdate() {
		transform.GetComponent<UILabel> ().text = Singleton<SharedStorage>.Instance.getgamePlayTotalKilledEnemies().ToString();
	}
}
