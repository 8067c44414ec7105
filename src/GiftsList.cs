/*
 * Reads gift records (id, gold value, name, url) from the XML resource "GameData/gifts_list" into
 * a list. The list is then queried by id, where id n must be the n-th element in the file.
 * LoadList must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
public class GiftsList : Singleton<GiftsList> {
	private List<GiftStruct> giftsList = new List<GiftStruct>();
	
	
	public void LoadList() {
		XmlDocument xmlDoc = new XmlDocument();
		TextAsset textAsset = (TextAsset)Resources.Load("GameData/gifts_list");
		xmlDoc.LoadXml(textAsset.text);
		// for each node under the root element, we go over it.
		for (XmlNode node = xmlDoc.FirstChild.FirstChild; node != null; node = node.NextSibling) {
			// checking if the node is an element, if so, keep working..
			XmlElement element = node as XmlElement;
			if (element != null) {
				
				GiftStruct tempGift;
				// A missing or non-numeric id or value attribute makes int.Parse throw, which
				// aborts the rest of the load.
				tempGift.giftID = int.Parse(element.GetAttribute("id"));
				tempGift.goldValue = int.Parse(element.GetAttribute("value"));
				
				tempGift.name = element.GetAttribute("name");
				tempGift.URL = element.GetAttribute("url");
				
				
				
				giftsList.Add(tempGift);
			}
		}
	}
	
	/// <summary>
	/// A gift is found only when 1 ≤ id ≤ count and the element at index id-1 carries that id. Any
	/// other id logs an error and yields a default GiftStruct with zero gold value and null
	/// strings.
	/// </summary>
	public GiftStruct getGiftDetails(int p_GiftID) {
		bool inAccurateID = false;
		if (p_GiftID >= 1 && p_GiftID <= giftsList.Count){
			if (p_GiftID != giftsList[p_GiftID - 1].giftID){
				inAccurateID = true;
			}
		}
		else{
			inAccurateID = true;
		}
		
		if (inAccurateID){
			Debug.LogError("Error, gift Id doesnt equal its i value or does not exist in the giftsList at getgiftDetails, ID = " + p_GiftID);
			return new GiftStruct();
		}
		return giftsList[p_GiftID - 1];
	}
	public int getGiftsCount() {
		return giftsList.Count;
	}
}
