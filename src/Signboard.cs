/*
 * Shows a titled text board when activated: the player turns to the sign, the camera cuts to it,
 * the board appears 0.8 s later, and on close the camera returns and any EventChanger on the
 * object runs.
 */
using UnityEngine;

public class Signboard : MonoBehaviour {

	public string singboardTitleText;
	public string singboardText;

	// Use this for initialization
	void Start () {
		// Requires a Snapper on the same object; the distance of 1 places the front point one unit
		// ahead of the sign.
		GetComponent<Snapper>().minDistanceFromSnapper = 1f;
	}

	public void Execute ()
	{
		Singleton<InputController>.Instance.selectedPlayer.lookAtObjectSmoothly(this.transform);
		CameraDialogCutScene.pointToNearestPoint(this.transform, true, 1f);

		Invoke("showMessageBoard", 0.8f);
	}

	public void showMessageBoard ()
	{
		Singleton<TextBoard>.Instance.showTextBoard(singboardTitleText, singboardText, this);
	}

	public void MessageBoardClosedCallback() {
		Singleton<CameraController>.Instance.pointBackToMainFollowObject ();
		if (GetComponent<EventChanger> () != null) {
			GetComponent<EventChanger> ().Excute ();
		}
	}
}
