/*
 * Scales a sphere trigger up at the selected player, collects overlapping enemies that are ready
 * for combat and, on hide, passes them to a new AreaAttackHandler. Start keeps the object across
 * scene loads, stores 1.25 times the authored scale as full size, sets the scale to zero and
 * removes the mesh components and Rigidbody. hideAnimation snaps to full size and starts
 * animationSecondStep, which one physics step later hands over and clears the list, shrinks the
 * ring and turns the trigger off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AreaAttackCircle : MonoBehaviour {
	Vector3 fullScaleVal;
	List<Character> enemiesList = new List<Character> ();

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (transform.gameObject);
		// Example: an authored scale of (2, 2, 2) gives a full size of (2.5, 2.5, 2.5), the target
		// of later grow tweens.
		transform.localScale = transform.localScale * 1.25f;
		fullScaleVal = transform.localScale;
		transform.localScale = Vector3.zero;
		GetComponent<SphereCollider> ().enabled = false;
		Destroy (GetComponent<Rigidbody> ());
		Destroy (GetComponent<MeshFilter> ());
		Destroy (GetComponent<MeshRenderer> ());
	}
	
	public void startAnimationAtPlayerPos() {
		GetComponent<SphereCollider> ().enabled = true;
		// Destroy only acts at the end of the frame, so a Rigidbody still present is removed and
		// the whole call retried after 0.1 seconds.
		if(GetComponent<Rigidbody> () != null) {
			Destroy (GetComponent<Rigidbody> ());
			Invoke ("startAnimationAtPlayerPos", 0.1f);
			return;
		}
		CancelInvoke ("animationSecondStep");
		iTween.Stop (this.gameObject);
		transform.position = Singleton<InputController>.Instance.selectedPlayer.transform.position + new Vector3(0, 0.01f, 0);
		transform.localScale = Vector3.zero;
		Hashtable scale = iTween.Hash ("scale", fullScaleVal, "time", 1.0f, "easetype", iTween.EaseType.easeOutElastic);
		iTween.ScaleTo (this.gameObject, scale);

		if(GetComponent<Rigidbody> () == null) {
			gameObject.AddComponent<Rigidbody>();	//rigidbodies are for lightmap problem workaround
		}
		GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
	}

	public void setPos(Vector3 pPos) {
		transform.position = pPos + new Vector3(0, 0.01f, 0);
	}

	public void hideAnimation() {
		CancelInvoke ("startAnimationAtPlayerPos");
		CancelInvoke ("animationSecondStep");
		iTween.Stop (this.gameObject);

		GetComponent<SphereCollider> ().enabled = true;
		if(GetComponent<Rigidbody> () == null) {
			gameObject.AddComponent<Rigidbody>();	//rigidbodies are for lightmap problem workaround
		}
		GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;

		transform.localScale = fullScaleVal;
		StartCoroutine (animationSecondStep ());
	}

	public IEnumerator animationSecondStep() {
		
		// Waiting one fixed update lets the full-size trigger register contacts before the list is
		// handed over.
		yield return new WaitForFixedUpdate();
		iTween.Stop (this.gameObject);
		GetComponent<SphereCollider> ().enabled = false;

		if(GetComponent<Rigidbody> () != null) {
			Destroy (GetComponent<Rigidbody> ());
		}
		iTween.ScaleTo(this.gameObject, Vector3.zero, 0.25f);

		GameObject areaAttackHandler = new GameObject ("AreaAttackHandler");
		areaAttackHandler.AddComponent<AreaAttackHandler> ();
		areaAttackHandler.GetComponent<AreaAttackHandler> ().handleEnemiesList (enemiesList);
		enemiesList.Clear ();
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Enemy" && other.GetComponent<Character> ().readyForCombat ()) {
			// Removing first keeps each enemy listed at most once when it enters again.
			enemiesList.Remove (other.GetComponent<Character> ());
			enemiesList.Add (other.GetComponent<Character> ());
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.tag == "Enemy") {
			enemiesList.Remove (other.GetComponent<Character> ());
		}
	}
}
