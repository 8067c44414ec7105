/*
 * Sets mObject to the onEnterLayer layer when the selected player enters this trigger, and to
 * onExitLayer when that player leaves. Other tagged players are ignored.
 */
using UnityEngine;

public class LayerChangeTrigger : MonoBehaviour
{
	public string onEnterLayer;
	public string onExitLayer;
	public GameObject mObject;
	// Use this for initialization
	void Start()
	{
	}

	void OnTriggerEnter (Collider other)
	{
		// The Character check means only the currently selected player changes the layer.
		if(other.tag == "Player" && Singleton<InputController>.Instance.selectedPlayer == other.gameObject.GetComponent<Character>()){
			mObject.layer = LayerMask.NameToLayer(onEnterLayer);
		}
	}

	void OnTriggerExit (Collider other)
	{
			if(other.tag == "Player" && Singleton<InputController>.Instance.selectedPlayer == other.gameObject.GetComponent<Character>()){
			mObject.layer = LayerMask.NameToLayer(onExitLayer);
		}
	}
}
