/*
 * Each test builds zone 1 through a Zone helper whose callback places chests, drops, gates,
 * portals or shops. It then puts the hero in reach with StandAt and acts through the action
 * button, a tap at a world point or a direct move. The checks cover the text board, gold, the
 * hero's stats and what SharedStorage keeps. Board joins the board's title and text with ": " so
 * that one string can be compared. CloseBoard follows each message so the HUD is back before the
 * next step. StandAt and Board are internal so PuzzleTests can reuse them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>World interaction: the action button and taps on the zone's objects, chests, drops,
/// breakables, locked gates, gates to another zone, checkpoints, the mini-shop and the rate prompt.</summary>
public class InteractionTests
{
	/// <summary>
	/// Prefab path of the key, used both for a key lying on the ground and as a chest's content.
	/// </summary>
	const string Key = "Enviroments/GENERIC/KEYS/Key";

	static string Label(string path) { return World.Label("UI Root/" + path); }
	internal static string Board() { return Label("TextBoard/InfoCharTitle") + ": " + Label("TextBoard/InfoTextSpace"); }
	static int Gold() { return SharedStorage.Instance.getCurrentGold(); }
	/// <summary>Closes the text board; the HUD is back a second later.</summary>
	static void CloseBoard() { World.Do("click UI Root/TextBoard/TextBoardTexture"); World.Do("wait 1.5"); }
	/// <summary>
	/// Clicks with no target object at the screen point where the main camera sees the world
	/// position, as a finger tap would.
	/// </summary>
	static void Tap(Vector3 world) { Input.device.Click(null, Camera.main.WorldToScreenPoint(world)); }

	/// <summary>The hero stands there, in reach of what is around.</summary>
	internal static void StandAt(Character hero, float x, float z)
	{
		// The hero is placed at ground height rather than walked there; the short wait lets the
		// game register the new position before the action label or storage is read.
		hero.transform.position = new Vector3(x, 0, z);
		World.Do("wait 0.1");
	}

	[Fact]
	public void TheActionButtonOpensTheNearestChestWhoseGoldRisesIsToldAndGivenAndTheChestStaysOpen()
	{
		ChestBoxes chest = null, farther = null;
		// From the standing point (20, 10), chest 1 is 1.2 units away and chest 2 about 1.3 (1.2
		// across and 0.5 deep), so the action button must pick chest 1.
		Character hero = Zone.Summoned(1, () =>
		{
			chest = Zone.Chest(1, new Vector3(20, 0.5f, 11.2f), "Money/Prefabs/coin_bag");
			farther = Zone.Chest(2, new Vector3(21.2f, 0.5f, 10.5f), "Money/Prefabs/coin_bag");
			GameObject glow = chest.transform.Find("Chestbox Glow").gameObject;
			// The glow gets a particle system and a fade with a 1 s delay as its only animation.
			// The glow is therefore still active right after opening, and its emission is off a
			// second after the board closes.
			glow.AddComponent<ParticleSystem>();
			ParticlesControllerAnimation fade = glow.AddComponent<ParticlesControllerAnimation>();
			fade.delay = 1;
			glow.GetComponent<AnimationSequenceRunner>().animationsList = new AnimationBase[] { fade };
		});
		StandAt(hero, 20, 10);
		Assert.Equal("Open", Zone.ActionLabel());
		int gold = Gold();
		World.Do("click UI Root/ActionButton");
		World.Do("wait 3");
		Assert.NotEqual(Vector3.zero, chest.transform.Find("Lid").localEulerAngles);
		Assert.True(chest.transform.Find("Chestbox Glow").gameObject.activeSelf);
		// The coin bag from the chest has risen to height 1.
		Assert.Equal(1, GameObject.Find("coin_bag(Clone)").transform.position.y, 2);
		Assert.Equal("Gold: You got 50 gold", Board());
		CloseBoard();
		Assert.Equal(gold + 50, Gold());
		Assert.False(farther.isChestOpen());
		World.Do("wait 1");
		Assert.False(chest.transform.Find("Chestbox Glow").GetComponent<ParticleSystem>().enableEmission);

		// A new chest with the same id 1 starts open and has no BoxCollider, so the opened state
		// is kept per id, not per object.
		ChestBoxes again = Zone.Chest(1, new Vector3(30, 0.5f, 10), "Money/Prefabs/coin_bag");
		World.Do("wait 0.1");
		Assert.True(again.isChestOpen());
		Assert.Null(again.GetComponent<BoxCollider>());
	}

	[Fact]
	public void AChestCanTeachASpellWhichTakesAFreeQuickSlot()
	{
		Character hero = Zone.Summoned(1, () =>
		{
			ChestBoxes chest = Zone.Chest(2, new Vector3(20, 0.5f, 11.2f), "Money/Prefabs/coin_small");
			// The reward is switched to unlocking item 3, which the board names Frost Prison and
			// which takes a free quick slot.
			chest.dropReward.reward = Reward.RewardTypes.ItemUnlock;
			chest.dropReward.rewardValue = "3";
		});
		StandAt(hero, 20, 10);
		World.Do("click UI Root/ActionButton");
		World.Do("wait 6");
		Assert.StartsWith("Frost Prison: You have learned how to use the Frost Prison spell", Board());
		CloseBoard();
		Assert.True(ItemsList.Instance.isItemInQuickSlot(3));
	}

	[Fact]
	public void ATapOnAChestWalksTheHeroUpToItAndOpensIt()
	{
		ChestBoxes chest = null;
		Character hero = Zone.Summoned(1, () => chest = Zone.Chest(1, new Vector3(8, 0.5f, 5), "Money/Prefabs/coin_bag"));
		// A tap on the chest sets the hero walking. Within four seconds the hero stands about 1.1
		// units in front of it (z 6.1 against 5) and the chest is open.
		Tap(new Vector3(8, 0.5f, 5));
		World.Do("wait 0.2");
		Assert.IsType<CharacterStateWalking>(hero.getCharacterState());
		World.Do("wait 4");
		Assert.True(Vector3.Distance(hero.transform.position, new Vector3(8, 0, 6.1f)) < 1);
		Assert.True(chest.isChestOpen());
		CloseBoard();
		World.Do("wait 1.5");

		// A slowed hero, below speed 1, walks up to a chest close by and opens it too.
		ChestBoxes near = Zone.Chest(2, new Vector3(12, 0.5f, 5), "Money/Prefabs/coin_bag");
		// This time the hero starts 1.9 units from the chest.
		StandAt(hero, 12, 6.9f);
		hero.slowDownCharacter();
		Tap(new Vector3(12, 0.5f, 5));
		World.Do("wait 2");
		Assert.True(near.isChestOpen());
	}

	[Fact]
	public void InTheShootingMiniGameATapBlowsUpTheBombItHits()
	{
		Zone.Summoned(1, () => Zone.MiniGame(new Vector3(8, 0.5f, 5), new Vector3(0, 3, 20), new Vector3(20, 3, 20)));
		Tap(new Vector3(8, 0.5f, 5));
		World.Do("wait 6");
		Assert.Equal(InputController.InputType.ShooterGame, InputController.Instance.currentInputType);
		GameObject bomb = GameObject.Find("Bomb(Clone)");
		Tap(bomb.transform.position);
		World.Do("wait 1");
		// Uses == null, Unity's check for a destroyed object; Assert.Null would look at the C#
		// reference, which is still set.
		Assert.True(bomb == null);
	}

	[Fact]
	public void WalkingOverDropsTakesGoldPotionAndManaAndKeepsAKey()
	{
		DropItem key = null;
		Character hero = Zone.Summoned(1, () =>
		{
			// The four drops lie on z 10 at x 14, 18, 22 and 26, all on the hero's way to x 28.
			Zone.Drop("Money/Prefabs/coin_pile", new Vector3(14, 0, 10));
			Zone.Drop("Enviroments/GENERIC/MINI SHOP/Drops/potion", new Vector3(18, 0, 10));
			Zone.Drop("Enviroments/GENERIC/MINI SHOP/Drops/mana_refill", new Vector3(22, 0, 10));
			key = Zone.Drop(Key, new Vector3(26, 0, 10));
		});
		// Health and mana start at 10, so the potion and the mana refill each show as +50, giving
		// 60.
		hero.currentProperties.characterHealth = 10;
		hero.currentProperties.characterMana = 10;
		int gold = Gold();
		hero.moveToPosition(new Vector3(28, 0, 10));
		World.Do("wait 8");
		Assert.Equal(gold + 20, Gold());
		Assert.Equal(60, hero.currentProperties.characterHealth);
		Assert.Equal(60, hero.currentProperties.characterMana);
		// Only the key is kept: it is in the hero's key list and parented to the hero, while the
		// coin pile is gone.
		Assert.Equal(new[] { key }, hero.playerKeys);
		Assert.Same(hero.transform, key.transform.parent);
		Assert.Null(GameObject.Find("coin_pile(Clone)"));
	}

	[Fact]
	public void TheHerosBlowBreaksTheCrateInReachWhichIsThenGone()
	{
		BreakableItem crate = null;
		Character hero = Zone.Summoned(1, () => crate = Zone.Crate(new Vector3(20, 0.5f, 10.8f)));
		// The first two pieces are taken now, because breaking detaches them and they could no
		// longer be found under the crate.
		Transform[] pieces = { crate.transform.Find("Pieces").GetChild(0), crate.transform.Find("Pieces").GetChild(1) };
		StandAt(hero, 20, 10);
		Assert.Equal("Break", Zone.ActionLabel());
		World.Do("click UI Root/ActionButton");
		Assert.IsType<CharacterStateActionButtonAttack>(hero.getCharacterState());
		// Fires the animation event that lands the blow directly instead of waiting for the attack
		// animation to reach it.
		hero.currentProperties.characterBlender.GetComponent<CharacterAnimationEventsHandler>().runEffect1();
		World.Do("wait 0.1");
		Assert.True(crate.isBroken);
		Assert.False(crate.transform.Find("OnePieceBox").gameObject.activeSelf);
		// The pieces end up at the scene root, and within 4.5 s the crate is destroyed, again
		// tested with Unity's == null.
		Assert.All(pieces, piece => Assert.Null(piece.parent));
		World.Do("wait 4.5");
		Assert.True(crate == null);
	}

	[Fact]
	public void ALockedGateOpensOnlyWithItsKindOfKeyFromAChestAndStaysUnlocked()
	{
		LockedGate door = null;
		Character hero = Zone.Summoned(1, () =>
		{
			// Door 1 takes a normal key. Door 2, with last argument true, refuses it and asks for
			// the master key. Chest 3 holds a key.
			door = Zone.LockedDoor(1, new Vector3(20, 0, 14), false);
			Zone.LockedDoor(2, new Vector3(30, 0, 14), true);
			Zone.Chest(3, new Vector3(40, 0.5f, 11.2f), Key);
		});
		StandAt(hero, 20, 13);
		Assert.Equal("Unlock", Zone.ActionLabel());
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		Assert.Equal("Locked: You need a key to unlock this door", Board());
		CloseBoard();

		StandAt(hero, 40, 10);
		World.Do("click UI Root/ActionButton");
		World.Do("wait 3");
		CloseBoard();
		World.Do("wait 2");
		Assert.Single(hero.playerKeys);
		// While the key is carried, chest 3 is still reported enabled in storage; after the key is
		// spent at the gate it is not.
		Assert.True(SharedStorage.Instance.isChestBoxEnabled("chestbox_SkyFang_3"));

		StandAt(hero, 30, 13);
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		Assert.Equal("Locked: You need the master key to unlock this door", Board());
		CloseBoard();

		StandAt(hero, 20, 13);
		World.Do("click UI Root/ActionButton");
		// The key is used up and the door saved as unlocked as soon as the button is clicked. The
		// gate itself opens within three seconds, and its NavMeshObstacle is disabled.
		Assert.Empty(hero.playerKeys);
		Assert.True(SharedStorage.Instance.isDoorUnlocked("lockedgate_SkyFang_1"));
		Assert.False(SharedStorage.Instance.isChestBoxEnabled("chestbox_SkyFang_3"));
		World.Do("wait 3");
		Assert.False(door.isGateLocked());
		Assert.False(door.GetComponent<NavMeshObstacle>().enabled);
	}

	[Fact]
	public void AGateToAnotherZoneShowsTheAdAndLoadsTheZoneWhichBecomesTheCheckpointButRefusesAKeyHolder()
	{
		Character hero = Zone.Summoned(1, () => Zone.Portal(new Vector3(20, 0.5f, 11.2f), "CastleGrey", "GameBegin"));
		// CastleGrey is set up with a portal back and a key on the ground where the hero will
		// later stand.
		Zone.Another("CastleGrey", () =>
		{
			Zone.Portal(new Vector3(20, 0.5f, 11.2f), "SkyFang", "GameBegin");
			Zone.Drop(Key, new Vector3(20, 0, 10));
		});
		StandAt(hero, 20, 10);
		Assert.Equal("Teleport", Zone.ActionLabel());
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		Assert.Equal("Teleport portal: Would you like to teleport to Castle Grey?", Board());
		World.Do("click UI Root/TextBoard/Yes");
		World.Do("wait 8");
		// Answering yes shows a rewardedVideo ad before CastleGrey loads and becomes the
		// checkpoint.
		Assert.Equal("rewardedVideo", Advertisement.shownPlacements.Last());
		Assert.Equal("CastleGrey", Application.loadedLevelName);
		Assert.Equal("CastleGrey", SharedStorage.Instance.getCheckPoint());

		// The load brings a new hero, so the reference is taken again and that hero is summoned
		// with the action button before being moved.
		hero = Zone.hero;
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		// Standing on the key picks it up; with a key held, the portal refuses to teleport.
		StandAt(hero, 20, 10);
		World.Do("wait 2");
		Assert.Single(hero.playerKeys);
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		Assert.Equal("Teleport portal: You cannot teleport with a key", Board());
	}

	[Fact]
	public void ACheckpointSavesOnContactAndRefillsHealthAndManaFor150GoldOrRefuses()
	{
		Character hero = Zone.Summoned(1, () => Zone.Crystal(new Vector3(20, 0, 12)));
		// Touching the crystal saves the zone and the exact standing position as the checkpoint
		// before anything is clicked.
		StandAt(hero, 20, 11.5f);
		Assert.Equal("SkyFang", SharedStorage.Instance.getCheckPoint());
		Assert.Equal(new Vector3(20, 0, 11.5f), SharedStorage.Instance.getCheckPointPOS());
		Assert.Equal("Touch", Zone.ActionLabel());
		hero.currentProperties.characterHealth = 10;
		hero.currentProperties.characterMana = 10;
		// Leaves exactly 149 gold, one short of the 150 refill, so the refusal says "Insufficient
		// gold" and health stays at 10.
		SharedStorage.Instance.decreaseGoldBy(Gold() - 149);
		World.Do("click UI Root/ActionButton");
		World.Do("wait 3");
		World.Do("click UI Root/TextBoard/Yes");
		World.Do("wait 6");
		Assert.Equal("Insufficient gold", Label("NotificationsBoard/Text"));
		Assert.Equal(10, hero.currentProperties.characterHealth);

		// One more gold makes 150, the refill's price, so the next yes leaves 0 gold and full
		// health and mana.
		SharedStorage.Instance.increaseGoldBy(1);
		World.Do("click UI Root/TextBoard/Yes");
		World.Do("wait 1");
		Assert.Equal(0, Gold());
		Assert.Equal(hero.currentProperties.maxHealth, hero.currentProperties.characterHealth);
		Assert.Equal(hero.currentProperties.maxMana, hero.currentProperties.characterMana);
	}

	[Fact]
	public void TheMiniShopSellsARefillThenAnUpgradeOfTheTierDueOnceTheGoldIsThere()
	{
		// The shop offers a health refill and two health upgrades, and its board shows the refill
		// first.
		Character hero = Zone.Summoned(1, () => Zone.Shop(new Vector3(20, 0.5f, 11.2f), MiniShopItem.miniShopItemType.HP_Refill,
			MiniShopItem.miniShopItemType.HP_Upgrade_3, MiniShopItem.miniShopItemType.HP_Upgrade_2));
		StandAt(hero, 20, 10);
		Assert.Equal("Shop", Zone.ActionLabel());
		hero.currentProperties.characterHealth = 10;
		// Sets gold to exactly 750. The 100 refill leaves 650, which is 50 short of the 700
		// upgrade, so that yes changes nothing.
		SharedStorage.Instance.increaseGoldBy(750 - Gold());
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		Assert.Equal("Health Refill: Replenish your health!", Board());
		Assert.Equal("Buy (100 Gold)", Label("TextBoard/Yes/YesText"));
		World.Do("click UI Root/TextBoard/Yes");
		World.Do("wait 2");
		Assert.Equal(650, Gold());
		Assert.Equal(100, hero.currentProperties.characterHealth);
		// After the refill the yes button reads Out of stock, and No moves the board on to the
		// upgrade.
		Assert.Equal("Out of stock", Label("TextBoard/Yes/YesText"));
		World.Do("click UI Root/TextBoard/No");
		World.Do("wait 2");
		Assert.Equal("Buy (700 Gold)", Label("TextBoard/Yes/YesText"));
		World.Do("click UI Root/TextBoard/Yes");
		World.Do("wait 1");
		Assert.Equal(650, Gold());

		// With 50 more gold the 700 upgrade goes through: the hero passes through the upgrading
		// state, gold drops to 0, and max health and health both become 200.
		SharedStorage.Instance.increaseGoldBy(50);
		World.Do("click UI Root/TextBoard/Yes");
		World.Do("wait 0.5");
		Assert.IsType<CharacterStateUpgrading>(hero.getCharacterState());
		World.Do("wait 2");
		Assert.Equal(0, Gold());
		Assert.Equal(200, hero.currentProperties.maxHealth);
		Assert.Equal(200, hero.currentProperties.characterHealth);
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
	}

	[Fact]
	public void TheRatePromptOpensTheStorePageAndGives500GoldOnceAndIsNeverShownAgain()
	{
		iTunesReview prompt = null;
		Zone.Summoned(1, () => prompt = Zone.RatePrompt(new Vector3(20, 0, 12)));
		// The zone is loaded again before the hero is summoned, and the prompt must still be there
		// afterwards.
		LevelController.Instance.LoadNewZone("SkyFang", "GameBegin");
		World.Do("wait 8");
		Assert.True(prompt != null);
		Character hero = Zone.hero;
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		int gold = Gold();
		// Standing next to the prompt opens its board without the action button, offering 500 gold
		// for a rating.
		StandAt(hero, 20, 11.5f);
		World.Do("wait 2");
		Assert.Equal("Rate (Get 500 Gold)", Label("TextBoard/Yes/YesText"));
		World.Do("click UI Root/TextBoard/Yes");
		World.Do("wait 1");
		Assert.StartsWith("market://details?id=", Application.openedURL);
		Assert.Equal(gold + 500, Gold());
		Assert.True(prompt == null);

		// A prompt created after the rating is removed straight away and pays nothing more.
		prompt = Zone.RatePrompt(new Vector3(20, 0, 12));
		World.Do("wait 0.2");
		Assert.True(prompt == null);
		Assert.Equal(gold + 500, Gold());
	}
}
