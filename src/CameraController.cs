/*
 * Keeps a camera on a fixed-height orbit around a target and switches between following it and
 * short scripted shots. The component's own enabled flag is the follow state. pointTo turns
 * following off, stores the requested pose in currentCameraView and tweens to it with iTween. It
 * then schedules pointBackToMainFollowObject, which tweens back to the orbit pose and turns
 * following on again 0.6 s later. The orbit pose comes from radious and angleDegree around
 * objectToFollow, at height yDistance.
 */
using System;
using UnityEngine;

/// <summary>
/// Handles the camera that follows an object and plays short animated cut scenes.
/// </summary>

public class CameraController : Singleton<CameraController>
{

	/// <summary>
	/// Pose that animateToCurrentCameraView tweens toward; isCutScene marks it as a scripted shot
	/// rather than the orbit view.
	/// </summary>
	[Serializable]
	public struct CameraQInstance
	{
		public Vector3 cameraPositionValue;
		public Vector3 cameraRotationValue;
		public bool isCutScene;
	}

	/// <summary>
	/// Fixed height above the target; reCalculateCameraPosition writes it into distanceFromObject.y
	/// on every call.
	/// </summary>
	private const float yDistance = 3f;
	/// <summary>
	/// Passed straight to Mathf.Cos and Mathf.Sin, so it is read in radians.
	/// </summary>
	public float angleDegree;
	public Transform objectToFollow;
	/// <summary>
	/// Overwritten by reCalculateCameraPosition, so this initial value only lasts until the first
	/// recalculation.
	/// </summary>
	public Vector3 distanceFromObject = new Vector3 (3f, 4f, 3f);
	public float radious = 4f;
	public float originalSpeedValue = 4.5f;
	public float speedValue = 4f;

	public const float cutSceneAnimationTime = 0.3f;

	//current camera view values are being set before calling pointTo method from entity controll ( and other objects) so when the camera starts to animate, 
	//it will animate towards to these values since they are updated before.
	private CameraQInstance currentCameraView = new CameraQInstance ();

	private void Start ()
	{
		radious = 4f;
		angleDegree = 1.22173f;

		refreshDistance ();		     

		speedValue = originalSpeedValue;
		
		GetComponent<Animator> ().enabled = false;

		transform.position = new Vector3 (-319.6844f, -12.08813f, -19.53461f);
		transform.eulerAngles = new Vector3 (26.08819f, 71.86076f, 0);
		transform.localScale = Vector3.one;
		// Start ends with following off, so the camera holds the pose set above until
		// cameraFollowObject is called.
		cameraStopFollowingObject ();
	}

	public bool isFollowingObject ()
	{
		// Turning the component off to stop following also stops Unity calling its Update.
		return enabled;
	}

	public bool isRunningAShortCutScene ()
	{
		// True only while following is off after pointTo or pointToPermenant; once following
		// resumes this returns false again.
		if (currentCameraView.isCutScene && !isFollowingObject ()) {
			return true;
		} else {
			return false;
		}
	}

	public void cameraFollowObject ()
	{
		enabled = true; 
	}

	public void cameraStopFollowingObject ()
	{
		enabled = false; 
	}
	
	public void GameStart ()
	{
		
	}

	private void animateToCurrentCameraView ()
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot ("camera_cutscene");

