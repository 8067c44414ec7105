/*
 * Drives the puzzle pieces of zone 1 the way the player does, reusing StandAt and Board from
 * InteractionTests. Most pieces are built inside the zone callback under a PuzzleGroup whose
 * LockedGate the tests watch. Progress is read both from the scene and from SharedStorage keys
 * such as switch_SkyFang_2 and movingbox_SkyFang_1. Several tests rebuild a piece after solving it
 * to show that the solved state comes back from storage.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;
using static InteractionTests;

/// <summary>Puzzles: boxes pushed onto plates, switch and reset plates, timed and spell switches,
/// weapon-class locks, teleport portals and the shooting mini-game, driven as the player does.</summary>
public class PuzzleTests
{
	[Theory]
	[InlineData(2, Character.playerClass.HunterWithBow, "attachHunterArrowToRightHand", "Wizard: Only a wizard can take action")]
	[InlineData(3, Character.playerClass.MagicianWithMagicWand, "attachBulletRightHand", "Hunter: You need a bow and arrow to take action")]
	public void AWeaponClassLockOpensToTheShotOfItsClassAndStaysOpenButTellsAnotherClassWhoItWaitsFor(int heroID, Character.playerClass heroClass, string loadShot, string refusal)
	{
		WeaponClassLock own = null;
		// The second lock wants the other class, so this hero is refused there with the row's
		// refusal text, which names that class.
		Character.playerClass other = heroClass == Character.playerClass.HunterWithBow ? Character.playerClass.MagicianWithMagicWand : Character.playerClass.HunterWithBow;
		Character hero = Zone.Summoned(heroID, () =>
		{
			own = Zone.WeaponLock(new Vector3(20, 0.5f, 11.5f), heroClass);
			Zone.WeaponLock(new Vector3(30, 0.5f, 11.5f), other);
		});
		StandAt(hero, 30, 10.5f);
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		Assert.Equal(refusal, Board());
		World.Do("click UI Root/TextBoard/TextBoardTexture");
		World.Do("wait 1.5");

		StandAt(hero, 20, 10.5f);
		World.Do("click UI Root/ActionButton");
		Assert.IsType<CharacterStateWeaponPuzzleSolving>(hero.getCharacterState());
		CharacterAnimationEventsHandler events = hero.currentProperties.characterBlender.GetComponent<CharacterAnimationEventsHandler>();
		// The hero's animation events are triggered directly: the first readies the class's shot
		// and the second fires it at the target.
		events.SendMessage(loadShot);
		events.fireBulletOnTarget();
		World.Do("wait 2");
		Assert.True(SharedStorage.Instance.isDoorUnlocked("lockedgate_SkyFang_20011"));
		Assert.Null(own.GetComponent<Collider>());

		// A lock rebuilt at the same place comes up already open, with no collider.
		WeaponClassLock again = Zone.WeaponLock(new Vector3(20, 0.5f, 11.5f), heroClass);
		World.Do("wait 0.1");
		Assert.Null(again.GetComponent<Collider>());
	}

	/// <summary>
	/// Saved place of box 1 as "x,y,z", or empty when nothing is stored.
	/// </summary>
	static string BoxPlace() { return SharedStorage.Instance.getMainBoxLocation("movingbox_SkyFang_1", string.Empty); }

	/// <summary>The action button pushes the box in reach away from the hero; the push is over in 3 s.</summary>
	static void Push()
	{
		World.Do("click UI Root/ActionButton");
		World.Do("wait 3");
	}

	[Fact]
	public void ABoxPushedOntoItsPlateAndTheHeroOnTheSwitchOpenTheGateWhichClosesWhenTheBoxLeavesAndTheResetPlatePutsItBack()
	{
		PuzzleGroup group = null;
		Box box = null;
		Character hero = Zone.Summoned(1, () =>
		{
			group = Zone.Puzzle(1, new Vector3(20, 0, 25));
			box = Zone.Box(group, 1, new Vector3(20, 0.5f, 12));
			Zone.Plate<GateButton>(group, new Vector3(20, 0, 13));
			Zone.Plate<SwitchButton>(group, new Vector3(26, 0, 10), 2);
			Zone.Plate<ResetButton>(group, new Vector3(14, 0, 10));
		});
		LockedGate gate = group.GetComponentInChildren<LockedGate>();
		// The hero stands south of the box at (20, 12), so the push moves it one unit north onto
		// the gate plate at z 13.
		StandAt(hero, 19, 10.8f);
		Assert.Equal("Push", Zone.ActionLabel());
		World.Do("click UI Root/ActionButton");
		World.Do("wait 0.05");
		// The hero first walks up to the box, then enters the box-moving state with the PushBox
		// animation.
		Assert.IsType<CharacterStateWalking>(hero.getCharacterState());
		World.Do("wait 0.6");
		Assert.IsType<CharacterStateMovingBox>(hero.getCharacterState());
		Assert.Equal(Animator.StringToHash("PushBox"), hero.currentProperties.characterAnimator.GetCurrentAnimatorStateInfo(0).tagHash);
		World.Do("wait 2.5");
		Assert.Equal(new Vector3(20, 0.5f, 13), box.transform.position);
		Assert.Equal("20,0.5,13", BoxPlace());
		// The box on its plate alone leaves the gate locked; standing on the switch plate then
		// opens it.
		Assert.True(gate.isGateLocked());

		hero.moveToPosition(new Vector3(26, 0, 10));
		World.Do("wait 4");
		Assert.True(SharedStorage.Instance.getSwitchState("switch_SkyFang_2"));
		Assert.False(gate.isGateLocked());
		Assert.True(SharedStorage.Instance.isDoorUnlocked("lockedgate_SkyFang_1"));

		World.Do("wait 3");
		StandAt(hero, 20, 11.8f);
		// A second push moves the box off its plate to z 14, and the gate locks again within a
		// second.
		Push();
		Assert.Equal(new Vector3(20, 0.5f, 14), box.transform.position);
		World.Do("wait 1");
		Assert.True(gate.isGateLocked());

		// Stepping on the reset plate returns the box to z 12 and stores that place, while the
		// switch stays on.
		hero.moveToPosition(new Vector3(14, 0, 10));
		World.Do("wait 6");
		Assert.Equal(new Vector3(20, 0.5f, 12), box.transform.position);
		Assert.Equal("20,0.5,12", BoxPlace());
		Assert.True(SharedStorage.Instance.getSwitchState("switch_SkyFang_2"));
	}

	[Fact]
	public void AnObstacleAheadOfTheBoxStopsThePush()
	{
		Box box = null;
		Character hero = Zone.Summoned(1, () =>
		{
			box = Zone.Box(Zone.Puzzle(1, new Vector3(20, 0, 25)), 1, new Vector3(20, 0.5f, 12));
			GameObject wall = new GameObject("Wall");
			// A wall on the MovingBoxObstacles layer right where the box would go stops the push:
			// the hero ends idle and the box stays put.
			wall.layer = LayerMask.NameToLayer("MovingBoxObstacles");
			wall.transform.position = new Vector3(20, 0.5f, 13);
			wall.AddComponent<BoxCollider>();
		});
		StandAt(hero, 19, 10.8f);
		Push();
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
		Assert.Equal(new Vector3(20, 0.5f, 12), box.transform.position);

		StandAt(hero, 21.2f, 12);
		World.Do("click UI Root/ActionButton");
		World.Do("wait 0.05");
		// From the east side of the box the Extender button is pressed directly, and the box moves
		// one unit west to x 19.
		box.transform.Find("DirectionButtons/Extender").GetComponent<Button3D>().onButtonClicked();
		World.Do("wait 3");
		Assert.Equal(new Vector3(19, 0.5f, 12), box.transform.position);
	}

	[Fact]
	public void TheSavedSwitchAndBoxPlaceComeBackWithTheZoneAndTheGroupCountsThemSoItsGateOpens()
	{
		PuzzleGroup group = null;
		Box box = null, unsaved = null;
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under German culture 1.5f prints "1,5", yet the stored "20,0.5,13" must still put the
		// box at z 13. The finally block restores the previous culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Assert.Equal("1,5", 1.5f.ToString());
			Zone.Enter(1, () =>
			{
				SharedStorage.Instance.setSwitchState("switch_SkyFang_2", true);
				SharedStorage.Instance.setMainBoxLocation("movingbox_SkyFang_1", "20,0.5,13");
				group = Zone.Puzzle(1, new Vector3(20, 0, 25));
				box = Zone.Box(group, 1, new Vector3(20, 0.5f, 12));
				// Box 2 has no stored place and stays where it was built.
				unsaved = Zone.Box(group, 2, new Vector3(23, 0.5f, 12));
				Zone.Plate<GateButton>(group, new Vector3(20, 0, 13));
				Zone.Plate<SwitchButton>(group, new Vector3(26, 0, 10), 2);
			});
		}
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(new Vector3(20, 0.5f, 13), box.transform.position);
		Assert.Equal(new Vector3(23, 0.5f, 12), unsaved.transform.position);
		// With the stored switch on and box 1 stored on its plate, the group opens its gate as the
		// zone loads, without any push.
		Assert.False(group.GetComponentInChildren<LockedGate>().isGateLocked());
	}

	[Fact]
	public void ASpellSwitchIsSolvedByItsSpellAndATimedSwitchCountsWhileOnUntilItsSpellMakesItPermanent()
	{
		PuzzleGroup group = null;
		SpellSwitch timed = null;
		Character hero = Zone.Summoned(1, () =>
		{
			// Slot 1 gets spell 1 and slot 2 spell 4; both switches below want spell 1.
			SharedStorage.Instance.setSpellItem(1, 1);
			SharedStorage.Instance.setSpellItem(2, 4);
			group = Zone.Puzzle(1, new Vector3(20, 0, 25));
			Zone.SpellSwitch(group, 3, new Vector3(30, 0.5f, 11.5f), false, 1);
			timed = Zone.SpellSwitch(group, 4, new Vector3(20, 0.5f, 11.5f), true, 1);
		});
		LockedGate gate = group.GetComponentInChildren<LockedGate>();
		StandAt(hero, 30, 10);
		// Casting slot 2's spell leaves switch 3 off and slot 1's spell turns it on, but the gate
		// stays locked while timed switch 4 is off.
		World.Do("click UI Root/SuperItemsContainer/2");
		World.Do("wait 3");
		Assert.False(SharedStorage.Instance.getSwitchState("switch_SkyFang_3"));
		World.Do("click UI Root/SuperItemsContainer/1");
		World.Do("wait 3");
		Assert.True(SharedStorage.Instance.getSwitchState("switch_SkyFang_3"));
		Assert.True(gate.isGateLocked());

		StandAt(hero, 20, 10.5f);
		Assert.Equal("Activate", Zone.ActionLabel());
		// The action button turns the timed switch on for a limited time, so the gate opens and
		// then locks again within 5.5 s.
		World.Do("click UI Root/ActionButton");
		World.Do("wait 1");
		Assert.False(gate.isGateLocked());
		World.Do("wait 4.5");
		Assert.True(gate.isGateLocked());

		// Turning it on again and casting spell 1 while it runs makes it permanent: the gate stays
		// open, the switch is saved as on, and its collider is removed.
		World.Do("click UI Root/ActionButton");
		World.Do("wait 1");
		World.Do("click UI Root/SuperItemsContainer/1");
		World.Do("wait 6");
		Assert.False(gate.isGateLocked());
		Assert.True(SharedStorage.Instance.getSwitchState("switch_SkyFang_4"));
		Assert.Null(timed.GetComponent<Collider>());
	}

	[Fact]
	public void ATeleportPortalOpensWithItsStoryEventAndAfterYesMovesTheHeroToItsPair()
	{
		TeleportationPortalTrigger[] portals = null;
		// The portals belong to story event (2, 0); until the story reaches it, their effect is
		// off and the action label is Attack.
		Character hero = Zone.Summoned(1, () => portals = Zone.TeleportPortals(2, 0, new Vector3(20, 0, 12), new Vector3(40, 0, 12)));
		StandAt(hero, 20, 10.8f);
		Assert.Equal("Attack", Zone.ActionLabel());
		Assert.False(portals[0].transform.Find("TeleportationPortalEffect").gameObject.activeSelf);

		World.MoveStoryTo(2, 0);
		World.Do("wait 0.5");
		Assert.True(portals[0].transform.Find("TeleportationPortalEffect").gameObject.activeSelf);
		Assert.Equal("Teleport", Zone.ActionLabel());
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		Assert.Equal("Teleport portal: Do you want to teleport?", Board());
		World.Do("click UI Root/TextBoard/Yes");
		World.Do("wait 2");
		// The hero arrives 1.5 units short of the paired portal along z (10.5 against 12), within
		// 0.1.
		Assert.True(Vector3.Distance(new Vector3(40, 0, 10.5f), hero.transform.position) < 0.1f);
		Assert.True(InputController.Instance.isTouchEnabled);
	}

	[Fact]
	public void TheShootingMiniGameTakesTheCameraThrowsItsBombFourTimesAlongItsPathAndGivesTheHeroBack()
	{
		Character hero = Zone.Summoned(1, () => Zone.MiniGame(new Vector3(20, 0.5f, 11.5f), new Vector3(10, 3, 20), new Vector3(30, 3, 20)));
		StandAt(hero, 20, 10.5f);
		Assert.Equal("Action", Zone.ActionLabel());
		World.Do("click UI Root/ActionButton");
		World.Do("wait 1");
		// The mini-game moves the camera to (20, 2.5, 7.5) and switches input to the shooter game.
		Assert.Equal(new Vector3(20, 2.5f, 7.5f), CameraController.Instance.transform.position);
		Assert.Equal(InputController.InputType.ShooterGame, InputController.Instance.currentInputType);
		var thrown = new List<GameObject>();
		float firstAt = 0;
		// Samples every 0.5 s, 34 times (17 s in all), counting each distinct bomb seen strictly
		// between the path ends x 10 and x 30.
		for (int i = 0; i < 34; i++)
		{
			GameObject bomb = GameObject.Find("Bomb(Clone)");
			if (bomb != null && bomb.transform.position.x > 10 && bomb.transform.position.x < 30 && !thrown.Contains(bomb)) thrown.Add(bomb);
			// firstAt follows the first bomb until Unity reports it destroyed, so its last seen
			// position is what is compared with 10.
			if (thrown.Count > 0 && thrown[0] != null) firstAt = thrown[0].transform.position.x;
			World.Do("wait 0.5");
		}
		// Four bombs were thrown, and after the game walking input, camera following and touch are
		// all back.
		Assert.Equal(4, thrown.Count);
		Assert.Equal(10, firstAt);
		Assert.Equal(InputController.InputType.Walk, InputController.Instance.currentInputType);
		Assert.True(CameraController.Instance.isFollowingObject());
		Assert.True(InputController.Instance.isTouchEnabled);
	}
}
