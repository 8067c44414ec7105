/*
 * Builds small scenes with Zone.Summoned and drives them with World.Do waits, clicks and keys,
 * plus device axes. The scenes hold event characters and objects, signboards, villagers and a
 * guide arrow around a summoned hero. Helpers read the text board's labels, the current EventStage
 * from SharedStorage, and a villager's visibility, animation tag and yaw. Use stands the hero
 * beside a target, checks the action button's label and presses it. Each assertion depends on the
 * waits before it, which set how many seconds of frames have run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The story: event characters, event objects and signboards moving it on, every subscriber
/// refreshing, info villagers, storytellers and the guide arrow, driven through the device.</summary>
public class StoryTests
{
	static string Board(string part) { return GameObject.Find("UI Root/TextBoard/" + part).GetComponent<UILabel>().text; }
	static bool BoardOpen() { return GameObject.Find("UI Root/TextBoard") != null; }
	static EventStage Story() { return SharedStorage.Instance.getCurrentEvent(); }
	/// <summary>
	/// A villager counts as shown only when its collider is enabled and its x scale is above zero.
	/// </summary>
	static bool Shown(Component villager) { return villager.GetComponent<Collider>().enabled && villager.transform.localScale.x > 0; }
	/// <summary>
	/// Compares the tag of layer 0's current state with the Walking hash; every other tag reads as
	/// Idle.
	/// </summary>
	static string Playing(Component villager) { return villager.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).tagHash == Animator.StringToHash("Walking") ? "Walking" : "Idle"; }
	/// <summary>The yaw of the villager's mesh, which turns towards its FaceChild while it stands.</summary>
	static float Facing(Component villager) { return villager.GetComponentInChildren<Animator>().transform.eulerAngles.y; }

	/// <summary>The hero is put beside the object, whose action the action button names and runs.</summary>
	static void Use(Character hero, Component target, string label)
	{
		// One unit to the target's −x side. The 0.5 s wait lets the action button pick up the
		// target before its label is read. The 1.5 s wait after the click lets the board or action
		// open.
		hero.transform.position = target.transform.position + new Vector3(-1, 0, 0);
		World.Do("wait 0.5");
		Assert.Equal(label, Zone.ActionLabel());
		World.Do("click UI Root/ActionButton");
		World.Do("wait 1.5");
	}

	/// <summary>
	/// At stage 1.0 only the init-stage elder is shown. The drop's rotating child and the portal
	/// glow are off. Talking shows the board in a short cut scene with the camera not following.
	/// Closing the board sets sub-stage 1, destroys the ruin through its EventDestroyer, and
	/// switches on the drop and the portal glow. Stepping onto the drop gives its ChangeEvent
	/// reward, stage 1.2. After 1.5 s the elder is hidden and its final-stage form is shown.
	/// </summary>
	[Fact]
	public void TalkingToAnEventCharacterMovesTheStoryOnAndEverySubscriberRefreshes()
	{
		EventCharacter elder = null, elderAtTheEnd = null;
		GameObject ruin = null;
		DropItem drop = null;
		Gate gate = null;
		Character hero = Zone.Summoned(1, () =>
		{
			elder = Zone.EventCharacter(1, EventCharacter.CharacterStage.initStage, new Vector3(14, 0, 10));
			Zone.Changer(elder, 1, 1);
			elderAtTheEnd = Zone.EventCharacter(1, EventCharacter.CharacterStage.finalStage, new Vector3(14, 0, 14));
			ruin = new GameObject("Ruin");
			EventDestroyer destroyer = ruin.AddComponent<EventDestroyer>();
			destroyer.eventID = 1;
			destroyer.subEventID = 1;
			drop = Zone.Drop("Money/Prefabs/coin_bag", new Vector3(0, 0, 20));
			drop.activateStartingEvent = 1;
			drop.activateStartingSubEvent = 1;
			drop.dropReward.reward = Reward.RewardTypes.ChangeEvent;
			Zone.Changer(drop, 1, 2);
			gate = Zone.Portal(new Vector3(20, 0, 20), "ForgettenWoods", null);
			gate.activateStartingEvent = 1;
			gate.activateStartingSubEvent = 1;
		});
		Assert.True(Shown(elder));
		Assert.Equal(90, Facing(elder), 1);
		Assert.False(Shown(elderAtTheEnd));
		Assert.False(drop.rotatingChild.gameObject.activeSelf);
		Assert.False(gate.transform.Find("portal_glow").gameObject.activeSelf);

		Use(hero, elder, "Talk");
		Assert.False(CameraController.Instance.isFollowingObject());
		Assert.True(CameraController.Instance.isRunningAShortCutScene());
		Assert.Equal("The Broken Sky", Board("InfoCharTitle"));
		Assert.StartsWith("The sky broke open", Board("InfoTextSpace"));
		World.Do("key Space");
		World.Do("wait 1");
		Assert.False(BoardOpen());
		Assert.True(CameraController.Instance.isFollowingObject());
		Assert.Equal(1, Story().subEventStageNumber);
		// Unity's overloaded == reports a destroyed object as null even though the variable still
		// holds it.
		Assert.True(ruin == null);
		Assert.True(drop.rotatingChild.gameObject.activeSelf);
		Assert.True(gate.transform.Find("portal_glow").gameObject.activeSelf);
		Assert.True(Shown(elder));
		Assert.False(Shown(elderAtTheEnd));

		hero.transform.position = drop.transform.position;
		World.Do("wait 0.5");
		Assert.Equal(2, Story().subEventStageNumber);
		World.Do("wait 1.5");
		Assert.False(Shown(elder));
		Assert.True(Shown(elderAtTheEnd));
	}

	/// <summary>
	/// The sign's 300 numbers span more than one page. A tap on the board texture turns the page
	/// without moving the story. Space ends the reading, and the sign's changer sets stage 1.2,
	/// which swaps the elder for its final form and shows the final-stage scroll. Reading the
	/// scroll sets event 2 stage 0 and hides the event-1 final-stage items. The event-2 hunter
	/// appears only after the story reaches 2.1.
	/// </summary>
	[Fact]
	public void ASignboardPagedByTapAndActionButtonAndAnEventObjectMoveTheStoryOn()
	{
		EventCharacter elder = null, elderAtTheEnd = null, hunterAtTheEnd = null;
		EventObject scroll = null;
		Signboard sign = null;
		Character hero = Zone.Summoned(2, () =>
		{
			elder = Zone.EventCharacter(1, EventCharacter.CharacterStage.initStage, new Vector3(14, 0, 10));
			elderAtTheEnd = Zone.EventCharacter(1, EventCharacter.CharacterStage.finalStage, new Vector3(14, 0, 14));
			scroll = Zone.EventObject(1, EventObject.ObjectStage.finalStage, new Vector3(5, 0, 5));
			Zone.Changer(scroll, 2, 0);
			hunterAtTheEnd = Zone.EventCharacter(2, EventCharacter.CharacterStage.finalStage, new Vector3(0, 0, 20));
			sign = Zone.Signboard("Old sign", string.Join(" ", Enumerable.Range(1, 300)), new Vector3(0, 0, 10));
			Zone.Changer(sign, 1, 2);
		});
		Assert.False(Shown(scroll));

		Use(hero, sign, "Read");
		Assert.Equal("Old sign", Board("InfoCharTitle"));
		Assert.StartsWith("1 2 3", Board("InfoTextSpace"));
		World.Do("click UI Root/TextBoard/TextBoardTexture");
		World.Do("wait 1");
		Assert.False(Board("InfoTextSpace").StartsWith("1 2"));
		Assert.Equal(0, Story().subEventStageNumber);
		World.Do("key Space");
		World.Do("wait 1.5");
		Assert.False(BoardOpen());
		Assert.Equal(2, Story().subEventStageNumber);
		Assert.False(Shown(elder));
		Assert.True(Shown(elderAtTheEnd));
		Assert.True(Shown(scroll));

		Use(hero, scroll, "Read");
		Assert.Equal("The Broken Sky", Board("InfoCharTitle"));
		World.Do("key Space");
		World.Do("wait 1");
		Assert.Equal(2, Story().eventStageNumber);
		Assert.False(Shown(scroll));
		Assert.False(Shown(elderAtTheEnd));
		Assert.False(Shown(hunterAtTheEnd));
		World.MoveStoryTo(2, 1);
		World.Do("wait 0.5");
		Assert.True(Shown(hunterAtTheEnd));
	}

	/// <summary>
	/// The walking guard (info 2) is hidden at the start while the standing farmer (info 1) is
	/// shown. At stage 1.2 the guard appears at its second point, idles, then walks back to its
	/// first point. Talking holds it in place. About 2 s after the board closes it walks again. At
	/// stage 3.0 it is hidden with its animator object switched off.
	/// </summary>
	[Fact]
	public void AnInfoVillagerWalksAndTalksOnlyBetweenItsEvents()
	{
		InfoCharacter guard = null, farmer = null;
		Character hero = Zone.Summoned(3, () =>
		{
			guard = Zone.Villager<InfoCharacter>(new Vector3(14, 0, 10), new Vector3(14, 0, 13));
			guard.dummyInfoID = 2;
			guard.walk = true;
			farmer = Zone.Villager<InfoCharacter>(new Vector3(0, 0, 20), new Vector3(2, 0, 20));
			farmer.dummyInfoID = 1;
		});
		Assert.False(Shown(guard));
		Assert.True(Shown(farmer));
		Assert.Equal(90, Facing(farmer), 1);
		// Passing true includes inactive children, so the hidden guard's mesh material can still
		// be read.
		Assert.Equal("Guard", guard.GetComponentInChildren<SkinnedMeshRenderer>(true).sharedMaterial.name);

		World.MoveStoryTo(1, 2);
		World.Do("wait 4.5");
		Assert.True(Shown(guard));
		Assert.True(Vector3.Distance(new Vector3(14, 0, 13), guard.transform.position) < 0.2f);
		Assert.Equal("Idle", Playing(guard));
		World.Do("wait 2.5");
		Assert.Equal("Walking", Playing(guard));
		World.Do("wait 4");
		Assert.True(Vector3.Distance(new Vector3(14, 0, 10), guard.transform.position) < 0.2f);

		Use(hero, guard, "Talk");
		Assert.Equal("Guard", Board("InfoCharTitle"));
		Assert.StartsWith("The road", Board("InfoTextSpace"));
		Vector3 standing = guard.transform.position;
		World.Do("key Space");
		World.Do("wait 0.5");
		Assert.Equal(standing, guard.transform.position);
		World.Do("wait 2");
		Assert.Equal("Walking", Playing(guard));

		World.MoveStoryTo(3, 0);
		World.Do("wait 1.5");
		Assert.False(Shown(guard));
		Assert.False(guard.GetComponentInChildren<Animator>(true).gameObject.activeSelf);
	}

	/// <summary>
	/// The storyteller's board lists three questions and a closing option. Choosing option 2 shows
	/// that answer after 3.5 s. Space then returns to the options with the board still open and
	/// touch input off. Option 4 closes the board and turns touch input back on.
	/// </summary>
	[Fact]
	public void AStorytellerOffersItsThreeQuestionsAndGivesEachAnswer()
	{
		StoryTellerCharacter teller = null;
		Character hero = Zone.Summoned(1, () =>
		{
			teller = Zone.Villager<StoryTellerCharacter>(new Vector3(14, 0, 10), new Vector3(16, 0, 10));
			teller.storyTellerID = 1;
		});
		Assert.Equal(90, Facing(teller), 1);
		Use(hero, teller, "Talk");
		Assert.Equal("Elder", Board("InfoCharTitle"));
		Assert.StartsWith("Sit, hero.", Board("InfoTextSpace"));
		Assert.Equal(new[] { "What is the rift?", "Who is the Oracle?", "How do I close it?", "That's all, thank you." },
			Enumerable.Range(1, 4).Select(option => Board("Option_" + option + "/Text")));

		World.Do("click UI Root/TextBoard/Option_2");
		World.Do("wait 3.5");
		Assert.Equal("Once the keeper of the Tower of Truth. He wanted all knowledge and found only darkness.", Board("InfoTextSpace"));
		World.Do("key Space");
		World.Do("wait 1");
		Assert.True(BoardOpen());
		Assert.False(InputController.Instance.isTouchEnabled);
		World.Do("click UI Root/TextBoard/Option_4");
		World.Do("wait 1");
		Assert.False(BoardOpen());
		Assert.True(InputController.Instance.isTouchEnabled);
	}

	/// <summary>
	/// The arrow is still off after 1.5 s idle and on after 2.5 s, scaled up and yawed 90 degrees
	/// towards the event character at x = 20. Half a second of forward input hides it, and 1.5 s
	/// after stopping it is still hidden. Placed two units from the character, the hero gets no
	/// arrow even after 3 s.
	/// </summary>
	[Fact]
	public void AfterThreeIdleSecondsOutOfCombatTheGuideArrowPointsAtTheEventUntilTheHeroMoves()
	{
		GuideArrow arrow = null;
		Character hero = Zone.Summoned(1, () =>
		{
			arrow = Zone.GuideArrow();
			Zone.EventCharacter(1, EventCharacter.CharacterStage.initStage, new Vector3(20, 0, 10));
		});
		World.Do("wait 1.5");
		Assert.False(arrow.gameObject.activeSelf);
		World.Do("wait 1");
		Assert.True(arrow.gameObject.activeSelf);
		Assert.True(arrow.transform.localScale.x > 0.5f);
		Assert.Equal(90, arrow.transform.eulerAngles.y, 1);

		Input.device.SetAxis("Vertical", 1);
		World.Do("wait 0.5");
		Input.device.SetAxis("Vertical", 0);
		World.Do("wait 1.5");
		Assert.False(arrow.gameObject.activeSelf);

		hero.transform.position = new Vector3(18, 0, 10);
		World.Do("wait 3");
		Assert.False(arrow.gameObject.activeSelf);
	}
}
