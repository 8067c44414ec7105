/*
 * Drives the title screen, from the first frame until either the game starts or the hero menu
 * opens. Start sizes one of two splash textures to the screen and fills in the three save-slot
 * playtime labels. A logo click fades in the loading screen; 3.2 s later it either starts the game
 * or opens the hero menu, depending on the stored player value. Each slot also has a two-step
 * delete confirmation, and a tweet flow that chains init, then auth, then post through the
 * plugin's events.
 */
using System;
using UnityEngine;

public class GameLogo : Singleton<GameLogo>
{
	private UIButton button;

	private EventDelegate logoClickDelegate;

	private void Start()
	{
		_ = Singleton<GameLogo>.Instance;
		// The logo stays unclickable until EnableGameLogoDelayed turns the collider back on and
		// wires the click delegate.
		base.gameObject.GetComponent<BoxCollider>().enabled = false;
		// Filling the slot labels is delayed by half a second.
		base.Invoke("refreshSaveSlotsText", 0.5f);
		// For example, 2048/1536 ≈ 1.33 is below 1.45 and picks the iPadRetina splash, while
		// 1334/750 ≈ 1.78 picks iPhone6. The splash that is not used is deactivated.
		float aspectRatio = Singleton<NGUIManager>.Instance.screenWidth / Singleton<NGUIManager>.Instance.screenHeight;
		Debug.Log("Aspect ratio is " + aspectRatio);
		if (aspectRatio < 1.45f)
		{
			this.refreshSplshSize(base.transform.FindChild("iPadRetina").gameObject);
			base.transform.FindChild("iPhone6").gameObject.SetActive(false);
		}
		else
		{
			this.refreshSplshSize(base.transform.FindChild("iPhone6").gameObject);
			base.transform.FindChild("iPadRetina").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the splash to screen width first. If the texture is then still shorter than the screen,
	/// it switches the aspect source to height and stretches the height to the screen, so no
	/// vertical gap remains.
	/// </summary>
	private void refreshSplshSize(GameObject splashObject)
	{
		splashObject.GetComponent<UITexture>().width = (int)Singleton<NGUIManager>.Instance.screenWidth;
		if (splashObject.GetComponent<UITexture>().height < (int)Singleton<NGUIManager>.Instance.screenHeight)
		{
			splashObject.GetComponent<UITexture>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			splashObject.GetComponent<UITexture>().height = (int)Singleton<NGUIManager>.Instance.screenHeight;
		}
	}

	public void EnableGameLogoDelayed()
	{
		base.gameObject.GetComponent<BoxCollider>().enabled = true;
		this.button = base.transform.gameObject.GetComponent<UIButton>();
		this.logoClickDelegate = new EventDelegate(this, "onGameLogoClicked");
		// With oneShot false the delegate stays registered after it fires, so it runs on every
		// click rather than only the first.
		this.logoClickDelegate.oneShot = false;
		this.button.onClick.Add(this.logoClickDelegate);
	}

	public void onGameLogoClicked()
	{
		Singleton<CursorController>.Instance.deactivateCurser();
		// The player value is set through setPlayerName when a hero is picked in HeroesMenu. Above
		// zero, the level music is stopped here because the game is about to start.
		if (Singleton<SharedStorage>.Instance.getPlayerName() > 0)
		{
			Singleton<SoundEffectsController>.Instance.stopLevelMusic();
		}
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("logo");
		// Destroying the collider, rather than disabling it, keeps a second click from restarting
		// the fade and the delayed transition.
		UnityEngine.Object.Destroy(base.gameObject.GetComponent<BoxCollider>());
		Singleton<LoadingScreen>.Instance.FadeIn(3f);
		// The 3.2 s delay lets the 3 s fade-in finish before the screen is swapped.
		base.Invoke("gameLogoClickedDelayed", 3.2f);
	}

	public void gameLogoClickedDelayed()
	{
		// Reads whatever save was loaded last. Without a slot button, that is slot "c", because
		// refreshSaveSlotsText loads it last.
		if (Singleton<SharedStorage>.Instance.getPlayerName() > 0)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			Singleton<GameController>.Instance.StartGame();
		}
		else
		{
			base.gameObject.SetActive(false);
			Singleton<HeroesMenu>.Instance.gameObject.SetActive(true);
			// On the hero-menu path the loading screen fades back out. The cursor's list of
			// targets is rebuilt a second later, once the menu is active.
			Singleton<LoadingScreen>.Instance.FadeOut();
			Singleton<CursorController>.Instance.Invoke("refreshCursorableItems", 1f);
		}
	}

	public void disableAllChildColliders()
	{
		foreach (BoxCollider boxCollider in base.GetComponentsInChildren<BoxCollider>())
		{
			boxCollider.enabled = false;
		}
	}

	/// <summary>
	/// Loads each slot into SharedStorage in turn and reads its playtime. A save with under 3
	/// minutes shows "EMPTY"; for example, 2 minutes gives "EMPTY" and 45 minutes gives "PLAYTIME "
	/// plus the status text. Because the loads replace the shared state, slot "c" is left loaded
	/// afterwards.
	/// </summary>
	public void refreshSaveSlotsText()
	{
		Singleton<SharedStorage>.Instance.loadGameSave("a");
		string playtimeText = TimeStatusText.getTimeStatusText();
		if (Singleton<SharedStorage>.Instance.getgamePlayTotalMinutes() < 3)
		{
			base.transform.FindChild("SaveSlotA").FindChild("Playtime").GetComponent<UILabel>().text = "EMPTY";
		}
		else
		{
			base.transform.FindChild("SaveSlotA").FindChild("Playtime").GetComponent<UILabel>().text = string.Concat("PLAYTIME ", playtimeText);
		}
		Singleton<SharedStorage>.Instance.loadGameSave("b");
		playtimeText = TimeStatusText.getTimeStatusText();
		if (Singleton<SharedStorage>.Instance.getgamePlayTotalMinutes() < 3)
		{
			base.transform.FindChild("SaveSlotB").FindChild("Playtime").GetComponent<UILabel>().text = "EMPTY";
		}
		else
		{
			base.transform.FindChild("SaveSlotB").FindChild("Playtime").GetComponent<UILabel>().text = string.Concat("PLAYTIME ", playtimeText);
		}
		Singleton<SharedStorage>.Instance.loadGameSave("c");
		playtimeText = TimeStatusText.getTimeStatusText();
		if (Singleton<SharedStorage>.Instance.getgamePlayTotalMinutes() < 3)
		{
			base.transform.FindChild("SaveSlotC").FindChild("Playtime").GetComponent<UILabel>().text = "EMPTY";
		}
		else
		{
			base.transform.FindChild("SaveSlotC").FindChild("Playtime").GetComponent<UILabel>().text = string.Concat("PLAYTIME ", playtimeText);
		}
		Singleton<CursorController>.Instance.Invoke("refreshCursorableItems", 7f);
	}

	public void loadFromSaveStoreA()
	{
		Debug.Log("loadFromSaveStoreA");
		// Child colliders are switched off first, so the other slot buttons can't fire while the
		// fade runs.
		this.disableAllChildColliders();
		Singleton<SharedStorage>.Instance.loadGameSave("a");
		// The chosen slot has just been loaded, so onGameLogoClicked's player-value check reflects
		// this slot.
		this.onGameLogoClicked();
	}

	public void loadFromSaveStoreB()
	{
		Debug.Log("loadFromSaveStoreB");
		this.disableAllChildColliders();
		Singleton<SharedStorage>.Instance.loadGameSave("b");
		this.onGameLogoClicked();
	}

	public void loadFromSaveStoreC()
	{
		Debug.Log("loadFromSaveStoreC");
		this.disableAllChildColliders();
		Singleton<SharedStorage>.Instance.loadGameSave("c");
		this.onGameLogoClicked();
	}

	/// <summary>
	/// Toggles the delete confirmation. From "DELETE" the label becomes "NO" and the confirm button
	/// appears; a second press (compared case-insensitively) restores "DELETE" and hides the
	/// button.
	/// </summary>
	public void noSaveStoreA()
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");
		string deleteLabelText = base.transform.FindChild("SaveSlotA").FindChild("DeleteButton").GetComponentInChildren<UILabel>().text;
		if (deleteLabelText.ToLower() == "no")
		{
			base.transform.FindChild("SaveSlotA").FindChild("DeleteButton").GetComponentInChildren<UILabel>().text = "DELETE";
			base.transform.FindChild("SaveSlotA").FindChild("ConfirmButton").gameObject.SetActive(false);
		}
		else
		{
			base.transform.FindChild("SaveSlotA").FindChild("DeleteButton").GetComponentInChildren<UILabel>().text = "NO";
			base.transform.FindChild("SaveSlotA").FindChild("ConfirmButton").gameObject.SetActive(true);
		}
		// Buttons were shown or hidden, so the cursor must re-scan what it can target.
		Singleton<CursorController>.Instance.refreshCursorableItems();
	}

