/*
 * Persistent singleton that owns the game's audio as child GameObjects. Start creates one
 * AudioSource per effect name under a Hashtable key, plus a last-played time per name that the
 * throttled play calls compare against. Any name passed to the play and loop methods must have
 * been loaded there, or the lookup fails and the call throws. Level music, combat music and
 * ambient are each built on demand as a looping source with a LoopSoundEffectObject marked
 * destroyWhenStopped. Combat music pauses level music, and stopRandomCombatMusic resumes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundEffectsController : Singleton<SoundEffectsController> {

	GameObject levelBackgroundMusic;
	GameObject levelBackgroundAmbient;
	GameObject combatMusic;
	
	public string prevMusic = string.Empty;
	public string currentMusic = string.Empty;
	
	public string prevAmbient = string.Empty;
	public string currentAmbient = string.Empty;
	
	/// <summary>
	/// Keys are effect names and values their AudioSource; the Hashtable indexer yields null for an
	/// unknown key.
	/// </summary>
	Hashtable soundEffectsHashTable = new Hashtable();
	/// <summary>
	/// Seeded with the load time, so a throttled play straight after Start still waits out its
	/// allowance; the Dictionary indexer throws KeyNotFoundException for a name never loaded.
	/// </summary>
	Dictionary<string, float> soundEffectsLastPlayedHashTable = new Dictionary<string, float>();
	
	// Use this for initialization
	void Start () 
	{
		DontDestroyOnLoad(transform.gameObject);
		
		// load slider values
		float val_g = Singleton<SharedStorage>.Instance.getGameSound();
		// Effect volume is the global AudioListener volume; music sources set ignoreListenerVolume
		// and are not scaled by it.
		setSoundVolume(val_g);
		
		// Item ids run from 1 to the count inclusive; each non-multi item gets an effect named
		// after its prefab, and items with a hide animation also get a looping "_loop" variant.
		for(int i = 1; i <= Singleton<ItemsList>.Instance.getItemsCount(); i++)
		{	
			if(!Singleton<ItemsList>.Instance.isMulti(i))
			{
				loadSoundEffect(Singleton<ItemsList>.Instance.getItemDetails(i).prefabName);
				if(Singleton<ItemsList>.Instance.haveHideAnimation(i))
				{
					loadSoundEffect(Singleton<ItemsList>.Instance.getItemDetails(i).prefabName+"_loop");			
					prepareSoundEffectForLoop(Singleton<ItemsList>.Instance.getItemDetails(i).prefabName+"_loop");
				}
			}
			
		}
		
		
		loadSoundEffect("teleport_thunder");
		loadSoundEffect("basic_fireball_hit");
		
		
		
		loadSoundEffect("button");
		loadSoundEffect("camera_cutscene");
		loadSoundEffect("character_select");
		loadSoundEffect("chestbox");
		loadSoundEffect("collect_drop");
		loadSoundEffect("die_effect");
		loadSoundEffect("error");
		loadSoundEffect("event_completed");
		loadSoundEffect("female_damaged_1");
		loadSoundEffect("female_damaged_2");
		loadSoundEffect("footstep_grass");
		loadSoundEffect("footstep_wood");
		loadSoundEffect("logo");
		loadSoundEffect("male_damaged_1");
		loadSoundEffect("male_damaged_2");
		loadSoundEffect("menu_close");
		loadSoundEffect("menu_open");
		loadSoundEffect("notification");
		loadSoundEffect("super_energy");
		loadSoundEffect("monestor_damaged");
		loadSoundEffect("monestor_growl");
		loadSoundEffect("sliding_door");
		loadSoundEffect("groun_button");
		loadSoundEffect("CheckPoint");
		loadSoundEffect("dialog_text_typing");
		loadSoundEffect("chestbox_reward_music");
		loadSoundEffect("key_unlock_sound");
	
		loadSoundEffect("open_treasure_box");
		loadSoundEffect("sliding_rock");
		loadSoundEffect("breakableitem");
		loadSoundEffect("enemy_wake_from_underground");
		
		loadSoundEffect("hunter_weapon");
		loadSoundEffect("mage_weapon");
		loadSoundEffect("warrior_weapon");
		loadSoundEffect("bomb_single");
		loadSoundEffect("slash_hit");
		
		loadSoundEffect("hero_upgrade");
	}
	
	
	/// <summary>
	/// Must follow loadSoundEffect for the same name; only names prepared here carry the
	/// LoopSoundEffectObject that playSoundEffectLoop and stopSoundEffectLoop need.
	/// </summary>
	void prepareSoundEffectForLoop(string pSoundEffectName)
	{
		GameObject soundEffectGO = (soundEffectsHashTable[pSoundEffectName] as AudioSource).gameObject;
		if(soundEffectGO.GetComponent<LoopSoundEffectObject>() == null)
		{
			soundEffectGO.AddComponent<LoopSoundEffectObject>();	
		}
		soundEffectGO.GetComponent<AudioSource>().loop = true;
	}
	
	void loadSoundEffect(string pSoundEffectName)
	{
		GameObject soundEffectGO = new GameObject(pSoundEffectName);
		soundEffectGO.AddComponent<AudioSource>();
		// A missing file leaves the clip null. Loading a name twice adds a second child and
		// replaces the table entry, leaving the first child in place.
		soundEffectGO.GetComponent<AudioSource>().clip = Resources.Load ("SoundEffects/"+pSoundEffectName) as AudioClip;
		soundEffectGO.GetComponent<AudioSource>().Stop();
		soundEffectGO.transform.parent = transform;
		soundEffectsHashTable[pSoundEffectName] = soundEffectGO.GetComponent<AudioSource>();
		soundEffectsLastPlayedHashTable[pSoundEffectName] = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// PlayOneShot lets repeated calls overlap; the source's current pitch applies, so a pitch set
	/// earlier by a pitch overload for the same name stays on the shared source.
	/// </summary>
	public void playSoundEffectOneShot(string pSoundEffectName)
	{
		(soundEffectsHashTable[pSoundEffectName] as AudioSource).PlayOneShot((soundEffectsHashTable[pSoundEffectName] as AudioSource).clip);
		soundEffectsLastPlayedHashTable[pSoundEffectName] = Time.realtimeSinceStartup;
	}
	
	public void playSoundEffectOneShot(string pSoundEffectName, float pitch)
	{
		AudioSource aSrc = (soundEffectsHashTable[pSoundEffectName] as AudioSource);
		aSrc.pitch = pitch;
		aSrc.PlayOneShot(aSrc.clip);
		soundEffectsLastPlayedHashTable[pSoundEffectName] = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Plays only if more than allowanceDelaySeconds of real time have passed: with 0.1, a last
	/// play at 10.00 and a call at 10.05, nothing happens and the timestamp stays; a call at 10.15
	/// plays and records 10.15. Pitch changes only when it plays.
	/// </summary>
	public void playSoundEffectOneShotIfAllowancePassedSinceLastPlayed(string pSoundEffectName, float allowanceDelaySeconds, float pitch)
	{
		float lastPlayedTimestamp = soundEffectsLastPlayedHashTable[pSoundEffectName];
		if(Time.realtimeSinceStartup - lastPlayedTimestamp > allowanceDelaySeconds)
		{
			(soundEffectsHashTable[pSoundEffectName] as AudioSource).pitch = pitch;
			(soundEffectsHashTable[pSoundEffectName] as AudioSource).PlayOneShot((soundEffectsHashTable[pSoundEffectName] as AudioSource).clip);
			soundEffectsLastPlayedHashTable[pSoundEffectName] = Time.realtimeSinceStartup;
		}	
	}
	
	public void playSoundEffectOneShotIfAllowancePassedSinceLastPlayed(string pSoundEffectName, float allowanceDelaySeconds)
	{
		float lastPlayedTimestamp = soundEffectsLastPlayedHashTable[pSoundEffectName];
		if(Time.realtimeSinceStartup - lastPlayedTimestamp > allowanceDelaySeconds)
		{
			(soundEffectsHashTable[pSoundEffectName] as AudioSource).PlayOneShot((soundEffectsHashTable[pSoundEffectName] as AudioSource).clip);
			soundEffectsLastPlayedHashTable[pSoundEffectName] = Time.realtimeSinceStartup;
		}	
	}
	
	public void playSoundEffectLoop(string pSoundEffectName)
	{
		GameObject soundEffectGO = (soundEffectsHashTable[pSoundEffectName] as AudioSource).gameObject;
		soundEffectGO.GetComponent<LoopSoundEffectObject>().playSoundEffect();
	}
	
	
	public void stopSoundEffectLoop(string pSoundEffectName)
	{
		GameObject soundEffectGO = (soundEffectsHashTable[pSoundEffectName] as AudioSource).gameObject;
		soundEffectGO.GetComponent<LoopSoundEffectObject>().stopSoundEffect();
	}
	
	public void loadLevelMusic(string pLevelMusicName)
	{
		// A request for the track already current is logged as an error and ignored, leaving that
		// track playing.
		if(pLevelMusicName == currentMusic)
		{
			Debug.LogError("Playing same music again!",gameObject);
			return;
		}
		
		if(levelBackgroundMusic != null){ // lose ref, be sure to kill original tho - world map
			levelBackgroundMusic.GetComponent<LoopSoundEffectObject>().stopSoundEffect();
		}
		
		prevMusic = currentMusic;
		currentMusic = pLevelMusicName;
		levelBackgroundMusic = new GameObject(pLevelMusicName);
		levelBackgroundMusic.AddComponent<AudioSource>();
		levelBackgroundMusic.GetComponent<AudioSource>().clip = Resources.Load ("BackgroundMusic/"+pLevelMusicName) as AudioClip;
		// Music ignores AudioListener.volume, so setSoundVolume leaves it alone and its own source
		// volume sets the level.
		levelBackgroundMusic.GetComponent<AudioSource>().ignoreListenerVolume = true;
		levelBackgroundMusic.GetComponent<AudioSource>().Stop();
		if(levelBackgroundMusic.GetComponent<LoopSoundEffectObject>() == null)
		{
			levelBackgroundMusic.AddComponent<LoopSoundEffectObject>();
		}
		levelBackgroundMusic.GetComponent<LoopSoundEffectObject>().destroyWhenStopped = true;
		levelBackgroundMusic.GetComponent<AudioSource>().loop = true;
		levelBackgroundMusic.transform.parent = transform;
		
		
		// load slider values
		float val_m = Singleton<SharedStorage>.Instance.getGameMusic();
		
		// The source is started through LoopSoundEffectObject with the stored music setting, not
		// played directly here.
		levelBackgroundMusic.GetComponent<LoopSoundEffectObject>().fadeInSoundEffect(val_m);
	}

	public void loadBossCombatMusic(string bossName)
	{
		// A boss name containing "oracle" in any case gets the second track, all others the
		// default; it goes through loadRandomCombatMusic, so the playing check there applies.
		string musicName = "Boss - Oraia Epic Fight";
        
		if (bossName.ToLower().Contains("oracle"))
		{
			musicName = "Boss - Final Boss";
		}
	
		loadRandomCombatMusic(musicName);
	}


	/// <summary>
	/// Takes a file name under BackgroundMusic; getRandomBattleMusicName supplies random names. If
	/// the previous combat source is still playing, the call returns and the new name is ignored;
	/// otherwise the old object is destroyed.
	/// </summary>
	public void loadRandomCombatMusic(string musicFileName)
	{
		if(combatMusic != null)
		{
			if(combatMusic.GetComponent<AudioSource>() != null && combatMusic.GetComponent<AudioSource>().isPlaying)
			{
				return;	
			}
			
			Destroy(combatMusic);
		}
		
		if(levelBackgroundMusic != null)
		{
			// Pause rather than Stop keeps the level track's position for the UnPause in
			// stopRandomCombatMusic.
			levelBackgroundMusic.GetComponent<AudioSource>().Pause();
		}
		
		
		combatMusic = new GameObject("Combat music");
		combatMusic.AddComponent<AudioSource>();
		combatMusic.GetComponent<AudioSource>().clip = Resources.Load ("BackgroundMusic/"+musicFileName) as AudioClip;
		combatMusic.GetComponent<AudioSource>().ignoreListenerVolume = true;
		combatMusic.GetComponent<AudioSource>().Stop();
		
		if(combatMusic.GetComponent<LoopSoundEffectObject>() == null)
		{
			combatMusic.AddComponent<LoopSoundEffectObject>();
		}
		combatMusic.GetComponent<LoopSoundEffectObject>().destroyWhenStopped = true;
		combatMusic.GetComponent<AudioSource>().loop = true;
		combatMusic.transform.parent = transform;

		float val_m = Singleton<SharedStorage>.Instance.getGameMusic();

		combatMusic.GetComponent<LoopSoundEffectObject>().fadeInSoundEffect(val_m);
	}

	public void stopRandomCombatMusic()
	{
		if(levelBackgroundMusic != null)
		{
			levelBackgroundMusic.GetComponent<AudioSource>().UnPause();
		}
		if(combatMusic != null)
		{
			// combatMusic is not cleared here; the next loadRandomCombatMusic destroys the old
			// object once it is no longer playing.
			combatMusic.GetComponent<LoopSoundEffectObject>().stopSoundEffect();	
		}
	}
	public string getRandomBattleMusicName()
	{
		// The int overload excludes the upper bound, so this yields "Combat 1" to "Combat 4".
		int rndInt = Random.Range(1,5);
		return "Combat "+rndInt;
	}
	
	public void stopLevelMusic()
	{
		if(levelBackgroundMusic != null)
		{
			levelBackgroundMusic.GetComponent<LoopSoundEffectObject>().stopSoundEffect();
		}
		// Cleared even when nothing was playing, with currentMusic, so the same name can be loaded
		// next.
		levelBackgroundMusic = null;
		currentMusic = string.Empty;
	}
	
	public void SetLevelMusicVolume(float volume)
	{
		if(levelBackgroundMusic != null)
		{
			// Positive values unmute and set the volume, zero only mutes, negative values change
			// nothing; only level music is affected, not combat or ambient.
			if(volume > 0)
			{
				levelBackgroundMusic.GetComponent<AudioSource>().mute = false;
				levelBackgroundMusic.GetComponent<AudioSource>().volume = volume;
			} else if (volume == 0)
			{
				levelBackgroundMusic.GetComponent<AudioSource>().mute = true;
			}
		}
	}
	
	public void setSoundVolume(float volume)
	{
		AudioListener.volume = volume;
	}
	
	
	
	/// <summary>
	/// Unlike loadLevelMusic there is no same-name check, so asking for the current ambient builds
	/// a new source and stops the old one. Ambient does not ignore listener volume, so
	/// AudioListener.volume scales it as well as the stored sound setting.
	/// </summary>
	public void loadLevelAmbient(string pLevelAmbientName)
	{
		if(levelBackgroundAmbient != null){ // lose ref, be sure to kill original tho - world map
			levelBackgroundAmbient.GetComponent<LoopSoundEffectObject>().stopSoundEffect();
		}
		
		prevAmbient = currentAmbient;
		currentAmbient = pLevelAmbientName;
		levelBackgroundAmbient = new GameObject(pLevelAmbientName);
		levelBackgroundAmbient.AddComponent<AudioSource>();
		levelBackgroundAmbient.GetComponent<AudioSource>().clip = Resources.Load ("BackgroundAmbient/"+pLevelAmbientName) as AudioClip;
		levelBackgroundAmbient.GetComponent<AudioSource>().Stop();
		
		if(levelBackgroundAmbient.GetComponent<LoopSoundEffectObject>() == null)
		{
			levelBackgroundAmbient.AddComponent<LoopSoundEffectObject>();
		}
		levelBackgroundAmbient.GetComponent<LoopSoundEffectObject>().destroyWhenStopped = true;
		levelBackgroundAmbient.GetComponent<AudioSource>().loop = true;
		levelBackgroundAmbient.transform.parent = transform;
		
		

		float val_s = Singleton<SharedStorage>.Instance.getGameSound();

		levelBackgroundAmbient.GetComponent<LoopSoundEffectObject>().fadeInSoundEffect(val_s);
	}
	
	public void stopLevelAmbient()
	{
		if(levelBackgroundAmbient != null)
		{
			levelBackgroundAmbient.GetComponent<LoopSoundEffectObject>().stopSoundEffect();
		}
		levelBackgroundAmbient = null;
	}	
	
	}
