/*
 * Parses info entries from the XML resource "GameData/infos_list". Each entry holds a character
 * blender name, a main dialog, and a start and end point in the event sequence, each given as an
 * event and sub-event number. The entries are kept in file order and fetched by id. The same
 * 1-based, id-equals-position rule applies as in the other lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
public class InfoList : Singleton<InfoList> {
	private List<InfoStruct> infoList = new List<InfoStruct>();
	
	
	public void LoadList() {
		XmlDocument xmlDoc = new XmlDocument();
		TextAsset textAsset = (TextAsset)Resources.Load("GameData/infos_list");
		xmlDoc.LoadXml(textAsset.text);
		// for each node under the root element, we go over it.
		for (XmlNode node = xmlDoc.FirstChild.FirstChild; node != null; node = node.NextSibling) {
			// checking if the node is an element, if so, keep working..
			XmlElement element = node as XmlElement;
			if (element != null) {
				InfoStruct tempInfo = new InfoStruct();
				tempInfo.mID = int.Parse(element.GetAttribute("id"));
				tempInfo.characterBlender = element.GetAttribute("characterblender");
				// The four numbers form two (event, sub-event) pairs: the pair where the entry
				// appears and the pair where it disappears. Each must be an integer or the load
				// throws.
				tempInfo.appearanceEvent = int.Parse(element.GetAttribute("event_start_id"));
				tempInfo.appearanceSubEvent = int.Parse(element.GetAttribute("subevent_start_id"));
				tempInfo.disappearanceEvent = int.Parse(element.GetAttribute("event_end_id"));
				tempInfo.disappearanceSubEvent = int.Parse(element.GetAttribute("subevent_end_id"));
				tempInfo.mainDialog = element.GetAttribute("main_dialog");
				
				infoList.Add(tempInfo);
			}
		}
	}
	
	/// <summary>
	/// An id is accepted only if it is in 1..count and matches the stored mID at index id-1.
	/// Otherwise an error is logged and an empty InfoStruct is returned.
	/// </summary>
	public InfoStruct getDetails(int p_InfoID) {
		bool inAccurateID = false;
		if (p_InfoID >= 1 && p_InfoID <= infoList.Count){
			if (p_InfoID != infoList[p_InfoID - 1].mID){
				inAccurateID = true;
			}
		}
		else{
			inAccurateID = true;
		}
		
		if (inAccurateID){
			Debug.LogError("Error, info Id doesnt equal its i value or does not exist in the infosList at getinfoDetails, ID = " + p_InfoID);
			return new InfoStruct();
		}
		return infoList[p_InfoID - 1];
	}
	public int getCount() {
		return infoList.Count;
	}
}
