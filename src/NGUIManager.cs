/*
 * Builds and drives the game's NGUI overlay. Start measures the virtual screen from the UIRoot and
 * instantiates the startup prefabs under this object. loadFullMenu later adds the in-game HUD
 * prefabs and, after short delays, wires their buttons and hides the popup. The pause button
 * (which carries the health and mana bars), the gold bar and the menu popup are found by child
 * name on first use and cached. Showing and hiding slide them with iTween between on-screen spots
 * and spots 300 units above the top edge, while pausing sets Time.timeScale to 0 and resuming sets
 * it back to 1.
 */
using UnityEngine;

public class NGUIManager : Singleton<NGUIManager> 
{
	/// <summary>
	/// Duration in seconds of every slide tween here; RollButton reads it too, and the re-check
	/// delays are twice this value.
	/// </summary>
	public static float guiAnimationSpeed = 0.4f;

	/// <summary>
	/// Prefab names under Resources "Misc/NGUI/" that loadFullMenu instantiates, in array order.
	/// </summary>
	public string[] guiPrefabList;

	private Camera NGUICamera;

	public float screenScale;

	public float screenWidth;

	public float screenHeight;

	private GameObject pauseButton;

	private GameObject goldBar;

	private GameObject menuPopup;

	private GameObject healthBar;

	private GameObject manaBar;

	void Start() 
	{

		// The overlay and every prefab parented to it survive scene loads.
		DontDestroyOnLoad(transform.gameObject);

		// Virtual width keeps the real aspect ratio at the UIRoot's fixed height: with
		// manualHeight 1080 on a 1920x1200 screen, 1080 × 1.6 gives 1728.
		screenWidth = GetComponent<UIRoot>().manualHeight * ((float)Screen.width / Screen.height);

		screenHeight = GetComponent<UIRoot>().manualHeight;

		// Real pixels per virtual unit; for the same example 1200 / 1080 ≈ 1.11.
		screenScale = ((float)Screen.height / GetComponent<UIRoot>().manualHeight);

		NGUICamera = transform.FindChild("Camera").GetComponent<Camera>();

		// loadPrefab parents these under this object; screenWidth and screenHeight are already set
		// at this point, so their own Start methods can read them.
		loadPrefab("GameLogo");

		loadPrefab("SysInfo");

		loadPrefab("BlackLoadingLayer");

		loadPrefab("NotificationsBoard");

		loadPrefab("WaitBlackScreen");

		loadPrefab("BlackGradiantBorder");

		loadPrefab("WarningsPopUp");

		loadPrefab("OnScreenInstructionsLabel");

		loadPrefab("HeroesMenu");

		loadPrefab("GameStory");

		loadPrefab("FinalCutScene");

		loadPrefab("Cursor");
	}

	/// <summary>
	/// Returns the widget's position relative to this manager's root. It copies the widget's size
	/// and pivot onto a temporary widget, places that widget where the original sits, then
	/// reparents it here. Unity keeps the world position when the parent changes, so the new local
	/// position is the answer. The passed object needs a UIWidget.
	/// </summary>
	public static Vector2 getGlobalNGUIPos(Transform nGUIObject) 
	{
		GameObject tempGameObject = new GameObject("temp_" + nGUIObject.gameObject.name);

		tempGameObject.AddComponent<UIWidget>();

		tempGameObject.GetComponent<UIWidget>().width = nGUIObject.GetComponent<UIWidget>().width;

		tempGameObject.GetComponent<UIWidget>().height = nGUIObject.GetComponent<UIWidget>().height;

		tempGameObject.GetComponent<UIWidget>().pivot = nGUIObject.GetComponent<UIWidget>().pivot;

		tempGameObject.transform.parent = nGUIObject.transform.parent;

		tempGameObject.transform.localPosition = nGUIObject.transform.localPosition;

		tempGameObject.transform.parent = Singleton<NGUIManager>.Instance.transform;

		// With a Center pivot, the coordinates read below describe the widget's centre whatever
		// pivot the original uses.
		tempGameObject.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;

		Vector2 returnValue = new Vector2(tempGameObject.transform.localPosition.x,tempGameObject.transform.localPosition.y);

		// Destroy takes effect after the frame, and the value has already been copied out.
		Destroy(tempGameObject);

		return returnValue;
	}

