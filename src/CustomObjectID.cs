using UnityEngine;

/// <summary>
/// An ID set per object in the zone, used in save keys; -1 means it was never set.
/// </summary>
public class CustomObjectID : MonoBehaviour {

	public int mID = -1;
}
