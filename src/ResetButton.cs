/*
 * Implements a floor pad that presses when a Player- or Box-tagged non-trigger collider rests on
 * it and releases when all of them leave. Occupants are tracked in collidersIn; an entry schedules
 * the state check after 1.2 s, while an exit checks at once. Pressing plays the press animations,
 * returns every Box under the parent PuzzleGroup to its reset location and walks the player onto
 * the pad. Releasing plays the unpress animations and walks the player there too.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResetButton : MonoBehaviour {

	/// <summary>
	/// Pose of a child camera, kept only as a viewpoint; its Camera component is removed in Start
	/// so it never renders.
	/// </summary>
	Transform mCamera;

	List<GameObject> collidersIn = new List<GameObject>();

	bool isButtonPressed = false;

	void Start () {
		mCamera = this.transform.GetComponentInChildren<Camera>().transform;
		Destroy ( mCamera.GetComponent<Camera>() );
		if ( GetComponent<BoxCollider>() == null )
		{
			Singleton<WarningsPopup>.Instance.showWarningMessageBoard("No box collider attached to ResetButton");
		} else {
			GetComponent<BoxCollider>().isTrigger = true;
		}
		
		// The kinematic, frozen Rigidbody lets this trigger receive enter and exit events while
		// staying in place.
		gameObject.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		gameObject.GetComponent<Rigidbody>().isKinematic = true;
	}

	private void buttonPressed ()
	{
		isButtonPressed = true;
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("groun_button", 0.5f);

		AnimationBase[] animations = gameObject.GetComponents<AnimationBase>();
		foreach ( AnimationBase animation in animations )
		{
			if ( animation.animationName == "press" )
			{
				animation.runAnimation();
			}
		}

		// The pad must sit under a PuzzleGroup, since the result of GetComponentInParent is used
		// without a null check.
		Box[] boxes = this.gameObject.GetComponentInParent<PuzzleGroup>().GetComponentsInChildren<Box>();
		foreach ( Box box in boxes )
		{
			box.resetBoxLocation();
		}

		Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateWalking>().moveToPosition(this.transform.position);
		// CancelInvoke before Invoke keeps a single pending repeat of the walk command, which is
		// sent again 0.2 s later.
		CancelInvoke("movePlayerToPositionAgain");
		Invoke("movePlayerToPositionAgain", 0.2f);
	}

	private void buttonUnPressed ()
	{
		isButtonPressed = false;
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("groun_button", 0.5f);

		AnimationBase[] animations = gameObject.GetComponents<AnimationBase>();
		foreach ( AnimationBase animation in animations )
		{
			if ( animation.animationName == "unpress" )
			{
				animation.runAnimation();
			}
		}

		Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateWalking>().moveToPosition(this.transform.position);
		CancelInvoke("movePlayerToPositionAgain");
		Invoke("movePlayerToPositionAgain", 0.2f);
	}

	private void movePlayerToPositionAgain()
	{
		Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateWalking>().moveToPosition(this.transform.position);
	}

	void OnTriggerEnter(Collider collision)
	{
		// Trigger colliders are ignored, so only solid bodies count as occupants.
		if ( collision.isTrigger )
			return;

		if ( collision.gameObject.tag == "Player" || collision.gameObject.tag == "Box" ) {
			// Removing every copy before adding keeps one entry per object, even if enter fires
			// twice without an exit.
			while ( collidersIn.Contains(collision.gameObject) ) {
				collidersIn.Remove(collision.gameObject);
			}
			collidersIn.Add( collision.gameObject );

			refreshButtonState();
			Debug.Log("Enter");
		}
	}

	void OnTriggerExit(Collider collision)
	{
		if ( collision.isTrigger )
			return;

		if ( collision.gameObject.tag == "Player" || collision.gameObject.tag == "Box" ) {
			while ( collidersIn.Contains(collision.gameObject) ) {
				collidersIn.Remove(collision.gameObject);
			}
			// Exits are checked immediately, while entries wait 1.2 s. Example: a player who steps
			// on at 0 s and off at 0.5 s leaves the list empty, so both checks find nothing to
			// change and the pad never presses.
			refreshButtonStateDelayed();
			Debug.Log("Exit");
		}
	}

	private void playCameraCutScene ()
	{
		Singleton<CameraController>.Instance.pointTo(mCamera.position, mCamera.eulerAngles, 1.2f);

		CancelInvoke("enableTouchBack");
		Invoke("enableTouchBack", 1.2f);
	}

	private void enableTouchBack() {
		Singleton<InputController>.Instance.isTouchEnabled = true;
	}

	private void refreshButtonState()
	{
		// Each new entry restarts the 1.2 s wait, so the pad presses 1.2 s after the last arrival.
		CancelInvoke("refreshButtonStateDelayed");
		Invoke ("refreshButtonStateDelayed", 1.2f);
	}

	private void refreshButtonStateFast()
	{
		CancelInvoke("refreshButtonStateDelayed");
		Invoke ("refreshButtonStateDelayed", 0.2f);
	}

	private void refreshButtonStateDelayed()
	{
		// For a given count the two checks exclude each other, so one call flips the state at most
		// once.
		if ( isButtonPressed && collidersIn.Count <= 0 )
		{
			buttonUnPressed();
		}
		
		if ( ! isButtonPressed && collidersIn.Count >= 1 )
		{
			buttonPressed();
		}
	}
}