	/// <summary>
	/// Swaps the intro screens for the full HUD: destroys the heroes menu and story intro objects,
	/// then loads each listed prefab. It waits 0.3 s before wiring buttons and 0.4 s before scaling
	/// the popup, so both steps run after the new objects exist. Invoke counts scaled time, so
	/// these steps wait while Time.timeScale is 0.
	/// </summary>
	public void loadFullMenu() 
	{
		Destroy(Singleton<HeroesMenu>.Instance.gameObject);

		Destroy(Singleton<GameStoryIntro>.Instance.gameObject);

		foreach(string prefabName in guiPrefabList)
			loadPrefab(prefabName);

		Invoke("refreshButtonLinks",0.3f);

		Invoke("resizeMenuPopUp",0.4f);
	}

	private void resizeMenuPopUp() 
	{
		// Scales the popup relative to a 1920-wide layout: a virtual width of 1728 gives 0.9.
		getMenuPopup().transform.localScale = Vector3.one * (screenWidth /1920);
	}

	public GameObject loadPrefab(string prefabName)
	{
		// "(Clone)" is stripped from the name so that the FindChild lookups by plain name
		// ("PauseButton", "GoldBar", "MenuPopup") can find the instance.
		GameObject returnValue = Instantiate(Resources.Load("Misc/NGUI/" + prefabName,typeof(GameObject))) as GameObject;
		
		returnValue.name = returnValue.name.Replace("(Clone)",string.Empty);

		// Local values are saved before reparenting, because assigning transform.parent keeps the
		// world pose and would rewrite them. Restoring them keeps the prefab's authored layout
		// relative to this root.
		Vector3 tempPos = returnValue.transform.localPosition;

		Quaternion tempRot = returnValue.transform.localRotation;

		Vector3 tempScale = returnValue.transform.localScale;

		returnValue.transform.parent = transform;

		returnValue.transform.localPosition = tempPos;

		returnValue.transform.localRotation = tempRot;

		returnValue.transform.localScale = tempScale;

		return returnValue;
	}

	public Vector3 convert3DToNGUIPos(Vector3 p3DPos) 
	{
		// Projects the world point to screen pixels with the main camera, then into the NGUI
		// camera's world space; storing it in a Vector2 drops the depth, so depth 0 is used.
		Vector2 screenPoint = Camera.main.WorldToScreenPoint(p3DPos);

		return NGUICamera.ScreenToWorldPoint(screenPoint);
	}

	#region Pause button methods

	private void showPauseButton() 
	{
		// The button slides only if a tween is still running or it sits more than 1 unit from its
		// shown height (screenHeight/2). Once it rests there this call does nothing, which ends
		// the retry loop below.
		if(getPauseButton().GetComponent<iTween>() != null || Mathf.Abs(getPauseButton().transform.localPosition.y - screenHeight / 2) > 1 ) {

			getPauseButton().GetComponent<BoxCollider>().enabled = true;

			// Stopping first keeps a half-finished hide tween from fighting the new move.
			iTween.Stop(getPauseButton());

			iTween.MoveTo( getPauseButton(), iTween.Hash("position",new Vector3(-screenWidth / 2,screenHeight/2,0), "islocal",true, "time", guiAnimationSpeed, "easetype", iTween.EaseType.easeInOutQuad));

			// Pending calls in either direction are dropped, so an older hide cannot undo this
			// show.
			CancelInvoke("hidePauseButton");

			CancelInvoke("showPauseButton");

			// Re-checks after twice the tween time (0.8 s at 0.4) and reissues the move if the
			// button has not arrived.
			Invoke("showPauseButton", guiAnimationSpeed * 2);
		}
	}

