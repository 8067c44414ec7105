/*
 * Drives scene changes, the level-start cut scene and the summon that begins play. Loading goes
 * through an empty scene with asset unloading and garbage collection, and a method named by string
 * then runs 0.3 s later to load the target scene. isLoadingLevel, isDestroyingLevel and
 * isLevelOptmizationInProgress mark progress for other code. When LevelOptmizationCompleted is
 * called, the camera, lights and music are set up and a hero summon is armed through
 * InputController. Many steps are chained with Invoke by method name, so a renamed method silently
 * loses its scheduled call.
 */
using UnityEngine;
using System;

public class LevelController : Singleton<LevelController> {

	public string nextZonePOSName;
	string NextZone;
	
	public string currentZoneName;
	
	public bool isLoadingLevel = false;
	public bool isDestroyingLevel = false;
	public bool isLevelOptmizationInProgress = false;

	public bool isCutSceneRunning;
	public bool allowCutSceneSkipping;
	bool checkForToken = true;

	protected LevelController()
	{}

	void Start()
	{
		allowCutSceneSkipping = false;
		// Start loads the menu scene and its music. A level is loaded later through LoadFirstLevel
		// or LoadNewZone.
		Application.LoadLevel("MainMenu");
		Singleton<SoundEffectsController>.Instance.loadLevelMusic("MainMenu");
	}

	public void LoadFirstLevel()
	{
		isDestroyingLevel = true;
		isLoadingLevel = true;
		isLevelOptmizationInProgress = true;
		Singleton<CameraController>.Instance.disableCamera();
		LoadMethodeAfterCleanup("LoadFirstLevelDelayed");
	}

	public void LoadFirstLevelDelayed()
	{
		Singleton<GameController>.Instance.preLevelLoadEvent();

		// An empty checkpoint starts at GameBegin in SkyFang. Otherwise the saved zone loads, at
		// CheckPointPos if a position was recorded or with an empty position name if not.
		if(Singleton<SharedStorage>.Instance.getCheckPoint() == string.Empty)
		{
			nextZonePOSName = "GameBegin";
			currentZoneName  = "SkyFang";
		}
		else
		{
			if(Singleton<SharedStorage>.Instance.isCheckPointPosRecorded())
			{
				nextZonePOSName = "CheckPointPos";
			}
			else
			{
				nextZonePOSName = string.Empty;
			}

			currentZoneName = Singleton<SharedStorage>.Instance.getCheckPoint();
		}
		isDestroyingLevel = false;
		Application.LoadLevel(currentZoneName);
		isLoadingLevel = false;
	}

	public void LoadNewZone(string newZoneName, string pNextZonePOS)
	{
		isDestroyingLevel = true;
		isLoadingLevel = true;
		isLevelOptmizationInProgress = true;
		Singleton<InputController>.Instance.isTouchEnabled = false;
		nextZonePOSName = pNextZonePOS;
		NextZone = newZoneName;
		Singleton<SoundEffectsController>.Instance.stopLevelMusic();
		// FadeIn returns its duration, so the parameterless LoadNewZone overload runs once the
		// loading screen has faded in.
		Invoke("LoadNewZone", Singleton<LoadingScreen>.Instance.FadeIn());
		Singleton<ActionButton>.Instance.cleanUpActionButtonElements();
	}

	/// <summary>
	/// Switches to the empty scene, unloads unused assets and collects memory before the target
	/// scene loads. methodeName must name a parameterless method of this class, which runs 0.3 s
	/// later.
	/// </summary>
	public void LoadMethodeAfterCleanup(string methodeName)
	{
		Application.LoadLevel("EmptyScene");
		Resources.UnloadUnusedAssets();
		GC.Collect();

		Singleton<GameController>.Instance.preLevelLoadEvent();

		Invoke(methodeName, 0.3f);
	}

