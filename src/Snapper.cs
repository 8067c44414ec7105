// this script will startup the attached element when player clicking the element button
using UnityEngine;

public class Snapper : MonoBehaviour {

	public bool hideAfterTouchFingerUp = true;
	/// <summary>
	/// When set, getFrontPosition measures from this transform instead of from the object's own.
	/// </summary>
	public Transform infrontOfTransform; // eg. door, chest and switchs

	Vector3 fullScaleVal;

	/// <summary>
	/// Distance in world units ahead of the reference transform; Signboard raises it to 1.
	/// </summary>
	public float minDistanceFromSnapper = 0.2f; // will be used on pattern

	public bool isForImmediateExcute;  // used for named triggers eg. character info

	// Use this for initialization
	void Start () {
		gameObject.layer = LayerMask.NameToLayer("Touchable");
		// A child named Snapper is destroyed at start, so nothing under it remains during play.
		if ( transform.FindChild("Snapper") != null) {
			GameObject snapperObject = transform.FindChild("Snapper").gameObject;
			Destroy ( snapperObject );
		}
	}

	/// <summary>
	/// Every handler component present on this object runs in the order listed, so an object
	/// carrying two of them triggers both.
	/// </summary>
	public void Execute ()
	{
		if ( GetComponent<InfoCharacter>() != null) {
			GetComponent<InfoCharacter>().Execute ();
		} 

		if ( GetComponent<EventCharacter>() != null) {
			GetComponent<EventCharacter>().Execute ();
		} 

		if ( GetComponent<EventObject>() != null) {
			GetComponent<EventObject>().Execute ();
		} 

		if (GetComponent<StoryTellerCharacter>() != null) {
			GetComponent<StoryTellerCharacter>().Execute ();
		} 

		if ( GetComponent<ChestBoxes>() != null) {
			GetComponent<ChestBoxes>().Execute ();
		} 

		if (GetComponent<TeleportationPortalTrigger>() != null) {
			GetComponent<TeleportationPortalTrigger>().Execute ();
		} 

		if ( GetComponent<Gate>() != null) {
			GetComponent<Gate>().Execute ();
		}

		if ( GetComponent<HeroPurchaseable>() != null) {
			GetComponent<HeroPurchaseable>().Execute ();
		}

		if ( GetComponent<CheckPoint>() != null ) {
			GetComponent<CheckPoint>().Execute();
		}

		if ( GetComponent<ShootingMiniGame>() != null ) {
			GetComponent<ShootingMiniGame>().Execute();
		}

		if ( GetComponent<Signboard>() != null ) {
			GetComponent<Signboard>().Execute();
		}

		if ( GetComponent<BreakableItem>() != null ) {
			GetComponent<BreakableItem>().Execute();
		}

		if ( GetComponent<TimedSwitch>() != null ) {
			GetComponent<TimedSwitch>().Execute();
		}

		if ( GetComponent<MiniShop>() != null ) {
			GetComponent<MiniShop>().Execute();
		}
	}

	/// <summary>
	/// Returns a point minDistanceFromSnapper along the forward axis of infrontOfTransform when it
	/// is set, or else of this object. Example: at the origin facing +z with the default 0.2, the
	/// result is (0, 0, 0.2).
	/// </summary>
	public Vector3 getFrontPosition()
	{
		if ( infrontOfTransform == null )
		{
			return transform.position + transform.forward * minDistanceFromSnapper;
		} else {
			return infrontOfTransform.position + infrontOfTransform.forward * minDistanceFromSnapper;
		}
	}

	public void hideAnimation () {

	}

	public void animationSecondStep() {

	}
}
