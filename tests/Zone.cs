using System;
using UnityEngine;

/// <summary>A zone's objects, placed as the zone's scene would hold them: scenes are not written.
/// The game itself is started through the start program's first scene.</summary>
public static class Zone
{
	public static Character hero;

	/// <summary>A new save on slot A with that hero continues into SkyFang (or the checkpoint zone
	/// given), which holds the zone's objects (and what <paramref name="more"/> places); then runs
	/// until the summon is offered.</summary>
	public static Character Enter(int heroID, Action more = null, string zoneName = "SkyFang")
	{
		World.Fresh();
		SharedStorage.Instance.loadGameSave("a");
		SharedStorage.Instance.setPlayerName(heroID);
		if (zoneName != "SkyFang") SharedStorage.Instance.setCheckPoint(zoneName);
		PlayerLoop.RegisterScene(zoneName, () =>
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

	/// <summary>An enemy or boss as the zone holds it: a copy of Characters/Monestors/Prefabs/NAME.</summary>
	public static Character Enemy(string name, Vector3 position)
	{
		GameObject enemy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Characters/Monestors/Prefabs/" + name, typeof(GameObject)));
		enemy.transform.position = position;
		return enemy.GetComponent<Character>();
	}

	/// <summary>An EnemyTriggerZone or BossTriggerZone: a trigger box that wide and deep, 4 high.</summary>
	public static T TriggerZone<T>(Vector3 position, float size) where T : Component
	{
		GameObject zone = new GameObject(typeof(T).Name);
		zone.transform.position = position;
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(size, 4, size);
		return zone.AddComponent<T>();
	}

	public static void EnemySpawner(Vector3 position, bool isForBoss, params string[] enemies)
	{
		GameObject spawner = new GameObject("RandomEnemySpawner");
		spawner.transform.position = position;
		RandomEnemySpawner spawn = spawner.AddComponent<RandomEnemySpawner>();
		spawn.randomEnemiesList = enemies;
		spawn.isForBoss = isForBoss;
	}

	/// <summary>A spell switch with its ID, its spell and animation children and the spells it takes.</summary>
	public static SpellSwitch SpellSwitch(Vector3 position, int objectID, params int[] allowedSpells)
	{
		GameObject spellSwitch = new GameObject("SpellSwitch");
		spellSwitch.transform.position = position;
		spellSwitch.AddComponent<BoxCollider>();
		spellSwitch.AddComponent<CustomObjectID>().mID = objectID;
		Child(spellSwitch, "SpellParent", position + Vector3.up);
		Child(spellSwitch, "PuzzleAnimation", position);
		SpellSwitch component = spellSwitch.AddComponent<SpellSwitch>();
		component.AllowedSpells = allowedSpells;
		return component;
	}
}
