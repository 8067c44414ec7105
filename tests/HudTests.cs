/*
 * Drives the HUD and pause menu through World.Do command strings (clicks on UI Root paths, key
 * presses, waits in seconds) and reads the results back from Unity objects, SharedStorage and the
 * game's singletons. Paused is the common starting point. It enters zone 1 and summons the hero
 * with the action button. It then lets the optional callback write save-slot data and only after
 * that opens the menu, so that data is already stored when the menu appears. Menu, Icon and Music
 * look their objects up again on each call, so they follow whatever the scene holds at that
 * moment, including after World.Restart.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The in-game HUD and pause menu with a hero in the zone: pause and resume, the music and
/// sound knobs, the spell slots, the roll switch and the stats, driven as the player does.</summary>
public class HudTests
{
	static GameObject Menu() { return NGUIManager.Instance.getMenuPopup(); }
	/// <summary>
	/// Gives the name of the UITexture's main texture, or null when the slot shows none, which is
	/// how an empty spell slot is asserted (slot 4 below). The path must exist, since the result of
	/// GameObject.Find is used without a check.
	/// </summary>
	static string Icon(string path) { Texture icon = GameObject.Find(path).GetComponent<UITexture>().mainTexture; return icon == null ? null : icon.name; }
	/// <summary>
	/// The music source is the child of SoundEffectsController named after currentMusic, so after a
	/// restart it is the MainMenu track that gets measured.
	/// </summary>
	static AudioSource Music() { return SoundEffectsController.Instance.transform.FindChild(SoundEffectsController.Instance.currentMusic).GetComponent<AudioSource>(); }

	/// <summary>The hero summoned in the zone (holding what <paramref name="more"/> places); then what the save slot holds, then the pause button.</summary>
	static Character Paused(Action saved = null, Action more = null)
	{
		Character hero = Zone.Enter(1, more);
		// The hero is summoned first because the menu refuses to open before that, as the second
		// test shows; the two-second wait lets the summon finish.
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		// Runs after the summon but before the pause click, so values written here are already
		// stored when the menu opens and reads them.
		if (saved != null) saved();
		World.Do("click UI Root/PauseButton");
		World.Do("wait 1");
		return hero;
	}

	[Fact]
	public void ThePauseButtonEscapeAndJoystickButton0StopTimeUnderTheMenuAndItsResumeBringsTheHudBack()
	{
		Zone.Enter(1);
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		// Adds 1500 gold, which the gold bar is expected to show as "1.5K" after every resume.
		SharedStorage.Instance.increaseGoldBy(1500);
		// Each pair is the command that opens the menu and the one that closes it: the pause
		// button then a click on the popup, Escape twice, or joystick button 0 twice.
		string[][] pauseAndResume = { new[] { "click UI Root/PauseButton", "click UI Root/MenuPopup" }, new[] { "key Escape", "key Escape" }, new[] { "key JoystickButton0", "key JoystickButton0" } };
		foreach (string[] commands in pauseAndResume)
		{
			World.Do(commands[0]);
			World.Do("wait 1");
			// Time.time is sampled once the menu has settled; getting the same value after another
			// waited second shows that game time is stopped while the menu is up.
			float time = Time.time;
			World.Do("wait 1");
			Assert.Equal(time, Time.time);
			Assert.True(Menu().activeSelf);
			Assert.Equal(Vector3.zero, Menu().transform.localPosition);
			Assert.Equal("Talk to the elder in SkyFang.", World.Label("UI Root/MenuPopup/Hint text"));
			// With the menu open the pause button sits at y 840; after resuming, it and the gold
			// bar are back at 540.
			Assert.Equal(840, GameObject.Find("UI Root/PauseButton").transform.localPosition.y);

			World.Do(commands[1]);
			// The 1.5 s wait lets the HUD return before positions and time scale are checked.
			World.Do("wait 1.5");
			Assert.Equal(1, Time.timeScale);
			Assert.False(Menu().activeSelf);
			Assert.Equal(540, GameObject.Find("UI Root/PauseButton").transform.localPosition.y);
			Assert.Equal(540, GameObject.Find("UI Root/GoldBar").transform.localPosition.y);
			Assert.Equal("1.5K", World.Label("UI Root/GoldBar/Amount"));
		}
	}

	[Fact]
	public void PausingIsRefusedBeforeTheHeroIsSummonedAndDuringACutScene()
	{
		Zone.Enter(1);
		// Before the action button has summoned the hero, a pause click leaves the menu closed and
		// time running.
		World.Do("click UI Root/PauseButton");
		World.Do("wait 1");
		Assert.False(Menu().activeSelf);
		Assert.Equal(1, Time.timeScale);

		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		// The camera move plays the part of the cut-scene: Escape during it is ignored, and one
		// second later the next Escape opens the menu and sets the time scale to 0.
		CameraController.Instance.pointTo(new Vector3(0, 5, 0), Vector3.zero);
		World.Do("key Escape");
		World.Do("wait 1");
		Assert.False(Menu().activeSelf);
		World.Do("wait 1");
		World.Do("key Escape");
		World.Do("wait 1");
		Assert.True(Menu().activeSelf);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void TheMusicKnobSetsTheLevelMusicVolumeAndItIsSavedOnReleaseForTheNextStart()
	{
		Paused();
		// Drags the music knob 253 units left over one second. Halfway through, the volume lies
		// between 0.55 and 0.95 while the stored setting is still 1, because nothing is saved
		// until the knob is released.
		Input.device.Drag(GameObject.Find("UI Root/MenuPopup/MusicSlider/Knob"), new Vector2(-253, 0), 1);
		World.Do("wait 0.5");
		Assert.InRange(Music().volume, 0.55f, 0.95f);
		Assert.Equal(1, SharedStorage.Instance.getGameMusic());
		World.Do("wait 1");
		// Once the drag ends the level music is at 0.5, and after World.Restart the main-menu
		// track also plays at 0.5, so the value was saved on release.
		Assert.Equal(0.5f, Music().volume, 3);

		World.Restart();
		World.Do("wait 2");
		Assert.Equal("MainMenu", SoundEffectsController.Instance.currentMusic);
		Assert.Equal(0.5f, Music().volume, 3);
	}

	[Fact]
	public void TheSoundKnobSetsTheListenerVolumeStopsAtTheTrackEndAndIsSaved()
	{
		Paused();
		// A 600-unit drag goes past the left end of the track, so the knob stops at x -867 and the
		// listener volume at 0. That 0 is still in effect right after a restart.
		Input.device.Drag(GameObject.Find("UI Root/MenuPopup/SoundSlider/Knob"), new Vector2(-600, 0), 1);
		World.Do("wait 0.5");
		Assert.InRange(AudioListener.volume, 0.1f, 0.9f);
		World.Do("wait 1");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(-867, GameObject.Find("UI Root/MenuPopup/SoundSlider/Knob").transform.localPosition.x);

		World.Restart();
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void TwoSpellSlotsClickedOneAfterTheOtherSwapAndTheQuickSlotsShowTheNewOrder()
	{
		// Slot 1 holds spell 1, slot 2 spell 3 and slot 3 spell 4, and slot 4 stays empty; the
		// first argument is the slot, as getSpellAtSlot confirms below.
		Paused(() =>
		{
			SharedStorage.Instance.setSpellItem(1, 1);
			SharedStorage.Instance.setSpellItem(2, 3);
			SharedStorage.Instance.setSpellItem(3, 4);
		});
		const string slots = "UI Root/MenuPopup/SuperItemsMenu/";
		Assert.Equal("fire_single", Icon(slots + "1"));
		Assert.Equal("poison_single", Icon(slots + "3"));
		Assert.Null(Icon(slots + "4"));

		// Two clicks on the same slot select it and then release it; slot 2 still holds spell 3,
		// so no swap happened.
		World.Do("click " + slots + "2");
		World.Do("click " + slots + "2");
		Assert.Equal(3, SharedStorage.Instance.getSpellAtSlot(2));

		// Selecting slot 1 makes slots 2 to 4 shake with an "itemshake" tween while the selected
		// one stays still. Clicking slot 3 then swaps the two, giving slot 1 spell 4 and slot 3
		// spell 1, and the shaking stops.
		World.Do("click " + slots + "1");
		Assert.Null(GameObject.Find(slots + "1").GetComponent<iTween>());
		foreach (string other in new[] { "2", "3", "4" }) Assert.Equal("itemshake", GameObject.Find(slots + other).GetComponent<iTween>().tweenName);
		World.Do("click " + slots + "3");
		World.Do("wait 0.5");
		Assert.Equal(4, SharedStorage.Instance.getSpellAtSlot(1));
		Assert.Equal(1, SharedStorage.Instance.getSpellAtSlot(3));
		Assert.Equal(new Vector3(-300, 0, 0), GameObject.Find(slots + "1").transform.localPosition);
		Assert.Equal("poison_single", Icon(slots + "1"));
		Assert.Null(GameObject.Find(slots + "2").GetComponent<iTween>());

		// After the menu closes, the HUD quick slots show the swapped order: poison in slot 1 and
		// fire in slot 3.
		World.Do("click UI Root/MenuPopup");
		World.Do("wait 2");
		Assert.Equal("poison_single", Icon("UI Root/SuperItemsContainer/1"));
		Assert.Equal("fire_single", Icon("UI Root/SuperItemsContainer/3"));
	}

	[Fact]
	public void EachClickOfTheRollSwitchCyclesItsStateSavesItAndTheRollIsOfferedAsItSays()
	{
		Character enemy = null;
		Character hero = Paused(null, () =>
		{
			// An enemy trigger zone and a Rift Crawler are placed ahead of the hero, so walking
			// forward later starts combat.
			Zone.TriggerZone<EnemyTriggerZone>(new Vector3(10, 0, 4), 6);
			enemy = Zone.Enemy("Rift Crawler", new Vector3(8, 0, 2));
		});
		GameObject button = GameObject.Find("UI Root/RollButton");
		const float shownX = 910;
		// The switch goes OFF IN COMBAT, then ALWAYS OFF, then ALWAYS ON. Each click is stored at
		// once, which the second assert checks against RollSwitch's own state.
		foreach (string state in new[] { "OFF IN COMBAT", "ALWAYS OFF" })
		{
			World.Do("click UI Root/MenuPopup/RollSwitch");
			Assert.Equal(state, World.Label("UI Root/MenuPopup/RollSwitch"));
			Assert.Equal(RollSwitch.Instance.currentRollState, SharedStorage.Instance.getCurrentRollState());
		}
		World.Do("click UI Root/MenuPopup");
		World.Do("wait 1.5");
		// In ALWAYS OFF the roll button sits 500 units right of its shown x of 910, out of view,
		// and the roll key M leaves the hero idle.
		Assert.Equal(shownX + 500, button.transform.localPosition.x);
		World.Do("key M");
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());

		World.Do("key Escape");
		World.Do("wait 1");
		World.Do("click UI Root/MenuPopup/RollSwitch");
		Assert.Equal("ALWAYS ON", World.Label("UI Root/MenuPopup/RollSwitch"));
		// This fourth click goes from ALWAYS ON back to OFF IN COMBAT, the state the rest of the
		// test exercises: the roll is offered outside combat and withdrawn inside it.
		World.Do("click UI Root/MenuPopup/RollSwitch");
		World.Do("click UI Root/MenuPopup");
		World.Do("wait 1.5");
		Assert.Equal(shownX, button.transform.localPosition.x);
		// Presses M, reads the state at once, then waits a second so any roll in progress is over
		// before the next call.
		Func<bool> rolls = () =>
		{
			World.Do("key M");
			bool rolled = hero.getCharacterState() is CharacterStateRollFront;
			World.Do("wait 1");
			return rolled;
		};
		Assert.True(rolls());

		Input.device.SetAxis("Vertical", 1);
		// Walks forward for at most 50 steps of 0.1 s (5 s), stopping as soon as combat mode
		// starts; the axis is then released so the hero stops.
		for (int i = 0; i < 50 && !GameController.Instance.isOnCombatMode(); i++) World.Do("wait 0.1");
		Input.device.SetAxis("Vertical", 0);
		Assert.True(GameController.Instance.isOnCombatMode());
		World.Do("wait 1");
		Assert.Equal(shownX + 500, button.transform.localPosition.x);
		Assert.False(rolls());

		// Taking the enemy's whole current health in one call kills it. Two seconds later combat
		// mode has ended, and the roll button and the roll are back.
		enemy.decreaseHealthBy(enemy.currentProperties.characterHealth, hero);
		World.Do("wait 2");
		Assert.False(GameController.Instance.isOnCombatMode());
		Assert.Equal(shownX, button.transform.localPosition.x);
		Assert.True(rolls());
	}

	[Fact]
	public void WithAJoystickADirectionLeadingToNoOtherItemKeepsTheCursorOnItsKnobWhichStillDrags()
	{
		// The test runs with one joystick reported; the finally block puts back an empty list even
		// if an assert fails.
		Input.device.joystickNames = new[] { "pad" };
		try
		{
			Paused();
			GameObject knob = GameObject.Find("UI Root/MenuPopup/SoundSlider/Knob");
			// With the knob as the only cursorable item, button 4 has nowhere to move the cursor,
			// so after two presses the cursor is still on the knob.
			CursorController.Instance.cursorableItems.RemoveAll(item => item != knob);
			World.Do("key JoystickButton4");
			World.Do("key JoystickButton4");
			Assert.Same(knob, CursorController.Instance.selectedGO);
			// Holding these keys with the cursor on the knob drags it, so within 0.2 s the
			// listener volume is below 1.
			Input.device.HoldKey(KeyCode.Space, true);
			Input.device.HoldKey(KeyCode.JoystickButton7, true);
			World.Do("wait 0.2");
			Assert.True(AudioListener.volume < 1);
		}
		finally { Input.device.joystickNames = new string[0]; }
	}

	[Fact]
	public void TheMenuShowsTheKillsTheCompletionOfEventsAndItemsAndThePlayTimeOfTheSaveSlot()
	{
		Paused(() =>
		{
			// Sets 7 kills, 125 minutes (shown as 02:05, two hours five minutes), the story at (4,
			// 1), and spells 2 and 5 in two slots; for this save the completion label reads 45 %.
			SharedStorage.Instance.setgamePlayTotalKilledEnemies(7);
			SharedStorage.Instance.setgamePlayTotalMinutes(125);
			World.MoveStoryTo(4, 1);
			SharedStorage.Instance.setSpellItem(1, 2);
			SharedStorage.Instance.setSpellItem(2, 5);
		});
		Assert.Equal("7", World.Label("UI Root/MenuPopup/EnemiesKilled"));
		Assert.Equal("45 %", World.Label("UI Root/MenuPopup/Completion"));
		Assert.Equal("02:05", World.Label("UI Root/MenuPopup/PlayTime"));
		Assert.Equal("Defeat Aurora the cold.", World.Label("UI Root/MenuPopup/Hint text"));
	}
}
