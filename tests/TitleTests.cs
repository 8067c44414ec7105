/*
 * Drives the title screen, a new game, the credits, the tweet button and the overlays with
 * World.Do commands after World.Fresh. SaveSlot writes a hero id, play minutes and an optional
 * checkpoint straight into a slot, so each check starts from known saves. Results are read from
 * labels under UI Root, the loaded level and SharedStorage.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The title screen, a new game and the overlays, driven with the start program's commands.</summary>
public class TitleTests
{

	static void SaveSlot(string slot, int hero, int minutes, string checkPoint)
	{
		SharedStorage.Instance.loadGameSave(slot);
		SharedStorage.Instance.setPlayerName(hero);
		SharedStorage.Instance.setgamePlayTotalMinutes(minutes);
		// A null checkpoint leaves the slot's stored checkpoint untouched.
		if (checkPoint != null) SharedStorage.Instance.setCheckPoint(checkPoint);
	}

	/// <summary>
	/// Playtime labels stay EMPTY at 0.4 s and fill at 0.5 s. Minutes show as hours:minutes, so 125
	/// reads 02:05. Slot b, saved with 2 minutes, must still read EMPTY.
	/// </summary>
	[Fact]
	public void TitleShowsEachSlotsPlaytimeHalfASecondAfterItOpens()
	{
		World.Fresh();
		SaveSlot("a", 1, 125, null);
		SaveSlot("b", 1, 2, null);
		World.Do("wait 0.4");
		Assert.Equal("EMPTY", World.Label("UI Root/GameLogo/SaveSlotA/Playtime"));
		World.Do("wait 0.1");
		Assert.Equal("PLAYTIME 02:05", World.Label("UI Root/GameLogo/SaveSlotA/Playtime"));
		Assert.Equal("EMPTY", World.Label("UI Root/GameLogo/SaveSlotB/Playtime"));
		Assert.Equal("EMPTY", World.Label("UI Root/GameLogo/SaveSlotC/Playtime"));
	}

	/// <summary>
	/// The first click on DELETE turns it into NO and shows a confirm button; a second click
	/// cancels and removes that button. Clicking DELETE again, then confirm, removes
	/// game_data_b.xml and resets both labels.
	/// </summary>
	[Fact]
	public void DeletingASlotAsksFirstThenEmptiesIt()
	{
		World.Fresh();
		SaveSlot("b", 2, 200, null);
		World.Do("wait 1");
		Assert.Equal("PLAYTIME 03:20", World.Label("UI Root/GameLogo/SaveSlotB/Playtime"));
		World.Do("click UI Root/GameLogo/SaveSlotB/DeleteButton");
		Assert.Equal("NO", World.Label("UI Root/GameLogo/SaveSlotB/DeleteButton"));
		World.Do("click UI Root/GameLogo/SaveSlotB/DeleteButton");
		Assert.Null(GameObject.Find("UI Root/GameLogo/SaveSlotB/ConfirmButton"));
		World.Do("click UI Root/GameLogo/SaveSlotB/DeleteButton");
		World.Do("click UI Root/GameLogo/SaveSlotB/ConfirmButton");
		Assert.False(File.Exists(Path.Combine(World.SaveFolder, "game_data_b.xml")));
		Assert.Equal("EMPTY", World.Label("UI Root/GameLogo/SaveSlotB/Playtime"));
		Assert.Equal("DELETE", World.Label("UI Root/GameLogo/SaveSlotB/DeleteButton"));
		Assert.Null(GameObject.Find("UI Root/GameLogo/SaveSlotB/ConfirmButton"));
	}

	/// <summary>
	/// Continuing slot c shows the loading screen, then loads the saved zone with hero 3, the pause
	/// button and a zero gold bar. 120 s of play adds 2 minutes, taking 10 to 12.
	/// </summary>
	[Fact]
	public void ContinuingASlotStartsItsGameInTheSavedZoneAndCountsPlayMinutes()
	{
		World.Fresh();
		SaveSlot("c", 3, 10, "Forgotten Woods");
		World.Do("wait 1");
		World.Do("click UI Root/GameLogo/SaveSlotC");
		Assert.True(LoadingScreen.Instance.gameObject.activeSelf);
		World.Do("wait 4");
		Assert.Equal("Forgotten Woods", Application.loadedLevelName);
		Assert.Equal(3, GameController.Instance.nextSpawnHero.mID);
		Assert.Null(GameObject.Find("UI Root/GameLogo"));
		Assert.NotNull(GameObject.Find("UI Root/PauseButton"));
		Assert.Equal("0", World.Label("UI Root/GoldBar/Amount"));
		World.Do("wait 120");
		Assert.Equal(12, SharedStorage.Instance.getgamePlayTotalMinutes());
	}

	/// <summary>
	/// Slot A is empty, so clicking it opens the heroes menu with hero 2's image shown. Choosing
	/// icon 3 selects hero 3 and swaps the images. Selecting plays the story, then MainMenu after
	/// 30 s, then SkyFang at GameBegin 9 s later, and hero 3 is saved in slot a.
	/// </summary>
	[Fact]
	public void NewGameChoosesAHeroThenTellsTheStoryThenStartsAtSkyFang()
	{
		World.Fresh();
		World.Do("wait 1");
		World.Do("click UI Root/GameLogo/SaveSlotA");
		World.Do("wait 4");
		Assert.True(GameObject.Find("UI Root/HeroesMenu/HeroImages/2").GetComponent<UITexture>().enabled);
		World.Do("click UI Root/HeroesMenu/HeroIcons/3");
		Assert.Equal(3, HeroesMenu.Instance.selectedHeroID);
		Assert.False(GameObject.Find("UI Root/HeroesMenu/HeroImages/2").GetComponent<UITexture>().enabled);
		Assert.True(GameObject.Find("UI Root/HeroesMenu/HeroImages/3").GetComponent<UITexture>().enabled);
		World.Do("click UI Root/HeroesMenu/SelectButton");
		World.Do("wait 4");
		Assert.NotNull(GameObject.Find("UI Root/GameStory/Story"));
		World.Do("wait 30");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		World.Do("wait 9");
		Assert.Equal("SkyFang", Application.loadedLevelName);
		Assert.Equal("GameBegin", LevelController.Instance.nextZonePOSName);
		Assert.Equal(3, GameController.Instance.nextSpawnHero.mID);
		SharedStorage.Instance.loadGameSave("a");
		Assert.Equal(3, SharedStorage.Instance.getPlayerName());
	}

	/// <summary>
	/// Space 2 s into the credits leaves them open. Space after 8 s more closes them. A click on
	/// the credits closes them at once.
	/// </summary>
	[Fact]
	public void CreditsEndOnAClickAtOnceOrOnAKeyAfterTenSeconds()
	{
		World.Fresh();
		World.Do("click UI Root/GameLogo/CreditsButton");
		World.Do("wait 2");
		Assert.NotNull(GameObject.Find("UI Root/FinalCutScene/Credits"));
		World.Do("key Space");
		World.Do("wait 2");
		Assert.NotNull(GameObject.Find("UI Root/FinalCutScene"));
		World.Do("wait 8");
		World.Do("key Space");
		World.Do("wait 2");
		Assert.Null(GameObject.Find("UI Root/FinalCutScene"));

		World.Do("click UI Root/GameLogo/CreditsButton");
		World.Do("wait 1");
		World.Do("click UI Root/FinalCutScene");
		World.Do("wait 2");
		Assert.Null(GameObject.Find("UI Root/FinalCutScene"));
	}

	/// <summary>
	/// Before sign-in the tweet button shows the authorization warning. After SignInForTest it
	/// thanks the player, and exactly one post is recorded.
	/// </summary>
	[Fact]
	public void TweetIsRefusedUntilSignedInThenPosted()
	{
		World.Fresh();
		World.Do("click UI Root/GameLogo/TweetButton");
		World.Do("wait 1");
		Assert.Equal("Unable to authorize your twitter account!", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
		World.Do("click UI Root/WarningsPopUp");

		SA_Singleton<SPTwitter>.Instance.SignInForTest();
		World.Do("click UI Root/GameLogo/TweetButton");
		World.Do("wait 2");
		Assert.Equal("Thank you for your support!", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
		Assert.Single(SA_Singleton<SPTwitter>.Instance.posts);
	}

	/// <summary>
	/// Notifications show one at a time: the second replaces the first after about 5 s, and the
	/// board is removed once both are done. Warnings wait for a click before the next appears. The
	/// wait screen and the loading layer are removed a few seconds after hiding. FadeIn and FadeOut
	/// over 0.5 s end at alpha 1 and 0.
	/// </summary>
	[Fact]
	public void OverlaysQueueShowAndHide()
	{
		World.Fresh();
		NotificationsManager.Instance.showNotificationMessage("First news");
		NotificationsManager.Instance.showNotificationMessage("Second news");
		World.Do("wait 1");
		Assert.Equal("First news", World.Label("UI Root/NotificationsBoard/Text"));
		World.Do("wait 5");
		Assert.Equal("Second news", World.Label("UI Root/NotificationsBoard/Text"));
		World.Do("wait 6");
		Assert.Null(GameObject.Find("UI Root/NotificationsBoard"));

		WarningsPopup.Instance.showWarningMessageBoard("One");
		WarningsPopup.Instance.showWarningMessageBoard("Two");
		Assert.Equal("One", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
		World.Do("click UI Root/WarningsPopUp");
		World.Do("wait 1");
		Assert.Equal("Two", World.Label("UI Root/WarningsPopUp/MessageBox/Text"));
		World.Do("click UI Root/WarningsPopUp");
		World.Do("wait 6");
		Assert.Null(GameObject.Find("UI Root/WarningsPopUp"));

		WaitBlackScreen.Instance.showWaitScreen("Saving");
		World.Do("wait 1");
		Assert.Equal("Saving", World.Label("UI Root/WaitBlackScreen/Text"));
		WaitBlackScreen.Instance.hideWaitScreen();
		World.Do("wait 6");
		Assert.Null(GameObject.Find("UI Root/WaitBlackScreen"));

		LoadingScreen.Instance.FadeIn(0.5f);
		World.Do("wait 1");
		Assert.Equal(1f, LoadingScreen.Instance.GetComponent<UITexture>().alpha);
		LoadingScreen.Instance.FadeOut(0.5f);
		World.Do("wait 1");
		Assert.Equal(0f, LoadingScreen.Instance.GetComponent<UITexture>().alpha);
		World.Do("wait 5");
		Assert.Null(GameObject.Find("UI Root/BlackLoadingLayer"));
	}
}
