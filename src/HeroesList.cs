/*
 * Loads hero definitions from the XML resource "GameData/heroes_list" into a list and answers
 * lookups by id. Some of those lookups combine the list with purchase state kept in SharedStorage.
 * Position id-1 must hold hero id, so the file must be ordered 1..n. LoadList must run before any
 * getter. The item getters return the level 5 and level 10 unlock ids for a hero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
public class HeroesList : Singleton<HeroesList> {
	
	private List<CharacterStruct> herosList = new List<CharacterStruct>();
	
	
	/// <summary>
	/// Loads the list
	/// </summary>
	public void LoadList() {
		XmlDocument xmlDoc = new XmlDocument();
		TextAsset textAsset = (TextAsset)Resources.Load("GameData/heroes_list");
		xmlDoc.LoadXml(textAsset.text);
		// for each node under the root element, we go over it.
		for (XmlNode node = xmlDoc.FirstChild.FirstChild; node != null; node = node.NextSibling) {
			// checking if the node is an element, if so, keep working..
			XmlElement element = node as XmlElement;
			if (element != null) {
				Debug.Log("tempHero.mID");
				
				CharacterStruct tempHero;
				tempHero.mID = int.Parse(element.GetAttribute("id"));
				
				tempHero.name = element.GetAttribute("name");
				tempHero.story = element.GetAttribute("hero_story");
				tempHero.gender = element.GetAttribute("gender");
					
				// The attribute names are read exactly as they appear in the data file, including
				// "level_10_unlockr" below. If either is missing, int.Parse throws.
				tempHero.level_5_Item = int.Parse(element.GetAttribute("level_5_unlock"));
				
				tempHero.level_10_Item = int.Parse(element.GetAttribute("level_10_unlockr"));
				
				tempHero.heroClass = int.Parse(element.GetAttribute( "class"));
				// Any non-zero value, not just 1, marks the hero as purchaseable.
				int tempHeroPurhcase = int.Parse(element.GetAttribute( "is_purchaseable"));
				if (tempHeroPurhcase == 0)
					tempHero.isPurchaseable = false;
				else
					tempHero.isPurchaseable = true;
				
				
				herosList.Add(tempHero);
			}
		}
	}
	
	/// <summary>
	/// An out-of-range or mismatched id logs an error and returns a default struct, so callers get
	/// item ids of 0 rather than an exception.
	/// </summary>
	public CharacterStruct getHeroDetails(int p_HeroID) {
		bool inAccurateID = false;
		if (p_HeroID >= 1 && p_HeroID <= herosList.Count){
			if (p_HeroID != herosList[p_HeroID - 1].mID){
				inAccurateID = true;
			}
		}
		else{
			inAccurateID = true;
		}
		
		if (inAccurateID){
			Debug.LogError("Error, Hero Id doesnt equal its i value or does not exist in the herosList at getHeroDetails, ID = " + p_HeroID);
			return new CharacterStruct();
		}
		return herosList[p_HeroID - 1];
	}
	public int getHerosCount() {
		return herosList.Count;
	}
	
	/// <summary>
	/// Counts purchases by each loaded hero's mID. It counts only heroes present in the list, so it
	/// reads 0 before LoadList has run.
	/// </summary>
	public int getUnlockedHeroesCount() {
		int counter = 0;
		for (int i = 0; i < herosList.Count; i++) {
			if (SharedStorage.Instance.isHeroPurchased(herosList[i].mID))
				counter++;
		}
		return counter;
	}
	
	/// <summary>
	/// The level 5 unlock serves as the power item. An invalid heroID yields 0 through the default
	/// struct.
	/// </summary>
	public int getPowerItemID(int heroID) {
		return getHeroDetails(heroID).level_5_Item;
	}
	public int getDefenseItemID(int heroID) {
		return getHeroDetails(heroID).level_10_Item;
	}
}
