/*
 * Moves its object to the Touchable layer and, when clicked outside a short cut scene, calls the
 * method named triggerMethodeName on triggerObject with no delay.
 */
using UnityEngine;
public class Button3D : MonoBehaviour {
	public MonoBehaviour triggerObject;
	public string triggerMethodeName;

	// Use this for initialization
	void Start () {
		this.gameObject.layer = LayerMask.NameToLayer ("Touchable");
		if(this.GetComponent<BoxCollider>() == null) {
			Debug.LogError("Warning, a 3D button without a collider");
		}
	}

	public void onButtonClicked() {
		if (Singleton<CameraController>.Instance.isRunningAShortCutScene ()) {
			return;
		}
		triggerObject.Invoke (triggerMethodeName, 0);
	}
}
