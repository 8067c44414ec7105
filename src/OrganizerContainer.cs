/*
 * Lays out this object's active children. SortingDirectionsCaller rebuilds the list from children
 * active in the hierarchy, in sibling order. It then runs the layout chosen by sortType, which
 * sets only their local positions. Start does this once when children exist; after adding,
 * removing or toggling children it has to be called again.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrganizerContainer : MonoBehaviour 
{
	public float xSpacing;
	
	public float ySpacing;
	
	public int imagesPerLine;

	public SortingDirection sortType;

	/// <summary>
	/// Filled only by SortingDirectionsCaller; the layout methods use it as it was last built.
	/// </summary>
	List<Transform> imagesList = new List<Transform>();

	public enum SortingDirection 
	{
		HorizontalCenter,
		Vertical,
		Grid,
		HorizontalToRight,
		HorizontalToLeft
	};

	void Start () 
	{
		if(transform.childCount > 0) {

			SortingDirectionsCaller ();
		}
	}

	/// <summary>
	/// Spreads items symmetrically about x 0. Four items at spacing 100: indexes 2 and 3 go to 50
	/// and 150, and 1 and 0 to -50 and -150. Three items: index 1 at 0, 2 at 100, 0 at -100. With
	/// no items, leftIndex starts at -1 and nothing is placed.
	/// </summary>
	public void horizontalCenterSorting() 
	{
		if (imagesList.Count % 2 == 0) 
		{
			int centerIndex    =  imagesList.Count/2;
			int rightIndex     =  centerIndex;
			int leftIndex      =  centerIndex -1 ;
			float currentRPos  =  xSpacing/2;
			float currentLPos  = -xSpacing/2;

			while (leftIndex >= 0) 
			{
				imagesList[rightIndex].localPosition = new Vector3(currentRPos,0,0);
				rightIndex ++;
				currentRPos  +=  xSpacing;

				imagesList[leftIndex].localPosition = new Vector3(currentLPos,0,0);
				leftIndex --;
				currentLPos  -=  xSpacing;
			}		
		} 
		else 
		{
			int centerIndex = imagesList.Count/2;

			imagesList[centerIndex].localPosition = Vector3.zero;

			int rightIndex  = centerIndex + 1;
			int leftIndex   = centerIndex - 1;
			float currentRPos  =  xSpacing;
			float currentLPos  = -xSpacing;

			while (leftIndex >= 0) 
			{
				imagesList[rightIndex].localPosition = new Vector3(currentRPos,0,0);
				rightIndex ++;
				currentRPos  +=  xSpacing;

				imagesList[leftIndex].localPosition = new Vector3(currentLPos,0,0);
				leftIndex --;
				currentLPos  -=  xSpacing;
			}
		}
	}
	
	/// <summary>
	/// The first item sits at 0 and each next one xSpacing further right: 0, 100, 200 at spacing
	/// 100.
	/// </summary>
	public void horizontalToRightSorting()
	{
		int index = 0;
		float currentPos = 0;
		// With no active child there is nothing to place.
		if(imagesList.Count > 0) imagesList[index].localPosition = Vector3.zero;

		while(index < imagesList.Count) 
		{
			imagesList[index].localPosition = new Vector3(currentPos,0,0);
			index ++;
			currentPos += xSpacing;
		}
	}

	/// <summary>
	/// Mirror of horizontalToRightSorting: 0, -100, -200 at spacing 100.
	/// </summary>
	public void horizontalToLeftSorting() 
	{
		int index = 0;
		float currentPos = 0;
		if(imagesList.Count > 0) imagesList[index].localPosition = Vector3.zero;

		while(index < imagesList.Count) 
		{
			imagesList[index].localPosition = new Vector3(currentPos,0,0);
			index ++;
			currentPos -= xSpacing;
		}
	}

	/// <summary>
	/// Walks back from the last item, so the last sits at y 0 and each earlier one steps down by
	/// xSpacing. Three items at spacing 50 land at -100, -50 and 0 for indexes 0, 1 and 2.
	/// </summary>
	public void verticalSorting() 
	{
		int index = imagesList.Count;
		float currentPos = 0;
		index --;

		while(index >= 0) 
		{
			imagesList[index].localPosition = new Vector3(0,currentPos,0);
			index --;
			currentPos -= xSpacing;
		}
	}

	public void GridSorting() 
	{
		int currentIndex = 0;
		float currentYPos = 0 , currentXPos;

		float totalLineWidth = transform.GetComponent<UIWidget>().width;

		// Column width comes from the widget width and shadows the field. A width of 600 with 3
		// per line gives 200, and x starts at -300 + 100 = -200, so the cells centre at -200, 0
		// and 200.
		float xSpacing = totalLineWidth / imagesPerLine;

		currentXPos = - totalLineWidth/2 + xSpacing/2;

		// imagesPerLine is borrowed as a countdown of free cells in the current row and restored
		// to its set value before each return.
		imagesPerLine = imagesPerLine - 1;

		int backup_imagesPerLine = imagesPerLine;

		int maxImage = imagesList.Count - 1;

		if(maxImage < 0) {
			Debug.LogError("maxImage less than 0");
			imagesPerLine = backup_imagesPerLine + 1;
			return;
		}
	

		// Rows fill left to right and step down by ySpacing: 5 items at 3 per line give a row of
		// 3, then a row of 2 at -ySpacing.
		while (currentIndex <= maxImage) 
		{
			while ((imagesPerLine >=0)  &&  (currentIndex <= maxImage) ) 
			{
				imagesList[currentIndex].localPosition = new Vector3(currentXPos,currentYPos,0);
				
				currentIndex ++;
				imagesPerLine --;
				
				currentXPos += xSpacing;
			}
			currentYPos -= ySpacing;
			currentXPos = - totalLineWidth/2 + xSpacing/2;
			imagesPerLine = backup_imagesPerLine;
		}

		imagesPerLine = backup_imagesPerLine + 1;
	}

	public void SortingDirectionsCaller() 
	{
		imagesList.Clear();

		foreach(Transform child in transform) 
		{
			// Inactive children are skipped and take no slot.
			if(child.gameObject.activeInHierarchy ) {
				imagesList.Add(child);
			}
		}

		switch (sortType) 
		{	
		case SortingDirection.HorizontalCenter :
			horizontalCenterSorting();
			break;
		case SortingDirection.HorizontalToRight :
			horizontalToRightSorting();
			break;
		case SortingDirection.HorizontalToLeft :
			horizontalToLeftSorting();
			break;
		case SortingDirection.Vertical :
			verticalSorting();
			break;
		case SortingDirection.Grid :
			GridSorting ();
			break;
		}
	}

}
