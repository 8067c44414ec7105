/*
 * Describes one shop entry, chosen by itemType, and carries out its purchase. Each getter switches
 * on itemType to give text, title, price or buy label, and buyClicked checks gold and upgrade
 * flags in SharedStorage before it deducts gold and applies the item. Upgrades form a chain per
 * stat: level 2 can be bought while it is unpurchased, and each higher level only once the level
 * below is bought and it is not. MiniShop reads these getters to fill its board and calls
 * buyClicked with a price multiplier.
 */
using UnityEngine;

public class MiniShopItem : MonoBehaviour 
{
	
	/// <summary>
	/// The numeric suffix is the upgrade level, and the upgrade names, written as strings, are the
	/// keys for the SharedStorage purchase flags.
	/// </summary>
	public enum miniShopItemType
	{
		HP_Refill,
		MP_Refill,
		HP_Upgrade_2,
		HP_Upgrade_3,
		HP_Upgrade_4,
		MP_Upgrade_2,
		MP_Upgrade_3,
		MP_Upgrade_4,
		Weapon_Upgrade_2,
		Weapon_Upgrade_3
	};
	/// <summary>
	/// Set per shop object; every getter and buyClicked switch on it, and a value outside the enum
	/// reaches their default branches.
	/// </summary>
	public miniShopItemType itemType;
	
	void Start () 
	{
		// Weapon upgrade objects hold one child per character. Only the child for the selected
		// character stays, wearing that character's weapon material, and the rest are removed a
		// quarter second later.
		if ( itemType == miniShopItemType.Weapon_Upgrade_2 || 
		    itemType == miniShopItemType.Weapon_Upgrade_3 )
		{
			foreach(Transform itemChild in transform)
			{
				// The text before the first underscore of the child's name is compared with
				// characterName, so a child named "Mage_Staff" matches "Mage".
				string itemNameStr = itemChild.gameObject.name.Split('_')[0];
				if ( itemNameStr == Singleton<InputController>.Instance.selectedPlayer.characterName )
				{
					// sharedMaterial hands over the weapon renderer's material itself rather than
					// making a per-renderer instance.
					itemChild.GetComponent<MeshRenderer>().sharedMaterial = Singleton<InputController>.Instance.selectedPlayer.characterWeapon.GetComponent<SkinnedMeshRenderer>().sharedMaterial;
				}
				else
				{
					itemChild.gameObject.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(.25f);
				}
			}
		}
	}

	public string getText()
	{
		// An unknown type logs an error with this object as context and still returns a readable
		// text.
		switch (itemType)
		{
		case miniShopItemType.HP_Refill:
			return "Replenish your health!";
		case miniShopItemType.MP_Refill:
			return "Replenish your magic!";
		case miniShopItemType.HP_Upgrade_2:
			return "Double your base health!";
		case miniShopItemType.HP_Upgrade_3:
			return "Triple your base health!";
		case miniShopItemType.HP_Upgrade_4:
			return "Quadruple your base health!";
		case miniShopItemType.MP_Upgrade_2:
			return "Double your base magic!";
		case miniShopItemType.MP_Upgrade_3:
			return "Triple your base magic!";
		case miniShopItemType.MP_Upgrade_4:
			return "Quadruple your base magic!";
		case miniShopItemType.Weapon_Upgrade_2:
			return "Double your weapon power!";
		case miniShopItemType.Weapon_Upgrade_3:
			return "Triple your weapon power!";
		default:
			Debug.LogError("Unkowen shop item", this.gameObject);
			return "Unkown shop item";
		}
	}
	
	public string getTitle()
	{
		// Titles count upgrades from 1 while the enum counts from 2: HP_Upgrade_2 is "Health
		// Upgrade 1" and Weapon_Upgrade_3 is "Weapon Upgrade 2".
		switch (itemType)
		{
		case miniShopItemType.HP_Refill:
			return "Health Refill";
		case miniShopItemType.MP_Refill:
			return "Mana Refill";
		case miniShopItemType.HP_Upgrade_2:
			return "Health Upgrade 1";
		case miniShopItemType.HP_Upgrade_3:
			return "Health Upgrade 2";
		case miniShopItemType.HP_Upgrade_4:
			return "Health Upgrade 3";
		case miniShopItemType.MP_Upgrade_2:
			return "Mana Upgrade 1";
		case miniShopItemType.MP_Upgrade_3:
			return "Mana Upgrade 2";
		case miniShopItemType.MP_Upgrade_4:
			return "Mana Upgrade 3";
		case miniShopItemType.Weapon_Upgrade_2:
			return "Weapon Upgrade 1";
		case miniShopItemType.Weapon_Upgrade_3:
			return "Weapon Upgrade 2";
		default:
			Debug.LogError("Unkowen shop item", this.gameObject);
			return "Unkown shop item";
		}
	}