	public void LoadNewZone()
	{
		Singleton<CameraController>.Instance.disableCamera();
		LoadMethodeAfterCleanup("LoadNewZoneDelayed");
	}

	public void LoadNewZoneDelayed()
	{
		currentZoneName = NextZone;
		Application.LoadLevel(NextZone);
		isDestroyingLevel = false;
		isLoadingLevel = false;
		// Only zone changes write the checkpoint. LoadFirstLevelDelayed reads it without writing.
		Singleton<SharedStorage>.Instance.setCheckPoint(currentZoneName);
	}

	public void LevelOptmizationCompleted()
	{
		Debug.Log("LevelOptmizationCompleted");
		Singleton<CameraController>.Instance.objectToFollow = Singleton<InputController>.Instance.selectedPlayer.transform;
		Singleton<CameraController>.Instance.enableCamera();
		Singleton<GameController>.Instance.activeLevelPositionManager.movePlayerToPosition();
		
		Singleton<LightController>.Instance.refreshLightsList();
		// The flag is raised here and cleared at once by levelCutSceneCompleted below, so this
		// path goes straight to the level-start summon.
		isCutSceneRunning = true;
		Singleton<SoundEffectsController>.Instance.loadLevelMusic(currentZoneName);
		Singleton<SoundEffectsController>.Instance.loadLevelAmbient(currentZoneName);

		levelCutSceneCompleted();

		// Cancelling first leaves a single pending call if this runs again within a second.
		// isLevelOptmizationInProgress stays true until that call fires.
		CancelInvoke("setOptmizationCompleted");
		Invoke ("setOptmizationCompleted", 1);
		Singleton<ActionButton>.Instance.cleanUpActionButtonElements();
	}
	
	private void setOptmizationCompleted()
	{
		isLevelOptmizationInProgress = false;
		Singleton<ActionButton>.Instance.cleanUpActionButtonElements();
	}

	public void runCurrentLevelCutScene()
	{
		Singleton<GameController>.Instance.onCutSceneStart();
		Singleton<BlackGradiantBoarder>.Instance.FadeInCutScene();
		Singleton<InputController>.Instance.isTouchEnabled = false;
		GetComponent<Animator>().enabled = true;

		bool isStoryZone = true;
		string cutSceneMethode = string.Empty;

		if(isStoryZone)
		{
			allowCutSceneSkipping = true;
			// The Animator state name is built from the zone; for example, zone SkyFang plays
			// SkyFang_CutScene.
			cutSceneMethode = currentZoneName + "_CutScene";
			// The fade starts at 29.3 s, so the screen is covered when completion runs at 30 s.
			Singleton<LoadingScreen>.Instance.Invoke("FadeIn", 29.3f);
			Invoke ("levelCutSceneCompleted", 30f);
		}else{
			allowCutSceneSkipping = false;
			cutSceneMethode = "Story first cut scene";
			Singleton<InputController>.Instance.selectedPlayer.enableCharacterBlender(false);
		}
		GetComponent<Animator>().Play(cutSceneMethode);
	}

	public void skipCutScene()
	{
		// A skip cancels the scheduled fade and completion, fades now, and runs completion after 1
		// s instead of at 30 s.
		if(allowCutSceneSkipping)
		{
			isCutSceneRunning = false;
			Singleton<InputController>.Instance.isTouchEnabled = false;
			Singleton<LoadingScreen>.Instance.CancelInvoke("FadeIn");
			Singleton<LoadingScreen>.Instance.FadeIn();
			CancelInvoke("levelCutSceneCompleted");
			Invoke("levelCutSceneCompleted", 1f);
		}
	}