	public void noSaveStoreB()
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");
		string deleteLabelText = base.transform.FindChild("SaveSlotB").FindChild("DeleteButton").GetComponentInChildren<UILabel>().text;
		if (deleteLabelText.ToLower() == "no")
		{
			base.transform.FindChild("SaveSlotB").FindChild("DeleteButton").GetComponentInChildren<UILabel>().text = "DELETE";
			base.transform.FindChild("SaveSlotB").FindChild("ConfirmButton").gameObject.SetActive(false);
		}
		else
		{
			base.transform.FindChild("SaveSlotB").FindChild("DeleteButton").GetComponentInChildren<UILabel>().text = "NO";
			base.transform.FindChild("SaveSlotB").FindChild("ConfirmButton").gameObject.SetActive(true);
		}
		Singleton<CursorController>.Instance.refreshCursorableItems();
	}

	public void noSaveStoreC()
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");
		string deleteLabelText = base.transform.FindChild("SaveSlotC").FindChild("DeleteButton").GetComponentInChildren<UILabel>().text;
		if (deleteLabelText.ToLower() == "no")
		{
			base.transform.FindChild("SaveSlotC").FindChild("DeleteButton").GetComponentInChildren<UILabel>().text = "DELETE";
			base.transform.FindChild("SaveSlotC").FindChild("ConfirmButton").gameObject.SetActive(false);
		}
		else
		{
			base.transform.FindChild("SaveSlotC").FindChild("DeleteButton").GetComponentInChildren<UILabel>().text = "NO";
			base.transform.FindChild("SaveSlotC").FindChild("ConfirmButton").gameObject.SetActive(true);
		}
		Singleton<CursorController>.Instance.refreshCursorableItems();
	}

	public void yesSaveStoreA()
	{
		// The reset happens before the toggle and the label refresh, so the refresh reads the
		// emptied save.
		Singleton<SharedStorage>.Instance.resetSaveFile("a");
		// The label reads "NO" at this point, so this call flips it back to "DELETE" and hides the
		// confirm button.
		this.noSaveStoreA();
		this.refreshSaveSlotsText();
		Singleton<CursorController>.Instance.refreshCursorableItems();
	}

	public void yesSaveStoreB()
	{
		Singleton<SharedStorage>.Instance.resetSaveFile("b");
		this.noSaveStoreB();
		this.refreshSaveSlotsText();
		Singleton<CursorController>.Instance.refreshCursorableItems();
	}

	public void yesSaveStoreC()
	{
		Singleton<SharedStorage>.Instance.resetSaveFile("c");
		this.noSaveStoreC();
		this.refreshSaveSlotsText();
		Singleton<CursorController>.Instance.refreshCursorableItems();
	}

	public void showGameCredits()
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");
		Singleton<GameCredits>.Instance.runCreditsCutScene();
	}

	private void shareOraiaRiftOnTwitter()
	{
		Debug.Log("shareOraiaRiftOnTwitter called");
		// The handler is added before posting so the result callback is not missed; OnPost removes
		// it again.
		SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction += new Action<TWResult>(this.OnPost);
		SA_Singleton<SPTwitter>.Instance.Post(MiniShop.getTweetText());
	}

	private void twitterPostSucceded()
	{
	}

	private void twitterFailed(string pPopUpMessage)
	{
		Singleton<WarningsPopup>.Instance.showWarningMessageBoard(pPopUpMessage);
	}

	public void showTweetBox()
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");
		// If already initialised, OnInit is called directly with a success result, so both paths
		// continue through the same auth-or-post logic.
		if (SA_Singleton<SPTwitter>.Instance.IsInited)
		{
			this.OnInit(new TWResult(true, string.Empty));
		}
		else
		{
			SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction += new Action<TWResult>(this.OnInit);
			SA_Singleton<SPTwitter>.Instance.Init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		}
	}

	private void OnInit(TWResult res)
	{
		// Removing a new delegate works because C# delegates compare equal by target and method.
		// This keeps repeated presses from stacking handlers.
		SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction -= new Action<TWResult>(this.OnInit);
		Debug.Log(string.Concat("Twitter OnInit IsSucceeded = ", res.IsSucceeded));
		if (!res.IsSucceeded)
		{
			this.twitterFailed("Unable to initialize twitter plugin!");
		}
		else if (SA_Singleton<SPTwitter>.instance.IsAuthed)
		{
			this.shareOraiaRiftOnTwitter();
		}
		else
		{
			// The auth handler is subscribed before AuthenticateUser is called. OnAuth continues
			// to posting only on success.
			SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction += new Action<TWResult>(this.OnAuth);
			SA_Singleton<SPTwitter>.instance.AuthenticateUser();
		}
	}

	private void OnAuth(TWResult res)
	{
		SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction -= new Action<TWResult>(this.OnAuth);
		Debug.Log(string.Concat("Twitter OnAuth IsSucceeded = ", res.IsSucceeded));
		if (!res.IsSucceeded)
		{
			this.twitterFailed("Unable to authorize your twitter account!");
		}
		else
		{
			this.shareOraiaRiftOnTwitter();
		}
	}

	private void OnPost(TWResult res)
	{
		SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction -= new Action<TWResult>(this.OnPost);
		if (res.IsSucceeded)
		{
			Debug.Log("Congrats, you just postet something to twitter");
			this.twitterPostSucceded();
			Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Thank you for your support!");
		}
		else
		{
			Debug.Log("Opps, post failed, something was wrong");
			this.twitterFailed("Opps, post failed, something was wrong!");
		}
	}
}
