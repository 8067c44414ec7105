/*
 * Checks each singleton list against its XML file by reading the same file directly and comparing
 * one attribute of one entry. Entry takes a zero-based element index, while the lists are queried
 * by id, so element 1 of heroes_list is hero 2.
 */
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>The data lists GameController loads from Resources.</summary>
public class ListsTests
{
	static XmlElement Entry(string file, int index)
	{
		var doc = new XmlDocument();
		doc.Load(System.IO.Path.Combine(Resources.root, "GameData", file + ".xml"));
		// "*" selects element children only, so comments and whitespace in the file do not shift
		// the index.
		return (XmlElement)doc.DocumentElement.SelectNodes("*")[index];
	}

	[Fact]
	public void EveryListLoadsItsDataFile()
	{
		World.Fresh();
		Assert.Equal(Entry("heroes_list", 1).GetAttribute("name"), HeroesList.Instance.getHeroDetails(2).name);
		Assert.Equal(Entry("items_list", 2).GetAttribute("prefab_name"), ItemsList.Instance.getItemDetails(3).prefabName);
		Assert.Equal(Entry("enemies_list", 0).GetAttribute("name"), EnemiesList.Instance.getEnemyDetails(1).name);
		Assert.Equal(Entry("events_list", 0).GetAttribute("hint_zero"), EventList.Instance.getEventDetails(1).hintZero);
		Assert.Equal(Entry("infos_list", 0).GetAttribute("main_dialog"), InfoList.Instance.getDetails(1).mainDialog);
		Assert.Equal(int.Parse(Entry("gifts_list", 0).GetAttribute("value")), GiftsList.Instance.getGiftDetails(1).goldValue);
		Assert.Equal(Entry("storytellers_list", 0).GetAttribute("first_question"), StoryTellersList.Instance.getStoryTellerDetails(1).firstQ);
	}

	[Fact]
	public void UnlockedItemsAreThoseInQuickSlots()
	{
		World.Fresh();
		SharedStorage.Instance.loadGameSave("a");
		// Slot A starts with no spells set here, so nothing counts as unlocked.
		Assert.Equal(0, ItemsList.Instance.getUnlockedItemsCount());
		SharedStorage.Instance.setSpellItem(1, 3);
		// Slots 1 and 2 both hold item 3 and slot 4 holds item 1; the count is 2, so an item in
		// two slots is counted once.
		SharedStorage.Instance.setSpellItem(2, 3);
		SharedStorage.Instance.setSpellItem(4, 1);
		Assert.Equal(2, ItemsList.Instance.getUnlockedItemsCount());
	}
}