	public void levelCutSceneCompleted()
	{
		isCutSceneRunning = false;
		// Toggling the camera and then resetting its position and rotation restores normal play
		// after the animation. timeScale goes back to 1 and touch is re-enabled.
		Singleton<CameraController>.Instance.disableCamera();
		Singleton<CameraController>.Instance.enableCamera();
		Singleton<BlackGradiantBoarder>.Instance.FadeOut();
		GetComponent<Animator>().enabled = false;
		Singleton<CameraController>.Instance.resetCameraPos();
		Singleton<CameraController>.Instance.resetCameraRotation();
		Time.timeScale = 1;
		Singleton<InputController>.Instance.isTouchEnabled = true;
		Singleton<LoadingScreen>.Instance.Invoke("FadeOut", 1.5f);
		Singleton<InputController>.Instance.selectedPlayer.levelBegingSummonToSky();

		// The summon finishes when the player presses the action button, which calls
		// characterLevelSummonCompleted to switch input to walking.
		Singleton<InputController>.Instance.prepareToSummonAHero(Singleton<InputController>.Instance.selectedPlayer, this, "characterLevelSummonCompleted");
	}

	void characterLevelSummonCompleted()
	{
		Singleton<OnScreenInstructions>.Instance.hideInstructionsLable();
		Singleton<CameraController>.Instance.resetCameraPosWithAnimation(false);
		Singleton<CameraController>.Instance.resetCameraRotationWithAnimation();
		Singleton<InputController>.Instance.currentInputType = InputController.InputType.Walk;

	}

	public void cutSceneFadeIn()
	{
		// Both fades act only while isCutSceneRunning is true.
		if(isCutSceneRunning)
		{
			Singleton<LoadingScreen>.Instance.FadeIn(0.1f);
		}
	}
	public void cutSceneFadeOut()
	{
		if(isCutSceneRunning)
		{
			Singleton<LoadingScreen>.Instance.FadeOut(0.1f);
		}
	}

	public void EnableTouchAndShowMenu()
	{
		Singleton<CameraController>.Instance.resetCameraPosWithAnimation();
		Singleton<CameraController>.Instance.resetCameraRotationWithAnimation();
		Singleton<InputController>.Instance.isTouchEnabled = true;

	}

	public void storyCutSceneCompleted()
	{
		Debug.Log("storyCutSceneCompleted, here we need to ask the player to summon his");
		Singleton<CameraController>.Instance.disableCamera();
		Singleton<CameraController>.Instance.enableCamera();
		GetComponent<Animator>().enabled = false;
		Singleton<LoadingScreen>.Instance.FadeIn(0.1f);
		// Waits 0.2 s, past the 0.1 s fade in, before fading out and arming the summon.
		Invoke("storyCutSceneCompletedStepTwo", 0.2f);
	}
	
	public void storyCutSceneCompletedStepTwo()
	{
		Singleton<LoadingScreen>.Instance.FadeOut(0.2f);
		Singleton<CameraController>.Instance.Invoke("resetCameraPos", 0.01f);
		isCutSceneRunning = false;
		Singleton<InputController>.Instance.isTouchEnabled = true;

		Singleton<InputController>.Instance.prepareToSummonAHero(Singleton<InputController>.Instance.selectedPlayer, this, "storyFirstCutSceneHeroSummoned");
	}
	
	public void storyFirstCutSceneHeroSummoned()
	{
		Debug.Log("storyCutSceneCompleted, here we need to start the actual game, show the first cut scene, properly SkyFang");
		Singleton<GameController>.Instance.onCutSceneComplete();
		isCutSceneRunning = false;
		
		Singleton<CameraController>.Instance.disableCamera();
		Singleton<CameraController>.Instance.enableCamera();
		Singleton<BlackGradiantBoarder>.Instance.FadeOut();
		GetComponent<Animator>().enabled = false;
		Time.timeScale = 1;
		Singleton<InputController>.Instance.currentInputType = InputController.InputType.Walk;
		// Touch is switched off here and back on 1 s later by EnableTouchAndShowMenu.
		Singleton<InputController>.Instance.isTouchEnabled = false;

		Invoke("EnableTouchAndShowMenu", 1.0f);
		Singleton<LoadingScreen>.Instance.FadeOut();
	}
}
