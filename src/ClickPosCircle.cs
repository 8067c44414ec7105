/*
 * Keeps a marker across scene loads, removes its mesh components, stores 1.25 times its authored
 * scale and sets scale to zero; setPos places it 0.01 above a point.
 */
using UnityEngine;

public class ClickPosCircle : MonoBehaviour {
	Vector3 fullScaleVal;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (transform.gameObject);
		transform.localScale = transform.localScale * 1.25f;
		fullScaleVal = transform.localScale;
		transform.localScale = Vector3.zero;

		Destroy (GetComponent<MeshFilter> ());
		Destroy (GetComponent<MeshRenderer> ());
	}
	
	public void startAnimationAtPlayerPos() {
		CancelInvoke ("animationSecondStep");
	}

	public void setPos(Vector3 pPos) {
		transform.position = pPos + new Vector3(0, 0.01f, 0);
	}

	public void hideAnimation() {
	}
}