	private void hidePauseButton() 
	{
		// Same arrive-or-retry pattern as showPauseButton, aimed 300 units above the top edge; the
		// collider is switched off so the hidden button takes no clicks.
		if(getPauseButton().GetComponent<iTween>() != null || Mathf.Abs(getPauseButton().transform.localPosition.y - (screenHeight/2 + 300)) > 1 )	{

			getPauseButton().GetComponent<BoxCollider>().enabled = false;

			iTween.Stop(getPauseButton());

			iTween.MoveTo( getPauseButton(), iTween.Hash("position",new Vector3(-screenWidth / 2,screenHeight/2 + 300,0), "islocal",true, "time", guiAnimationSpeed, "easetype", iTween.EaseType.easeInOutQuad));

			CancelInvoke("showPauseButton");

			CancelInvoke("hidePauseButton");

			Invoke("hidePauseButton", guiAnimationSpeed * 2);
		}
	}

	private GameObject getPauseButton() 
	{
		if(pauseButton == null){
			pauseButton = transform.FindChild("PauseButton").gameObject;
		}
		return pauseButton;
	}

	#endregion

	#region Gold bar methods

	private void showGoldBar() 
	{
		// The amount is refreshed first, so the bar arrives showing current gold.
		refreshGoldAmount();

		// Unlike the pause button, this bar has no arrival check or retry; each call simply
		// restarts the tween.
		iTween.Stop(getGoldBar());

		iTween.MoveTo( getGoldBar(), iTween.Hash("position",new Vector3(screenWidth/2,screenHeight/2,0), "islocal",true, "time", guiAnimationSpeed, "easetype", iTween.EaseType.easeInOutQuad));
	}

	private void hideGoldBar() 
	{
		iTween.Stop(getGoldBar());

		iTween.MoveTo( getGoldBar(), iTween.Hash("position",new Vector3(screenWidth/2,screenHeight/2 + 300,0), "islocal",true, "time", guiAnimationSpeed, "easetype", iTween.EaseType.easeInOutQuad));
	}

	private GameObject getGoldBar()
	{
		if(goldBar == null){
			goldBar = transform.FindChild("GoldBar").gameObject;
		}
		return goldBar;
	}

	public void refreshGoldAmount()
	{
		// The first UILabel under the bar gets the stored gold, shortened by GameController.
		getGoldBar().GetComponentInChildren<UILabel>().text = Singleton<GameController>.Instance.convertNumberToLessDigits(Singleton<SharedStorage>.Instance.getCurrentGold());
	}

	#endregion

	#region Menu popup methods

	public GameObject getMenuPopup() 
	{
		// The lookup runs again only when the cached object has been destroyed, since Unity
		// reports destroyed objects as equal to null.
		if(menuPopup == null){
			menuPopup = transform.FindChild("MenuPopup").gameObject;
		}
		return menuPopup;
	}

	#endregion

	#region Health bar methods

	private GameObject getHealthBar() 
	{
		if(healthBar == null){
			// The bar sits inside the pause button, so it slides with it; its x scale is the
			// fraction shown.
			healthBar = getPauseButton().transform.FindChild("PrimaryHPContainer").FindChild("HPForeground").gameObject;
		}
		return healthBar;
	}

	private GameObject getManaBar() 
	{
		if(manaBar == null){
			manaBar = getPauseButton().transform.FindChild("PrimaryMPContainer").FindChild("MPForeground").gameObject;
		}
		return manaBar;
	}

	public float getHealthBarPercantage() 
	{
		// Returns the current x scale, between 0 and 1 after the clamp in setHealthBarXScale;
		// during a scale tween this is the in-between value.
		return getHealthBar().transform.localScale.x;
	}

	public float getManaBarPercantage()
	{
		return getManaBar().transform.localScale.x;
	}

	#endregion

	#region Button clicked methods

	public void pauseButtonClicked() 
	{
		// The click counts only in the states isGUIAllowed accepts; otherwise an error sound
		// plays.
		if(isGUIAllowed()) {

			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");

			CancelInvoke("showMainMenu");

			// The popup comes 1.2 × the tween time (0.48 s) later, once the in-game controls have
			// begun sliding out; the cancel keeps repeated clicks from stacking calls.
			Invoke("showMainMenu", guiAnimationSpeed * 1.2f);

			hideInGameMenu();

			Singleton<SuperItemsContainer>.Instance.disableActiveSuperIfAny();
		} else {

			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("error");
		}

	}

