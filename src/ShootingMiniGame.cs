/*
 * Runs a timed throwing sequence viewed from a fixed camera. Start records the pose of the
 * MiniGameCamera child and removes it. Execute fills the throw list from the children of Objects,
 * idles the player, disables touch and tweens the main camera to that pose over 0.5 s. When the
 * tween ends, shooter input is switched on and throwNextObject launches a random entry every few
 * seconds until the list is empty, after which miniGameCompleted restores the follow camera and
 * walk input.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootingMiniGame : MonoBehaviour {

	Vector3 cameraPosition;
	Vector3 cameraRotation;

	bool isReversed;
	float timeTillNextLunch;
	List<ThrowObject> throwObjectsList = new List<ThrowObject>();

	void Start () {
		// A MiniGameCamera child is required; without it mCamera is null and reading its position
		// throws.
		Transform mCamera = this.transform.FindChild("MiniGameCamera");
		cameraPosition = mCamera.position;
		cameraRotation = mCamera.eulerAngles;
		Destroy ( mCamera.gameObject );
	}

	public void Execute ()
	{
		Transform objects = this.transform.FindChild("Objects");
		throwObjectsList.Clear();
		// Each child is added four times, so three children give twelve throws.
		foreach ( Transform t in objects ) {
			throwObjectsList.Add(t.GetComponent<ThrowObject>());

			throwObjectsList.Add(t.GetComponent<ThrowObject>());

			throwObjectsList.Add(t.GetComponent<ThrowObject>());
			throwObjectsList.Add(t.GetComponent<ThrowObject>());
		}

		Singleton<InputController>.Instance.selectedPlayer.ChangeCharacterState(Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateIdle>());

		Singleton<InputController>.Instance.isTouchEnabled = false;

		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("camera_cutscene");

		float timeToNextStep = 0.5f;
		// Only the move tween carries the completion callback; the rotation runs alongside it with
		// the same duration and easing.
		iTween.MoveTo(Singleton<CameraController>.Instance.gameObject, iTween.Hash("position", cameraPosition, "time", timeToNextStep, "oncompletetarget", this.gameObject, "oncomplete", "cameraAnimationCompleted", "easetype", iTween.EaseType.easeOutCubic));
		iTween.RotateTo(Singleton<CameraController>.Instance.gameObject, iTween.Hash("rotation", cameraRotation, "time", timeToNextStep, "easetype", iTween.EaseType.easeOutCubic));
	}

	public void cameraAnimationCompleted ()
	{
		timeTillNextLunch = 3.0f;
		Singleton<InputController>.Instance.currentInputType = InputController.InputType.ShooterGame;
		Singleton<InputController>.Instance.isTouchEnabled = true;
		Invoke("throwNextObject", 2.0f);
	}

	public void throwNextObject ()
	{
		// isReversed flips before each throw and the new value is passed on, so throws alternate,
		// starting with true.
		if ( isReversed ) {
			isReversed = false;

			if ( throwObjectsList.Count > 0 ) {
				// The int overload of Random.Range excludes the upper bound, so any entry may be
				// chosen.
				int rnd = Random.Range(0, throwObjectsList.Count);
				throwObjectsList[rnd].throwNewInstance( isReversed );
				throwObjectsList.RemoveAt( rnd );
			}
		} else {
			isReversed = true;

			if ( throwObjectsList.Count > 0 ) {
				int rnd = Random.Range(0, throwObjectsList.Count);
				throwObjectsList[rnd].throwNewInstance( isReversed );
				throwObjectsList.RemoveAt( rnd );
			}
		}

		if ( throwObjectsList.Count <= 0 ) {
			CancelInvoke("miniGameCompleted");
			Invoke("miniGameCompleted", 5.0f); // wait for last lunch animation to be ended
		} else {
			// The delay is used before it is shortened by 0.05 s: 3.0 s, 2.95 s, 2.90 s and so on;
			// with twelve throws the last gap is 2.5 s.
			Invoke("throwNextObject", timeTillNextLunch);
			timeTillNextLunch -= 0.05f;
		}
	}

	public void miniGameCompleted ()
	{
		Singleton<CameraController>.Instance.pointBackToMainFollowObject();
		Singleton<InputController>.Instance.currentInputType = InputController.InputType.Walk;
		Singleton<InputController>.Instance.isTouchEnabled = true;
	}
}
