/*
 * Holds the super a character casts and spawns its effects. loadFromID records the caster and
 * looks up the effect prefab name, swapping multi for single on multi-target items. startSuper
 * spawns that effect. A normal super is parented to the target, whose applier is cleared and then
 * given the super, while an anti is parented to the caster and passed to its AntiApplier.
 * activateWhiteSuper and activateDarkSuper play a charging effect on the caster with a sound and a
 * screen shake.
 */
using UnityEngine;

public class SuperProperties : MonoBehaviour {
	public int superID;
	public float slowMotionStartAfter;
	public float shakeCameraStartAfter;
	public string targetAnimation;
	public Character targetTo;
	public Character parentChar;

	void Start () {
	
	}

	public void loadFromID(Character pParentChar, int pID){
		parentChar = pParentChar;
		superID = pID;
		targetAnimation = ItemsList.Instance.getItemDetails (pID).prefabName;
		if (ItemsList.Instance.isMulti (superID)) {
			targetAnimation = targetAnimation.Replace("multi","single");
		}
	}

	public void startSuper(){

		GameObject targetSuper = SpecialEffectsController.Instance.getSpecialEffectNewCopy (targetAnimation);
		// Local position, rotation and scale are saved before reparenting and restored afterwards.
		// Assigning a parent keeps the world pose, so without this the prefab's own offsets would
		// not apply relative to the new parent.
		Vector3 tempPosition = targetSuper.transform.localPosition;
		Quaternion tempRotation = targetSuper.transform.localRotation;
		Vector3 tempScale = targetSuper.transform.localScale;

		if (!ItemsList.Instance.isAnti(superID)) {
			targetSuper.transform.parent = targetTo.transform;
			// killEffect ends whatever is still running on the target first, so the previous
			// effect's timers and bleed stop before the new super is applied.
			targetTo.GetComponent<SuperApplier> ().killEffect ();
			targetTo.GetComponent<SuperApplier> ().applySuper (superID,parentChar);
            // animationEnder is cleared here and set again below only when the item has a hide
            // animation, so EndEffect only hides effects that have one.
            targetTo.GetComponent<SuperApplier>().animationEnder = null;
        }
		else {
			targetSuper.transform.parent = parentChar.transform;
			parentChar.GetComponent<AntiApplier> ().applyAnti (superID,targetTo);
		}
		
		targetSuper.transform.localPosition = tempPosition;
		targetSuper.transform.localRotation = tempRotation;
		targetSuper.transform.localScale = tempScale;
		targetSuper.AddComponent<SpecialEffectAutoDestroy> ();
		// Items with a hide animation pass true and 5 to StartSuperEffect and are later ended
		// through the applier's animationEnder.
		if (ItemsList.Instance.haveHideAnimation (superID)) {
			targetSuper.GetComponent<SpecialEffectAutoDestroy>().targetAnimation = targetAnimation;
			targetTo.GetComponent<SuperApplier>().animationEnder = targetSuper.GetComponent<SpecialEffectAutoDestroy>();
			targetSuper.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(true,5);
		} else {
			targetSuper.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(false,0);
		}
		
		
		SoundEffectsController.Instance.playSoundEffectOneShot (targetAnimation);
	}

	public void activateWhiteSuper(){
		SoundEffectsController.Instance.playSoundEffectOneShot ("super_energy");
		GameObject targetSuper = SpecialEffectsController.Instance.getSpecialEffectNewCopy ("power");
		Vector3 tempPosition = targetSuper.transform.localPosition;
		Quaternion tempRotation = targetSuper.transform.localRotation;
		Vector3 tempScale = targetSuper.transform.localScale;
		targetSuper.transform.parent = parentChar.transform;
			targetSuper.transform.localPosition = tempPosition;
		targetSuper.transform.localRotation = tempRotation;
		targetSuper.transform.localScale = tempScale;
		targetSuper.AddComponent<SpecialEffectAutoDestroy> ();

		targetSuper.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(false,0);
		GameController.Instance.ShakeScreenAfter (0.1f);
	}

	public void activateDarkSuper(){
		SoundEffectsController.Instance.playSoundEffectOneShot ("super_energy");
		GameObject targetSuper = SpecialEffectsController.Instance.getSpecialEffectNewCopy ("power_dark");
		Vector3 tempPosition = targetSuper.transform.localPosition;
		Quaternion tempRotation = targetSuper.transform.localRotation;
		Vector3 tempScale = targetSuper.transform.localScale;
		targetSuper.transform.parent = parentChar.transform;
		targetSuper.transform.localPosition = tempPosition;
		targetSuper.transform.localRotation = tempRotation;
		targetSuper.transform.localScale = tempScale;
		targetSuper.AddComponent<SpecialEffectAutoDestroy> ();
		
		targetSuper.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(false,0);
		GameController.Instance.ShakeScreenAfter (0.1f);
	}
}