	public void showInGameMenu() 
	{
		Singleton<ActionButton>.Instance.showActionButton();

		Singleton<RollButton>.Instance.showRollButton();

		Singleton<SuperItemsContainer>.Instance.SuperItemsContainerShow();

		VirtualJoystick.Instance.showVirtualJoystick();

		showPauseButton();

		showGoldBar();

		// Super item slots are refreshed after their container is shown.
		Singleton<SuperItemsContainer>.Instance.SuperItemsContainerUpdate();
	}

	public void hideInGameMenu() 
	{
		Singleton<ActionButton>.Instance.hideActionButton();

		Singleton<RollButton>.Instance.hideRollButton();

		Singleton<SuperItemsContainer>.Instance.SuperItemsContainerHide();

		VirtualJoystick.Instance.hideVirtualJoystick();

		hidePauseButton();

		hideGoldBar();
	}

	public void mainMenuClicked() 
	{
		// Time runs again first, because Invoke and the hide tween count scaled time and would
		// stall at 0.
		Time.timeScale = 1;

		CancelInvoke("showInGameMenu");

		// In-game controls return 0.48 s later, while the popup slides away.
		Invoke("showInGameMenu", guiAnimationSpeed * 1.2f);

		hideMainMenu();
	}

	private void showMainMenu() 
	{
		// Acts when a tween is still running or the popup is more than 1 unit from y 0.
		if(getMenuPopup().GetComponent<iTween>() != null || Mathf.Abs(getMenuPopup().transform.localPosition.y) > 1) {

			CancelInvoke("disableMainMenu");

			// The popup is activated before tweening, since an inactive object's components do not
			// update; while it is active, isGUIAllowed returns false.
			enableMainMenu();

			refreshMainMenuData();

			getMenuPopup().GetComponent<BoxCollider>().enabled = true;

			iTween.Stop(getMenuPopup());
			// On arrival the tween calls refreshCursorableItems on the cursor controller's object.
			iTween.MoveTo( getMenuPopup(), iTween.Hash("position",new Vector3(0,0,0), "islocal",true, "time", guiAnimationSpeed, "easetype", iTween.EaseType.easeInOutQuad, "ignoretimescale",true,
			                                            "oncompletetarget",Singleton<CursorController>.Instance.gameObject,"oncomplete","refreshCursorableItems"));

			CancelInvoke("hideMainMenu");

			CancelInvoke("showMainMenu");

			Invoke("showMainMenu", guiAnimationSpeed * 2);

			// The game is paused after the tween starts; the tween runs on real time.
			Time.timeScale = 0;
		}
	}

	private void refreshMainMenuData() 
	{
		Singleton<EnemiesStatusText>.Instance.EnemiesStatusUpdate();

		Singleton<PercantageStatusText>.Instance.PercantageStatusUpdate();

		Singleton<TimeStatusText>.Instance.TimeStatusUpdate();

		Singleton<SuperItemsMenu>.Instance.refreshSuperItemsMenu();

		// The child label named "Hint text" shows EventList's current hint.
		getMenuPopup().transform.FindChild("Hint text").GetComponent<UILabel>().text =Singleton<EventList>.Instance.getCurrentHintMessage();
	}

	private void hideMainMenu() 
	{
		// Skips when the popup already rests at the hidden height screenHeight + 300 with no tween
		// running.
		if(getMenuPopup().GetComponent<iTween>() != null || Mathf.Abs(getMenuPopup().transform.localPosition.y - (screenHeight + 300)) > 1) {

			getMenuPopup().GetComponent<BoxCollider>().enabled = false;

			iTween.Stop(getMenuPopup());

			iTween.MoveTo( getMenuPopup(), iTween.Hash("position",new Vector3(0,screenHeight+300,0), "islocal",true, "time", guiAnimationSpeed, "easetype", iTween.EaseType.easeInOutQuad));

			Singleton<SuperItemsMenu>.Instance.stopShakingAllItems();

			CancelInvoke("disableMainMenu");

			// The popup is deactivated 0.5 s later (tween time plus 0.1), after it has left the
			// screen; a new showMainMenu cancels this.
			Invoke("disableMainMenu", guiAnimationSpeed + 0.1f);

			Singleton<CursorController>.Instance.deactivateCurser();

			CancelInvoke("showMainMenu");

			CancelInvoke("hideMainMenu");

			Invoke("hideMainMenu", guiAnimationSpeed * 2);
		}
	}

