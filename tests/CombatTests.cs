/*
 * Drives fights in a zone through the World, Zone and Input.device helpers and checks health,
 * mana, character states, kill counts and the camera. Fight and Summoned build the same layout
 * every time: an EnemyTriggerZone at (10,0,4) with the named enemies in a diagonal row beside it,
 * plus whatever an optional callback adds. So tests differ only in hero ID, enemies and extras.
 * Learn writes spells into the save, and ShowSpells pauses and resumes so the quick slots show
 * them. Health figures follow the bar asserts: a Rift Crawler has 80 at most and a Marsh Witch
 * 120.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Fights in a zone: the hero's attacks, enemies woken by trigger zones and spawners, supers,
/// death and drops, and spells from the quick slots. Clips fire no events here, so a test fires the
/// animation events (CharacterAnimationEventsHandler) at the times the clips would.</summary>
public class CombatTests
{
	/// <summary>
	/// The animation events live on the character's blender object, not on the Character, so tests
	/// fetch the handler there and fire its events by hand.
	/// </summary>
	static CharacterAnimationEventsHandler Events(Character character) { return character.currentProperties.characterBlender.GetComponent<CharacterAnimationEventsHandler>(); }
	/// <summary>
	/// Fill is read from the foreground's x scale, so a crawler at 79 of 80 health shows 79/80 =
	/// 0.9875.
	/// </summary>
	static float Bar(Character enemy) { return enemy.currentProperties.currentHealthBar.barForeground.localScale.x; }
	static float HP(Character character) { return character.currentProperties.characterHealth; }

	/// <summary>The hero walks forward (away from the camera) for a second, or back with -1.</summary>
	static void Walk(float axis)
	{
		// Zeroing the axis after one second keeps the walk bounded; left at 1, the hero would keep
		// walking through later waits.
		Input.device.SetAxis("Vertical", axis);
		World.Do("wait 1");
		Input.device.SetAxis("Vertical", 0);
	}

	/// <summary>SkyFang with an EnemyTriggerZone ahead of the spawn point holding the enemies, a drops
	/// controller and what <paramref name="more"/> places; the hero is summoned, walks into the zone
	/// and the enemies come to it.</summary>
	static Character[] Fight(int heroID, Action more, params string[] enemies)
	{
		Character[] placed = Summoned(heroID, more, enemies);
		Walk(1);
		// The extra four seconds let the woken enemies close in before the test acts.
		World.Do("wait 4");
		return placed;
	}

	static Character[] Summoned(int heroID, Action more, params string[] enemies)
	{
		Character[] placed = new Character[enemies.Length];
		Zone.Summoned(heroID, () =>
		{
			Zone.TriggerZone<EnemyTriggerZone>(new Vector3(10, 0, 4), 6);
			// For i = 0, 1, 2 the enemies stand at (8,0,2), (10,0,3) and (12,0,4), near the
			// trigger zone and ahead of the spawn point.
			for (int i = 0; i < enemies.Length; i++) placed[i] = Zone.Enemy(enemies[i], new Vector3(8 + 2 * i, 0, 2 + i));
			if (more != null) more();
		});
		// placed is filled inside the setup callback, so its entries are only set once
		// Zone.Summoned has run that callback.
		return placed;
	}

	/// <summary>The save holds these spells in quick slots 1, 2, ...</summary>
	static void Learn(params int[] spells)
	{
		// Slots count from 1: Learn(6, 3) puts spell 6 in slot 1 and spell 3 in slot 2, which
		// clicks on SuperItemsContainer/1 and /2 then cast.
		for (int i = 0; i < spells.Length; i++) SharedStorage.Instance.setSpellItem(i + 1, spells[i]);
	}

	/// <summary>A pause and resume shows the learned spells on the quick slots.</summary>
	static void ShowSpells()
	{
		World.Do("key Escape");
		World.Do("wait 1");
		World.Do("click UI Root/MenuPopup");
		World.Do("wait 1");
	}

	[Fact]
	public void TheActionButtonHitsTheNearestEnemyInReachAndABowShotFliesToIt()
	{
		// The crawler is nearer the hero than the witch, so the action button's hit lands on it:
		// 80 to 79, bar 79/80, while the witch keeps 120.
		Character[] enemies = Fight(1, null, "Rift Crawler", "Marsh Witch");
		World.Do("click UI Root/ActionButton");
		World.Do("wait 0.1");
		Events(Zone.hero).runEffect1();
		Assert.Equal(79, HP(enemies[0]));
		Assert.Equal(79f / 80, Bar(enemies[0]));
		Assert.Equal(120, HP(enemies[1]));

		// A second Fight starts over with hero 2, whose Space attack is a bow shot; the events are
		// fired in the order the bow clip would raise them.
		Character witch = Fight(2, null, "Marsh Witch")[0];
		World.Do("key Space");
		World.Do("wait 0.1");
		Assert.Same(witch, Zone.hero.currentProperties.targetBasicAttack);
		Events(Zone.hero).playHunterBowAnimation();
		Events(Zone.hero).attachHunterArrowToRightHand();
		Events(Zone.hero).fireBulletOnTarget();
		// The shot counts as a hit at once, and the arrow hits again when it lands.
		Assert.Equal(119, HP(witch));
		GameObject arrow = GameObject.Find("Arrow(Clone)");
		float distance = Vector3.Distance(arrow.transform.position, witch.transform.position);
		World.Do("wait 0.05");
		// A smaller distance 0.05 s later shows the arrow is flying toward the witch rather than
		// standing still.
		Assert.True(Vector3.Distance(arrow.transform.position, witch.transform.position) < distance);
		World.Do("wait 0.5");
		// Landing takes the second point: 120, then 119 on firing, then 118 on impact.
		Assert.Equal(118, HP(witch));
		Assert.Equal(118f / 120, Bar(witch));
	}

	[Fact]
	public void AZoneWakesItsEnemiesForTheHeroTheyHitItAndAfterItDiesTheGameGoesOnAndTheZoneRests()
	{
		// The second zone at (10,0,16) lies behind the spawn point at (10,0,10) with its own
		// witch, so walking back reaches it.
		Character witch = null, behind = null;
		Character hero = Zone.Enter(1, () =>
		{
			Zone.TriggerZone<EnemyTriggerZone>(new Vector3(10, 0, 4), 6);
			Zone.EnemySpawner(new Vector3(8, 0, 3), false, "Rift Crawler");
			witch = Zone.Enemy("Marsh Witch", new Vector3(12, 0, 2));
			Zone.TriggerZone<EnemyTriggerZone>(new Vector3(10, 0, 16), 6);
			behind = Zone.Enemy("Marsh Witch", new Vector3(10, 0, 17));
		});
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		Character crawler = GameObject.Find("Rift Crawler(Clone)").GetComponent<Character>();
		// The spawn point is outside the first zone, so combat starts only once the hero walks in.
		Assert.False(GameController.Instance.isOnCombatMode());
		Walk(1);
		Assert.True(GameController.Instance.isOnCombatMode());
		World.Do("wait 2.5");
		// After 2.5 s the crawler is chasing with a kinematic Rigidbody; 2.5 s more and both
		// enemies are attacking.
		Assert.IsType<CharacterStateFollowingAttackTarget>(crawler.getCharacterState());
		Assert.True(crawler.GetComponent<Rigidbody>().isKinematic);
		World.Do("wait 2.5");
		Assert.IsType<CharacterStateAttacking>(crawler.getCharacterState());
		Assert.IsType<CharacterStateAttacking>(witch.getCharacterState());
		Events(crawler).runEffect1();
		// A left-hand shot the right-hand one replaces.
		Events(witch).attachBulletLeftHand();
		Events(witch).attachBulletRightHand();
		Events(witch).fireBulletOnTarget();
		World.Do("wait 1");
		// The crawler's hit and the witch's shot together take the hero from 100 to 90, which the
		// HUD shows as 0.9.
		Assert.Equal(90, HP(hero));
		Assert.Equal(0.9f, NGUIManager.Instance.getHealthBarPercantage(), 3);

		// At 5 health the next crawler hit is fatal.
		hero.currentProperties.characterHealth = 5;
		Events(crawler).runEffect1();
		Assert.True(hero.isDead());
		World.Do("wait 6");
		// After six seconds a new hero object stands at the spawn point with full health; the dead
		// one is not reused.
		Assert.NotSame(hero, Zone.hero);
		Assert.Equal(new Vector3(10, 0, 10), Zone.hero.transform.position);
		Assert.Equal(100, HP(Zone.hero));
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		Walk(1);
		// Walking in again after the death does not restart combat: that zone is resting.
		Assert.False(GameController.Instance.isOnCombatMode());
		// The zone behind the spawn point, another root of the scene, keeps its own rest.
		Walk(-1);
		Walk(-1);
		Assert.True(GameController.Instance.isOnCombatMode());
		// Killing the witch behind by its whole current health empties that zone and ends combat
		// there.
		behind.decreaseHealthBy(HP(behind), Zone.hero);
		World.Do("wait 2");
		Assert.False(GameController.Instance.isOnCombatMode());
		// With total play minutes set to 181, walking back into the first zone starts combat
		// again, so its rest is expected to end as play time passes.
		SharedStorage.Instance.setgamePlayTotalMinutes(181);
		Walk(1);
		Walk(1);
		Assert.True(GameController.Instance.isOnCombatMode());
	}

	[Fact]
	public void ABossZoneShowsTheBossTextThenWakesTheBossAndABossSpawnerSummonsAMonster()
	{
		Character boss = null;
		Character hero = Zone.Enter(1, () =>
		{
			Zone.TriggerZone<BossTriggerZone>(new Vector3(10, 0, 4), 6);
			boss = Zone.Enemy("Aurora the cold", new Vector3(10, 0, 3));
			Zone.EnemySpawner(new Vector3(4, 0, 10), true, "Rift Crawler");
		}, "TempleOfWater");
		World.Do("click UI Root/ActionButton");
		World.Do("wait 2");
		// The spawner flagged true has its crawler already aimed at the hero, at scale one, before
		// the hero walks anywhere.
		Character crawler = GameObject.Find("Rift Crawler(Clone)").GetComponent<Character>();
		Assert.True(GameController.Instance.isOnCombatMode());
		Assert.Same(hero, crawler.currentProperties.targetBasicAttack);
		Assert.Equal(Vector3.one, crawler.transform.localScale);
		Walk(1);
		World.Do("wait 1");
		// Walking in shows the boss's name on the text board while the boss stays idle; only
		// clicking the board wakes it.
		Assert.Equal("Aurora the cold", GameObject.Find("UI Root/TextBoard/InfoCharTitle").GetComponent<UILabel>().text);
		Assert.IsType<CharacterStateIdle>(boss.getCharacterState());
		World.Do("click UI Root/TextBoard/TextBoardTexture");
		World.Do("wait 3");
		Assert.IsType<CharacterStateAttacking>(boss.getCharacterState());
		Assert.Same(hero, boss.currentProperties.targetBasicAttack);
	}

	[Fact]
	public void AnEnemySuperHurtsTheHeroAnAntiEndsItAndTheBossCountersTheHerosSpell()
	{
		Character[] enemies = Fight(1, () => Learn(6, 3), "Marsh Witch", "Aurora the cold");
		Character witch = enemies[0], boss = enemies[1], hero = Zone.hero;
		ShowSpells();
		boss.TrySuper();
		World.Do("wait 2");
		// The boss's super takes the hero to 100 - 15 * 0.25 = 96.25 and stops its animator.
		Assert.Equal(100 - 15 * 0.25f, HP(hero));
		Assert.Equal(0, hero.currentProperties.characterAnimator.speed);
		witch.TrySuper();
		Assert.IsType<CharacterStateAttacking>(witch.getCharacterState());

		World.Do("click UI Root/SuperItemsContainer/1");
		World.Do("wait 2");
		// Slot 1 restores 100 health and animator speed 1 and leaves 185 mana.
		Assert.Equal(100, HP(hero));
		Assert.Equal(1, hero.currentProperties.characterAnimator.speed);
		Assert.Equal(185, hero.currentProperties.characterMana);

		World.Do("wait 2");
		witch.TrySuper();
		World.Do("wait 2.5");
		Assert.True(HP(hero) < 100);
		// The witch's later super hurts the hero and slows its animator to a quarter.
		Assert.Equal(0.25f, hero.currentProperties.characterAnimator.speed);

		World.Do("click UI Root/SuperItemsContainer/2");
		World.Do("wait 3");
		// Slot 2 at the boss spends 25 mana (185 to 160), but the boss keeps its 600 health.
		Assert.Equal(600, HP(boss));
		Assert.Equal(160, hero.currentProperties.characterMana);
	}

	[Fact]
	public void AKilledEnemyDiesCountsAndHealsItsKillerAndTheBossTakesTheOthersWithIt()
	{
		CameraTrigger battleView = null;
		Character[] enemies = Fight(2, () =>
		{
			SharedStorage.Instance.setUpgradePurchased("Weapon_Upgrade_3");
			battleView = Zone.TriggerZone<CameraTrigger>(new Vector3(10, 0, 7), 1);
			Zone.Child(battleView.gameObject, "Camera", Vector3.zero);
		}, "Marsh Witch", "Marsh Witch", "Aurora the cold");
		Character hero = Zone.hero, boss = enemies[2];
		// radius is read while the battle view is in force; the end expects radius / 1.5, so 15
		// during the fight gives back 10.
		float radius = CameraController.Instance.radious;
		Assert.Same(battleView.transform, CameraController.Instance.objectToFollow);
		hero.currentProperties.characterHealth = 50;
		World.Do("key Space");
		World.Do("wait 0.1");
		Character first = hero.currentProperties.targetBasicAttack;
		// At 1 health a single arrow kills the first target.
		first.currentProperties.characterHealth = 1;
		Events(hero).attachHunterArrowToRightHand();
		Events(hero).fireBulletOnTarget();
		World.Do("wait 0.5");
		Assert.True(first.isDead());
		Assert.Equal(1, SharedStorage.Instance.getgamePlayTotalKilledEnemies());
		World.Do("wait 2.5");
		// Health set to 50 becomes 55 after the kill, and combat goes on because two enemies
		// remain.
		Assert.Equal(55, HP(hero));
		Assert.True(GameController.Instance.isOnCombatMode());

		// Which witch was targeted first is not fixed, so the other is picked from the array.
		Character second = enemies[0] == first ? enemies[1] : enemies[0];
		boss.currentProperties.characterHealth = 1;
		World.Do("key Space");
		World.Do("wait 0.1");
		Events(hero).runHeroLastEffect();
		Assert.True(boss.isDead());
		Assert.False(second.isDead());
		World.Do("wait 9");
		// The surviving witch dies only seconds after the boss, bringing the kill count to 3.
		Assert.True(second.isDead());
		Assert.Equal(3, SharedStorage.Instance.getgamePlayTotalKilledEnemies());
		World.Do("wait 1");
		Assert.False(GameController.Instance.isOnCombatMode());
		// The battle view widened the camera by half; once the fight is over it is given back.
		World.Do("wait 1");
		Assert.Equal(radius / 1.5f, CameraController.Instance.radious, 3);
		Assert.Same(hero.transform, CameraController.Instance.objectToFollow);
	}

	[Fact]
	public void WithHealthAndManaBarsEqualEveryDropIsMoneyOrAManaRefillWhereTheEnemyFell()
	{
		Zone.Enter(1);
		// A hundred drops at one point; each must lie exactly there and none may be a potion.
		for (int i = 0; i < 100; i++) RandomDropsController.Instance.dropRandomDrop(new Vector3(50, 0, 50));
		foreach (DropItem drop in UnityEngine.Object.FindObjectsOfType<DropItem>())
		{
			Assert.Equal(new Vector3(50, 0, 50), drop.transform.position);
			Assert.NotEqual("potion(Clone)", drop.name);
		}
	}

	[Fact]
	public void ASpellTakesItsTargetAndManaOnceAndAMultiSpellHitsEveryEnemyInTheCircle()
	{
		SpellSwitch spellSwitch = null;
		Character[] enemies = Summoned(1, () =>
		{
			Learn(1, 2);
			spellSwitch = Zone.SpellSwitch(null, 1, new Vector3(12, 0, 11), false, 1);
		}, "Rift Crawler", "Rift Crawler", "Marsh Witch");
		Character hero = Zone.hero;
		ShowSpells();
		// Slot 1 hits the switch, which records switch_SkyFang_1 in the save and loses its
		// collider; mana ends at 180.
		World.Do("click UI Root/SuperItemsContainer/1");
		World.Do("wait 3.5");
		Assert.True(SharedStorage.Instance.getSwitchState("switch_SkyFang_1"));
		Assert.Null(spellSwitch.GetComponent<Collider>());
		Assert.Equal(180, hero.currentProperties.characterMana);
		World.Do("click UI Root/SuperItemsContainer/2");
		World.Do("wait 5");
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
		// Slot 2 from the spawn point leaves the hero idle and costs 40 (180 to 140).
		Assert.Equal(140, hero.currentProperties.characterMana);

		Walk(1);
		World.Do("wait 4");
		World.Do("click UI Root/SuperItemsContainer/2");
		World.Do("wait 8");
		Assert.Equal(100, hero.currentProperties.characterMana);
		// Inside the circle a second slot 2 costs 40 again (140 to 100): both crawlers drop from
		// 80 to 40, the witch keeps 120.
		Assert.Equal(new[] { 40f, 40f, 120f }, enemies.Select(HP).OrderBy(hp => hp));

		World.Do("click UI Root/SuperItemsContainer/1");
		World.Do("click UI Root/SuperItemsContainer/1");
		// Two quick clicks on slot 1 charge its 20 mana only once (100 to 80); three seconds later
		// one crawler is at 0.
		Assert.Equal(80, hero.currentProperties.characterMana);
		World.Do("wait 3");
		Assert.Equal(new[] { 0f, 40f, 120f }, enemies.Select(HP).OrderBy(hp => hp));

		World.Do("wait 2");
		hero.currentProperties.characterMana = 10;
		World.Do("click UI Root/SuperItemsContainer/1");
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
		// With 10 mana, below slot 1's cost of 20, the click does nothing: the hero stays idle and
		// keeps 10.
		Assert.Equal(10, hero.currentProperties.characterMana);
	}
}
