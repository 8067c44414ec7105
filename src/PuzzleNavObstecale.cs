/*
 * Turns an invisible trigger into a switch for a child NavMeshObstacle: while an object tagged Box
 * is inside, the obstacle is disabled, and it is enabled again when the Box leaves.
 */
using UnityEngine;

public class PuzzleNavObstecale : MonoBehaviour {
	
	void Start () {
		Destroy (GetComponent<MeshFilter>());
		Destroy (GetComponent<MeshRenderer>());
		if ( GetComponent<Rigidbody> () == null )
		{
			// A kinematic, fully frozen Rigidbody lets this trigger receive trigger events without
			// being moved by physics.
			gameObject.AddComponent<Rigidbody>();
		}
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		gameObject.GetComponent<Rigidbody>().isKinematic = true;
		if ( GetComponent<BoxCollider>() == null )
		{
			Singleton<WarningsPopup>.Instance.showWarningMessageBoard("No box collider attached to SwitchButton");
		} else {
			// The collider is shrunk to half a unit per side, so only a box close to the centre
			// counts.
			GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
			GetComponent<BoxCollider>().isTrigger = true;
		}
	}

	void OnTriggerEnter (Collider collision)
	{
		if ( collision.gameObject.tag == "Box" ) {
			GetComponentInChildren<NavMeshObstacle>().enabled = false;
		}
	}

	void OnTriggerExit (Collider collision)
	{
		if ( collision.gameObject.tag == "Box" ) {
			GetComponentInChildren<NavMeshObstacle>().enabled = true;
		}
	}
}
