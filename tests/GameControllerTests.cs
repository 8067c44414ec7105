/*
 * Checks GameController's story subscribers and EventChanger in a fresh world with save "a"
 * loaded, counting notifications in a Listener and reading the stage back from SharedStorage.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>GameController's story event subscribers and combat mode.</summary>
public class GameControllerTests
{
	public class Listener : MonoBehaviour
	{
		public int told;
		public bool leaveWhenTold;
		public void GameEventUpdated()
		{
			told++;
			if (leaveWhenTold) GameController.Instance.deSubscribeToGameEventChanges(this);
		}
	}

	[Fact]
	public void StoryChangeTellsEverySubscriberOnce()
	{
		World.Fresh();
		SharedStorage.Instance.loadGameSave("a");
		Listener stays = new GameObject("stays").AddComponent<Listener>();
		Listener leaves = new GameObject("leaves").AddComponent<Listener>();
		leaves.leaveWhenTold = true;
		// stays is subscribed twice but is told once, and leaves removes itself while being told.
		GameController.Instance.subscribeToGameEventChanges(stays);
		GameController.Instance.subscribeToGameEventChanges(stays);
		GameController.Instance.subscribeToGameEventChanges(leaves);

		World.MoveStoryTo(2, 0);
		// Two story moves before the loop runs give each subscriber one notification.
		World.MoveStoryTo(2, 1);
		PlayerLoop.Run(0.5f);
		Assert.Equal(1, stays.told);
		Assert.Equal(1, leaves.told);

		Object.Destroy(stays.gameObject);
		// The destroy needs a step to take effect; leaves, off the list, is not told again.
		PlayerLoop.Step();
		World.MoveStoryTo(3, 0);
		PlayerLoop.Run(0.5f);
		Assert.Equal(1, leaves.told);
	}

	[Fact]
	public void EventChangerOnlyMovesTheStoryForward()
	{
		World.Fresh();
		SharedStorage.Instance.loadGameSave("a");
		EventChanger changer = new GameObject("changer").AddComponent<EventChanger>();
		changer.newEventNumber = 2;
		changer.newSubEventNumber = 1;
		changer.Excute();
		Assert.Equal(2, SharedStorage.Instance.getCurrentEvent().eventStageNumber);
		World.MoveStoryTo(4, 0);
		// With the story at stage 4, a changer for stage 2 leaves it at 4.
		changer.Excute();
		Assert.Equal(4, SharedStorage.Instance.getCurrentEvent().eventStageNumber);
	}
}
