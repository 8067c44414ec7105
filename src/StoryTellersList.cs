using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
/// <summary>
/// Story tellers read from GameData/storytellers_list; ids must run 1, 2, 3 in file order.
/// </summary>
public class StoryTellersList : Singleton<StoryTellersList> {
	private List<StoryTellerStruct> storyTellersList = new List<StoryTellerStruct>();
	
	
	public void LoadList() {
		XmlDocument xmlDoc = new XmlDocument();
		TextAsset textAsset = (TextAsset)Resources.Load("GameData/storytellers_list");
		xmlDoc.LoadXml(textAsset.text);
		// for each node under the root element, we go over it.
		for (XmlNode node = xmlDoc.FirstChild.FirstChild; node != null; node = node.NextSibling) {
			// checking if the node is an element, if so, keep working..
			XmlElement element = node as XmlElement;
			if (element != null) {
				StoryTellerStruct tempStoryTeller = new StoryTellerStruct();
				tempStoryTeller.mID = int.Parse(element.GetAttribute("id"));
				tempStoryTeller.characterBlender = element.GetAttribute("characterblender");
				// The (event, sub-event) stages where the teller appears and disappears; a negative
				// end event means the teller never leaves.
				tempStoryTeller.appearanceEvent = int.Parse(element.GetAttribute("event_start_id"));
				tempStoryTeller.appearanceSubEvent = int.Parse(element.GetAttribute("subevent_start_id"));
				tempStoryTeller.disappearanceEvent = int.Parse(element.GetAttribute("event_end_id"));
				tempStoryTeller.disappearanceSubEvent = int.Parse(element.GetAttribute("subevent_end_id"));
				tempStoryTeller.mainDialog = element.GetAttribute("main_dialog");
				
				tempStoryTeller.firstQ = element.GetAttribute("first_question");
				tempStoryTeller.firstA = element.GetAttribute("first_answer");
				tempStoryTeller.secondQ = element.GetAttribute("second_question");
				tempStoryTeller.secondA = element.GetAttribute("second_answer");
				tempStoryTeller.thirdQ = element.GetAttribute("third_question");
				tempStoryTeller.thirdA = element.GetAttribute("third_answer");
				
				storyTellersList.Add(tempStoryTeller);
			}
		}
	}
	
	/// <summary>
	/// Id n must sit at index n - 1; otherwise an error is logged and a default StoryTellerStruct
	/// is returned.
	/// </summary>
	public StoryTellerStruct getStoryTellerDetails(int p_StoryTellerID) {
		bool inAccurateID = false;
		if (p_StoryTellerID >= 1 && p_StoryTellerID <= storyTellersList.Count){
			if (p_StoryTellerID != storyTellersList[p_StoryTellerID - 1].mID){
				inAccurateID = true;
			}
		}
		else{
			inAccurateID = true;
		}
		
		if (inAccurateID){
			Debug.LogError("Error, story teller Id doesnt equal its i value or does not exist in the storyTellersList at getStoryTellerDetails, ID = " + p_StoryTellerID);
			return new StoryTellerStruct();
		}
		return storyTellersList[p_StoryTellerID - 1];
	}
}
