/*
 * Places the selected player at a named spawn marker among this object's children when a zone
 * loads, in two timed steps. Start registers the instance with GameController and strips the
 * meshes from the markers. movePlayerToPosition sets the position from LevelController's
 * nextZonePOSName, or from the stored checkpoint. 0.1 s later movePlayerToPositionStepTwo grounds
 * and turns the player and restores touch and the camera, and 2 s after that savePlayerPos stores
 * the spot as the checkpoint.
 */
using UnityEngine;

public class PositionsManager : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		Singleton<GameController>.Instance.activeLevelPositionManager = this;

		// Markers only supply transforms, so their mesh components are destroyed and they are not
		// rendered during play.
		foreach (MeshRenderer meshRenderer in this.GetComponentsInChildren<MeshRenderer>()) {
			Destroy(meshRenderer.GetComponent<MeshFilter>());
			Destroy(meshRenderer.GetComponent<MeshRenderer>());
		}
	}

	public void movePlayerToPosition()
	{
		// The reserved name CheckPointPos uses the saved checkpoint instead of a child; the 0.5
		// lift is later settled by moveToGround in step two.
		if (Singleton<LevelController>.Instance.nextZonePOSName == "CheckPointPos") {
			Singleton<InputController>.Instance.selectedPlayer.transform.position = Singleton<SharedStorage>.Instance.getCheckPointPOS() + new Vector3(0, 0.5f, 0);
		} else {
			Transform posObject = this.transform.FindChild(Singleton<LevelController>.Instance.nextZonePOSName);
			// An empty name selects the first child as the default spawn, so this object needs at
			// least one child.
			if (Singleton<LevelController>.Instance.nextZonePOSName == string.Empty) {
				posObject = this.transform.GetChild(0);
			}

			if (posObject == null) {
				Debug.LogError("PositionsManager:: Unable to find position named: " + Singleton<LevelController>.Instance.nextZonePOSName + " in Level named " + Singleton<LevelController>.Instance.currentZoneName);
			} else {
				Singleton<InputController>.Instance.selectedPlayer.transform.position = posObject.position;
			}
		}

		// Example timeline: the player is placed at 0 s, grounded with the camera reset at 0.1 s,
		// and the checkpoint is saved at 2.1 s.
		this.Invoke("movePlayerToPositionStepTwo", 0.1f);
	}

	// used to synchronize ground y
	public void movePlayerToPositionStepTwo()
	{
		if (Singleton<LevelController>.Instance.nextZonePOSName == "CheckPointPos") {
			Singleton<InputController>.Instance.selectedPlayer.moveToGround();
		} else {
			// The marker lookup is repeated here with the same rules as in movePlayerToPosition.
			Transform posObject = this.transform.FindChild(Singleton<LevelController>.Instance.nextZonePOSName);
			if (Singleton<LevelController>.Instance.nextZonePOSName == string.Empty) {
				posObject = this.transform.GetChild(0);
			}

			if (posObject == null) {
				Debug.LogError("PositionsManager:: Unable to find position named: " + Singleton<LevelController>.Instance.nextZonePOSName + " in Level named " + Singleton<LevelController>.Instance.currentZoneName);
			} else {
				Singleton<InputController>.Instance.selectedPlayer.moveToGround();
				// A marker's first child is the point the player turns to face; a marker without
				// children still grounds the player but logs an error.
				if (posObject.childCount == 0) {
					Debug.LogError("PositionsManager:: Unable to find position child: " + Singleton<LevelController>.Instance.nextZonePOSName + " in Level named " + Singleton<LevelController>.Instance.currentZoneName);
				} else {
					Singleton<InputController>.Instance.selectedPlayer.lookAtObject(posObject.GetChild(0));
				}
			}
		}

		// Touch and camera are restored even when the marker lookup failed.
		Singleton<InputController>.Instance.isTouchEnabled = true;
		Singleton<CameraController>.Instance.cameraFollowObject();
		Singleton<CameraController>.Instance.resetCameraPos();
		Singleton<CameraController>.Instance.resetCameraRotation();
		this.Invoke("savePlayerPos", 2f);
	}

	private void savePlayerPos()
	{
		Singleton<SharedStorage>.Instance.setCheckPointPOS(Singleton<InputController>.Instance.selectedPlayer.transform.position);
	}

	/// <summary>
	/// Unlike movePlayerToPosition, this moves and grounds the player at once, with no delay,
	/// checkpoint save or facing step; an empty pName again means the first child.
	/// </summary>
	public void resetPlayerPosition(string pName = "")
	{
		Transform posObject;
		if ( pName == string.Empty ) {
			posObject = this.transform.GetChild(0);
		} else {
			posObject = this.transform.FindChild(pName);
		}

		if (posObject == null) {
			Debug.LogError("PositionsManager:: Unable to find position named: " + Singleton<LevelController>.Instance.nextZonePOSName + " in Level named " + Singleton<LevelController>.Instance.currentZoneName);
		} else {
			Singleton<InputController>.Instance.selectedPlayer.transform.position = posObject.position;
			Singleton<CameraController>.Instance.resetCameraPos();
			Singleton<InputController>.Instance.selectedPlayer.moveToGround();
		}
	}
}
