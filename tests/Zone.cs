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

	/// <summary>The zone entered as <see cref="Enter"/> does, then the hero summoned with the action
	/// button.</summary>
	public static Character Summoned(int heroID = 1, Action more = null)
	{
		Enter(heroID, more);
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		return hero;
	}

	public static string ActionLabel() { return World.Label("UI Root/ActionButton/Label"); }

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

	/// <summary>An object of the zone with a box collider.</summary>
	static GameObject Placed(string name, Vector3 position, bool trigger = false)
	{
		GameObject placed = new GameObject(name);
		placed.transform.position = position;
		placed.AddComponent<BoxCollider>().isTrigger = trigger;
		return placed;
	}

	/// <summary>Another zone holding the same objects as SkyFang, and what <paramref name="more"/> places.</summary>
	public static void Another(string zoneName, Action more = null)
	{
		PlayerLoop.RegisterScene(zoneName, () =>
		{
			Place();
			if (more != null) more();
		});
	}

	/// <summary>A chest (its lid, cut-scene camera, lower part and glow) holding that reward view.</summary>
	public static ChestBoxes Chest(int id, Vector3 position, string rewardView)
	{
		GameObject chest = Placed("Chest", position);
		chest.AddComponent<CustomObjectID>().mID = id;
		RotaterAnimation lid = Child(chest, "Lid", position).AddComponent<RotaterAnimation>();
		lid.animationName = "open_chest";
		lid.rotateTo = new Vector3(-100, 0, 0);
		Child(chest, "ChestCamera", position + new Vector3(0, 2, -3)).AddComponent<Camera>();
		Child(chest, "ChestBoxLowerPart", position);
		Child(chest, "Chestbox Glow", position).AddComponent<AnimationSequenceRunner>().autoStart = false;
		chest.AddComponent<Snapper>();
		ChestBoxes box = chest.AddComponent<ChestBoxes>();
		box.rewardPrefab = (GameObject)Resources.Load(rewardView);
		return box;
	}

	/// <summary>A drop view lying in the zone.</summary>
	public static DropItem Drop(string view, Vector3 position)
	{
		GameObject drop = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(view));
		drop.transform.position = position;
		return drop.GetComponent<DropItem>();
	}

	/// <summary>A crate: its intact shell and a group of loose pieces.</summary>
	public static BreakableItem Crate(Vector3 position)
	{
		GameObject crate = Placed("Crate", position);
		Child(crate, "OnePieceBox", position).AddComponent<MeshRenderer>();
		GameObject pieces = Child(crate, "Pieces", position);
		Child(pieces, "Piece", position).AddComponent<Rigidbody>();
		Child(pieces, "Piece", position).AddComponent<Rigidbody>();
		crate.AddComponent<Snapper>();
		return crate.AddComponent<BreakableItem>();
	}

	/// <summary>A locked gate: the gate with its nav obstacle, the key locator the key flies onto and
	/// the cut-scene camera.</summary>
	public static LockedGate LockedDoor(int id, Vector3 position, bool master)
	{
		GameObject group = new GameObject("LockedGate");
		group.transform.position = position;
		GameObject door = Child(group, "Gate", position);
		door.AddComponent<BoxCollider>().size = new Vector3(3, 3, 0.5f);
		door.AddComponent<NavMeshObstacle>();
		door.AddComponent<CustomObjectID>().mID = id;
		GameObject key = Child(group, "Key", position + new Vector3(0, 1, -0.3f));
		key.AddComponent<MeshRenderer>();
		key.AddComponent<RotaterAnimation>().rotateTo = new Vector3(0, 0, 90);
		Child(group, "GateCamera", position + new Vector3(0, 2, -4)).AddComponent<Camera>();
		LockedGate gate = door.AddComponent<LockedGate>();
		gate.isMasterDoor = master;
		return gate;
	}

	/// <summary>A gate to another zone, with its glow.</summary>
	public static Gate Portal(Vector3 position, string zoneName, string spawnName)
	{
		GameObject portal = Placed("Portal", position);
		Child(portal, "portal_glow", position);
		portal.AddComponent<Snapper>();
		Gate gate = portal.AddComponent<Gate>();
		gate.GateGoToZoneName = zoneName;
		gate.nextZonePOSName = spawnName;
		return gate;
	}

	/// <summary>A checkpoint crystal in its trigger.</summary>
	public static CheckPoint Crystal(Vector3 position)
	{
		GameObject crystal = Placed("CheckPoint", position, true);
		crystal.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		return crystal.AddComponent<CheckPoint>();
	}

	/// <summary>A mini-shop selling those items, with a camera framing each.</summary>
	public static MiniShop Shop(Vector3 position, params MiniShopItem.miniShopItemType[] items)
	{
		GameObject shop = Placed("MiniShop", position);
		GameObject cameras = Child(shop, "Cameras", position), shelf = Child(shop, "Items", position);
		foreach (MiniShopItem.miniShopItemType item in items)
		{
			Child(cameras, "Camera", position + new Vector3(0, 2, -3));
			Child(shelf, item.ToString(), position).AddComponent<MiniShopItem>().itemType = item;
		}
		shop.AddComponent<Snapper>();
		return shop.AddComponent<MiniShop>();
	}

	/// <summary>The rate prompt's trigger.</summary>
	public static iTunesReview RatePrompt(Vector3 position)
	{
		return Placed("RatePrompt", position, true).AddComponent<iTunesReview>();
	}

	/// <summary>A shooting mini-game: its camera pose and a bomb thrown along a path.</summary>
	public static ShootingMiniGame MiniGame(Vector3 position, Vector3 from, Vector3 to)
	{
		GameObject game = Placed("ShootingMiniGame", position);
		Child(game, "MiniGameCamera", position + new Vector3(0, 2, -4));
		GameObject bomb = Child(Child(game, "Objects", position), "Bomb", from);
		bomb.AddComponent<MeshRenderer>();
		bomb.AddComponent<BoxCollider>();
		Child(bomb, "Sparks", from).AddComponent<ParticleSystem>();
		bomb.AddComponent<iTweenPath>().nodes.AddRange(new[] { from, to });
		bomb.AddComponent<PathAnimator>().time = 4;
		bomb.AddComponent<ThrowObject>();
		game.AddComponent<Snapper>();
		return game.AddComponent<ShootingMiniGame>();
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

	/// <summary>A puzzle group holding its locked gate (as <see cref="LockedDoor"/> places it); its
	/// plates, switches and boxes are placed under it.</summary>
	public static PuzzleGroup Puzzle(int gateID, Vector3 gatePosition)
	{
		GameObject group = new GameObject("PuzzleGroup");
		LockedDoor(gateID, gatePosition, false).transform.parent.parent = group.transform;
		return group.AddComponent<PuzzleGroup>();
	}

	/// <summary>A plate of the group in the floor (GateButton, SwitchButton or ResetButton); a
	/// switch has an ID, a reset plate the camera of its cut scene.</summary>
	public static T Plate<T>(PuzzleGroup group, Vector3 position, int id = -1) where T : MonoBehaviour
	{
		GameObject plate = Placed(typeof(T).Name, position, true);
		plate.transform.parent = group.transform;
		plate.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.2f, 0.8f);
		if (id != -1) plate.AddComponent<CustomObjectID>().mID = id;
		if (typeof(T) == typeof(ResetButton)) Child(plate, "ResetCamera", position + new Vector3(0, 3, -3)).AddComponent<Camera>();
		return plate.AddComponent<T>();
	}

	/// <summary>A box of the group, a unit cube tagged Box, with its model and its direction buttons,
	/// each on the side it pushes toward.</summary>
	public static Box Box(PuzzleGroup group, int id, Vector3 position)
	{
		GameObject box = Placed("Box", position);
		box.tag = "Box";
		box.transform.parent = group.transform;
		box.AddComponent<CustomObjectID>().mID = id;
		Child(box, "Model", position).AddComponent<MeshRenderer>();
		GameObject buttons = Child(box, "DirectionButtons", position);
		Child(buttons, "Extender", position + Vector3.up).AddComponent<BoxCollider>();
		Child(buttons, "Forward", position + new Vector3(0, 0, 0.6f)).AddComponent<BoxCollider>();
		Child(buttons, "Backward", position + new Vector3(0, 0, -0.6f)).AddComponent<BoxCollider>();
		Child(buttons, "Left", position + new Vector3(-0.6f, 0, 0)).AddComponent<BoxCollider>();
		Child(buttons, "Right", position + new Vector3(0.6f, 0, 0)).AddComponent<BoxCollider>();
		return box.AddComponent<Box>();
	}

	/// <summary>A spell switch of the group (if any), solved by those spells, with the spot its spell lands on
	/// and its animation; a timed one is touchable and turned on by the action button.</summary>
	public static SpellSwitch SpellSwitch(PuzzleGroup group, int id, Vector3 position, bool timed, params int[] spells)
	{
		GameObject spellSwitch = Placed(timed ? "TimedSwitch" : "SpellSwitch", position);
		if (group != null) spellSwitch.transform.parent = group.transform;
		spellSwitch.AddComponent<CustomObjectID>().mID = id;
		Child(spellSwitch, "SpellParent", position + Vector3.up);
		Child(spellSwitch, "PuzzleAnimation", position);
		if (timed)
		{
			spellSwitch.AddComponent<Snapper>();
			spellSwitch.AddComponent<TimedSwitch>();
		}
		SpellSwitch script = spellSwitch.AddComponent<SpellSwitch>();
		script.AllowedSpells = spells;
		return script;
	}

	/// <summary>A lock only that hero class opens, on its gate: the target its shot must reach and the
	/// cut-scene camera.</summary>
	public static WeaponClassLock WeaponLock(Vector3 position, Character.playerClass allowed)
	{
		GameObject gate = new GameObject("WeaponLockGate");
		GameObject lockObject = Child(gate, "WeaponClassLock", position);
		lockObject.AddComponent<BoxCollider>();
		Child(lockObject, "TargetToHit", position + Vector3.up);
		Child(lockObject, "LockCamera", position + new Vector3(0, 2, -4)).AddComponent<Camera>();
		WeaponClassLock weaponLock = lockObject.AddComponent<WeaponClassLock>();
		weaponLock.allowedClass = allowed;
		return weaponLock;
	}

	/// <summary>A pair of teleport portals, active from that story stage, each with the spot the hero
	/// lands on and its effect.</summary>
	public static TeleportationPortalTrigger[] TeleportPortals(int eventNumber, int subEvent, Vector3 first, Vector3 second)
	{
		GameObject pair = new GameObject("Portals");
		var portals = new TeleportationPortalTrigger[2];
		for (int i = 0; i < 2; i++)
		{
			Vector3 position = i == 0 ? first : second;
			GameObject portal = Child(pair, "Portal" + i, position);
			Child(portal, "Position", position + new Vector3(0, 0, -1.5f));
			Child(portal, "TeleportationPortalEffect", position);
			portal.AddComponent<CapsuleCollider>().isTrigger = true;
			portal.AddComponent<Snapper>();
			portals[i] = portal.AddComponent<TeleportationPortalTrigger>();
			portals[i].activateStartingEvent = eventNumber;
			portals[i].activateStartingSubEvent = subEvent;
		}
		return portals;
	}
}