		iTween.Stop (gameObject, "position");
		iTween.Stop (gameObject, "rotation");
		iTween.RotateTo (gameObject, currentCameraView.cameraRotationValue, cutSceneAnimationTime);
		iTween.MoveTo (gameObject, currentCameraView.cameraPositionValue, cutSceneAnimationTime);
	}
	
	public void pointTo (Vector3 p_position, Vector3 p_rotation, float pTime = 1f)
	{
		cameraStopFollowingObject ();
		currentCameraView.cameraPositionValue = p_position;
		currentCameraView.cameraRotationValue = p_rotation;
		currentCameraView.isCutScene = true;

		animateToCurrentCameraView ();

		// Cancelling both pending invokes means a second pointTo restarts the return timer. With
		// the default pTime of 1, the return starts 1.3 s after the call.
		CancelInvoke ("cameraFollowObject");
		CancelInvoke ("pointBackToMainFollowObject");
		Invoke ("pointBackToMainFollowObject", pTime + cutSceneAnimationTime);
	}

	/// <summary>
	/// Same as pointTo but schedules no return, so the shot holds until pointTo or
	/// pointBackToMainFollowObject runs.
	/// </summary>
	public void pointToPermenant (Vector3 p_position, Vector3 p_rotation)
	{
		cameraStopFollowingObject ();
		currentCameraView.cameraPositionValue = p_position;
		currentCameraView.cameraRotationValue = p_rotation;
		currentCameraView.isCutScene = true;

		animateToCurrentCameraView ();

		CancelInvoke ("cameraFollowObject");
		CancelInvoke ("pointBackToMainFollowObject");

	}

	public void pointBackToMainFollowObject ()
	{
		resetCameraPosWithAnimation ();
		resetCameraRotationWithAnimation ();
		CancelInvoke ("cameraFollowObject");
		// 0.6 s leaves room for the 0.3 s tweens above to finish before following resumes.
		Invoke ("cameraFollowObject", 0.5f + 0.1f);
	}

	public void disableCamera()
	{
		GetComponent<Camera>().enabled = false;
	}

	public void enableCamera()
	{
		GetComponent<Camera>().enabled = true;
	}


	// Returns the euler angles the camera would have at pPosition looking at lookAtObjectPos
	public Vector3 getCameraLookAt (Vector3 pPosition, Vector3 lookAtObjectPos)
	{
		// Moves the real transform to measure LookAt, then restores both position and rotation, so
		// callers only see the returned angles.
		Vector3 oldPos = transform.position;
		Vector3 oldEulerAngles = transform.eulerAngles;
		transform.position = pPosition;
		transform.LookAt (lookAtObjectPos);
		Vector3 newEulerAngles = transform.eulerAngles;
		transform.position = oldPos;
		transform.eulerAngles = oldEulerAngles;
		return newEulerAngles;
	}
	
	private void Update ()
	{
		if (speedValue != 0 && objectToFollow != null) {
		}
	}

	public void resetCameraPosWithAnimation ()
	{
		resetCameraPosWithAnimation (true);
	}

	public void resetCameraPosWithAnimation (bool playSoundEffect)
	{
		if (playSoundEffect) {
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot ("camera_cutscene");
		}
		iTween.Stop (gameObject, "position");
		iTween.MoveTo (gameObject, reCalculateCameraPosition (), cutSceneAnimationTime);
	}

	public void resetCameraRotationWithAnimation ()
	{
		iTween.Stop (gameObject, "rotation");
		// Rotation is computed from the orbit position, not the current one, so it matches where
		// the position tween ends.
		iTween.RotateTo (gameObject, reCalculateCameraRotation (reCalculateCameraPosition ()), cutSceneAnimationTime);
	}

	public void resetCameraPos ()
	{
		iTween.Stop (gameObject, "position");
		iTween.Stop (gameObject, "rotation");
		transform.position = reCalculateCameraPosition ();
	}

	public void resetCameraRotation ()
	{
		iTween.Stop (gameObject, "position");
		iTween.Stop (gameObject, "rotation");
		transform.eulerAngles = reCalculateCameraRotation (reCalculateCameraPosition ());
	}

	[ContextMenu("Recalculate distance")]
	public void refreshDistance ()
	{
		if (objectToFollow != null && isFollowingObject()) {
			// Each call moves at most speedValue * deltaTime; for example 4 * 0.02 = 0.08 units,
			// after which rotation snaps to face the target.
			transform.position = Vector3.MoveTowards (transform.position, reCalculateCameraPosition (), speedValue * Time.deltaTime);
			resetCameraRotation ();
		}
	}

	public Vector3 reCalculateCameraRotation (Vector3 pCamPos)
	{
		return getCameraLookAt (pCamPos, objectToFollow.position);
	}
	
	public Vector3 reCalculateCameraPosition ()
	{
		// Example: radious 4, angle 0 gives offset (4, 3, 0); angle π/2 gives (0, 3, 4).
		distanceFromObject.x = radious * Mathf.Cos (angleDegree);
		distanceFromObject.z = radious * Mathf.Sin (angleDegree);
		distanceFromObject.y = yDistance;
		return objectToFollow.position + distanceFromObject;
	}

	public void smoothMoveToPosition (Vector3 pPosition)
	{
		if (isFollowingObject () && objectToFollow != null) {
			refreshDistance ();
		}
	}

	public Vector3 getCurrentCameraRotation ()
	{
		return transform.eulerAngles;
	}

	public Vector3 getCameraPosFromGO (Vector3 pGOPos)
	{
		// Uses the offset from the last reCalculateCameraPosition call.
		return pGOPos + distanceFromObject;
	}

	public float reCalcAngleBasedOnPos (Vector3 pPosition)
	{
		if (isFollowingObject () && objectToFollow != null) {
			Vector3 displacement = pPosition - objectToFollow.position;
			// Inverts the cos/sin mapping above, giving a radian angle in (-π, π]. It returns 0
			// when not following or when there is no target.
			return (Mathf.Atan2 (displacement.z, displacement.x));
		}

		return 0;
	}

}
