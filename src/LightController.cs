/*
 * Dims and restores every light tagged GlobalLight with one named iTween value tween.
 * refreshLightsList must run first to collect the lights and the two intensity levels.
 */
using UnityEngine;

public class LightController : Singleton<LightController> {

	GameObject[] lightObjects;

	float prevLightValue;
	float targetIntensity;
	float time = 1.5f;
	
	public LightController()
	{}
	

	// Use this for initialization
	void Start () {
	
	}

	public void refreshLightsList()
	{
		lightObjects = GameObject.FindGameObjectsWithTag("GlobalLight");

		// The first light's intensity is the full level and a fifth of it the dimmed one, e.g. 1.0
		// and 0.2. At least one tagged light must exist.
		prevLightValue = lightObjects[0].GetComponent<Light>().intensity;
		targetIntensity = prevLightValue / 5;
	}

	public void FadeInLight()
	{
		// Stopping the tween by name first keeps only one fade running.
		iTween.StopByName(this.gameObject, "LightController");
		iTween.ValueTo(this.gameObject, iTween.Hash("from", prevLightValue, "to", targetIntensity, "time", time, "easetype", "linear", "onupdate", "setAlpha", "name", "LightController"));
	}
	public float FadeOutLight()
	{
		iTween.StopByName(this.gameObject, "LightController");
		
		iTween.ValueTo(this.gameObject, iTween.Hash("from", targetIntensity, "to", prevLightValue, "time", time, "easetype", "linear", "onupdate", "setAlpha", "name", "LightController"));
		// Returns the fade duration so callers can wait for it.
		return time;
	}
	
	/// <summary>
	/// iTween calls this by name on each update, setting every collected light to the tweened
	/// value.
	/// </summary>
	private void setAlpha(float newAlpha)
	{
		foreach(GameObject lightO in lightObjects)
		{
			lightO.GetComponent<Light>().intensity = newAlpha;
		}
	}
}
