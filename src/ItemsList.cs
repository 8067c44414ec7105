using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
/// <summary>
/// Spells and items read from GameData/items_list; ids must run 1, 2, 3 in file order for lookups.
/// </summary>
public class ItemsList : Singleton<ItemsList> {
	
	// The quick slots 1 to 4 (the children "1" to "4" of SuperItemsContainer) hold the spells the
	// player has learned.
	public const int spellSlotsCount = 4;
	
	private List<ItemStruct> itemsList = new List<ItemStruct>();
	
	
	/// <summary>
	/// Loads the list
	/// </summary>
	public void LoadList() {
		XmlDocument xmlDoc = new XmlDocument();
		TextAsset textAsset = (TextAsset)Resources.Load("GameData/items_list");
		xmlDoc.LoadXml(textAsset.text);
		// for each node under the root element, we go over it.
		for (XmlNode node = xmlDoc.FirstChild.FirstChild; node != null; node = node.NextSibling) {
			// checking if the node is an element, if so, keep working..
			XmlElement element = node as XmlElement;
			if (element != null) {
				
				ItemStruct tempItem;
				tempItem.mID = int.Parse(element.GetAttribute("id"));
				
				tempItem.name = element.GetAttribute("name");
				// The prefab name picks the special effect and the sound; a multi item's prefab
				// name holds "multi", and its "single" twin must be an item of its own.
				tempItem.prefabName = element.GetAttribute("prefab_name");
				tempItem.element = element.GetAttribute("element");
				
				tempItem.damageVal = int.Parse(element.GetAttribute("damage"));
				tempItem.hpValue = int.Parse(element.GetAttribute("hp"));
				tempItem.bleedVal = int.Parse(element.GetAttribute("bleed"));
				tempItem.mpPoints = int.Parse(element.GetAttribute("mp"));
				
				// Any non-zero value counts as set.
				tempItem.isSlow = int.Parse(element.GetAttribute("is_slow")) != 0;
				tempItem.isFreeze = int.Parse(element.GetAttribute("is_freeze")) != 0;
				tempItem.isMulti = int.Parse(element.GetAttribute("is_multi")) != 0;
				tempItem.isAnti = int.Parse(element.GetAttribute("is_anti")) != 0;
				tempItem.hasHideAnimation = int.Parse(element.GetAttribute("hide_animation")) != 0;
				
				itemsList.Add(tempItem);
			}
		}
	}
	
	public ItemStruct getItemDetails(int p_ItemID) {
		bool inAccurateID = false;
		// Id n must sit at index n - 1; otherwise a default struct with null strings is returned.
		if (p_ItemID >= 1 && p_ItemID <= itemsList.Count){
			if (p_ItemID != itemsList[p_ItemID - 1].mID){
				inAccurateID = true;
			}
		}
		else{
			inAccurateID = true;
		}
		
		if (inAccurateID){
			Debug.LogError("Error, item Id doesnt equal its i value or does not exist in the itemsList at getItemDetails, ID = " + p_ItemID);
			return new ItemStruct();
		}
		return itemsList[p_ItemID - 1];
	}
	public int getItemsCount() {
		return itemsList.Count;
	}
	
	/// <summary>
	/// Counts items the player has learned, that is items held in one of the spell quick slots.
	/// </summary>
	public int getUnlockedItemsCount() {
		int counter = 0;
		for (int i = 0; i < itemsList.Count; i++) {
			if (isItemInQuickSlot(itemsList[i].mID))
				counter++;
		}
		return counter;
	}
	
	public bool isItemInQuickSlot(int p_ItemID) {
		for (int slot = 1; slot <= spellSlotsCount; slot++) {
			if (SharedStorage.Instance.getSpellAtSlot(slot) == p_ItemID)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// A multi item hits every enemy around, costs twice its mp points and plays its "single"
	/// twin's effect.
	/// </summary>
	public bool isMulti(int p_ItemID) {
		return getItemDetails(p_ItemID).isMulti;
	}
	
	/// <summary>
	/// An anti item is cast on the caster and ends a running super of the same element.
	/// </summary>
	public bool isAnti(int p_ItemID) {
		return getItemDetails(p_ItemID).isAnti;
	}
	
	/// <summary>
	/// An item with a hide animation keeps its effect up until the super ends, and has a looping
	/// "<prefabName>_loop" sound.
	/// </summary>
	public bool haveHideAnimation(int p_ItemID) {
		return getItemDetails(p_ItemID).hasHideAnimation;
	}
	
	/// <summary>
	/// The icon is GUI/ItemsIcons/ followed by the item's prefab name; an unknown id gives null.
	/// </summary>
	public Texture getIconTextureForItemID(int p_ItemID) {
		if (p_ItemID < 1 || p_ItemID > itemsList.Count)
			return null;
		return Resources.Load("GUI/ItemsIcons/" + getItemDetails(p_ItemID).prefabName, typeof(Texture)) as Texture;
	}
}
