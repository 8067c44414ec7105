using UnityEngine;
using System.Collections.Generic;
using System.Xml;
	

/// <summary>
/// Story events read from GameData/events_list, plus a list of events that need a purchase.
/// </summary>
public class EventList : Singleton<EventList> {
	private List<EventStruct> eventsList = new List<EventStruct>();
	
	public List<EventsInAppPurchaseRequirments> eventsPreRequesets = new List<EventsInAppPurchaseRequirments>();
	
	// Use this for initialization
	void Start () {
		// Event 6, sub-event 1 requires the named purchase.
		addPreRequestEvent(6,1,"oraiarift_theoracle_package");
	}
	
	private void addPreRequestEvent(int pEventID, int pSubEventID, string productName) {
		EventsInAppPurchaseRequirments temp = new EventsInAppPurchaseRequirments();
		
		temp.mStage.eventStageNumber = pEventID;
		temp.mStage.subEventStageNumber = pSubEventID;
		temp.productName = productName;
		
		eventsPreRequesets.Add(temp);
	}
	
	public EventsInAppPurchaseRequirments getEventPreRequest(int eventID, int subEventID) {
		foreach(EventsInAppPurchaseRequirments request in eventsPreRequesets) {
			if (request.mStage.subEventStageNumber == subEventID && request.mStage.eventStageNumber == eventID)
				return request;
		}
		
		// if gets here, we didnt find any match, return empty dummy eventstage..			
		EventsInAppPurchaseRequirments test = new EventsInAppPurchaseRequirments();
		// Callers check the stage number, so -1 means no purchase is needed.
		test.mStage.eventStageNumber = -1; // active stuff check eventstage number, if doesnt meet pre specified number, will be ignored
		test.mStage.subEventStageNumber = -1;
		// The product name is the literal text "null", not a null reference.
		test.productName = "null";
		return test;
	}
	
	public void LoadList() {
		XmlDocument xmlDoc = new XmlDocument();
		TextAsset textAsset = (TextAsset)Resources.Load("GameData/events_list");
		xmlDoc.LoadXml(textAsset.text);
		// for each node under the root element, we go over it.
		for (XmlNode node = xmlDoc.FirstChild.FirstChild; node != null; node = node.NextSibling) {
			// checking if the node is an element, if so, keep working..
			XmlElement element = node as XmlElement;
			if (element != null) {
				
				EventStruct tempEvent;
				tempEvent.eventID = int.Parse(element.GetAttribute("id"));
				tempEvent.eventName = element.GetAttribute("event_name");
				tempEvent.eventDescription = element.GetAttribute("event_description");
				tempEvent.dialogInitBlender = element.GetAttribute("dialog_init_blender");
				tempEvent.initDialog = element.GetAttribute("init_dialog");
				tempEvent.dialogFinalBlender = element.GetAttribute("dialog_final_blender");
				tempEvent.finalDialog = element.GetAttribute("final_dialog");
				tempEvent.hintZero = element.GetAttribute("hint_zero");
				tempEvent.hintOne = element.GetAttribute("hint_one");
				tempEvent.hintTwo = element.GetAttribute("hint_two");
				tempEvent.locationZero = element.GetAttribute("subevent_zero_location");
				tempEvent.locationOne = element.GetAttribute("subevent_one_location");
				tempEvent.locationTwo = element.GetAttribute("subevent_two_location");
				
				eventsList.Add(tempEvent);
			}
		}
	}
	
	public EventStruct getEventDetails(int p_EventID) {
		bool inAccurateID = false;
		// Id n must sit at index n - 1; otherwise a default struct with null strings is returned.
		if (p_EventID >= 1 && p_EventID <= eventsList.Count){
			if (p_EventID != eventsList[p_EventID - 1].eventID){
				inAccurateID = true;
			}
		}
		else{
			inAccurateID = true;
		}
		
		if (inAccurateID){
			Debug.LogError("Error, event Id doesnt equal its i value or does not exist in the eventsList at geteventDetails, ID = " + p_EventID);
			return new EventStruct();
		}
		return eventsList[p_EventID - 1];
	}
	public int getEventsCount() {
		return eventsList.Count;
	}
	public string getCurrentHintMessage() {
		EventStage currentEvent = SharedStorage.Instance.getCurrentEvent();
		// Out-of-range stage numbers, such as after the last event, fall through to the closing
		// message.
		if (currentEvent.eventStageNumber >= 1 && currentEvent.eventStageNumber <= eventsList.Count){
			switch (currentEvent.subEventStageNumber) {
				case 0:
					return getEventDetails(currentEvent.eventStageNumber).hintZero;
				case 1:
					return getEventDetails(currentEvent.eventStageNumber).hintOne;
				case 2:
					return getEventDetails(currentEvent.eventStageNumber).hintTwo;
				default:
					Debug.LogError("Error, unkowen sub event number detected");
					break;
			}
		}
		return "You have saved Oraia";
	}
	
