/*
 * Runs a boss introduction when the player enters the zone. Boss-tagged enemies that enter are
 * collected in arrival order, grounded and frozen in place by disabling their capsule collider and
 * removing their rigidbody. A player entry outside cutscenes and level loading starts the sequence
 * once: the first boss and the player face each other, the camera points at the boss, and 0.8s
 * later a text board shows a name and message chosen by zone name. MessageBoardClosedCallback
 * returns the camera, and 0.8s later runNextTrigger activates up to three bosses and destroys the
 * zone.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossTriggerZone : MonoBehaviour 
{
	/// <summary>
	/// Index 0 is the boss the cutscene focuses on and that the other bosses face.
	/// </summary>
	List<Character> monestorsList = new List<Character>();

	bool isTriggered = false;
	bool moveToNextFriend = true;

	// Use this for initialization
	void Start () 
	{
	
		Destroy(GetComponent<MeshFilter>());
		Destroy(GetComponent<MeshRenderer>());
	}

	public void OnTriggerEnter( Collider other )
	{
		if(other.tag == "Player" )
		{
			if(LevelController.Instance.isCutSceneRunning)
			{
				return;
			}
			if(LevelController.Instance.isLoadingLevel)
			{
				return;
			}
			playerTriggered();
		}
		else if(other.tag == "Enemy")
		{			
			// double check for the character script
			if(!other.gameObject.GetComponent<Character>().isBoss)
			{
				return;
			}
			// Removing every existing copy before adding keeps each boss listed once; a boss that
			// re-enters moves to the end.
			while(monestorsList.Contains(other.gameObject.GetComponent<Character>()))
			{
				monestorsList.Remove(other.gameObject.GetComponent<Character>());
			}
			monestorsList.Add( other.gameObject.GetComponent<Character>());
			other.gameObject.GetComponent<Character>().moveToGround();
			// Bosses after the first turn to face the first one.
			if(monestorsList.Count > 1)
			{
				other.gameObject.GetComponent<Character>().lookAtObject(monestorsList[0].transform);
			}

			// remove collider, can't have them looking at the player becase they might not be aggrod yet
			other.gameObject.GetComponent<CapsuleCollider>().enabled = false;
			Destroy( other.gameObject.GetComponent<Rigidbody>() );




		}


	}

	public void playerTriggered()
	{
		// If no boss has been collected yet, isTriggered stays false, so a later player entry can
		// still start the cutscene.
		if(!isTriggered && monestorsList.Count > 0)
		{
			isTriggered = true;
			runBossCutScene();
		}

	}

	public void runBossCutScene()
	{
		monestorsList[0].lookAtObjectSmoothly(InputController.Instance.selectedPlayer.transform);
		InputController.Instance.selectedPlayer.lookAtObjectSmoothly(monestorsList[0].transform);
		CameraDialogCutScene.pointToNearestPointForSingleObject(monestorsList[0].transform, true, 1f);
		CancelInvoke("showMessageBoard");
		Invoke("showMessageBoard", 0.8f);
	}
	
	public void showMessageBoard()
	{
		TextBoard.Instance.showTextBoard( getBossName(), getBossMessage(), this);
	}

	public void MessageBoardClosedCallback()
	{
		CameraController.Instance.pointBackToMainFollowObject();
		CancelInvoke("runNextTrigger");
		Invoke("runNextTrigger", 0.8f);
	}


	public void runNextTrigger()
	{
		Debug.Log("Trigger entered for EnemyTriggerZone");
		int realCounter = 0;

		// Only activations count toward the limit; bosses that already have a basic-attack target
		// are dropped without counting. Example: with [A(has target), B, C, D, E], A is dropped,
		// B, C and D are activated, and E is left when the zone is destroyed.
		while( realCounter < 3 && monestorsList.Count > 0)
		{
			if(monestorsList[0].currentProperties.targetBasicAttack == null)
			{
				realCounter ++;
				GameController.Instance.monestorActivated(monestorsList[0]);
				monestorsList[0].CancelInvoke("runBossSpecificCode");
				// Cancelling first prevents a duplicate pending call on the same boss.
				monestorsList[0].Invoke("runBossSpecificCode", 2);
				monestorsList.RemoveAt(0);
			}
			else
			{
				monestorsList.RemoveAt(0);
			}
		}

		Destroy(gameObject);

	}


	public string getBossName()
	{
		// Unrecognized zone names log an error and return placeholder text.
		switch (LevelController.Instance.currentZoneName) 
		{
			case "TempleOfEarth":
				return "Saif of Rimal";
			case "TempleOfFire":
				return "Sir Adam";
			case  "TempleOfLight":
				return "Randal the great";
			case  "TempleOfWater":
				return "Aurora the cold";
			case "TowerOfTruth":
				return "The Oracle";
			default:
				Debug.LogError("Unkowen shop item", gameObject);
				return "Unkown boss title";
		}
	}


	public string getBossMessage()
	{
		switch (LevelController.Instance.currentZoneName) 
		{
			case "TempleOfEarth":
				return "Why are you here? Leave!";
			case "TempleOfFire":
				return "Why are you doing this to us? (he stands a little taller and almost seems to glow) Stay out of this. Fool!";
			case  "TempleOfLight":
				return "The Light always sees your darkness. You cannot hide from who you are.";
			case  "TempleOfWater":
				return "You should not have come. I'm sorry to have to do this.";
			case "TowerOfTruth":
				return "My hero! (she grimaces) I have been expecting you but as always, you are one step behind. Don't look at me like that, you really should have seen this coming. You really have no one to blame but yourself, and now you will die. Such a shame, you could have made a wonderful lackey.";
			default:
				Debug.LogError("Unkowen shop item", gameObject);
				return "Unkown boss message";
		}
	}
}
