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
	public void ItemFlagsAndMissingIds()
	{
		World.Fresh();
		ItemsList items = ItemsList.Instance;
		for (int id = 1; id <= items.getItemsCount(); id++)
		{
			XmlElement e = Entry("items_list", id - 1);
			Assert.Equal(e.GetAttribute("is_multi") == "1", items.isMulti(id));
			Assert.Equal(e.GetAttribute("is_anti") == "1", items.isAnti(id));
			Assert.Equal(e.GetAttribute("hide_animation") == "1", items.haveHideAnimation(id));
		}
		Assert.Null(HeroesList.Instance.getHeroDetails(99).name);
		Assert.Null(ItemsList.Instance.getItemDetails(0).name);
	}

	[Fact]
	public void UnlockedItemsAreThoseInQuickSlots()
	{
		World.Fresh();
		SharedStorage.Instance.loadGameSave("a");
		Assert.Equal(0, ItemsList.Instance.getUnlockedItemsCount());
		SharedStorage.Instance.setSpellItem(1, 3);
		SharedStorage.Instance.setSpellItem(2, 3);
		SharedStorage.Instance.setSpellItem(4, 1);
		Assert.Equal(2, ItemsList.Instance.getUnlockedItemsCount());
	}
}
