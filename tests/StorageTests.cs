/*
 * Checks that SharedStorage keeps per-slot values in its save files across a restart, that slots
 * are separate, and that story stages are clamped.
 */
using UnityEngine;
using Xunit;

/// <summary>The save slots and settings file that SharedStorage keeps.</summary>
public class StorageTests
{
	[Fact]
	public void SlotKeepsGoldCheckpointAndStoryStageAcrossRuns()
	{
		World.Fresh();
		SharedStorage storage = SharedStorage.Instance;
		storage.loadGameSave("a");
		// 150 then a decrease of 20.7 must read back as 130, so the 0.7 is not taken off.
		storage.increaseGoldBy(150);
		storage.decreaseGoldBy(20.7f);
		storage.setCheckPoint("Forgotten Woods");
		storage.setCheckPointPOS(new Vector3(1.5f, 2, -3.25f));
		World.MoveStoryTo(3, 1);
		storage.setGameMusic(0.25f);
		storage.setBattleItemLevel(2, 3);

		World.Restart();
		storage = SharedStorage.Instance;
		storage.loadGameSave("a");

		Assert.Equal(130, storage.getCurrentGold());
		Assert.Equal("Forgotten Woods", storage.getCheckPoint());
		Assert.True(storage.isCheckPointPosRecorded());
		Assert.Equal(new Vector3(1.5f, 2, -3.25f), storage.getCheckPointPOS());
		Assert.Equal(3, storage.getCurrentEvent().eventStageNumber);
		Assert.Equal(1, storage.getCurrentEvent().subEventStageNumber);
		Assert.Equal(0.25f, storage.getGameMusic());
		Assert.Equal(3, storage.getBattleItemLevel(2));

		// Slot b was never written, so it reads 0 gold, an empty checkpoint and no recorded
		// position.
		storage.loadGameSave("b");
		Assert.Equal(0, storage.getCurrentGold());
		Assert.Equal(string.Empty, storage.getCheckPoint());
		Assert.False(storage.isCheckPointPosRecorded());
		storage.setBattleItemQuantity(2, 5);
		storage.loadGameSave("b");
		Assert.Equal(5, storage.getBattleItemQuantity(2));
		// Replaces the loaded data with an empty battle item list; addOneBattleitem must then
		// create the entry with quantity 1.
		storage.loadFileFromText("<data><battleItems_details /></data>");
		storage.addOneBattleitem(2);
		Assert.Equal(1, storage.getBattleItemQuantity(2));
	}

	[Fact]
	public void StoryStageIsClampedToTheEventsThatExist()
	{
		World.Fresh();
		SharedStorage storage = SharedStorage.Instance;
		storage.loadGameSave("a");
		// Asking for stage 99.7 must end at one past the last event, sub-stage 2, where the hint
		// text begins with the saved message.
		World.MoveStoryTo(99, 7);
		Assert.Equal(EventList.Instance.getEventsCount() + 1, storage.getCurrentEvent().eventStageNumber);
		Assert.Equal(2, storage.getCurrentEvent().subEventStageNumber);
		Assert.StartsWith("You have saved", EventList.Instance.getCurrentHintMessage());
	}
}
