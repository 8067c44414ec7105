/*
 * Switches the level music and ambient sound to this zone's track while the selected player
 * character is inside the trigger, and back to the current zone's track on exit. Entry and exit
 * only set a flag. refreshMusic then loads a track only when it differs from the one currently
 * playing.
 */
using UnityEngine;

public class BackgroundMusicTrigger : MonoBehaviour {

	public string backgroundMusicName = string.Empty;

	private bool playerIsIn;

	// Use this for initialization
	void Start () {
	
		// kill renderers
		Destroy( GetComponent<MeshRenderer>() );
		// Removing the mesh leaves the volume invisible, while its collider still fires trigger
		// events.
		Destroy( GetComponent<MeshFilter>() );
		
	}

	void OnTriggerEnter(Collider other)
	{
		// Player-tagged characters other than the currently selected one are ignored.
		if(other.tag == "Player" && InputController.Instance.selectedPlayer == other.gameObject.GetComponent<Character>() ) 
		{
			playerIsIn = true;
			refreshMusic();
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player" && InputController.Instance.selectedPlayer == other.gameObject.GetComponent<Character>() ) 
		{
			playerIsIn = false;
			refreshMusic();
		}
	}

	void refreshMusic()
	{
		if(LevelController.Instance.isLevelOptmizationInProgress)
		{
			// Cancelling first keeps at most one retry pending. The retry reads playerIsIn again a
			// second later, so it uses the latest state.
			CancelInvoke ("refreshMusic");
			Invoke("refreshMusic", 1);
			return;
		}

		if( playerIsIn )
		{
			// Ambient sound is loaded under the same name as the music.
			if(SoundEffectsController.Instance.currentMusic != backgroundMusicName )
			{
				SoundEffectsController.Instance.loadLevelMusic(  backgroundMusicName );
				SoundEffectsController.Instance.loadLevelAmbient(  backgroundMusicName );
			}
		}
		else if(SoundEffectsController.Instance.currentMusic != LevelController.Instance.currentZoneName )
		{
			SoundEffectsController.Instance.loadLevelMusic(  LevelController.Instance.currentZoneName );
			SoundEffectsController.Instance.loadLevelAmbient(  LevelController.Instance.currentZoneName );
		}
			
	}

			
}
