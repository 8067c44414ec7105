using System;
using UnityEngine;

/// <summary>A zone's objects, placed as the zone's scene would hold them: scenes are not written.
/// The game itself is started through the start program's first scene.</summary>
public static class Zone
{
	public static Character hero;

	/// <summary>A new save on slot A with that hero continues into SkyFang, which holds the zone's
	/// objects (and what <paramref name="more"/> places); then runs until the summon is offered.</summary>
	public static Character Enter(int heroID, Action more = null)
	{
		World.Fresh();
		SharedStorage.Instance.loadGameSave("a");
		SharedStorage.Instance.setPlayerName(heroID);
		PlayerLoop.RegisterScene("SkyFang", () =>
		{
			Place();
			if (more != null) more();
		});
		World.Do("wait 1");
		World.Do("click UI Root/GameLogo/SaveSlotA");
		World.Do("wait 6");
		return hero;
	}

	/// <summary>The optimizer, the spawn points, the light, the ground and the hero.</summary>
	static void Place()
	{
		new GameObject("RobotOptmizer").AddComponent<RobotOptmizer>();

		GameObject positions = new GameObject("Positions");
		GameObject spawn = Child(positions, "GameBegin", new Vector3(10, 0, 10));
		Child(spawn, "Face", new Vector3(10, 0, 12));
		positions.AddComponent<PositionsManager>();

		GameObject light = new GameObject("Sun");
		light.tag = "GlobalLight";
		light.AddComponent<Light>();

		GameObject ground = new GameObject("Ground");
		ground.layer = LayerMask.NameToLayer("Touchable");
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		ground.AddComponent<GroundFootStep>().mFootStep = GroundFootStep.footStepAudioType.Wood;

		GameObject heroObject = new GameObject("Player");
		heroObject.tag = "Player";
		Child(heroObject, "Hero", Vector3.zero);
		Child(heroObject, "UnderPlayerSelector", Vector3.zero);
		heroObject.AddComponent<CharacterController>();
		hero = heroObject.AddComponent<Character>();
	}

	public static GameObject Child(GameObject parent, string name, Vector3 position)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.position = position;
		return child;
	}
	/// <summary>A villager of the zone (event character, info villager or storyteller): touchable
	/// through its collider and snapper, facing its FaceChild, the far end of its walk.</summary>
	public static T Villager<T>(Vector3 position, Vector3 face) where T : MonoBehaviour
	{
		GameObject villager = new GameObject(typeof(T).Name);
		villager.transform.position = position;
		villager.AddComponent<CapsuleCollider>();
		villager.AddComponent<Snapper>();
		Child(villager, "FaceChild", face);
		return villager.AddComponent<T>();
	}

	/// <summary>A story character of that event and stage, standing and facing along +x.</summary>
	public static EventCharacter EventCharacter(int eventID, EventCharacter.CharacterStage stage, Vector3 position)
	{
		EventCharacter character = Villager<EventCharacter>(position, position + new Vector3(2, 0, 0));
		character.eventID = eventID;
		character.mCharacterStage = stage;
		return character;
	}

	/// <summary>An event object (a scroll, a relic) whose model holds its mesh renderer.</summary>
	public static EventObject EventObject(int eventID, EventObject.ObjectStage stage, Vector3 position)
	{
		GameObject eventObject = new GameObject("EventObject");
		eventObject.transform.position = position;
		eventObject.AddComponent<CapsuleCollider>();
		eventObject.AddComponent<Snapper>();
		Child(eventObject, "Model", position).AddComponent<MeshRenderer>();
		EventObject script = eventObject.AddComponent<EventObject>();
		script.eventID = eventID;
		script.mObjectStage = stage;
		return script;
	}

	public static Signboard Signboard(string title, string text, Vector3 position)
	{
		GameObject board = new GameObject("Signboard");
		board.transform.position = position;
		board.AddComponent<BoxCollider>();
		board.AddComponent<Snapper>();
		Signboard signboard = board.AddComponent<Signboard>();
		signboard.singboardTitleText = title;
		signboard.singboardText = text;
		return signboard;
	}

	/// <summary>Moves the story to that stage when the object's owner runs it.</summary>
	public static EventChanger Changer(Component owner, int eventNumber, int subEvent)
	{
		EventChanger changer = owner.gameObject.AddComponent<EventChanger>();
		changer.newEventNumber = eventNumber;
		changer.newSubEventNumber = subEvent;
		return changer;
	}

	/// <summary>The hero's guide arrow, a child of the hero.</summary>
	public static GuideArrow GuideArrow()
	{
		return Child(hero.gameObject, "GuideArrow", hero.transform.position + Vector3.up * 2).AddComponent<GuideArrow>();
	}
}
