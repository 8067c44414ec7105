using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;


public class RandomDropsController : Singleton<RandomDropsController>
{
	string moneyDropsPath="Money/Prefabs/";
	string battleItemsDropPath="Enviroments/GENERIC/MINI SHOP/Drops/";
	//first - value to be droped , second path to be droped
	SortedList<int,string> moneyDrops=new SortedList<int,string>();
	//weighted list of money drops -when randomly chosing a drop choose a value from this list
	List<int> moneyDropsWeighted=new List<int>();
	//load money data
	void Start(){
	refreshMoneyList();
	}
	/// <summary>
	/// The weighted list is appended to and never cleared, so a second call adds to the old
	/// entries.
	/// </summary>
	void refreshMoneyList(){
		XmlDocument xmlDoc=new XmlDocument();
		// With no resolver, external entities and DTDs are not fetched.
		xmlDoc.XmlResolver=null;
		TextAsset textAsset=(TextAsset)Resources.Load(moneyDropsPath+"money_list");
		
		xmlDoc.LoadXml(textAsset.text);
		for (XmlNode eachXmlNode=xmlDoc.FirstChild.FirstChild;eachXmlNode != null;eachXmlNode = eachXmlNode.NextSibling) {
			XmlElement eachElement=eachXmlNode as XmlElement;
			// Non-element nodes such as comments are skipped. A repeated value makes Add throw.
			if(eachElement!=null) moneyDrops.Add(int.Parse(eachElement.GetAttribute("value")),eachElement.GetAttribute("prefab_name"));
				}
		//build the weighted list - lower values get more entries
		int weight=(moneyDrops.Count-1)*10+2;
		for(int i=0;i<moneyDrops.Count;i++){
			    int j=weight;
			    while(j>0){
				   j--;
			       moneyDropsWeighted.Add(i);
				  }
			weight-=10;
			}

	}
	// a public method of dropping a random prize/effect
	public void dropRandomDrop(Vector3 dropPos){
		// The int overload excludes the max, so this gives 1 to 10.
		int random=UnityEngine.Random.Range(1,11);
		if(random<=3)return;//30% of the time nothing is dropped
		if(random>3&&random<=7) dropRandomMoneyDrop(dropPos);
		else dropRandomBattleItem(dropPos);
	}
	//------------
	//methods for each type of prize -specific weights and whatnot
	void dropRandomBattleItem(Vector3 dropPos){
		//70% refill the lower bar, 30% the higher one
		int random=UnityEngine.Random.Range(1,11);
		if(random<=7){
			// On equal percentages both branches drop the mana refill.
			if(NGUIManager.Instance.getHealthBarPercantage()<NGUIManager.Instance.getManaBarPercantage()) loadDrop(dropPos,battleItemsDropPath+"potion");
			else loadDrop(dropPos,battleItemsDropPath+"mana_refill");
			}
		else{
			if(NGUIManager.Instance.getHealthBarPercantage()>NGUIManager.Instance.getManaBarPercantage()) loadDrop(dropPos,battleItemsDropPath+"potion");
			else loadDrop(dropPos,battleItemsDropPath+"mana_refill");
		}
	}
	void dropRandomMoneyDrop(Vector3 dropPos){
		//chose a weighted random index
		int index=UnityEngine.Random.Range(0,moneyDropsWeighted.Count);
		string prefabString=moneyDrops.Values[moneyDropsWeighted[index]];
		loadDrop(dropPos,moneyDropsPath+prefabString);
	}
	void loadDrop(Vector3 pPosition,string prefabPath)
	{
	GameObject dropObject=Instantiate(Resources.Load(prefabPath,typeof(GameObject))) as GameObject;
	dropObject.transform.position=pPosition;
	}

}
