/*
 * Applies an item's effect on demand. It looks up the item details for the given ID and adds their
 * hpValue to the given character's health when that value is nonzero. It then hands the item's
 * element to the SuperApplier on the same object. The component stays disabled except during that
 * call.
 */
using UnityEngine;

public class AntiApplier : MonoBehaviour 
{
	public int superID;
	public ItemStruct superDetails;
	public CharacterProperties currentProperties;
	private Character fromChar;

	private int bleedsRemaining;

	void Start()
	{
		this.enabled = false;
	}

	public void applyAnti(int pSuperID,Character pFromChar)
	{
		fromChar = pFromChar;
		superID = pSuperID;
		superDetails = Singleton<ItemsList>.Instance.getItemDetails(superID);
		
		Debug.Log ("Appliying super on character ID of super is " + superID);
		this.enabled = true;

		StartEffect();
	}

	void StartEffect()
	{
		//Global HP 
		if(superDetails.hpValue!=0 && fromChar!=null)
		{
			Debug.Log ("<color=green> Applying anti direct hp, value of </color>"+superDetails.hpValue);
			fromChar.increaseHealthBy(superDetails.hpValue);
		}
		
		//All stats based on element
		GetComponent<SuperApplier>().applyAnti(superDetails.element);
		this.enabled = false;
	}
}
