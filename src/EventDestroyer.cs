/*
 * Destroys this object once the given event stage has passed, checking at Start and on every game
 * event change, and unsubscribing first.
 */
using UnityEngine;

public class EventDestroyer : MonoBehaviour {

	public int eventID;
	public int subEventID;
	// Use this for initialization
	void Start () {
		Singleton<GameController>.Instance.subscribeToGameEventChanges(this);
		GameEventUpdated();
	}
	
	public void GameEventUpdated()
	{
		if (EventList.eventPassed(eventID, subEventID))
		{
			destroyGameObject();
		}
	}

	public void destroyGameObject()
	{
		Singleton<GameController>.Instance.deSubscribeToGameEventChanges(this);
		Destroy(gameObject);
	}
}
