/*
 * Builds a hero or an enemy at runtime and drives it through a set of state components. Start
 * reads the isNPC and isPlayerEnemy flags to pick hero or enemy setup. It loads the visual model
 * from Resources and attaches states, applier components, a NavMeshAgent, colliders and a
 * kinematic Rigidbody, all sharing one CharacterProperties object. Update forwards each frame to
 * the current state, and state switches made here go through ChangeCharacterState, which ends the
 * old state before starting the new one. Combat runs through setBasicAttackTarget, the animation
 * callbacks (attachBullet*, fireBulletOnTarget, runEffect1-5) and decreaseHealthBy, while hero HP
 * and MP are read from and written back to SharedStorage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : MonoBehaviour {
	
	/// <summary>
	/// Values are cast from an integer hero class in refreshGameCharacter, so the declared order is
	/// the mapping; reordering or inserting members changes which class a stored hero gets.
	/// </summary>
	public enum playerClass{
		
		shortRangeFighter,//0 index
		longRangeNoWeaponMagician,//1 index
		WarriorOrAssiaian,//2 index
		HunterWithBow,//3 index
		MagicianWithMagicWand//4 index
	}
	
	public enum eventChangerStyle{
		whenDefeated,//0 index
		whenVectory//1 index
	}
	
	
	//Public
	public Character.playerClass mPlayerClass;
	public eventChangerStyle EventChangerTrigger=eventChangerStyle.whenVectory;
	/// <summary>
	/// Throughout this class the pair isNPC &amp;&amp; isPlayerEnemy selects the enemy branches and
	/// !isNPC &amp;&amp; !isPlayerEnemy selects the hero branches; other combinations fall into
	/// whichever side each individual check leaves them.
	/// </summary>
	public bool isNPC;
	public bool isPlayerEnemy;
	/// <summary>
	/// Bosses load their model from the Bosses folder, are not sent to the sky in Start, and in
	/// SummonMonsterToGround only retarget instead of playing the summon state.
	/// </summary>
	public bool isBoss;
	/// <summary>
	/// -1 means no super power: TrySuper cancels its own repeating invoke when it sees -1, and
	/// refreshGameCharacter resets both IDs to -1 for heroes.
	/// </summary>
	public int specialPowerID=-1;
	public int specialDefensePowerID=-1;
	/// <summary>
	/// Damage dealt per basic hit through initiatBasicTargetHPDecrease; for heroes
	/// loadCharacterWeapon overwrites it with 1 or 2 depending on the weapon tier.
	/// </summary>
	public int basicAttackPower=5;
	/// <summary>
	/// Copied into currentProperties.maxHealth in Start; for heroes refreshMaxHealth can then raise
	/// the copy from purchased upgrades.
	/// </summary>
	public int maxHealth=100;
	public string characterName;
	//Private
	string characterBlenderPath=string.Empty;
	float movingDirectionMargine=40;
	string characterMaterialName=string.Empty;	
	
	/// <summary>
	/// The child named Hero, under which the loaded model is parented.
	/// </summary>
	GameObject heroObject;
	
	/// <summary>
	/// Bone paths looked up with FindChild on the loaded model; these defaults fit enemy rigs, and
	/// refreshGameCharacter replaces them for heroes.
	/// </summary>
	string rightFootParentName="metarig/hips/thigh_R/shin_R/foot_R/toe_R";
	string leftFootParentName="metarig/hips/thigh_L/shin_L/foot_L/toe_L";
	string rightBulletParentName="metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R";
	string leftBulletParentName="metarig/hips/spine/chest/shoulder_L/upper_arm_L/forearm_L/hand_L";
		
	
	
	public bool isMale=true;
	public float enemyScale=1;
	/// <summary>
	/// Starts as CharacterStateEmpty; Update calls excuteState on it every frame.
	/// </summary>
	CharacterStateBase currentState;
	CharacterStateBase prevState;
	GameObject rightFootParent;
	GameObject leftFootParent;	
	GameObject rightBulletParent;
	GameObject leftBulletParent;
	
	GameObject swordTrailRenderer;
	
	/// <summary>
	/// Offset added to the local position of a projectile placed in the right-hand parent;
	/// loadAllAnimations zeroes it for the wand magician and the warrior.
	/// </summary>
	Vector3 rightBulletMargine=new Vector3(0,-0.5f,0);
	Vector3 leftBulletMargine=Vector3.zero;
	
	/// <summary>
	/// One shared instance: loadCharacterStates hands it to every state component, and Start hands
	/// it to SuperApplier and AntiApplier.
	/// </summary>
	public CharacterProperties currentProperties;
	
	/// <summary>
	/// Projectile currently held in hand, created by the attach methods and released by
	/// fireBulletOnTarget or fireBulletOnSelf.
	/// </summary>
	GameObject bulletEffect;
	GameObject attackButton;
	GameObject ignoreButton;
	Vector3 originalButtonScale;
	/// <summary>
	/// Color read from the character material in loadCharacterMatrial; colorizeCharacterInRed
	/// tweens back to it after the red flash.
	/// </summary>
	Color originalMaterialColor;
	
	
	Color damagedColor;
	/// <summary>
	/// Replaced by the footstep raycast when the ground under the hero has a GroundFootStep;
	/// otherwise the last name found keeps being played.
	/// </summary>
	public string currentFootStepsName="footstep_grass";
	public int playerID;
	
	
	


	/// <summary>
	/// Effect1..Effect5 children of the model with their renderers hidden; runEffectN clones them
	/// as templates, so the originals stay invisible.
	/// </summary>
	GameObject effect1;
	GameObject effect2;
	GameObject effect3;
	GameObject effect4;
	GameObject effect5;
	
	/// <summary>
	/// While true, readyForCombat returns false; SummonMonsterToSky and notReadyForCombat set it,
	/// Start clears it.
	/// </summary>
	public bool isEnemyNotSummoned=true;
	
	
	/*  player Class  */
	
	public List<DropItem> playerKeys;
	
	string weaponParentName;
	public GameObject characterWeapon;
	
	
	
	
	
	
	/// <summary>
	/// True only when Weapon_Upgrade_3 is purchased; runHeroLastEffect uses it to choose effect4
	/// over effect3.
	/// </summary>
	bool allowMassiveBomb;
	
	void Start () {
		
		// Light red used for the hit flash, with red 1, green 0.5 and blue 0.5.
		damagedColor=new Color(1,0.5f,0.5f);
		rightBulletMargine=new Vector3(0,-0.5f,0);
		leftBulletMargine=Vector3.zero;
		
		
		
		
		
		// currentProperties is created here, so the other methods that use it need Start to have
		// run first.
		currentProperties=new CharacterProperties(this);
		currentProperties.maxHealth=maxHealth;
		
		// Enemies start at full health, while heroes take the saved HP clamped to the range 0 to
		// max; for example, a saved 250 with a max of 200 gives 200.
		if(isNPC && isPlayerEnemy)
		{
			currentProperties.characterHealth=currentProperties.maxHealth;	
		}
		else
		{
			// refreshMaxHealth has to run before the clamp so that an upgraded maximum is the
			// upper bound.
			refreshMaxHealth();
			currentProperties.characterHealth=Mathf.Clamp(Singleton<SharedStorage>.Instance.getPlayerHP(),0,currentProperties.maxHealth);
		}
		
		
		// Only heroes have mana; the saved MP is clamped the same way after refreshMaxMana sets
		// the upgraded maximum.
		if(!isNPC && !isPlayerEnemy)
		{
			refreshMaxMana();
			
			currentProperties.characterMana=Mathf.Clamp(Singleton<SharedStorage>.Instance.getPlayerMP(),0,currentProperties.maxMana);
		}
		
		
		
		// The prefab's CharacterController and UnderPlayerSelector child are removed; movement
		// comes from the NavMeshAgent added below. FindChild returns null for a missing child, so
		// .gameObject throws if UnderPlayerSelector is absent.
		Destroy(GetComponent<CharacterController>());
		Destroy(transform.FindChild("UnderPlayerSelector").gameObject);
		// States must exist before refreshGameCharacter runs, because it ends by switching to
		// CharacterStateIdle through GetComponent.
		loadCharacterStates();
		Singleton<GameController>.Instance.addPlayer(this);
		
		if(!isNPC && !isPlayerEnemy)//Player specific
		{
			playerKeys=new List<DropItem>();	
		}
		
		
		
		
		// Both start as Empty, so the first ChangeCharacterState calls endState on the Empty
		// state.
		currentState=gameObject.GetComponent<CharacterStateEmpty>();
		prevState=gameObject.GetComponent<CharacterStateEmpty>();
		
		// Must be found before refreshGameCharacter, which parents the model under it.
		heroObject=transform.FindChild("Hero").gameObject;
		
		
		
		refreshGameCharacter();
		gameObject.layer=LayerMask.NameToLayer("UnderWater");
		
		
		// Each applier is added and then given the shared properties object.
		gameObject.AddComponent<SuperApplier>();
		gameObject.GetComponent<SuperApplier>().currentProperties=currentProperties;
		
		gameObject.AddComponent<AntiApplier>();
		gameObject.GetComponent<AntiApplier>().currentProperties=currentProperties;
		
		
		// autoBraking is off and acceleration is very large, so the agent reaches full speed
		// almost at once; enemies get a smaller radius of 0.3.
		gameObject.AddComponent<NavMeshAgent>();
		currentProperties.agent=GetComponent<NavMeshAgent>();
		currentProperties.agent.autoBraking=false;
		currentProperties.agent.acceleration=100000;
		if(isNPC && isPlayerEnemy)
		currentProperties.agent.radius=0.3f;
		
		
		gameObject.AddComponent<CapsuleCollider>();
		// The new capsule's default height is doubled.
		gameObject.GetComponent<CapsuleCollider>().height*=2;
		
		// Heroes get an extra trigger sphere (radius doubled, centre raised 1.1) that feeds
		// OnTriggerEnter and OnTriggerExit.
		if(!isNPC && !isPlayerEnemy)
		{
			gameObject.AddComponent<SphereCollider>();
			gameObject.GetComponent<SphereCollider>().radius*=2;
			gameObject.GetComponent<SphereCollider>().center+=new Vector3(0,1.1f,0);
			gameObject.GetComponent<SphereCollider>().isTrigger=true;	
		}
		
		// Kinematic, with rotation and all three position axes frozen, so physics never moves the
		// character; position comes from the agent and direct transform writes.
		gameObject.AddComponent<Rigidbody>();
		gameObject.GetComponent<Rigidbody>().isKinematic=true;	//Do not apply physyics during movment
		currentProperties.rigidBody=GetComponent<Rigidbody>();
		currentProperties.rigidBody.constraints=RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY| RigidbodyConstraints.FreezePositionZ;
		//disable the agent for a very short time to reset it's damage startVelocity.
		currentProperties.agent.enabled=false;
		currentProperties.agent.enabled=true;
		
		/*  Do not allow the agent to rotate him */
		currentProperties.agent.updateRotation=false;
		
		
		// The guide arrow is optional; without the child, currentProperties.guideArrow is not
		// assigned here.
		Transform guideArrowTransform=transform.FindChild("GuideArrow");
		if(guideArrowTransform!=null)
		currentProperties.guideArrow=guideArrowTransform.GetComponent<GuideArrow>();
		
		
		/*  Attack specific  */
		loadHealthBar();
		
		//Clone enemy that will be summoned in runtime.
		if(isPlayerEnemy && isNPC && !isBoss)
		{
			transform.localScale=new Vector3(enemyScale,enemyScale,enemyScale);
			enableCharacterBlender(false);//Keep it hide until summon
			//as default him summon in level load.
			Invoke("SummonMonsterToSky",1);
		}
		// The spawn position is recorded after any enemy scaling.
		currentProperties.originalPos=transform.position;
		// Cleared here; for non-boss enemies the SummonMonsterToSky call scheduled above sets it
		// back to true a second later.
		isEnemyNotSummoned=false;
		
		// Needs the agent and the loaded model, because shortRangeFighter checks the model for an
		// Armature child.
		refreshCharacterSpeed();
		
		if(!isNPC && !isPlayerEnemy)
		{
			refreshHealthBar();
			refreshManaBar();
		}
	}
	/// <summary>
	/// Starts every animation on an ObjectDispencer child, if the character has one.
	/// </summary>
	public void runBossSpecificCode()
	{
		if(transform.FindChild("ObjectDispencer")!=null)
		AnimationBase.runAllAnimations(transform.FindChild("ObjectDispencer").gameObject,true,false,false);
	}
	/// <summary>
	/// Public entry that reruns loadCharacterWeapon, so a new weapon tier can be applied to a
	/// character that is already built.
	/// </summary>
	public void refreshCharacterWeapon()
	{
		loadCharacterWeapon();
	}
	
	/// <summary>
	/// Upgrades are checked from highest to lowest, so the highest purchased tier wins: tier 4
	/// gives 400, tier 3 gives 300, tier 2 gives 200.
	/// </summary>
	public void refreshMaxHealth()
	{
		//HP
		if(Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_4"))
		{
			currentProperties.maxHealth=400;
		}
		else if(Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_3"))
		{
			currentProperties.maxHealth=300;
		}
		else if(Singleton<SharedStorage>.Instance.isUpgradePurchased("HP_Upgrade_2"))
		{
			currentProperties.maxHealth=200;
		}
		else
		{
			maxHealth=100;
		}
	}
	/// <summary>
	/// Checked highest first: tier 4 gives 800, tier 3 gives 600, tier 2 gives 400, and no upgrade
	/// gives 200.
	/// </summary>
	public void refreshMaxMana()
	{
		//MP
		if(Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_4"))
		{
			currentProperties.maxMana=800;
		}
		else if(Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_3"))
		{
			currentProperties.maxMana=600;
		}
		else if(Singleton<SharedStorage>.Instance.isUpgradePurchased("MP_Upgrade_2"))
		{
			currentProperties.maxMana=400;
		}
		else
		{
			currentProperties.maxMana=200;
		}
		
	}
	
	/// <summary>
	/// Ignored in combat mode; otherwise only the currently selected player forwards trigger
	/// contacts to ActionButton.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{	
		if(Singleton<GameController>.Instance.isOnCombatMode())
		return;
		if(Singleton<InputController>.Instance.selectedPlayer==this)
		Singleton<ActionButton>.Instance.colliderEntered(other);
	}
	
	/// <summary>
	/// Unlike enter, exits are forwarded in combat mode too, so ActionButton can still drop
	/// colliders entered earlier.
	/// </summary>
	void OnTriggerExit(Collider other) 
	{
		if(Singleton<InputController>.Instance.selectedPlayer==this)
		Singleton<ActionButton>.Instance.colliderExit(other);
		
	}
	
	
	
	
	
	
	/// <summary>
	/// Enemies only. The prefab's position is read before parenting and written back after, so the
	/// bar keeps that offset relative to the character.
	/// </summary>
	public void loadHealthBar()
	{
		if(isNPC && isPlayerEnemy)
		{
			GameObject healthBarG=Instantiate(Resources.Load("Misc/HealthBar",typeof(GameObject))) as GameObject;
			Vector3 tempPos=healthBarG.transform.localPosition;
			
			healthBarG.transform.parent=transform;
			healthBarG.transform.localPosition=tempPos;
			
			currentProperties.currentHealthBar=healthBarG.GetComponent<HealthBar>();
			
		}
	}
	
	/*  For Buttons & others  */
	public CharacterStateBase getCharacterState()
	{
		return currentState;
	}
	
	
	
	/// <summary>
	/// Chooses the model and material paths and builds the model if none exists. Enemies take them
	/// from characterName. Heroes take identity, class and gender from GameController.nextSpawnHero
	/// and rebuild only when no model exists or the hero name changed.
	/// </summary>
	public void refreshGameCharacter()
	{
		if(isNPC && isPlayerEnemy)//Check that NPC Characters are enemy
		{
			currentProperties.characterBlender=null;
			if(isBoss)
			{
				characterBlenderPath="Bosses/"+characterName;
				characterMaterialName="Bosses/Material/"+characterName;
			}
			else
			{
				characterBlenderPath="Monestors/MeshPrefabs/"+characterName;
				characterMaterialName="Monestors/Material/"+characterName;
			}
			
		}
		else//Player Specific
		{
			CharacterStruct heroStruct=Singleton<GameController>.Instance.nextSpawnHero;
		
			playerID=heroStruct.mID;
			mPlayerClass=(playerClass)heroStruct.heroClass;
			specialPowerID=-1;
			specialDefensePowerID=-1;
		
			if(heroStruct.gender=="Male")
			isMale=true;
			else
			isMale=false;
		
			// This condition means "no model yet, or a model with a different hero name"; in
			// either case the old model is destroyed and a rebuild is forced.
			if((currentProperties.characterBlender!=null && heroStruct.name!=characterName) || currentProperties.characterBlender==null)
			{
				Destroy(currentProperties.characterBlender);
				characterName=heroStruct.name;
				characterBlenderPath="Heroes/"+characterName;
				characterMaterialName="Heroes/Material/"+characterName;
				currentProperties.characterBlender=null;
			
				Debug.Log("New character name = "+characterName);
			}
		}
		
		
		// Build step: it runs only when characterBlender is null, either on first load or after
		// the hero swap above cleared it.
		if(currentProperties.characterBlender==null)
		{
			currentProperties.characterBlender=Instantiate(Resources.Load("Characters/"+characterBlenderPath,typeof(GameObject))) as GameObject;
			// The prefab's local position is kept across parenting, the animation-event handler is
			// pointed back at this character, and the model is shrunk to half size.
			Vector3 tempLocalPos=currentProperties.characterBlender.transform.localPosition;
			currentProperties.characterBlender.transform.parent=heroObject.transform;
			currentProperties.characterBlender.transform.GetOrAddComponent<CharacterAnimationEventsHandler>().parentCharacter=this;
			currentProperties.characterBlender.transform.localPosition=tempLocalPos;
			currentProperties.characterBlender.transform.localScale*=0.5f;
			
			// Hero rigs use different bone names, and their projectiles spawn at the Weapon child;
			// foot bones are looked up only for heroes.
			if(!isNPC && !isPlayerEnemy)
			{
				rightBulletParentName="Weapon";
				leftBulletParentName="Weapon";
				rightFootParentName="Armature/mixamorig_Hips/mixamorig_LeftUpLeg/mixamorig_LeftLeg/mixamorig_LeftFoot/mixamorig_LeftToeBase/mixamorig_LeftToe_End";
				leftFootParentName="Armature/mixamorig_Hips/mixamorig_RightUpLeg/mixamorig_RightLeg/mixamorig_RightFoot/mixamorig_RightToeBase/mixamorig_RightToe_End";
				rightFootParent=currentProperties.characterBlender.transform.FindChild(rightFootParentName).gameObject;
	        	leftFootParent=currentProperties.characterBlender.transform.FindChild(leftFootParentName).gameObject;
			}
			// Both hand lookups must succeed, or .gameObject throws on the null result.
			rightBulletParent=currentProperties.characterBlender.transform.FindChild(rightBulletParentName).gameObject;
			leftBulletParent=currentProperties.characterBlender.transform.FindChild(leftBulletParentName).gameObject;
			
			// The weapon must load before animations, because loadAllAnimations reads
			// characterWeapon for the wand magician.
			loadCharacterMatrial();
			
			loadCharacterWeapon();
			
			loadAllAnimations();
			
			ChangeCharacterState(gameObject.GetComponent<CharacterStateIdle>());
		}			
	}
	
	/// <summary>
	/// Every class moves at 3 except shortRangeFighter models without an Armature child, which move
	/// at 1.75. A hero's speed is also copied to the camera controller.
	/// </summary>
	void refreshCharacterSpeed()
	{
		switch(mPlayerClass)
		{
		case playerClass.HunterWithBow:currentProperties.agent.speed=3; break;
		case playerClass.longRangeNoWeaponMagician:currentProperties.agent.speed=3; break;
		case playerClass.MagicianWithMagicWand:currentProperties.agent.speed=3; break;
		case playerClass.shortRangeFighter:
			if(currentProperties.characterBlender.transform.FindChild("Armature")!=null) 
			{
				currentProperties.agent.speed=3;
			}
			else
			{
				currentProperties.agent.speed=1.75f;
			}
			break;
		case playerClass.WarriorOrAssiaian:currentProperties.agent.speed=3; break;
		}
		
		if(!isNPC && !isPlayerEnemy)
		{
			Singleton<CameraController>.Instance.originalSpeedValue=currentProperties.agent.speed;
			Singleton<CameraController>.Instance.speedValue=currentProperties.agent.speed;
			
		}
	}
	/// <summary>
	/// Disabling stops Update; the GameController check skips deregistration when that singleton no
	/// longer exists.
	/// </summary>
	void OnDestroy()
	{
		enabled=false;
		if(Singleton<GameController>.Instance!=null)
		{
			Singleton<GameController>.Instance.removePlayer(this);	
		}
		
	}
	/// <summary>
	/// Adds the common states, then either the hero-only or the enemy-only states, and finally
	/// gives every CharacterStateBase the shared properties. GetComponent lookups for states of the
	/// other side return null, so comparisons of currentState with them are false.
	/// </summary>
	void loadCharacterStates()
	{
		gameObject.AddComponent<CharacterStateDead>();
		gameObject.AddComponent<CharacterStateEmpty>();
		gameObject.AddComponent<CharacterStateIdle>();
		gameObject.AddComponent<CharacterStateSuper>();
		gameObject.AddComponent<CharacterStateWaitingSuper>();
		gameObject.AddComponent<CharacterStateDamaged>();
		gameObject.AddComponent<CharacterStateWalking>();
		gameObject.AddComponent<CharacterStateFallBack>();
		gameObject.AddComponent<CharacterStateSummon>();
		gameObject.AddComponent<CharacterStateSummonUp>();
		
		
		if(!isNPC && !isPlayerEnemy)
		{
			gameObject.AddComponent<CharacterStateWeaponPuzzleSolving>();
			
			gameObject.AddComponent<CharacterStatePauseMenu>();
			gameObject.AddComponent<CharacterStateMovingBox>();
			gameObject.AddComponent<CharacterStateActionButtonAttack>();
			gameObject.AddComponent<CharacterStateJoystickWalking>();
			gameObject.AddComponent<CharacterStateUpgrading>();
			gameObject.AddComponent<CharacterStateRollFront>();
		}
		else
		{
			gameObject.AddComponent<CharacterStateAttacking>();
			gameObject.AddComponent<CharacterStateFollowingAttackTarget>();
			
		}
		
		
		
		CharacterStateBase[] characterStates=GetComponents<CharacterStateBase>();
		foreach(CharacterStateBase csBase in characterStates)
			csBase.currentProperties=currentProperties;
	}
	
	/// <summary>
	/// Enemies take their weapon from weaponParentName, the hand bone refreshWeaponParentName picks
	/// for the class.
	/// </summary>
	void loadCharacterWeapon()
	{
		// Also creates the bow arrow for hunters, heroes included.
		refreshWeaponParentName();
		if(isNPC && isPlayerEnemy)
		{
			characterWeapon=currentProperties.characterBlender.transform.FindChild(weaponParentName).gameObject;
		}
		else
		{
			
			
			// Heroes carry Weapon_1..Weapon_3 children. The highest purchased tier is shown and
			// the others are hidden: tier 3 gives power 2 plus the massive bomb, tier 2 gives
			// power 2, and no upgrade gives power 1.
			if(Singleton<SharedStorage>.Instance.isUpgradePurchased("Weapon_Upgrade_3"))
			{
				currentProperties.characterBlender.transform.FindChild("Weapon_1").gameObject.SetActive(false);
				currentProperties.characterBlender.transform.FindChild("Weapon_2").gameObject.SetActive(false);
				
				characterWeapon=currentProperties.characterBlender.transform.FindChild("Weapon_3").gameObject;
				basicAttackPower=2;
				allowMassiveBomb=true;
			}
			else if(Singleton<SharedStorage>.Instance.isUpgradePurchased("Weapon_Upgrade_2"))
			{
				currentProperties.characterBlender.transform.FindChild("Weapon_3").gameObject.SetActive(false);
				currentProperties.characterBlender.transform.FindChild("Weapon_1").gameObject.SetActive(false);
				
				characterWeapon=currentProperties.characterBlender.transform.FindChild("Weapon_2").gameObject;
				basicAttackPower=2;
				allowMassiveBomb=false;
			}
			else
			{
				currentProperties.characterBlender.transform.FindChild("Weapon_3").gameObject.SetActive(false);
				currentProperties.characterBlender.transform.FindChild("Weapon_2").gameObject.SetActive(false);
				
				characterWeapon=currentProperties.characterBlender.transform.FindChild("Weapon_1").gameObject;
				basicAttackPower=1;
				allowMassiveBomb=false;
			}
		
		// Activated after the other two are hidden, so exactly one hero weapon is visible.
		characterWeapon.SetActive(true);
		}
	}
	/// <summary>
	/// Hunters hold their weapon in the left finger bone and get a template arrow; every other
	/// class uses the right finger bone.
	/// </summary>
	void refreshWeaponParentName()
	{
		switch(mPlayerClass)
		{
		case playerClass.HunterWithBow:weaponParentName="metarig/hips/spine/chest/shoulder_L/upper_arm_L/forearm_L/hand_L/fingure_L";			
			createBowArrow();
			break;
		case playerClass.longRangeNoWeaponMagician:weaponParentName="metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/fingure_R";	break;
		case playerClass.MagicianWithMagicWand:weaponParentName="metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/fingure_R";				break;
		case playerClass.shortRangeFighter:weaponParentName="metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/fingure_R";	break;
		case playerClass.WarriorOrAssiaian:
			weaponParentName="metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/fingure_R";
			break;
		}
	}
	
	/// <summary>
	/// Loads Weapons/&lt;characterName&gt;/Arrow and parents it to the spine while keeping the
	/// prefab's local transform. That copy stays on the spine as the template
	/// attachHunterArrowToRightHand clones; the right finger bone is stored as the hand each clone
	/// moves to.
	/// </summary>
	void createBowArrow()
	{
		hunterArrow=(GameObject)Instantiate(Resources.Load("Weapons/"+characterName+"/Arrow",typeof(GameObject)));
		hunterArrow.name="Arrow";
		
		Vector3 tempLocalPos=hunterArrow.transform.localPosition;
		Quaternion tempLocalRot=hunterArrow.transform.localRotation;
		Vector3 tempScale=hunterArrow.transform.localScale;
		
		string spineParentName="metarig/hips/spine";
		
		hunterArrow.transform.parent=currentProperties.characterBlender.transform.FindChild(spineParentName);
		
		hunterArrow.transform.localPosition=tempLocalPos;
		hunterArrow.transform.localRotation=tempLocalRot;
		hunterArrow.transform.localScale=tempScale;
		
		
		string rightHandParentName="metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/fingure_R";
		
		hunterArrowParentHand=currentProperties.characterBlender.transform.FindChild(rightHandParentName).gameObject;
	}
	GameObject hunterArrow;
	GameObject hunterArrowParentHand;
	GameObject tempSwordTrailRenderer;
	/// <summary>
	/// Every skinned mesh, weapons included, gets the material loaded from
	/// Characters/&lt;characterMaterialName&gt;. The last non-Weapon mesh visited becomes
	/// characterRenderer, whose material and color are recorded for the damage flash.
	/// </summary>
	void loadCharacterMatrial()
	{
		SkinnedMeshRenderer[] skinnedMeshRendererLst=
			currentProperties.characterBlender.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach(SkinnedMeshRenderer skinnedMesh in skinnedMeshRendererLst)
		{
			if(!skinnedMesh.gameObject.name.Contains("Weapon"))
			currentProperties.characterRenderer=skinnedMesh;
			
			skinnedMesh.sharedMaterial=Resources.Load("Characters/"+characterMaterialName,typeof(Material)) as Material;
			currentProperties.CharacterMaterial=currentProperties.characterRenderer.sharedMaterial;
			originalMaterialColor=currentProperties.CharacterMaterial.color;
			
			currentProperties.characterRenderer.gameObject.layer=LayerMask.NameToLayer("UnderWater");
			
		}
		
	}
	
	
	/// <summary>
	/// Ensures the model has an enabled Animator, picks a controller and attack range by class, and
	/// plays Idle. It then hides the optional Effect1-5 templates.
	/// </summary>
	void loadAllAnimations()
	{
		currentProperties.characterAnimator=currentProperties.characterBlender.GetComponent<Animator>();
		if(currentProperties.characterAnimator==null)//If no animator assigned add it
		{
			currentProperties.characterAnimator=currentProperties.characterBlender.AddComponent<Animator>();
		}
		currentProperties.characterAnimator.enabled=true;
		
		
		string animControllerName="AnimationController";
		
		switch(mPlayerClass)
		{
		case playerClass.HunterWithBow:
			animControllerName="HunterWithBow";
			currentProperties.minAttackDistance=7;
			break;
		case playerClass.longRangeNoWeaponMagician:
			animControllerName="longRangeNoWeaponMagician";
			currentProperties.minAttackDistance=7;
			break;
		case playerClass.MagicianWithMagicWand:
			animControllerName="MagicianWithMagicWand";
			currentProperties.minAttackDistance=7;
			rightBulletMargine=Vector3.zero;
			// Wand projectiles spawn from the weapon's BulletParent child with no extra offset
			// instead of from the hand bone.
			rightBulletParent=characterWeapon.transform.FindChild("BulletParent").gameObject;
			break;
		case playerClass.shortRangeFighter:
			// shortRangeFighter models with an Armature child keep whatever controller they
			// already have, because the empty name skips the load below.
			if(currentProperties.characterBlender.transform.FindChild("Armature")!=null) 
			{
				animControllerName=string.Empty;
			}
			else
			{
				animControllerName="shortRangeFighter";
			}
			currentProperties.minAttackDistance=1;
			break;
		case playerClass.WarriorOrAssiaian:
			animControllerName="WarriorOrAssiaian";
			currentProperties.minAttackDistance=1.7f;
			rightBulletMargine=Vector3.zero;
			break;
		}
		if(animControllerName!=string.Empty)
		currentProperties.characterAnimator.runtimeAnimatorController=Resources.Load("Characters/Animations/"+animControllerName,typeof(RuntimeAnimatorController))as RuntimeAnimatorController;
		currentProperties.characterAnimator.Play("Idle");
		
		
		
		Transform tempEfeect1=currentProperties.characterBlender.transform.FindChild("Effect1");
		Transform tempEfeect2=currentProperties.characterBlender.transform.FindChild("Effect2");
		Transform tempEfeect3=currentProperties.characterBlender.transform.FindChild("Effect3");
		Transform tempEfeect4=currentProperties.characterBlender.transform.FindChild("Effect4");
		Transform tempEfeect5=currentProperties.characterBlender.transform.FindChild("Effect5");
		if(tempEfeect1!=null)
		{
			effect1=tempEfeect1.gameObject;
			GameController.enableAllChildMeshRenderers(effect1,false);
		}
		if(tempEfeect2!=null)
		{
			effect2=tempEfeect2.gameObject;
			GameController.enableAllChildMeshRenderers(effect2,false);
		}
		if(tempEfeect3!=null)
		{
			effect3=tempEfeect3.gameObject;
			GameController.enableAllChildMeshRenderers(effect3,false);
		}
		if(tempEfeect4!=null)
		{
			effect4=tempEfeect4.gameObject;
			GameController.enableAllChildMeshRenderers(effect4,false);
		}
		if(tempEfeect5!=null)
		{
			effect5=tempEfeect5.gameObject;
			GameController.enableAllChildMeshRenderers(effect5,false);
			
			// For example, with enemyScale 2 a local scale of 1 becomes 0.5, so the clone's
			// lossyScale returns to 1 and the hit effect has the same size as on an unscaled
			// character.
			if(isNPC && isPlayerEnemy)//Hit effect, since enemies has different scale it must be updated also.
			{
				effect5.transform.localScale/=enemyScale;
			}
		}
	}
	
	/*  Perform Basic Attack  */
	public void setBasicAttackTarget(Character pTarget)
	{
		if(pTarget==null)
		{
			ChangeCharacterState(gameObject.GetComponent<CharacterStateIdle>());
			currentProperties.targetBasicAttack=null;
			return;	
		}
		
		if(!isDead())
		{
			currentProperties.targetBasicAttack=pTarget;	
			if(currentState!=gameObject.GetComponent<CharacterStateFollowingAttackTarget>() && 
				currentState!=gameObject.GetComponent<CharacterStateAttacking>())
			{
				ChangeCharacterState(gameObject.GetComponent<CharacterStateFollowingAttackTarget>());		
			}
			
			
			if(specialPowerID!=-1)
			{
				CancelInvoke("TrySuper");
				InvokeRepeating("TrySuper",Random.Range(15,25),Random.Range(15,25));
			}
			
		}
	}
	
	/// <summary>
	/// Runs repeatedly while a target is set. It stops its own repetition when there is no super,
	/// this character is dead, or the target is missing or dead, and it does nothing while combat
	/// is paused.
	/// </summary>
	public void TrySuper()
	{
		if(Singleton<GameController>.Instance.isCombatPaused)
		return;
		
		if(specialPowerID==-1 || isDead() || 
			currentProperties.targetBasicAttack==null || currentProperties.targetBasicAttack.isDead())
		{
			CancelInvoke("TrySuper");
			return;
		}
		
		// An animator speed other than 1 means the character is frozen or slowed; a target whose
		// SuperApplier is already active is left alone.
		if(currentProperties.characterAnimator.speed!=1 || currentProperties.targetBasicAttack.GetComponent<SuperApplier>().isActivated)
		return;
		
		
		
		// Fires only while in the attacking state. The target is marked first, then runs either
		// the fixed specialPowerID or a random one from SupersListAI, and this character turns to
		// the target in the super state.
		if(currentProperties.targetBasicAttack!=null &&
			getCharacterState()==GetComponent<CharacterStateAttacking>())
		{
			currentProperties.targetBasicAttack.GetComponent<SuperApplier>().isActivated=true;//For preventing more than on super on target.
			if(GetComponent<SupersListAI>()==null)
			{
				currentProperties.targetBasicAttack.runSuperOnSelf(specialPowerID,this);	
			}
			else
			{
				currentProperties.targetBasicAttack.runSuperOnSelf(GetComponent<SupersListAI>().getRandomSpecialPower(),this);	
			}
			
			GetComponent<CharacterStateSuper>().targetSuperTransform=currentProperties.targetBasicAttack.transform;
			ChangeCharacterState(GetComponent<CharacterStateSuper>());	
		}
	}
	
	
	
	
	
	/*  Summoned Monster  Start*/
	
	public void SummonMonsterToSky()
	{
		GetComponent<CharacterStateSummonUp>().isForLevelLoad=true;
		
		ChangeCharacterState(GetComponent<CharacterStateSummonUp>());
		
		isEnemyNotSummoned=true;
	}
	/// <summary>
	/// Bosses skip the summon animation and simply target the selected player; other enemies play
	/// the summon state.
	/// </summary>
	public void SummonMonsterToGround()
	{
		if(isBoss && isPlayerEnemy && isNPC)//Summoned Boss no need for summon just point to closer character
		{
			pointToClosestCharacter();
		}
		else
		{
			ChangeCharacterState(GetComponent<CharacterStateSummon>());
		}
	}
	
	
	/*  Summoned Monster end */
	
	
	
	public void moveToGround()
	{
		currentProperties.agent.enabled=false;
		currentProperties.agent.enabled=true;
		if(!currentProperties.agent.isOnNavMesh && !isPlayerEnemy  && !isNPC)
		{
			Singleton<GameController>.Instance.activeLevelPositionManager.resetPlayerPosition(string.Empty);
		}
		
		NavMeshHit hit;
        if(NavMesh.Raycast(transform.position+new Vector3(0,10,10), transform.position-new Vector3(0,100,0), out hit, -1))
		{
			transform.position=hit.position;
		}
	}
	
	/// <summary>
	/// Joystick amounts are divided by 10 and applied along the camera's forward and right axes.
	/// For example, forward 5 moves the aim point 0.5 units along the camera forward, at the
	/// character's height plus 0.5.
	/// </summary>
	public void moveToDirection(float pForwardAmount,float pRightAmount)
	{
		/* There times should get shorter*/
		pForwardAmount/=10;
		pRightAmount/=10;
		Vector3 tempAddedVector=transform.position+Singleton<CameraController>.Instance.transform.forward*pForwardAmount+
			Singleton<CameraController>.Instance.transform.right*pRightAmount;
		
		 
		GetComponent<CharacterStateJoystickWalking>().joystickUpdate(
			new Vector3(tempAddedVector.x,transform.position.y+0.5f,tempAddedVector.z));
	}
	
	/// <summary>
	/// During a short cutscene a move request idles the character instead.
	/// </summary>
	public void moveToPosition(Vector3 targetPosition)
	{
		if(Singleton<CameraController>.Instance.isRunningAShortCutScene())
		{
			setIdle();
		}
		else
		{	
			GetComponent<CharacterStateWalking>().moveToPosition(targetPosition);
		}
	}
		
	/// <summary>
	/// Any held projectile is first fired back at this character and any sword trail is detached to
	/// self-destruct after 2 seconds; this happens even when the switch is refused. The switch
	/// itself is skipped for the same state and whenever the character is dead, so the dead state
	/// is terminal for this method.
	/// </summary>
	public void ChangeCharacterState (CharacterStateBase targetState) 
	{
		
		if(bulletEffect!=null)
		fireBulletOnSelf();//This is for some situation (where the hero should pickup an item, damage not completed)
		
		if(tempSwordTrailRenderer!=null)
		{
			tempSwordTrailRenderer.transform.parent=null;
			tempSwordTrailRenderer.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(2);
		}
		if(currentState!=targetState && currentState!=GetComponent<CharacterStateDead>())
		{
			currentState.endState();
			prevState=currentState;
			currentState=targetState;
			currentState.startState();
			
		}
	}
	
	//Unity default
	void Update () {
		
		// Each frame the current state's excuteState runs.
		currentState.excuteState();
		
	}
	

	
	/// <summary>
	/// Any running color tween is stopped, the renderer turns red, and it tweens back over 1
	/// second. Renderer.material gives this renderer its own material instance, so other characters
	/// sharing the material are untouched.
	/// </summary>
	public void colorizeCharacterInRed()
	{
		iTween.Stop(currentProperties.characterRenderer.gameObject,"color");
		currentProperties.characterRenderer.material.color=damagedColor;
		iTween.ColorTo(currentProperties.characterRenderer.gameObject,iTween.Hash("color",originalMaterialColor,"time",1));
	}
	
	
	/// <summary>
	/// Records the attacker, which dieEffectSpecialPower uses later, then subtracts without
	/// clamping, so health can go below zero. For example, 3 health hit for 5 becomes -2 and the
	/// character dies. A lethal hit on a live enemy in combat schedules trigger-zone completion
	/// after 1 second and drops after 0.5 seconds; the isDead check keeps later hits from
	/// scheduling them again.
	/// </summary>
	public void decreaseHealthBy(float pAmount,Character fromCharacter)
	{
		currentProperties.lastDamagedByCharacter=fromCharacter;
		
		currentProperties.characterHealth-=pAmount;
		
		refreshHealthBar();
		
		colorizeCharacterInRed();
		
		if(currentProperties.characterHealth<=0)
		{
			if(isNPC && isPlayerEnemy && Singleton<GameController>.Instance.isOnCombatMode() && !isDead())
			{
				Singleton<GameController>.Instance.Invoke("enemyCompletedTriggerZone",1);	
				CancelInvoke("initEnemyDrops");
				Invoke("initEnemyDrops",0.5f);
			}
			ChangeCharacterState(GetComponent<CharacterStateDead>());
		}
		else if(GetComponent<CharacterStateDamaged>().isDamagedEffectAllowed())
		{
			ChangeCharacterState(GetComponent<CharacterStateDamaged>());
		}
	}
	
	/// <summary>
	/// Drops a random item where the enemy died, then sends the death spirit toward the last
	/// attacker 0.5 seconds later.
	/// </summary>
	void initEnemyDrops()
	{
		Singleton<RandomDropsController>.Instance.dropRandomDrop(transform.position);
		currentProperties.parentCharacter.Invoke("dieEffectSpecialPower",0.5f);
	}
	
	/// <summary>
	/// Clamped at the maximum; for example, 90 plus 20 with a maximum of 100 gives 100.
	/// </summary>
	public void increaseHealthBy(float pAmount)
	{
		currentProperties.characterHealth+=pAmount;
		if(currentProperties.characterHealth>currentProperties.maxHealth)
		{
			currentProperties.characterHealth=currentProperties.maxHealth;	
		}
		refreshHealthBar();
	}
	
	
	public void savePlayerHPMP()
	{
		Singleton<SharedStorage>.Instance.setPlayerHP(currentProperties.characterHealth);
		Singleton<SharedStorage>.Instance.setPlayerMP(currentProperties.characterMana);
	}
	
	/// <summary>
	/// Skipped once dead. Enemy bars take a percentage from 0 to 100, while the hero bar takes a
	/// 0-to-1 scale. Each hero update cancels and reschedules the save, so HP and MP are written 5
	/// seconds after the last change.
	/// </summary>
	void refreshHealthBar()
	{
		if(!isDead())
		{
			float percantage=currentProperties.characterHealth/currentProperties.maxHealth;
			
			if(isNPC && isPlayerEnemy)
			{
				currentProperties.currentHealthBar.setBarPercantage(percantage*100);
			}
			else
			{
				Singleton<NGUIManager>.Instance.setHealthBarXScale(percantage);
				CancelInvoke("savePlayerHPMP");
				Invoke("savePlayerHPMP",5);
			}
		}
	}
	
	
	
	
	
	/// <summary>
	/// Clamped at maxMana before the bar refresh.
	/// </summary>
	public void increaseManaBy(float pAmount)
	{
		
		currentProperties.characterMana+=pAmount;
		if(currentProperties.characterMana>currentProperties.maxMana)
		{
			currentProperties.characterMana=currentProperties.maxMana;	
		}
		refreshManaBar();
	}
	/// <summary>
	/// Clamped at 0, so spending more than is left empties the mana instead of going negative.
	/// </summary>
	public void decreaseManaBy(float pAmount)
	{
		
		currentProperties.characterMana-=pAmount;
		if(currentProperties.characterMana<=0)
		{
			currentProperties.characterMana=0;	
		}
		refreshManaBar();
	}
	/// <summary>
	/// Shares the same 5-second save schedule as the health bar, so either bar's change postpones
	/// the single save.
	/// </summary>
	void refreshManaBar()
	{
		float percantage=currentProperties.characterMana/currentProperties.maxMana;
			
		Singleton<NGUIManager>.Instance.setManaBarXScale(percantage);
		
		CancelInvoke("savePlayerHPMP");
		Invoke("savePlayerHPMP",5);
	}
	/// <summary>
	/// Succeeds when the current mana equals the cost, not only when it exceeds it.
	/// </summary>
	public bool isManaAvailable (float pAmount)
	{
		if(currentProperties.characterMana>=pAmount)
		return true;
		return false;
	}
	
	/*  Markers  */
	public bool isDead()
	{
		return currentState==GetComponent<CharacterStateDead>();
	}
	public bool isWalking()
	{
		return currentState==GetComponent<CharacterStateWalking>();
	}
	/// <summary>
	/// False while dead, while summoning up or down, and while the enemy is marked as not summoned.
	/// </summary>
	public bool readyForCombat()
	{
		if(currentState!=GetComponent<CharacterStateDead>() && currentState!=GetComponent<CharacterStateSummon>() 
			&& currentState!=GetComponent<CharacterStateSummonUp>() && !isEnemyNotSummoned)
			return true;
		return false;
	}
	
	/// <summary>
	/// Deals basicAttackPower to the target and plays the target's hit effect; a null target is
	/// ignored.
	/// </summary>
	public void initiatBasicTargetHPDecrease(Character pTarget)
	{
		if(pTarget!=null)
		{
			pTarget.decreaseHealthBy(basicAttackPower,this);
			pTarget.runEffect5();//hit effect5
		}
	}
	
	/// <summary>
	/// An enemy with no target takes the selected player; if that target is alive it resumes
	/// following. Otherwise, and for heroes, the character idles unless it is in the action-button
	/// attack or joystick walking state.
	/// </summary>
	public void tryToGoBackToBasicAttack()
	{
		if(isNPC && isPlayerEnemy)
		{
			if(currentProperties.targetBasicAttack==null)
			{
				currentProperties.targetBasicAttack=Singleton<InputController>.Instance.selectedPlayer;	
			}
			
			if(!currentProperties.targetBasicAttack.isDead())//attack current target
			{
				ChangeCharacterState(GetComponent<CharacterStateFollowingAttackTarget>());
				return;
			}
		}
		
		if(currentState!=GetComponent<CharacterStateActionButtonAttack>() && currentState!=GetComponent<CharacterStateJoystickWalking>())
		{
			ChangeCharacterState(GetComponent<CharacterStateIdle>());	
		}
	}
	
	
	
	/*  Fall Back after damaged */
	public void knockBack(Transform pFrom)
	{
		GetComponent<CharacterStateFallBack>().targetToLookAt=pFrom;	
		ChangeCharacterState(GetComponent<CharacterStateFallBack>());
	}
	
	
	public void targetBasicAttackDead()
	{
		if(isNPC && isPlayerEnemy)
		{
			pointToClosestCharacter();
		}
	}
	
	
	public void setIdle()
	{
		ChangeCharacterState(GetComponent<CharacterStateIdle>());
	}
	
	
	/// <summary>
	/// Configures this character's activeSuperProp with the attacker and power, and starts it after
	/// 0.8 seconds through Invoke; dead characters ignore the call.
	/// </summary>
	public void runSuperOnSelf(int superID,Character pFromChar)
	{
		if(!isDead())
		{
			
			currentProperties.activeSuperProp.loadFromID(pFromChar,superID);
			currentProperties.activeSuperProp.targetTo=this;
			currentProperties.activeSuperProp.Invoke("startSuper",0.8f);
		}
	}
	
	public void startSuper(int superID,Transform targetTransform)
	{
		GetComponent<CharacterStateSuper>().activeSuperID=superID;
		GetComponent<CharacterStateSuper>().targetSuperTransform=targetTransform;
		ChangeCharacterState(GetComponent<CharacterStateSuper>());	
	}
	
	/// <summary>
	/// Zero animator speed also blocks TrySuper and rollFront, which both require an animator speed
	/// of 1.
	/// </summary>
	public void freezeCharacter()
	{
		currentProperties.characterAnimator.speed=0;
		currentProperties.agent.speed=0;
	}
	
	public void unFreezeCharacter()
	{
		currentProperties.characterAnimator.speed=1;
		refreshCharacterSpeed();
	}
	
	/// <summary>
	/// Speed is reset first so the factor applies to the base speed rather than compounding; for
	/// example, 3 becomes 0.75.
	/// </summary>
	public void slowDownCharacter()
	{
		refreshCharacterSpeed();//Refresh with area speed
		currentProperties.characterAnimator.speed=0.25f;
		currentProperties.agent.speed*=0.25f;
	}
	public void unSlowDownCharacter()
	{
		currentProperties.characterAnimator.speed=1;
		refreshCharacterSpeed();
	}
	
	
	
	
	
	
	
	
	
	/* Common player Class Functions */
	
	void playWeaponSoundEffect()
	{
		switch(mPlayerClass)
		{
		case playerClass.HunterWithBow:
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("hunter_weapon");
			break;
		case playerClass.longRangeNoWeaponMagician:
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("slash_hit",0.2f,Random.Range(1f,1.3f));
			break;
		case playerClass.MagicianWithMagicWand:
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("mage_weapon");
			break;
		case playerClass.shortRangeFighter:
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("slash_hit",0.2f,Random.Range(1f,1.3f));
			break;
		case playerClass.WarriorOrAssiaian:
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("warrior_weapon");
			break;
		}
	}
	/// <summary>
	/// A held projectile is destroyed only while still parented, because fired projectiles have no
	/// parent and are left alone. The spine template is cloned with its local transform, then moved
	/// to the right finger bone and given its arrowFixer animation.
	/// </summary>
	public void attachHunterArrowToRightHand()
	{
		playWeaponSoundEffect();
		
		if(bulletEffect!=null && bulletEffect.transform.parent!=null)
		Destroy(bulletEffect);
		
		bulletEffect=Instantiate(hunterArrow);
		bulletEffect.transform.parent=hunterArrow.transform.parent;
		bulletEffect.transform.localPosition=hunterArrow.transform.localPosition;
		bulletEffect.transform.localScale=hunterArrow.transform.localScale;
		bulletEffect.transform.localRotation=hunterArrow.transform.localRotation;
		
		bulletEffect.transform.parent=hunterArrowParentHand.transform;
		
		AnimationBase.runAnimationNamed(bulletEffect,"arrowFixer",false,false,false);
	}
	/// <summary>
	/// Enemies use the dark fireball effect and heroes the Bullet prefab of their weapon folder.
	/// The prefab's local transform is kept under the left hand, plus leftBulletMargine.
	/// </summary>
	public void attachBulletLeftHand()
	{
		playWeaponSoundEffect();
		
		if(bulletEffect!=null && bulletEffect.transform.parent!=null)
		Destroy(bulletEffect);
		
		if(isNPC && isPlayerEnemy)
		{
			bulletEffect=Singleton<SpecialEffectsController>.Instance.getSpecialEffectNewCopy("basic_fireball_dark");//Special case for enemey basic attack
		}
		else
		{
			bulletEffect=Instantiate(Resources.Load("Weapons/"+characterName+"/Bullet",typeof(GameObject)))as GameObject;
		}
		
		Vector3 tempLocalPos=bulletEffect.transform.localPosition;
		Quaternion tempLocalRot=bulletEffect.transform.localRotation;
		Vector3 tempScale=bulletEffect.transform.localScale;
		
		bulletEffect.transform.parent=leftBulletParent.transform;
		
		bulletEffect.transform.localPosition=tempLocalPos+leftBulletMargine;
		bulletEffect.transform.localRotation=tempLocalRot;
		bulletEffect.transform.localScale=tempScale;
	}
	/// <summary>
	/// Also spawns a visible copy of the sword trail, if one is set; ChangeCharacterState or
	/// fireBulletOnTarget later detaches it.
	/// </summary>
	public void attachBulletRightHand()
	{
		playWeaponSoundEffect();
		
		if(swordTrailRenderer!=null)
		{
			tempSwordTrailRenderer=Instantiate(swordTrailRenderer);
			tempSwordTrailRenderer.transform.parent=swordTrailRenderer.transform.parent;
			tempSwordTrailRenderer.transform.position=swordTrailRenderer.transform.position;
			tempSwordTrailRenderer.transform.localScale=swordTrailRenderer.transform.localScale;
			tempSwordTrailRenderer.transform.eulerAngles=swordTrailRenderer.transform.eulerAngles;
			tempSwordTrailRenderer.GetComponent<TrailRenderer>().enabled=true;
		}
		
		if(bulletEffect!=null && bulletEffect.transform.parent!=null)
		Destroy(bulletEffect);
		
		
		if(isNPC && isPlayerEnemy)
		{
			bulletEffect=Singleton<SpecialEffectsController>.Instance.getSpecialEffectNewCopy("basic_fireball_dark");//Special case for enemey basic attack
		}
		else
		{
			bulletEffect=Instantiate(Resources.Load("Weapons/"+characterName+"/Bullet",typeof(GameObject)))as GameObject;
		}
		
		
		Vector3 tempLocalPos=bulletEffect.transform.localPosition;
		Quaternion tempLocalRot=bulletEffect.transform.localRotation;
		Vector3 tempScale=bulletEffect.transform.localScale;
		
		bulletEffect.transform.parent=rightBulletParent.transform;
		
		bulletEffect.transform.localPosition=tempLocalPos+rightBulletMargine;
		bulletEffect.transform.localRotation=tempLocalRot;
		bulletEffect.transform.localScale=tempScale;
	}
	
	/* Being attacked from Long-Range */
	public void dieEffectSpecialPower()
	{
		GameObject bullet=Singleton<SpecialEffectsController>.Instance.getSpecialEffectNewCopy("death_spirit");
		
		bullet.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(120);
		bullet.transform.position=transform.position+new Vector3(0,0.7f,0);
		bullet.transform.parent=null;
		
		bullet.AddComponent<BulletFollowTarget>().fireBullet(this,currentProperties.lastDamagedByCharacter,true,5);
	}
	// Target specific
	public void fireBulletOnTarget()
	{
		if(tempSwordTrailRenderer!=null)
		{
			tempSwordTrailRenderer.transform.parent=null;
			tempSwordTrailRenderer.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(2);
		}
		if(!isNPC && !isPlayerEnemy)
		GetComponent<CharacterStateActionButtonAttack>().oneHitCompleted(1);
		if(bulletEffect!=null)
		{
			bulletEffect.transform.parent=null;
			float speed=5;
			
			if(mPlayerClass==playerClass.HunterWithBow)
			{
				bulletEffect.transform.Find("basic_fireball").gameObject.SetActive(true);
				speed*=2;
			}
			else if(mPlayerClass==playerClass.MagicianWithMagicWand)
			{
				speed/=5;
			}
			
			
			if(currentState==GetComponent<CharacterStateWeaponPuzzleSolving>())
			bulletEffect.AddComponent<BulletFollowObjectThenTrigger>().fireBullet(this,currentProperties.interactiveObjectToBeShooted,speed);
			else
			bulletEffect.AddComponent<BulletFollowTarget>().fireBullet(this,currentProperties.targetBasicAttack,false,speed);
		}
		
	}
	
	/// <summary>
	/// Skipped once the projectile has an auto-destroy component. Otherwise it is released and
	/// fired at this character, so a projectile still held during a state change leaves the hand.
	/// </summary>
	void fireBulletOnSelf()
	{
		if(bulletEffect.GetComponent<SpecialEffectAutoDestroy>()==null)
		{
			bulletEffect.transform.parent=null;
			bulletEffect.AddComponent<BulletFollowTarget>().fireBullet(this,this,false,5);
		}
	}
	
	/*  Attacks  */
	public void runHeroLastEffect()
	{
		if(allowMassiveBomb)
		runEffect4();
		else
		runEffect3();
	}
	
	/// <summary>
	/// Only works during an attacking state. The template is cloned at its world pose, with
	/// lossyScale used as the unparented clone's scale so its world size matches. Heroes then
	/// report a hit of weight 1, and enemies deal basic damage.
	/// </summary>
	public void runEffect1()
	{
		if(currentState==GetComponent<CharacterStateAttacking>() || currentState==GetComponent<CharacterStateActionButtonAttack>())
		{
			if(effect1!=null)
			{
				GameObject go=Instantiate(effect1);
				go.transform.position=effect1.transform.position;
				go.transform.eulerAngles=effect1.transform.eulerAngles;
				go.transform.localScale=effect1.transform.lossyScale;
				GameController.enableAllChildMeshRenderers(go,true);
				AnimationBase.runAllAnimations(go,true,false,false);
				
				playWeaponSoundEffect();
				
				if(!isNPC && !isPlayerEnemy)
				GetComponent<CharacterStateActionButtonAttack>().oneHitCompleted(1);
				else
				initiatBasicTargetHPDecrease(currentProperties.targetBasicAttack);
			}
		}
	}
	public void runEffect2()
	{
		if(currentState==GetComponent<CharacterStateAttacking>() || currentState==GetComponent<CharacterStateActionButtonAttack>())
		{
			
			if(effect2!=null)
			{
				GameObject go=Instantiate(effect2);
				go.transform.position=effect2.transform.position;
				go.transform.eulerAngles=effect2.transform.eulerAngles;
				go.transform.localScale=effect2.transform.lossyScale;
				GameController.enableAllChildMeshRenderers(go,true);
				AnimationBase.runAllAnimations(go,true,false,false);
				playWeaponSoundEffect();
				
				if(!isNPC && !isPlayerEnemy)
				GetComponent<CharacterStateActionButtonAttack>().oneHitCompleted(1);
				else
				initiatBasicTargetHPDecrease(currentProperties.targetBasicAttack);
			}
		}
	}
	/// <summary>
	/// Heroes also get a slash sound, screen shake, a hit of weight 2 and the damaged sound effect.
	/// </summary>
	public void runEffect3()
	{
		
		if(currentState==GetComponent<CharacterStateAttacking>() || currentState==GetComponent<CharacterStateActionButtonAttack>())
		{
			if(effect3!=null)
			{
				GameObject go=Instantiate(effect3);
				go.transform.position=effect3.transform.position;
				go.transform.eulerAngles=effect3.transform.eulerAngles;
				go.transform.localScale=effect3.transform.lossyScale;
				GameController.enableAllChildMeshRenderers(go,true);
				AnimationBase.runAllAnimations(go,true,false,false);
				
				playWeaponSoundEffect();
				
				if(!isNPC && !isPlayerEnemy)
				{
					Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("slash_hit",0.8f);
					Singleton<GameController>.Instance.ShakeScreenAfter(0.1f);
					GetComponent<CharacterStateActionButtonAttack>().oneHitCompleted(2);
					GetComponent<CharacterStateDamaged>().runDamagedSoundEffect();
				}
				else
				{
					initiatBasicTargetHPDecrease(currentProperties.targetBasicAttack);
				}
			}
		}
	}
	/// <summary>
	/// Like runEffect3, but the hero branch plays a bomb sound and triggers GameController's hero
	/// super bomb.
	/// </summary>
	public void runEffect4()
	{
		
		if(currentState==GetComponent<CharacterStateAttacking>() || currentState==GetComponent<CharacterStateActionButtonAttack>())
		{
			if(effect4!=null)
			{
				GameObject go=Instantiate(effect4);
				go.transform.position=effect4.transform.position;
				go.transform.eulerAngles=effect4.transform.eulerAngles;
				go.transform.localScale=effect4.transform.lossyScale;
				GameController.enableAllChildMeshRenderers(go,true);
				AnimationBase.runAllAnimations(go,true,false,false);
				playWeaponSoundEffect();
				
				if(!isNPC && !isPlayerEnemy)
				{
					Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("bomb_single",0.8f);
					Singleton<GameController>.Instance.ShakeScreenAfter(0.1f);
					Singleton<GameController>.Instance.heroSuperBombEffect();
					GetComponent<CharacterStateActionButtonAttack>().oneHitCompleted(2);
					GetComponent<CharacterStateDamaged>().runDamagedSoundEffect();
				}
				else
				{
					initiatBasicTargetHPDecrease(currentProperties.targetBasicAttack);
				}
			}
		}
	}
	/// <summary>
	/// The hit effect has no state check and deals no damage, so it can play on any character that
	/// is struck.
	/// </summary>
	public void runEffect5()
	{
		if(effect5!=null)
		{		
			GameObject go=Instantiate(effect5);
			go.transform.position=effect5.transform.position;
			go.transform.eulerAngles=effect5.transform.eulerAngles;
			go.transform.localScale=effect5.transform.lossyScale;
			
			GameController.enableAllChildMeshRenderers(go,true);
			AnimationBase.runAllAnimations(go,true,false,false);
			
		}
	}
	
	
	/// <summary>
	/// Fractions accumulate, and at most one unit is stored per call. For example, 0.6 plus 0.7
	/// gives 1.3, which stores +1 and keeps 0.3.
	/// </summary>
	public void increaseTotalDistance(float pDistanceMoved)
	{
		currentProperties.totalDistanceCut+=pDistanceMoved;
		if(currentProperties.totalDistanceCut>1)
		{
			currentProperties.totalDistanceCut--;
			Singleton<SharedStorage>.Instance.setgamePlayTotalDistance(Singleton<SharedStorage>.Instance.getgamePlayTotalDistance()+1);
		}
	}
	
	/// <summary>
	/// First of three timed steps: idle, disable touch, and play the effect at the start point.
	/// Step two moves the character after 1 second, and step three re-enables touch 0.3 seconds
	/// later.
	/// </summary>
	public void teleportToPoint(Vector3 pTeleportPositiont)
	{
		ChangeCharacterState(GetComponent<CharacterStateIdle>());
		
		Singleton<InputController>.Instance.isTouchEnabled=false;
		currentProperties.teleportPosition=pTeleportPositiont;
		TeleportationPortalTrigger.activateTeleportationEffect(transform.position);
		
		
		Invoke("teleportToPointStepTwo",1);
	}
	
	
	/// <summary>
	/// Places the character, plays the summon, shows the model, snaps it to the NavMesh, then faces
	/// the closest enemy reported by GameController, if any.
	/// </summary>
	public void summonToPoint(Vector3 pTeleportPositiont)
	{
		transform.position=pTeleportPositiont;//Position it to spawnPoint
		ChangeCharacterState(GetComponent<CharacterStateSummon>());//1 second until character summon fully
		enableCharacterBlender(true);
		moveToGround();
		
		
		
		Character closestCharacter=Singleton<GameController>.Instance.getClosestEnemy(transform.position);
		if(closestCharacter!=null)
		{
			lookAtObject(closestCharacter.transform);
		}
	}
	/*  Turn Enemy off after combat zone is completed*/
	public void summonBackToSky()
	{
		GetComponent<CharacterStateSummonUp>().isForLevelLoad=false;
		ChangeCharacterState(GetComponent<CharacterStateSummonUp>());
 	}
	
	public void levelBegingSummonToSky()
	{
		GetComponent<CharacterStateSummonUp>().isForLevelLoad=true;
		ChangeCharacterState(GetComponent<CharacterStateSummonUp>());
	}
	
	/// <summary>
	/// Makes readyForCombat return false until Start or another path clears the flag.
	/// </summary>
	private void notReadyForCombat()
	{
		isEnemyNotSummoned=true;
	}
	
	
	void teleportToPointStepTwo()
	{
		transform.position=currentProperties.teleportPosition;
		moveToGround();
		TeleportationPortalTrigger.activateTeleportationEffect(transform.position);
		
		Singleton<CameraController>.Instance.resetCameraPosWithAnimation();
		Invoke("teleportToPointStepThree",0.3f);
	}
	
	
	void teleportToPointStepThree()
	{
		Singleton<InputController>.Instance.isTouchEnabled=true;
	}
	
	/// <summary>
	/// Only the yaw of the LookAt result is kept, so the model stays upright.
	/// </summary>
	public void lookAtObject(Transform pObjectToLookAt)
	{
		currentProperties.characterBlender.transform.LookAt(pObjectToLookAt.position);
		currentProperties.characterBlender.transform.eulerAngles=new 
			Vector3(0,currentProperties.characterBlender.transform.eulerAngles.y,0);
	}
	/// <summary>
	/// Uses LookAt to find the target yaw, restores the current rotation, then tweens to that yaw
	/// over 0.4 seconds.
	/// </summary>
	public void lookAtObjectSmoothly(Transform pObjectToLookAt)
	{
		//Save current value
		Vector3 saveCurrentValue=currentProperties.characterBlender.transform.eulerAngles;
		currentProperties.characterBlender.transform.LookAt(pObjectToLookAt.position);
		//get target value
		Vector3 targetValue=currentProperties.characterBlender.transform.eulerAngles;
		//Restore original value
		currentProperties.characterBlender.transform.eulerAngles=saveCurrentValue;
		
		//Apply target value using iTween
		iTween.RotateTo(currentProperties.characterBlender,new Vector3(0,targetValue.y,0),0.4f);
	}
	
	/// <summary>
	/// Heroes log an error and return. Enemies target the selected player while it is alive,
	/// otherwise they idle.
	/// </summary>
	public void pointToClosestCharacter()
	{
		if(!isNPC && !isPlayerEnemy)
		{
			Debug.LogError("Hero shouldn't point automatically");
			return;
		}
		
		if(!Singleton<InputController>.Instance.selectedPlayer.isDead())
		{
			setBasicAttackTarget(Singleton<InputController>.Instance.selectedPlayer);	
		}
		else
		{
			setIdle();	
		}
	}
	
	/// <summary>
	/// Toggles this script, the model's Animator, both appliers and the NavMeshAgent together.
	/// </summary>
	public void pauseCharacter(bool pEnabled)
	{
		enabled=pEnabled;
		currentProperties.characterBlender.GetComponent<Animator>().enabled=pEnabled;
		GetComponent<SuperApplier>().enabled=pEnabled;
		GetComponent<AntiApplier>().enabled=pEnabled;
		GetComponent<NavMeshAgent>().enabled=pEnabled;
	}
	public void enableCharacterBlender(bool pEnabler)
	{
		currentProperties.characterBlender.gameObject.SetActive(pEnabler);
	}
	
	/// <summary>
	/// Heroes only. A 5-unit ray, cast from 2 units above along local down against the Touchable
	/// layer, updates the footstep sound and smoke flag from any GroundFootStep hit. Smoke parented
	/// to the foot self-destructs after 2 seconds.
	/// </summary>
	public void playLeftFootStepsSound()
	{
		if(!isPlayerEnemy && !isNPC)
		{
			bool useSmoke=false;
			LayerMask layerMask = 1 << LayerMask.NameToLayer("Touchable");
			RaycastHit hit;
			Ray ray=new Ray(transform.position+transform.TransformDirection(Vector3.up)*2,transform.TransformDirection(Vector3.down));

			if(Physics.Raycast(ray, out hit, 5, layerMask))
			{
				if(hit.transform.gameObject.GetComponent<GroundFootStep>()!=null)
				{
					currentProperties.parentCharacter.currentFootStepsName=
						hit.transform.gameObject.GetComponent<GroundFootStep>().getFootStepAudioName();
					useSmoke=hit.transform.gameObject.GetComponent<GroundFootStep>().useSmokeEffect;
				}
			}
				
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot(currentFootStepsName,UnityEngine.Random.Range(0.7f,1.3f));
			
			if(useSmoke)
			{
				GameObject smoke=Singleton<SpecialEffectsController>.Instance.getSpecialEffectNewCopy("FootSmoke");
				smoke.transform.parent=leftFootParent.transform;
				smoke.transform.localPosition=Vector3.zero;
				smoke.GetComponent<ParticleSystem>().Play();
				smoke.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(2);
			}
		}
	}
	/// <summary>
	/// Same as the left foot, with the smoke attached to rightFootParent.
	/// </summary>
	public void playRightFootStepsSound()
	{
		if(!isPlayerEnemy && !isNPC)
		{
			bool useSmoke=false;
			LayerMask layerMask = 1 << LayerMask.NameToLayer("Touchable");
			RaycastHit hit;
			Ray ray=new Ray(transform.position+transform.TransformDirection(Vector3.up)*2,transform.TransformDirection(Vector3.down));

			if(Physics.Raycast(ray, out hit, 5, layerMask))
			{
				if(hit.transform.gameObject.GetComponent<GroundFootStep>()!=null)
				{
					currentProperties.parentCharacter.currentFootStepsName=
						hit.transform.gameObject.GetComponent<GroundFootStep>().getFootStepAudioName();
					useSmoke=hit.transform.gameObject.GetComponent<GroundFootStep>().useSmokeEffect;
				}
			}
				
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot(currentFootStepsName,UnityEngine.Random.Range(0.7f,1.3f));
			
			if(useSmoke)
			{
				GameObject smoke=Singleton<SpecialEffectsController>.Instance.getSpecialEffectNewCopy("FootSmoke");
				smoke.transform.parent=rightFootParent.transform;
				smoke.transform.localPosition=Vector3.zero;
				smoke.GetComponent<ParticleSystem>().Play();
				smoke.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(2);
			}
		}
	}
	
	/// <summary>
	/// Plays the bow's own Animator clip on the equipped weapon.
	/// </summary>
	public void playHunterBowAnimation()
	{
		characterWeapon.GetComponent<Animator>().Play("BowAnimation");
	}
	
	
	/// <summary>
	/// The first four keys tween over 0.5 seconds to the corners of a 1-by-1 square at local height
	/// 1.7. Keys from the fifth on reuse the first slot.
	/// </summary>
	public void reOrgnizePlayerKeys()
	{
		for(int i=0;i<playerKeys.Count;i++)
		{
			
			switch(i)
			{
			case 0:
				iTween.MoveTo(playerKeys[i].gameObject,iTween.Hash("position",new Vector3(0.5f,1.7f,0.5f),"time",0.5f,"islocal",true));	
				break;
			case 1:
				iTween.MoveTo(playerKeys[i].gameObject,iTween.Hash("position",new Vector3(-0.5f,1.7f,0.5f),"time",0.5f,"islocal",true));	
				break;
			case 2:
				iTween.MoveTo(playerKeys[i].gameObject,iTween.Hash("position",new Vector3(0.5f,1.7f,-0.5f),"time",0.5f,"islocal",true));	
				break;
			case 3:
				iTween.MoveTo(playerKeys[i].gameObject,iTween.Hash("position",new Vector3(-0.5f,1.7f,-0.5f),"time",0.5f,"islocal",true));	
				break;
			default:
				iTween.MoveTo(playerKeys[i].gameObject,iTween.Hash("position",new Vector3(0.5f,1.7f,0.5f),"time",0.5f,"islocal",true));	
				break;
			}
		}
	}
	
	/// <summary>
	/// Rolling is allowed only at normal animator speed, so a frozen or slowed character cannot
	/// roll.
	/// </summary>
	public void rollFront()
	{
		if(currentProperties.characterAnimator.speed==1)
		{
			ChangeCharacterState(GetComponent<CharacterStateRollFront>());
		}
	}
	
	public void rollAnimationCompleted()
	{
		setIdle();	
	}
	    
}
