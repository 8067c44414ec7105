/*
 * Computes overall completion, weighted 70% by story events passed and 30% by items unlocked, and
 * shows it on this label truncated to a whole percent.
 */
using UnityEngine;

public class PercantageStatusText : Singleton<PercantageStatusText> 
{
	public float eventsCompletionPercantage ;

	public float itemsCollectableCompletion ;
	
	public int percantageValue ;

	public float gameEventsCount ;

	public float currentStageNumber ;

	public float gameItemsCount ;

	public float collectedItemsCount ;

	public void PercantageStatusUpdate() 
	{
		gameEventsCount       	=  Singleton<EventList>.Instance.getEventsCount();

		// Stage numbers start at 1, so one less is the count of events already passed.
		currentStageNumber    	=  Singleton<SharedStorage>.Instance.getCurrentEvent().eventStageNumber - 1;

		gameItemsCount        	=  Singleton<ItemsList>.Instance.getItemsCount();

		collectedItemsCount   	=  Singleton<ItemsList>.Instance.getUnlockedItemsCount();

		eventsCompletionPercantage =  currentStageNumber / gameEventsCount;

		itemsCollectableCompletion  =  collectedItemsCount / gameItemsCount;

		// With 5 of 10 events and 5 of 20 items: 70 × 0.5 + 30 × 0.25 = 42.5, shown as "42 %".
		percantageValue   =  (int)( 70 * eventsCompletionPercantage + 30 * itemsCollectableCompletion);

		transform.GetComponent<UILabel>().text= percantageValue.ToString() + " %" ;
	}
}
