/*
 * A pressure plate that tracks non-trigger colliders tagged Box entering or leaving its trigger.
 * 0.7 s after the last change, the button becomes pressed if any box is on it, or unpressed if
 * none is. Each change plays a sound, runs the matching press or unpress AnimationBase components
 * on this object and notifies the PuzzleGroup found in its parents.
 */
using UnityEngine;
using System.Collections.Generic;

public class GateButton : MonoBehaviour {


	PuzzleGroup mPuzzzleGroup;

	// Use this for initialization
	void Start () {
		mPuzzzleGroup = GetComponentInParent<PuzzleGroup>();
		if (GetComponent<BoxCollider>() == null)
		{
			Singleton<WarningsPopup>.Instance.showWarningMessageBoard("No box collider attached to GateButton");
		}else{
			GetComponent<BoxCollider>().isTrigger = true;	
		}
		//attatch rigidbody

		gameObject.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX |
																		RigidbodyConstraints.FreezePositionY |
																		RigidbodyConstraints.FreezePositionZ |
																		RigidbodyConstraints.FreezeRotationX |
															RigidbodyConstraints.FreezeRotationY |
															RigidbodyConstraints.FreezeRotationZ;
		// A kinematic, fully frozen Rigidbody lets this trigger receive trigger events from boxes
		// without being moved by physics.
		GetComponent<Rigidbody>().isKinematic = true;

	}

	//put list of colliders in the List

	List<GameObject> collidersIn = new List<GameObject>();

	bool isButtonPressed = false; 
	void buttonPressed()
	{
		isButtonPressed = true;
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("groun_button", 0.5f);
		//run animation here
		AnimationBase[] allAnimations = gameObject.GetComponents<AnimationBase>();
		foreach (AnimationBase animation in allAnimations)
		{

			if (animation.animationName == "press")
			{
				animation.runAnimation();
			}
		}

		mPuzzzleGroup.onePuzzleButtonPressed();
	}

	void buttonUnPressed()
	{
		isButtonPressed = false;
		mPuzzzleGroup.onePuzzleButtonUnPressed();
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("groun_button", 0.5f);
		AnimationBase[] allAnimations = gameObject.GetComponents<AnimationBase>();
		foreach (AnimationBase animation in allAnimations)
		{
			Debug.Log("Animaion name found is "+animation.animationName);
			if (animation.animationName == "unpress")
			{
				animation.runAnimation();
			}
		}
		
	}

	
	void OnTriggerEnter(Collider collision)
	{
		if (collision.isTrigger)
		{
			return;
		}
		if (collision.gameObject.tag == "Box")
		{
			//avoid duplicate entry
			while(collidersIn.Contains(collision.gameObject))
			{
				collidersIn.Remove(collision.gameObject);
			}
			// Earlier copies are removed first, so each box appears once however many enter events
			// it sends.
			collidersIn.Add(collision.gameObject);
			refreshButtonState();
			Debug.Log("Enter");
		}
	}

	void OnTriggerExit(Collider collision)
	{
		if (collision.isTrigger)
		{
			return;
		}
		if (collision.gameObject.tag == "Box")
		{
			while(collidersIn.Contains(collision.gameObject))
			{
				collidersIn.Remove(collision.gameObject);
			}
			refreshButtonState();
			Debug.Log("Exit");
		}
	}

	
	void refreshButtonState()
	{
		// Each enter or exit restarts the 0.7 s timer; a box that enters and leaves within it
		// causes one check with an empty list, so nothing is pressed.
		CancelInvoke("refreshButtonStateDelayed");
		Invoke("refreshButtonStateDelayed",0.7f);
	}
	
	void refreshButtonStateDelayed()
	{
		if (isButtonPressed)
		{
			if (collidersIn.Count <= 0)
			{
				buttonUnPressed();
			}
		}
		
		// Checked after the unpress branch, but an unpress leaves the list empty, so both branches
		// never run in one call.
		if (!isButtonPressed)
		{
			if (collidersIn.Count >= 1 )
			{
				
				buttonPressed();
			}
		}
	}
}
