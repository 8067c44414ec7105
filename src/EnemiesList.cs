/*
 * Loads enemy definitions from the XML resource "GameData/enemies_list" into a private list and
 * serves them back by id. LoadList must run before any lookup. Each record is appended in file
 * order, and getEnemyDetails reads position id-1 and checks the stored id, so the file must list
 * ids 1, 2, 3… in sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;



public class EnemiesList : Singleton<EnemiesList> {
	private List<EnemyStruct> enemiesList = new List<EnemyStruct>();

	
	public void LoadList() {
		XmlDocument xmlDoc = new XmlDocument();
		// Resources.Load takes the path without extension. The parse loop reads the children of
		// the document's first node, so each enemy element must sit directly under it.
		TextAsset textAsset = (TextAsset)Resources.Load("GameData/enemies_list");
		xmlDoc.LoadXml(textAsset.text);
		// for each node under the root element, we go over it.
		for (XmlNode node = xmlDoc.FirstChild.FirstChild; node != null; node = node.NextSibling) {
			// checking if the node is an element, if so, keep working..
			XmlElement element = node as XmlElement;
			if (element != null) {
				
				EnemyStruct tempEnemy;
				// GetAttribute returns an empty string for a missing attribute, so int.Parse
				// throws and stops the load if any numeric attribute is absent or non-numeric.
				tempEnemy.mID = int.Parse(element.GetAttribute("id"));
				tempEnemy.maxHP = int.Parse(element.GetAttribute("hp"));
				tempEnemy.weaponID = int.Parse(element.GetAttribute("default_weapon"));
				
				
				
				tempEnemy.isBoss = bool.Parse(element.GetAttribute("isboss"));
				
				tempEnemy.name = element.GetAttribute("name");
				tempEnemy.description = element.GetAttribute("description");
				tempEnemy.job = element.GetAttribute("job");
				tempEnemy.xmlFile = element.GetAttribute("xml");
				
				// The button image name comes from the xml attribute, for example "orc.xml"
				// becomes "orc.svg".
				tempEnemy.buttonSVG = element.GetAttribute("xml").Replace(".xml",".svg");
				// The invariant culture makes "1.5" parse the same whatever the device locale.
				tempEnemy.weaponPowerMultiplier = float.Parse(element.GetAttribute("power_multiplier"), System.Globalization.CultureInfo.InvariantCulture);
				tempEnemy.gender = element.GetAttribute("gender");
				
				// Each call appends and nothing clears the list, so a second LoadList duplicates
				// every entry.
				enemiesList.Add(tempEnemy);
			}
		}
	}
	
	public EnemyStruct getEnemyDetails(int p_EnemyID) {
		bool inAccurateID = false;
		// For example, id 3 is valid only if the list holds at least 3 entries and the entry at
		// index 2 has mID 3. Otherwise the error is logged and a default struct is returned, with
		// zero numbers, null strings and false.
		if (p_EnemyID >= 1 && p_EnemyID <= enemiesList.Count){
			if (p_EnemyID != enemiesList[p_EnemyID - 1].mID){
				inAccurateID = true;
			}
		}
		else{
			inAccurateID = true;
		}
		
		if (inAccurateID){
			Debug.LogError("Error, enemy Id doesnt equal its i value or does not exist in the enemiesList at getenemyDetails, ID = " + p_EnemyID);
			return new EnemyStruct();
		}
		return enemiesList[p_EnemyID - 1];
	}
	public int getEnemiesCount() {
		return enemiesList.Count;
	}
}
