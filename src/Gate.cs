/*
 * A teleport gate usable only once the event given by activateStartingEvent and
 * activateStartingSubEvent has passed; each game event change toggles its glow child and collider.
 * Execute asks for confirmation unless the player carries keys. Yes disables input, plays the
 * summon effect and waits for the loading fade. An ad must then be shown before LoadNewZone runs,
 * retrying every 10 s until one is ready.
 */
using UnityEngine;

public class Gate : MonoBehaviour {

	public string GateGoToZoneName;

	public string nextZonePOSName;


	public int activateStartingEvent;
	public int activateStartingSubEvent;
	
	bool isPortalActive;


	// Use this for initialization
	void Start () {
		// The first check is deferred 2 s after Start; later checks come from the subscription.
		Invoke("GameEventUpdated",2);
		Singleton<GameController>.Instance.subscribeToGameEventChanges(this);
		if (GateGoToZoneName == string.Empty)
		{
			Debug.LogError("Empty gate level name");
		}
	}
	
	public void GameEventUpdated()
	{
		
		if (EventList.eventPassed(activateStartingEvent, activateStartingSubEvent))
		{
			activatePortal();
		}else{
			deactivatePortal();
		}
	}
	
	
	public void activatePortal()
	{
		Singleton<EventList>.Instance.evaluatePointToGuideArrow(gameObject,activateStartingEvent,activateStartingSubEvent);
		isPortalActive = true;

		
		// Requires a child named portal_glow and a BoxCollider; the collider is enabled only while
		// the portal is active, so the gate can be used only then.
		transform.FindChild("portal_glow").gameObject.SetActive(true);
		GetComponent<BoxCollider>().enabled = true;

	}
	
	public void deactivatePortal()
	{
		isPortalActive = false;
		transform.FindChild("portal_glow").gameObject.SetActive(false);

		GetComponent<BoxCollider>().enabled = false;
		
	}
	
	public void Execute()
	{
		// Any carried key blocks teleporting, reported on a plain board with no callback object.
		if (Singleton<InputController>.Instance.selectedPlayer.playerKeys.Count <= 0)
		{
			Singleton<TextBoard>.Instance.showOptionsTextBoard("Teleport portal", getTeleportMessage(), this, "Yes","yesClicked", "No", "noClicked");
		}else{
			Singleton<TextBoard>.Instance.showTextBoard("Teleport portal", "You cannot teleport with a key",null);
		}
	}

	public void yesClicked()
	{

		Singleton<TextBoard>.Instance.hideTextBoard();

		Singleton<InputController>.Instance.selectedPlayer.levelBegingSummonToSky();

		Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateSummonUp>().runSummonEffectOnPlayerWithoutChecks();
		
		Singleton<InputController>.Instance.isTouchEnabled = false;
		Singleton<LevelController>.Instance.isLoadingLevel = true;
		
		// Waits for the duration FadeIn returns plus 0.2 s before trying the ad.
		Invoke("tryAgainAds",Singleton<LoadingScreen>.Instance.FadeIn()+0.2f);
	}


	public void tryAgainAds()
	{

		Singleton<OnScreenInstructions>.Instance.showInstructionsLabel("Loading ...");
		if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
		{
			UnityEngine.Advertisements.Advertisement.Show("rewardedVideo");
			Invoke("loadNewZoneDelayed",0.1f);
		}else{
			Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Oraia Rift uses advertisement, make sure you are connected to the internet and your ad blocker is disabled, trying again in 10 seconds ...");
			// While no ad is ready, ads are initialised again only if not yet initialised, and the
			// retry repeats every 10 s with input still disabled.
			if (UnityEngine.Advertisements.Advertisement.isInitialized)
			{

			}else{
				Singleton<GameController>.Instance.initAds();
			}
			Invoke("tryAgainAds",10);
		}
	}

	public void loadNewZoneDelayed()
	{
		Singleton<LevelController>.Instance.LoadNewZone(GateGoToZoneName,nextZonePOSName);
	}
	
	public void noClicked()
	{
		Singleton<TextBoard>.Instance.hideTextBoard();
		Singleton<InputController>.Instance.isTouchEnabled = true;
		
		
	}

	/// <summary>
	/// Unknown zone names log an error with this object and return a fallback text.
	/// </summary>
	public string getTeleportMessage()
	{
		switch(GateGoToZoneName)
		{
		case "CastleGrey": return ("Would you like to teleport to Castle Grey?");
		case "ForgettenWoods" :return ("Would you like to teleport to the Forgotten Woods?");
		case "MinaParva" :return ("Would you like to teleport to Mina Parva?");
		case "Ruins of tarth":return ("Would you like to teleport to the Ruins of Tarth?");
		case "SkyFang" :return ("Would you like to teleport to Skyfang?");
		case "TempleOfEarth" :return ("Would you like to teleport to the Temple of Earth?");
		case "TempleOfFire" :return ("Would you like to teleport to the Temple of Fire?");
		case "TempleOfLight" :return ("Would you like to teleport to the Temple of Light?");
		case "TempleOfWater" :return ("Would you like to teleport to the Temple of Water?");
		case "TowerOfTruth":return ("Would you like to teleport to the Tower of Truth?");
		default : Debug.LogError("Unkowen shop item", gameObject);return "Unkown shop item";
		}
	}
}
