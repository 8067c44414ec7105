/*
 * Plays an AudioClip from Resources on a new temporary GameObject, which destroys itself once the
 * clip ends.
 */
using UnityEngine;

public class OneShotSound : MonoBehaviour
{
	public static void loadAndPlayOneShot(string resourcesFullPath)
	{
		GameObject go = new GameObject(resourcesFullPath);
		go.AddComponent<AudioSource>();
		go.GetComponent<AudioSource>().clip = Resources.Load(resourcesFullPath, typeof(AudioClip)) as AudioClip;
		go.GetComponent<AudioSource>().Stop();
		go.AddComponent<OneShotSound>();
	}

	// Use this for initialization
	void Start () 
	{
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().Play();
		// Destroys the object half a second after the clip ends, for example at 2.5 s for a 2 s
		// clip.
		Invoke("DestroyAfterPlayback", GetComponent<AudioSource>().clip.length + 0.5f);
	}
	
	public void DestroyAfterPlayback()
	{
		Destroy(this.gameObject);
	}
}