	public string getBuyText()
	{
		// An upgrade shows "Out of stock" both when it is already bought and when its prerequisite
		// is not, so a locked tier reads the same as a sold one. MiniShop looks for "stock" in
		// this label to drop the tweet offer.
		switch (itemType)
		{
		case miniShopItemType.HP_Refill:
			// Refills have no purchase flag, so they always show a price.
			return "Buy (" + getItemPrice().ToString() + " Gold)";
		case miniShopItemType.MP_Refill:
			return "Buy (" + getItemPrice().ToString() + " Gold)";
		case miniShopItemType.HP_Upgrade_2:
			if ( !Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_2") )
				return "Buy (" + getItemPrice().ToString() + " Gold)";
			else
				return "Out of stock";
		case miniShopItemType.HP_Upgrade_3:
			// HP_Upgrade_3 is on sale only with HP_Upgrade_2 bought and itself unbought; with
			// neither bought it shows "Out of stock".
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_2") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_3") )
				return "Buy (" + getItemPrice().ToString() + " Gold)";
			else
				return "Out of stock";
		case miniShopItemType.HP_Upgrade_4:
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_3") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_4") )
				return "Buy (" + getItemPrice().ToString() + " Gold)";
			else
				return "Out of stock";
		case miniShopItemType.MP_Upgrade_2:
			if ( !Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_2") )
				return "Buy (" + getItemPrice().ToString() + " Gold)";
			else
				return "Out of stock";
		case miniShopItemType.MP_Upgrade_3:
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_2") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_3") )
				return "Buy (" + getItemPrice().ToString() + " Gold)";
			else
				return "Out of stock";
		// Each tier looks only one step back, so MP_Upgrade_4 checks MP_Upgrade_3 and relies on
		// tiers having been bought in order.
		case miniShopItemType.MP_Upgrade_4:
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_3") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_4") )
				return "Buy (" + getItemPrice().ToString() + " Gold)";
			else
				return "Out of stock";
		case miniShopItemType.Weapon_Upgrade_2:
			if ( !Singleton<SharedStorage>.Instance.isUpgradePurchased("Weapon_Upgrade_2") )
				return "Buy (" + getItemPrice().ToString() + " Gold)";
			else
				return "Out of stock";
		case miniShopItemType.Weapon_Upgrade_3:
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("Weapon_Upgrade_2") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("Weapon_Upgrade_3") )
				return "Buy (" + getItemPrice().ToString() + " Gold)";
			else
				return "Out of stock";
		default:
			Debug.LogError("Unkowen shop item", this.gameObject);
			return "Unkown shop item";
		}
	}
	
	/// <summary>
	/// Fixed gold prices. Refills at 100 fall below MiniShop's 200 and 300 thresholds, while every
	/// upgrade, from 700 up, is above both; this decides the tweet offer and what happens after a
	/// purchase.
	/// </summary>
	public int getItemPrice()
	{
		switch (itemType)
		{
		case miniShopItemType.HP_Refill:
			return 100;
		case miniShopItemType.MP_Refill:
			return 100;
		case miniShopItemType.HP_Upgrade_2:
			return 700;
		case miniShopItemType.HP_Upgrade_3:
			return 1000;
		case miniShopItemType.HP_Upgrade_4:
			return 2500;
		case miniShopItemType.MP_Upgrade_2:
			return 700;
		case miniShopItemType.MP_Upgrade_3:
			return 1200;
		case miniShopItemType.MP_Upgrade_4:
			return 2500;
		case miniShopItemType.Weapon_Upgrade_2:
			return 1500;
		case miniShopItemType.Weapon_Upgrade_3:
			return 4000;
		default:
			Debug.LogError("Unkowen shop item", this.gameObject);
			return 0;
		}
	}

	/// <summary>
	/// multiplier scales the price: 1 for a normal purchase and 0.5 after a successful tweet, when
	/// Weapon_Upgrade_3 needs and costs 2000 gold instead of 4000. A failed check only plays the
	/// error sound and changes no gold, which is how MiniShop tells failure from success.
	/// </summary>
	public void buyClicked(float multiplier = 1f)
	{
		switch (itemType)
		{
		case miniShopItemType.HP_Refill:
			if ( Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier )
			{
				// Gold is deducted before the UI refresh so the displayed amount shows the new
				// total.
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				// Refills set no purchase flag, so they can be bought any number of times while
				// the gold lasts.
				Singleton<InputController>.Instance.selectedPlayer.increaseHealthBy(999999f);
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("collect_drop");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		case miniShopItemType.MP_Refill:
			if ( Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier )
			{
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				Singleton<InputController>.Instance.selectedPlayer.increaseManaBy(999999f);
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("collect_drop");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		case miniShopItemType.HP_Upgrade_2:
			// The flag is checked before the gold, so an owned upgrade is refused even when there
			// is enough gold.
			if ( !Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_2") && 
			    Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier)
			{
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				// Setting this flag is what unlocks HP_Upgrade_3, both here and in getBuyText.
				Singleton<SharedStorage>.Instance.setUpgradePurchased("HP_Upgrade_2", true);
				// Upgrades play the reward sound, refills the collect sound, and failures the
				// error sound.
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("chestbox_reward_music");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		case miniShopItemType.HP_Upgrade_3:
			// Requires the previous tier, so health tiers must be bought in order: 2, then 3, then
			// 4.
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_2") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_3") && 
			    Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier)
			{
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				Singleton<SharedStorage>.Instance.setUpgradePurchased("HP_Upgrade_3", true);
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("chestbox_reward_music");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		case miniShopItemType.HP_Upgrade_4:
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_3") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_4") && 
			    Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier)
			{
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				Singleton<SharedStorage>.Instance.setUpgradePurchased("HP_Upgrade_4", true);
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("chestbox_reward_music");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		// Mana follows the same chain as health: MP_Upgrade_2, then 3, then 4, each flag unlocking
		// the next.
		case miniShopItemType.MP_Upgrade_2:
			if ( !Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_2") && 
			    Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier)
			{
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				Singleton<SharedStorage>.Instance.setUpgradePurchased("MP_Upgrade_2", true);
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("chestbox_reward_music");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		case miniShopItemType.MP_Upgrade_3:
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_2") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_3") && 
			    Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier)
			{
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				Singleton<SharedStorage>.Instance.setUpgradePurchased("MP_Upgrade_3", true);
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("chestbox_reward_music");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		case miniShopItemType.MP_Upgrade_4:
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_3") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_4") && 
			    Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier)
			{
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				Singleton<SharedStorage>.Instance.setUpgradePurchased("MP_Upgrade_4", true);
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("chestbox_reward_music");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		// Weapon upgrades have two tiers, and Weapon_Upgrade_3 needs Weapon_Upgrade_2 bought
		// first.
		case miniShopItemType.Weapon_Upgrade_2:
			if ( !Singleton<SharedStorage>.Instance.isUpgradePurchased("Weapon_Upgrade_2") && 
			    Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier)
			{
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				Singleton<SharedStorage>.Instance.setUpgradePurchased("Weapon_Upgrade_2", true);
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("chestbox_reward_music");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		case miniShopItemType.Weapon_Upgrade_3:
			if ( Singleton<SharedStorage>.Instance.isUpgradePurchased("Weapon_Upgrade_2") && 
			    !Singleton<SharedStorage>.Instance.isUpgradePurchased("Weapon_Upgrade_3") && 
			    Singleton<SharedStorage>.Instance.getCurrentGold() >= getItemPrice() * multiplier)
			{
				Singleton<SharedStorage>.Instance.decreaseGoldBy(getItemPrice() * multiplier);
				Singleton<NGUIManager>.Instance.refreshGoldAmount();
				Singleton<SharedStorage>.Instance.setUpgradePurchased("Weapon_Upgrade_3", true);
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("chestbox_reward_music");
			} else {
				Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
			}
			break;
		// An unknown type logs an error and charges nothing.
		default:
			Debug.LogError("Unkowen shop item", this.gameObject);
			break;
		}
	}
}