	private void disableMainMenu() 
	{
		getMenuPopup().gameObject.SetActive(false);
	}

	private void enableMainMenu() 
	{
		getMenuPopup().gameObject.SetActive(true);
	}

	#endregion

	private void refreshButtonLinks() 
	{
		// Click handlers are bound by method name; each call appends one more handler to the list.
		getPauseButton().GetComponent<UIButton>().onClick.Add(new EventDelegate(this,"pauseButtonClicked"));

		getMenuPopup().GetComponent<UIButton>().onClick.Add(new EventDelegate(this,"mainMenuClicked"));

		CancelInvoke("disableMainMenu");

		// Half a second later the popup is deactivated and the HUD controls slide in.
		Invoke("disableMainMenu",0.5f);

		CancelInvoke("showInGameMenu");

		Invoke("showInGameMenu",0.5f);

		// Parking the popup at its hidden spot means the first showMainMenu finds it off target
		// and slides it down from above.
		getMenuPopup().transform.localPosition = new Vector3(0,screenHeight+300,0);
	}

	public void setHealthBarXScale(float xScale)
	{
		// 1.3 becomes 1 and -0.2 becomes 0.
		xScale = Mathf.Clamp(xScale,0,1);

		float animationDuration= 0.75f;

		// Bars follow changes faster in combat: 0.2 s instead of 0.75 s.
		if(Singleton<GameController>.Instance.isOnCombatMode()) {
			animationDuration= 0.2f;
		}

		iTween.Stop(getHealthBar());

		iTween.ScaleTo(getHealthBar(),iTween.Hash("scale",new Vector3(xScale,1,1),
		                                          "time",animationDuration,
		                                          "islocal",true));
	}

	public void setManaBarXScale(float xScale)
	{
		xScale = Mathf.Clamp(xScale,0,1);

		float animationDuration= 0.75f;

		if(Singleton<GameController>.Instance.isOnCombatMode()) {
			animationDuration= 0.2f;
		}

		iTween.Stop(getManaBar());
		
		iTween.ScaleTo(getManaBar(),iTween.Hash("scale",new Vector3(xScale,1,1),
		                                        "time",animationDuration,
		                                        "islocal",true));
	}

	public bool isGUIAllowed(bool isActionButton = false) 
	{
		// During a short cut scene, only an action button press in combat mode gets past this
		// check.
		if(Singleton<CameraController>.Instance.isRunningAShortCutScene()) {
			if(!Singleton<GameController>.Instance.isOnCombatMode() || !isActionButton) {
				return false;
			}
		}

		if(Singleton<TextBoard>.Instance.gameObject.activeInHierarchy) {
			return false;
		} 
		if(getMenuPopup().gameObject.activeInHierarchy) {
			return false;
		}
		// The result then depends on the selected player's current state component, compared by
		// reference. Only the idle, joystick-walking and action-button-attack states allow input.
		if(Singleton<InputController>.Instance.selectedPlayer.getCharacterState() == Singleton<InputController>.Instance.selectedPlayer.gameObject.GetComponent<CharacterStateIdle>()) {
			return true;
		} else if(Singleton<InputController>.Instance.selectedPlayer.getCharacterState() == Singleton<InputController>.Instance.selectedPlayer.gameObject.GetComponent<CharacterStateJoystickWalking>()) {
			return true;
		} else if(Singleton<InputController>.Instance.selectedPlayer.getCharacterState() == Singleton<InputController>.Instance.selectedPlayer.gameObject.GetComponent<CharacterStateActionButtonAttack>()) {
			return true;
		}
		return false;
	}

	public void joystickPauseButtonClicked() 
	{
		// Ignored while the popup is tweening; otherwise it resumes or pauses depending on whether
		// the popup is active.
		if(getMenuPopup().GetComponent<iTween>() == null) {

			if(getMenuPopup().gameObject.activeInHierarchy) {

				mainMenuClicked();

			} else {

				pauseButtonClicked();
			}
		}
	}
}
