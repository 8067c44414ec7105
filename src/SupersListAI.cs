/*
 * Lists the supers and antis an AI character can use, and returns either a random super or the
 * first anti whose element matches, with -1 when none matches.
 */
using UnityEngine;

public class SupersListAI : MonoBehaviour {
	public int[] availableSupers;
	public int[] availableAntis;
	private Character target;
	
	void Start () {
	
	}
	
	public int getRandomSpecialPower(){
		return availableSupers [Random.Range (0, availableSupers.Length)];
	}

	public int getDefenseIDForElement(string elementName){
		foreach (int antiID in	availableAntis) {
			if(ItemsList.Instance.getItemDetails(antiID).element == elementName){
				return antiID;
			}
		}
		return -1;
	}
}
