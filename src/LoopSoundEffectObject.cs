using UnityEngine;

/// <summary>
/// One looping sound shared by many users; it is started by the first and faded out after the last
/// stop.
/// </summary>
public class LoopSoundEffectObject : MonoBehaviour
{
	int refCounter;
	
	public bool destroyWhenStopped;//destroy audio gameobject after stop

	public LoopSoundEffectObject ()
	{		
	}
	
	public void playSoundEffect(){	
		CancelInvoke ("stopAudio");
			// Only the first user starts playback; later calls just add to the count.
			if (refCounter == 0) {//start only when audio is stopped, ignore when multiple refrences start audio
				iTween.Stop (gameObject);
				// Fades the volume to full over one second, keeping the pitch.
				iTween.AudioTo (gameObject, 1, GetComponent<AudioSource> ().pitch, 1);
			
				GetComponent<AudioSource> ().Play ();
			}

			refCounter++;
	}

	public void fadeInSoundEffect(float volume){	
		// A new start cancels a pending stop from a fade-out still running.
		CancelInvoke ("stopAudio");
		if (refCounter == 0) {//start only when audio is stopped, ignore when multiple refrences start audio
			GetComponent<AudioSource>().volume = 0;
			
			iTween.Stop (gameObject);
			iTween.AudioTo (gameObject, volume, GetComponent<AudioSource> ().pitch, 1);
			
			GetComponent<AudioSource> ().Play ();
		}
		refCounter++;
	}

	public void stopSoundEffect(){
		// The count can go below zero if stops outnumber starts; the next play then does not
		// restart the sound.
		refCounter--;
		if (refCounter <= 0) {//stop only when refrence counter is 0, might be multiple refrences start and stop
			iTween.Stop (gameObject);
			iTween.AudioTo (gameObject, 0, GetComponent<AudioSource> ().pitch, 1);
			
			// Stopped 1.2s later, after the one-second fade has finished.
			Invoke ("stopAudio", 1.2f);
		}

	}
	
	public void stopAudio(){
			GetComponent<AudioSource> ().Stop ();
		
		if (destroyWhenStopped) {
			Destroy(gameObject);
		}
	}
}
