/*
 * Holds one character's tunable values and its runtime references in a plain class rather than a
 * component. It is built with its owning Character, and the state classes read and write it
 * through currentProperties.
 */
using UnityEngine;

public class CharacterProperties  {
    public Vector3 gravity = new Vector3(0, -3.2f, 0);
    public float movingDistanceMargine = .3f;
    /// <summary>
    /// The attack states use this distance. Following switches to attacking within it, and
    /// Attacking only leaves when the target is beyond 1.4 times it, which is 5.6 units at the
    /// default 4.
    /// </summary>
    public float minAttackDistance = 4.0f;
    public float lookSpeed = 10.0f;
    public float originalSpeed = 4f;
	
	#region SUPER_PROPERTIES
	public SuperProperties activeSuperProp;
	#endregion
	
	
	#region CHARACTERS_HEALTH
    public float characterHealth = 100.0f;
    
    public float maxHealth = 100.0f;
    #endregion
	
	#region MANA_DETAILS
	public float characterMana = 200.0f;
    public float maxMana = 200.0f;
	#endregion
	
    public Character parentCharacter;
    public Character lastDamagedByCharacter;
    
    public Vector3 moveToPoint;
    
    public Vector3 playerPrevMovePos;
    
    public Rigidbody rigidBody;
    public NavMeshAgent agent;
    public GameObject characterBlender;
    
    /// <summary>
    /// This is the current melee target, and null means there is none. The attack states then
    /// re-pick the closest enemy or ask the parent to point to one.
    /// </summary>
    public Character targetBasicAttack;
    public GameObject movingBoxPointer;
    public HealthBar currentHealthBar;
    public GameObject currentManaBar;
    
    public Material CharacterMaterial;
    
	
    public float totalDistanceCut;
    public Vector3 teleportPosition;
    public GuideArrow guideArrow;
    public SkinnedMeshRenderer characterRenderer;
    public GameObject heroBattleTeleportButton;
	public Vector3 originalPos;
	
	
	/*Character Animation*/
	public Animator characterAnimator;
	
	
	public Transform interactiveObjectToBeShooted;
	
	
	
	
	
	/// <summary>
	/// Stores the owner and takes activeSuperProp from GetOrAddComponent on it.
	/// </summary>
	public CharacterProperties(Character pChar) {
		parentCharacter = pChar;
		activeSuperProp = pChar.GetOrAddComponent<SuperProperties>();
	}
	
	
	
}
