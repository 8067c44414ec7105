/*
 * Implements a switch that is solved by casting an allowed spell on it, with its solved state
 * saved per zone and object ID. Start reads the saved state and, if the switch is already on,
 * applies the end-state animations, reports to the PuzzleGroup and removes the collider, or hands
 * over to a TimedSwitch. attackWithSpellID records the spell; 0.8 s later runSpellAnimation spawns
 * the effect at SpellParent and, when the spell is in AllowedSpells, switches on. Each instance
 * registers with GameController in Start and unregisters in OnDestroy.
 */
using UnityEngine;

public class SpellSwitch : MonoBehaviour
{
	/// <summary>
	/// IDs of the spells that solve this switch; any other spell only plays its effect.
	/// </summary>
	public int[] AllowedSpells;

	Transform spellParent;
	GameObject puzzleAnimation;

	bool isSwitchedOn;

	public PuzzleGroup mPuzzleGroup;

	string keyName;
	
	/// <summary>
	/// Set by attackWithSpellID for runSpellAnimation to read; it stays -1 until a spell arrives.
	/// </summary>
	int spellIDAttacked = -1;
	// Use this for initialization
	void Start ()
	{
		gameObject.layer = LayerMask.NameToLayer("Touchable");

		spellParent = transform.FindChild("SpellParent");

		spellParent.transform.localScale = Vector3.one;

		puzzleAnimation = transform.FindChild("PuzzleAnimation").gameObject;

		mPuzzleGroup = this.GetComponentInParent<PuzzleGroup>();
		
		// GetOrAddComponent ensures a CustomObjectID exists; a value of -1 only raises warnings,
		// and startup continues with it in the key.
		if ( this.transform.GetOrAddComponent<CustomObjectID>().mID == -1 )
		{
			Debug.LogError("Serious error, custom ID is -1", gameObject);
			Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Serious error, custom ID is -1 for GameObject named " + this.gameObject.name);
		}
		
		// Example: zone Cave with ID 7 gives the key switch_Cave_7, which setAsSolved also writes
		// to.
		keyName = "switch_" + Singleton<LevelController>.Instance.currentZoneName + "_" + this.GetComponent<CustomObjectID>().mID;
		isSwitchedOn = Singleton<SharedStorage>.Instance.getSwitchState(keyName);
		if ( isSwitchedOn ) {
			Debug.Log("is switched on by default");
			if ( this.GetComponent<TimedSwitch>() == null ) {
				AudioSource[] mAudios = this.GetComponentsInChildren<AudioSource>(true);
				foreach ( AudioSource mAudio in mAudios ) {
					// Looping sources are kept; one-shot sources and their AudioAnimation are
					// removed, so restoring the solved state plays no switch sounds.
					if ( ! mAudio.loop )
					{
						Destroy(mAudio.GetComponent<AudioAnimation>());
						Destroy(mAudio);
					}
				}
				
				
				Invoke("setDirectValues", 0.5f);
				
				if ( mPuzzleGroup != null )
				{
					// A restored switch counts toward its PuzzleGroup immediately, whereas a live
					// activation reports 1.5 s later.
					mPuzzleGroup.onePuzzleButtonPressed();
				}
				Destroy(GetComponent<Collider>());
			} else {
				GetComponent<TimedSwitch>().activatePermnantlyWittoutAnimation();
			}
		}
		
		Singleton<GameController>.Instance.addSpellSwitch(this);
	}

	void OnDestroy ()
	{
		enabled = false;
		// The GameController singleton may already be gone during teardown, hence the check before
		// unregistering.
		if ( Singleton<GameController>.Instance != null )
		{
			Singleton<GameController>.Instance.removeSpellSwitch(this);
		}
	}

	///
	///		set spell as solved but without any animation directly
	///
	public void setDirectValues ()
	{
		// Differs from the call in switchOn only in its last argument.
		AnimationBase.runAllAnimations(puzzleAnimation, true, true, true);
	}

	public void setAsSolved ()
	{
		Destroy(GetComponent<Collider>());
		Singleton<SharedStorage>.Instance.setSwitchState (keyName, true);	
	}

	public Transform getSpellParent()
	{
		return spellParent;
	}

	public void attackWithSpellID( int spellID ) {
		spellIDAttacked = spellID;
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("character_select");
		Singleton<GameController>.Instance.spellActionCompleted();
		Invoke ("runSpellAnimation", 0.8f);
	}
	
	private void switchOn ( ) {
		// The guard stops a second allowed spell from counting toward the puzzle group twice.
		if ( ! isSwitchedOn ) {
			isSwitchedOn = true;
			AnimationBase.runAllAnimations(puzzleAnimation, true, true, false);
			
			setAsSolved();
			
			if ( mPuzzleGroup != null )
			{
				// The delayed call is invoked on the PuzzleGroup itself, so it still runs through
				// that group's own refresh delay.
				mPuzzleGroup.Invoke("onePuzzleButtonPressed", 1.5f); // wait for animation to end
			}
		}
	}

	private bool isAllowedSpell( int spellID )
	{
		foreach ( int id in AllowedSpells )
		{
			if ( spellID == id ) 
			{
				return true;
			}
		}
		
		return false;
	}
	
	private void runSpellAnimation()
	{
		 
		string prefabName = Singleton<ItemsList>.Instance.getItemDetails( spellIDAttacked ).prefabName;

		// Multi spells use their single variant here. Example: fire_multi becomes fire_single, and
		// that name also selects the sound played.
		if (Singleton<ItemsList> .Instance.isMulti (spellIDAttacked)) {
			prefabName = prefabName.Replace ("multi", "single");
		}

		GameObject spell = Singleton<SpecialEffectsController>.Instance.getSpecialEffectNewCopy (prefabName);

		Transform spellGround = spell.transform.FindChild ("Ground");
		if (spellGround != null) {
			Destroy (spellGround.gameObject);
		}
		
		spell.transform.position = spellParent.position;
		
		spell.AddComponent<SpecialEffectAutoDestroy>();
		
		// Spells with a hide animation get a 5-second effect whose hide step is started after 4 s;
		// the rest call StartSuperEffect without one.
		if ( Singleton<ItemsList>.Instance.haveHideAnimation(spellIDAttacked) ) {
			spell.GetComponent<SpecialEffectAutoDestroy>().targetAnimation = prefabName; // need hide index for this animation
			spell.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(true, 5);
			//actual callback will be called if there is no particleOnDestory
			spell.GetComponent<SpecialEffectAutoDestroy>().Invoke("startHideAnimation", 4);
		} else {
			spell.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(false, 0);
		}
		
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot(prefabName);
		
		// The effect always plays, but only an allowed spell changes state, and a TimedSwitch
		// handles that itself.
		if ( isAllowedSpell( spellIDAttacked ) ) { 
			if ( this.GetComponent<TimedSwitch>() == null ) {
				switchOn ();
			} else {
				GetComponent<TimedSwitch>().allowedSpellActivated();
			}
		}
	}
}
