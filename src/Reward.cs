using UnityEngine;

/// <summary>
/// What a chest or a drop gives. rewardValue holds the gold amount, the item ID or the health or
/// mana refilled as text; an event change and a door key are handled by their owners.
/// </summary>
[System.Serializable]
public class Reward {

	public enum RewardTypes
	{
		none,
		Gold,
		ItemUnlock,
		ChangeEvent,
		DoorKey,
		HealthRefill,
		ManaRefill
	}

	public RewardTypes reward = RewardTypes.none;
	public string rewardValue = string.Empty;

	/// <summary>
	/// Gold is added to the purse; a learned item goes to the first free quick slot.
	/// </summary>
	public void giveReward()
	{
		switch (reward)
		{
		case RewardTypes.Gold:
			Singleton<SharedStorage>.Instance.increaseGoldBy(int.Parse(rewardValue));
			Singleton<NGUIManager>.Instance.refreshGoldAmount();
			break;
		case RewardTypes.ItemUnlock:
			int itemID = int.Parse(rewardValue);
			if (Singleton<ItemsList>.Instance.isItemInQuickSlot(itemID))
			{
				return;
			}
			for (int slot = 1; slot <= ItemsList.spellSlotsCount; slot++)
			{
				if (Singleton<SharedStorage>.Instance.getSpellAtSlot(slot) == -1)
				{
					Singleton<SharedStorage>.Instance.setSpellItem(slot, itemID);
					Singleton<SuperItemsContainer>.Instance.SuperItemsContainerUpdate();
					return;
				}
			}
			break;
		case RewardTypes.HealthRefill:
			Singleton<InputController>.Instance.selectedPlayer.increaseHealthBy(float.Parse(rewardValue));
			break;
		case RewardTypes.ManaRefill:
			Singleton<InputController>.Instance.selectedPlayer.increaseManaBy(float.Parse(rewardValue));
			break;
		}
	}
}
