using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the game as a whole: loads the data lists, starts a game, keeps the characters of the zone,
/// combat mode, the story event subscribers, spell targeting and the play minutes.
/// </summary>
public class GameController : Singleton<GameController> {

	public CharacterStruct nextSpawnHero;

	public PositionsManager activeLevelPositionManager;

	/// <summary>
	/// True while combat must wait: during a cut scene or while a spell target is being chosen.
	/// </summary>
	public bool isCombatPaused;

	/// <summary>
	/// The ad service's game ID, passed to its initialisation.
	/// </summary>
	public string adsGameID = "1000000";

	private const string firstCheckPoint = "";

	/// <summary>
	/// Slow motion while a spell is cast.
	/// </summary>
	private const float spellSlowMotionScale = 0.25f;

	private List<Character> playersList = new List<Character>();
	private List<Character> activeMonstersList = new List<Character>();
	private List<SpellSwitch> spellSwitchesList = new List<SpellSwitch>();
	private List<MonoBehaviour> eventSubscribersList = new List<MonoBehaviour>();

	private bool isCombatMode;
	private int activeSpellID = -1;

	protected GameController()
	{}

	/// <summary>
	/// The lists load here, before any Start, since SoundEffectsController and
	/// SpecialEffectsController read ItemsList when they start.
	/// </summary>
	void Awake()
	{
		Singleton<HeroesList>.Instance.LoadList();
		Singleton<EnemiesList>.Instance.LoadList();
		Singleton<EventList>.Instance.LoadList();
		Singleton<InfoList>.Instance.LoadList();
		Singleton<GiftsList>.Instance.LoadList();
		Singleton<ItemsList>.Instance.LoadList();
		Singleton<StoryTellersList>.Instance.LoadList();
	}

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		initAds();
	}

	#region Game start

	/// <summary>
	/// Starts the chosen save slot's game with its hero, in its checkpoint zone.
	/// </summary>
	public void StartGame()
	{
		nextSpawnHero = Singleton<HeroesList>.Instance.getHeroDetails(Singleton<SharedStorage>.Instance.getPlayerName());
		Singleton<NGUIManager>.Instance.loadFullMenu();
		Singleton<LevelController>.Instance.LoadFirstLevel();
		// Play minutes are counted in game time, so a paused game does not count.
		CancelInvoke("countPlayMinute");
		InvokeRepeating("countPlayMinute", 60, 60);
	}

	private void countPlayMinute()
	{
		Singleton<SharedStorage>.Instance.setgamePlayTotalMinutes(Singleton<SharedStorage>.Instance.getgamePlayTotalMinutes() + 1);
	}

	/// <summary>
	/// An empty checkpoint means the game begins at SkyFang.
	/// </summary>
	public string getFirstCheckPoint()
	{
		return firstCheckPoint;
	}

	/// <summary>
	/// The zone's characters, switches and combat end with the zone.
	/// </summary>
	public void preLevelLoadEvent()
	{
		if (isCombatMode)
		{
			Singleton<SoundEffectsController>.Instance.stopRandomCombatMusic();
		}
		isCombatMode = false;
		isCombatPaused = false;
		activeMonstersList.Clear();
		spellSwitchesList.Clear();
		activeLevelPositionManager = null;
		activeSpellID = -1;
		Time.timeScale = 1;
	}

	public void initAds()
	{
		if (!UnityEngine.Advertisements.Advertisement.isInitialized)
		{
			UnityEngine.Advertisements.Advertisement.Initialize(adsGameID);
		}
	}

	#endregion

	#region Characters

	/// <summary>
	/// The hero becomes the selected player; enemies and NPCs are only kept.
	/// </summary>
	public void addPlayer(Character pCharacter)
	{
		if (!playersList.Contains(pCharacter))
		{
			playersList.Add(pCharacter);
		}
		if (!pCharacter.isNPC && !pCharacter.isPlayerEnemy)
		{
			Singleton<InputController>.Instance.selectedPlayer = pCharacter;
		}
	}

	/// <summary>
	/// A dead hero leaves the zone when its body goes: the game goes on from the checkpoint, with
	/// the hero's health refilled.
	/// </summary>
	public void removePlayer(Character pCharacter)
	{
		playersList.Remove(pCharacter);
		activeMonstersList.Remove(pCharacter);
		if (pCharacter == Singleton<InputController>.Instance.selectedPlayer && pCharacter.isDead())
		{
			Singleton<SharedStorage>.Instance.setPlayerHP(pCharacter.currentProperties.maxHealth);
			Singleton<LevelController>.Instance.LoadFirstLevel();
		}
	}

	/// <summary>
	/// The nearest enemy that is ready for combat, or null.
	/// </summary>
	public Character getClosestEnemy(Vector3 pPosition)
	{
		Character closestEnemy = null;
		float closestDistance = float.MaxValue;
		foreach (Character player in playersList)
		{
			if (player != null && player.isNPC && player.isPlayerEnemy && !player.isDead() && player.readyForCombat())
			{
				float distance = Vector3.Distance(player.transform.position, pPosition);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestEnemy = player;
				}
			}
		}
		return closestEnemy;
	}

	/// <summary>
	/// Everyone attacking pCharacter loses it as a target and looks for another.
	/// </summary>
	public void removeAllTargetsToCharacter(Character pCharacter)
	{
		foreach (Character player in playersList.ToArray())
		{
			if (player != null && player != pCharacter && player.currentProperties != null && player.currentProperties.targetBasicAttack == pCharacter)
			{
				player.currentProperties.targetBasicAttack = null;
				player.targetBasicAttackDead();
			}
		}
	}

	#endregion

	#region Combat

	public bool isOnCombatMode()
	{
		return isCombatMode;
	}

	/// <summary>
	/// Combat begins, or goes on, with this monster: it gets back the collider and the kinematic
	/// body a trigger zone took off, and is summoned to the ground half a second later.
	/// </summary>
	public void monestorActivated(Character pMonster)
	{
		if (!activeMonstersList.Contains(pMonster))
		{
			activeMonstersList.Add(pMonster);
		}
		if (pMonster.GetComponent<CapsuleCollider>() != null)
		{
			pMonster.GetComponent<CapsuleCollider>().enabled = true;
		}
		if (pMonster.GetComponent<Rigidbody>() == null)
		{
			pMonster.currentProperties.rigidBody = pMonster.gameObject.AddComponent<Rigidbody>();
			pMonster.currentProperties.rigidBody.isKinematic = true;
			pMonster.currentProperties.rigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
		}
		if (pMonster.isBoss)
		{
			Singleton<SoundEffectsController>.Instance.loadBossCombatMusic(pMonster.characterName);
		}
		else
		{
			Singleton<SoundEffectsController>.Instance.loadRandomCombatMusic(Singleton<SoundEffectsController>.Instance.getRandomBattleMusicName());
		}
		isCombatMode = true;
		refreshRollButton();
		pMonster.CancelInvoke("SummonMonsterToGround");
		pMonster.Invoke("SummonMonsterToGround", 0.5f);
	}

	public void monestorDeactivated()
	{
		checkCombatCompleted();
	}

	/// <summary>
	/// Invoked a second after an enemy's lethal hit in combat.
	/// </summary>
	public void enemyCompletedTriggerZone()
	{
		checkCombatCompleted();
	}

	/// <summary>
	/// Combat ends once every activated monster is dead or gone.
	/// </summary>
	private void checkCombatCompleted()
	{
		for (int i = activeMonstersList.Count - 1; i >= 0; i--)
		{
			if (activeMonstersList[i] == null || activeMonstersList[i].isDead())
			{
				activeMonstersList.RemoveAt(i);
			}
		}
		if (activeMonstersList.Count == 0 && isCombatMode)
		{
			isCombatMode = false;
			refreshRollButton();
			Singleton<SoundEffectsController>.Instance.stopRandomCombatMusic();
			if (Singleton<InputController>.Instance.selectedPlayer != null)
			{
				Singleton<InputController>.Instance.selectedPlayer.savePlayerHPMP();
			}
		}
	}

	/// <summary>
	/// While the in-game controls are shown, the roll button follows the roll setting as combat
	/// begins and ends.
	/// </summary>
	private void refreshRollButton()
	{
		if (Singleton<ActionButton>.Instance.GetComponent<BoxCollider>().enabled)
		{
			Singleton<RollButton>.Instance.showRollButton();
		}
	}

	/// <summary>
	/// A boss fell: every monster still fighting dies with it.
	/// </summary>
	public void killAllMonsters()
	{
		Character hero = Singleton<InputController>.Instance.selectedPlayer;
		foreach (Character monster in activeMonstersList.ToArray())
		{
			if (monster != null && !monster.isDead())
			{
				monster.decreaseHealthBy(monster.currentProperties.characterHealth, hero);
			}
		}
		checkCombatCompleted();
	}

	/// <summary>
	/// The hero's super pushes back the monsters next to the hero, as the enemies' dark super does
	/// to the hero.
	/// </summary>
	public void knockBackMonsters()
	{
		Character hero = Singleton<InputController>.Instance.selectedPlayer;
		foreach (Character monster in activeMonstersList.ToArray())
		{
			if (monster != null && !monster.isDead() && Vector3.Distance(monster.transform.position, hero.transform.position) < 1.75f)
			{
				monster.knockBack(hero.transform);
			}
		}
	}

	/// <summary>
	/// The hero's last combo hit with the third weapon: every monster within the hero's reach is
	/// hit, then those next to the hero are pushed back.
	/// </summary>
	public void heroSuperBombEffect()
	{
		Character hero = Singleton<InputController>.Instance.selectedPlayer;
		foreach (Character monster in activeMonstersList.ToArray())
		{
			if (monster != null && !monster.isDead() && monster.readyForCombat() && Vector3.Distance(monster.transform.position, hero.transform.position) < hero.currentProperties.minAttackDistance * 2)
			{
				hero.initiatBasicTargetHPDecrease(monster);
			}
		}
		knockBackMonsters();
	}

	/// <summary>
	/// Records the play minute a combat zone last ran, so it rests before it can run again.
	/// </summary>
	public void addCombatZoneKey(string pKeyName)
	{
		Singleton<SharedStorage>.Instance.setCombatZoneLastPlayMinute(pKeyName, Singleton<SharedStorage>.Instance.getgamePlayTotalMinutes());
	}

	public void ShakeScreenAfter(float pDelay)
	{
		Invoke("shakeScreen", pDelay);
	}

	private void shakeScreen()
	{
		iTween.ShakeRotation(Singleton<CameraController>.Instance.gameObject, new Vector3(1, 1, 0), 0.3f);
	}

	#endregion

	#region Spells

	public void addSpellSwitch(SpellSwitch pSpellSwitch)
	{
		if (!spellSwitchesList.Contains(pSpellSwitch))
		{
			spellSwitchesList.Add(pSpellSwitch);
		}
	}

	public void removeSpellSwitch(SpellSwitch pSpellSwitch)
	{
		spellSwitchesList.Remove(pSpellSwitch);
	}

	/// <summary>
	/// Casts the quick slot's spell in slow motion: an anti on the hero, a multi spell on every
	/// enemy in the circle around the hero, else on the nearest enemy or spell switch. The mana is
	/// charged once the target is chosen.
	/// </summary>
	public void superItemButtonClicked(int pSuperID)
	{
		Character hero = Singleton<InputController>.Instance.selectedPlayer;
		activeSpellID = pSuperID;
		isCombatPaused = true;
		Time.timeScale = spellSlowMotionScale;
		hero.ChangeCharacterState(hero.GetComponent<CharacterStateWaitingSuper>());

		if (Singleton<ItemsList>.Instance.isMulti(pSuperID))
		{
			Singleton<InputController>.Instance.currentInputType = InputController.InputType.RangeSelector;
			AreaAttackHandler.activeSuperID = pSuperID;
			Singleton<InputController>.Instance.areaAttackCircle.GetComponent<AreaAttackCircle>().startAnimationAtPlayerPos();
			CancelInvoke("areaSpellTargetChosen");
			// The circle grows for a second of game time before the enemies in it are taken.
			Invoke("areaSpellTargetChosen", 1f);
			return;
		}

		Singleton<InputController>.Instance.currentInputType = InputController.InputType.EnemySelector;
		if (Singleton<ItemsList>.Instance.isAnti(pSuperID))
		{
			spellTargetChosen();
			hero.startSuper(pSuperID, hero.transform);
			hero.runSuperOnSelf(pSuperID, hero);
			spellActionCompleted();
			return;
		}

		Character enemy = getClosestEnemy(hero.transform.position);
		SpellSwitch spellSwitch = getClosestSpellSwitch(hero.transform.position);
		bool isSwitchCloser = spellSwitch != null && (enemy == null ||
			Vector3.Distance(spellSwitch.transform.position, hero.transform.position) < Vector3.Distance(enemy.transform.position, hero.transform.position));

		if (isSwitchCloser)
		{
			spellTargetChosen();
			hero.startSuper(pSuperID, spellSwitch.getSpellParent());
			spellSwitch.attackWithSpellID(pSuperID);
		}
		else if (enemy != null)
		{
			spellTargetChosen();
			hero.startSuper(pSuperID, enemy.transform);
			enemy.runSuperOnSelf(pSuperID, hero);
			spellActionCompleted();
		}
		else
		{
			Singleton<NotificationsManager>.Instance.showNotificationMessage("No target in sight!");
			SuperItemButton.lastActivatedButton.cancelPower();
			SuperItemButton.lastActivatedButton = null;
			hero.setIdle();
		}
	}

	private void spellTargetChosen()
	{
		if (SuperItemButton.lastActivatedButton != null)
		{
			SuperItemButton.lastActivatedButton.enemySelected();
		}
	}

	private void areaSpellTargetChosen()
	{
		if (activeSpellID == -1)
		{
			return;
		}
		spellTargetChosen();
		Singleton<InputController>.Instance.areaAttackCircle.GetComponent<AreaAttackCircle>().hideAnimation();
	}

	/// <summary>
	/// A solved switch has lost its collider and takes no more spells.
	/// </summary>
	private SpellSwitch getClosestSpellSwitch(Vector3 pPosition)
	{
		SpellSwitch closestSpellSwitch = null;
		float closestDistance = float.MaxValue;
		foreach (SpellSwitch spellSwitch in spellSwitchesList)
		{
			if (spellSwitch != null && spellSwitch.GetComponent<Collider>() != null)
			{
				float distance = Vector3.Distance(spellSwitch.transform.position, pPosition);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestSpellSwitch = spellSwitch;
				}
			}
		}
		return closestSpellSwitch;
	}

	/// <summary>
	/// The spell is cast or cancelled: slow motion ends and walking input is back; a hero still
	/// waiting, with no super started, stands idle again.
	/// </summary>
	public void spellActionCompleted()
	{
		Character hero = Singleton<InputController>.Instance.selectedPlayer;
		if (hero.getCharacterState() == hero.GetComponent<CharacterStateWaitingSuper>())
		{
			hero.setIdle();
		}
		CancelInvoke("areaSpellTargetChosen");
		activeSpellID = -1;
		isCombatPaused = false;
		Time.timeScale = 1;
		Singleton<InputController>.Instance.currentInputType = InputController.InputType.Walk;
	}

	#endregion

	#region Story events

	public void subscribeToGameEventChanges(MonoBehaviour pSubscriber)
	{
		if (!eventSubscribersList.Contains(pSubscriber))
		{
			eventSubscribersList.Add(pSubscriber);
		}
	}

	public void deSubscribeToGameEventChanges(MonoBehaviour pSubscriber)
	{
		eventSubscribersList.Remove(pSubscriber);
	}

	/// <summary>
	/// Tells every subscriber the story event changed. A subscriber may unsubscribe while told.
	/// </summary>
	private void gameEventUpdated()
	{
		for (int i = eventSubscribersList.Count - 1; i >= 0; i--)
		{
			if (eventSubscribersList[i] == null)
			{
				eventSubscribersList.RemoveAt(i);
			}
		}
		foreach (MonoBehaviour subscriber in eventSubscribersList.ToArray())
		{
			if (subscriber != null)
			{
				subscriber.Invoke("GameEventUpdated", 0);
			}
		}
	}

	#endregion

	#region Cut scenes and input

	public void onCutSceneStart()
	{
		isCombatPaused = true;
		Singleton<NGUIManager>.Instance.hideInGameMenu();
	}

	public void onCutSceneComplete()
	{
		isCombatPaused = false;
		Singleton<NGUIManager>.Instance.showInGameMenu();
	}

	/// <summary>
	/// Touches on the screen mean the gamepad cursor is not in use.
	/// </summary>
	public void onMultiTouch()
	{
		Singleton<CursorController>.Instance.deactivateCurser();
	}

	#endregion

	#region Purchases

	/// <summary>
	/// Restored purchases: every product the server holds for the account is kept as bought.
	/// </summary>
	public void userProductsSuccess(List<string> pProductsList)
	{
		foreach (string productID in pProductsList)
		{
			Singleton<SharedStorage>.Instance.setPackagePurchased(productID, true);
		}
		Singleton<WaitBlackScreen>.Instance.hideWaitScreen();
		Singleton<NotificationsManager>.Instance.showNotificationMessage("Purchases restored!");
	}

	public void userProductsFailed()
	{
		Singleton<WaitBlackScreen>.Instance.hideWaitScreen();
		Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Unable to restore your purchases, check your connection and try again!");
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Thousands as K and millions as M: 950 stays "950", 1500 gives "1.5K", 2000000 gives "2M".
	/// </summary>
	public string convertNumberToLessDigits(int pNumber)
	{
		if (Mathf.Abs(pNumber) >= 1000000)
		{
			return (pNumber / 1000000f).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "M";
		}
		if (Mathf.Abs(pNumber) >= 1000)
		{
			return (pNumber / 1000f).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "K";
		}
		return pNumber.ToString();
	}

	public static void enableAllChildMeshRenderers(GameObject pParent, bool pEnabled)
	{
		foreach (MeshRenderer meshRenderer in pParent.GetComponentsInChildren<MeshRenderer>(true))
		{
			meshRenderer.enabled = pEnabled;
		}
	}

	/// <summary>
	/// Adds a T to pDestination with the original's field values.
	/// </summary>
	public static T CopyComponent<T>(T pOriginal, GameObject pDestination) where T : Component
	{
		System.Type type = pOriginal.GetType();
		Component copy = pDestination.AddComponent(type);
		foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
		{
			field.SetValue(copy, field.GetValue(pOriginal));
		}
		return copy as T;
	}

	#endregion
}
