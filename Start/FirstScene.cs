// The host's part: the game's first scene, built as that scene holds it. Scenes are not written,
// so this places the objects the scene holds. The services are children of the UI root, which
// NGUIManager keeps across scene loads, so they outlive the load of MainMenu that LevelController
// starts.
using UnityEngine;

public static class FirstScene
{
	/// <summary>The HUD views NGUIManager loads when a game starts.</summary>
	public static readonly string[] guiPrefabList = { "TextBoard", "PauseButton", "GoldBar", "MenuPopup", "ActionButton", "RollButton", "SuperItemsContainer", "VirtualJoystick" };

	public static GameObject Build()
	{
		GameObject uiRoot = new GameObject("UI Root");
		uiRoot.layer = LayerMask.NameToLayer("UI");
		uiRoot.AddComponent<UIRoot>().manualHeight = 1080;

		Service<SharedStorage>(uiRoot, "SharedStorage");
		Service<GameController>(uiRoot, "GameController");
		Service<SoundEffectsController>(uiRoot, "SoundEffectsController");
		Service<SpecialEffectsController>(uiRoot, "SpecialEffectsController");
		Service<IAPController>(uiRoot, "IAPController");
		Service<ServerAccess>(uiRoot, "ServerAccess");
		Service<InputController>(uiRoot, "InputController");
		Service<RandomDropsController>(uiRoot, "RandomDropsController");

		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.transform.parent = uiRoot.transform;
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<AudioListener>();
		mainCamera.AddComponent<Animator>();
		mainCamera.AddComponent<CameraController>();

		GameObject uiCamera = new GameObject("Camera");
		uiCamera.layer = uiRoot.layer;
		uiCamera.transform.parent = uiRoot.transform;
		Camera camera = uiCamera.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1;
		uiCamera.AddComponent<UICamera>();

		uiRoot.AddComponent<NGUIManager>().guiPrefabList = guiPrefabList;

		GameObject levelController = Service<LevelController>(uiRoot, "LevelController");
		levelController.AddComponent<Animator>().enabled = false;
		return uiRoot;
	}

	static GameObject Service<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.AddComponent<T>();
		return go;
	}
}
