using UnityEngine;

public class AutoDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The object is removed on its first Start, so it never persists into play.
		Destroy (gameObject);
	}
}