	public bool isThreeStagesEvent(int p_EventID) {
		// The third hint containing "NA" marks a two-stage event; a mismatched id (such as event 0
		// from getPreviousEvent) yields a null hint, logged by getEventDetails and taken as two
		// stages.
		string hintTwo = getEventDetails(p_EventID).hintTwo;
		if(hintTwo == null || hintTwo.Contains("NA")) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Stages compare as (event, sub-event) pairs: current (3,0) has passed (2,2), and (2,1) has
	/// passed (2,1).
	/// </summary>
	public static bool eventPassed(int pActivateStartingEvent, int pActivateStartingSubEvent) {
		EventStage tEventStage = SharedStorage.Instance.getCurrentEvent();
		if (tEventStage.eventStageNumber > pActivateStartingEvent)
			return true;
		// else 
		if (tEventStage.eventStageNumber == pActivateStartingEvent && 
			tEventStage.subEventStageNumber >= pActivateStartingSubEvent)
			return true;
		// else 
		return false;
	}
	
	public static bool isCurrentEvent(int pActivateStartingEvent, int pActivateStartingSubEvent) {
		EventStage tEventStage = SharedStorage.Instance.getCurrentEvent();
		if (tEventStage.eventStageNumber == pActivateStartingEvent && 
			tEventStage.subEventStageNumber == pActivateStartingSubEvent)
			return true;
		// else 
		return false;
	}
	
	public void evaluatePointToGuideArrow(GameObject pGO, int pActivateStartingEvent, int pActivateStartingSubEvent) {
		bool isInCorrectZone = false;
		string eventZoneName = string.Empty;
		
		EventStage tEventStage = SharedStorage.Instance.getCurrentEvent();
		// Past the last event there is nothing to guide to, so the arrow is cleared.
		if (tEventStage.eventStageNumber > eventsList.Count){
			GuideArrow.mLookAtObject = null;
			return;
		}
		
		if (tEventStage.subEventStageNumber == 0) {
			eventZoneName = getEventDetails(tEventStage.eventStageNumber).locationZero;
			if (Application.loadedLevelName == eventZoneName)
				isInCorrectZone = true;
		}
		else if (tEventStage.subEventStageNumber == 1) {
			eventZoneName = getEventDetails(tEventStage.eventStageNumber).locationOne;
			if (Application.loadedLevelName == eventZoneName)
				isInCorrectZone = true;
		}
		else if (tEventStage.subEventStageNumber == 2) {
			eventZoneName = getEventDetails(tEventStage.eventStageNumber).locationTwo;
			if (Application.loadedLevelName == eventZoneName)
				isInCorrectZone = true;
		}
		
		// A non-gate object is pointed at only in its event's zone and only during its exact
		// stage.
		if (pGO.GetComponent<Gate>() == null){// it is not gate, give always true
			if (isInCorrectZone && EventList.isCurrentEvent(pActivateStartingEvent,pActivateStartingSubEvent))
				GuideArrow.mLookAtObject = pGO.transform;
		}
		else{// if it is gate and the event not in the zone, dont put it in look at, if it is in, call pass on true, or current on true..
			// A gate is pointed at only when away from the event's zone, once the stage is
			// reached, and only if it leads to that zone or home.
			if (!isInCorrectZone && EventList.eventPassed(pActivateStartingEvent,pActivateStartingSubEvent))
				if(pGO.GetComponent<Gate>().GateGoToZoneName == "Ruins of tarth" || pGO.GetComponent<Gate>().GateGoToZoneName == eventZoneName)// this is because the home (Ruins of tarth) gate dont have events and should be active all the time..
					GuideArrow.mLookAtObject = pGO.transform;
			
		}
	}
	
	/// <summary>
	/// Steps back one stage: (4,2) gives (4,1); (4,0) gives (3,2) or (3,1) depending on event 3's
	/// length.
	/// </summary>
	public EventStage getPreviousEvent(int pCurrentEventID,int pCurentSubEventID) {
		EventStage preEvent;
		preEvent.eventStageNumber = pCurrentEventID;
		preEvent.subEventStageNumber = pCurentSubEventID;
		
		if (pCurentSubEventID > 0) {
			preEvent.subEventStageNumber = pCurentSubEventID - 1;
		}
		else{ // else . = 0
			// With event 1 this asks about event 0, which is out of range and logs an error.
			preEvent.eventStageNumber = pCurrentEventID - 1;
			if (isThreeStagesEvent(preEvent.eventStageNumber)){
				// if the previous event was 3 stages, will return the last event
				preEvent.subEventStageNumber = 2;
			}
			else{
				preEvent.subEventStageNumber = 1;
			}
		}
		
		return preEvent;
	}
}
