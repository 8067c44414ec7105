using UnityEngine;

/// <summary>
/// A group of chests of which only maxChestBoxes may be opened: once that many are open, the
/// others are put away.
/// </summary>
public class ChestBoxesGroup : MonoBehaviour {

	public int maxChestBoxes = 1;

	public void reCheckMaxChestBoxes()
	{
		ChestBoxes[] chestBoxes = GetComponentsInChildren<ChestBoxes>();
		int openedCount = 0;
		foreach (ChestBoxes chestBox in chestBoxes)
		{
			if (chestBox.isChestOpen())
			{
				openedCount++;
			}
		}
		if (openedCount < maxChestBoxes)
		{
			return;
		}
		foreach (ChestBoxes chestBox in chestBoxes)
		{
			if (!chestBox.isChestOpen())
			{
				Singleton<ActionButton>.Instance.cleanListFromObject(chestBox.gameObject);
				chestBox.gameObject.SetActive(false);
			}
		}
	}
}
