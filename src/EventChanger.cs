using UnityEngine;

/// <summary>
/// Moves the story on to the given event and sub-event when its owner runs it.
/// </summary>
public class EventChanger : MonoBehaviour {

	public int newEventNumber;
	public int newSubEventNumber;

	/// <summary>
	/// The story only moves forward: a stage already reached is left as it is.
	/// </summary>
	public void Excute()
	{
		if (EventList.eventPassed(newEventNumber, newSubEventNumber))
		{
			return;
		}
		EventStage newEvent;
		newEvent.eventStageNumber = newEventNumber;
		newEvent.subEventStageNumber = newSubEventNumber;
		Singleton<SharedStorage>.Instance.setCurrentEvent(newEvent);
	}
}
