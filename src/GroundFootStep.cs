/*
 * Marks ground with a footstep surface type; getFootStepAudioName returns the sound name and also
 * sets useSmokeEffect, so read that field only after calling it.
 */
using UnityEngine;

public class GroundFootStep : MonoBehaviour {
	public enum footStepAudioType
	{
		Grass,
		Wood,
		Desert
	}

	public GroundFootStep.footStepAudioType mFootStep = GroundFootStep.footStepAudioType.Grass;

	public bool useSmokeEffect = false;

	// Use this for initialization
	void Start () {
	
	}

	public string getFootStepAudioName()
	{
		switch(mFootStep)
		{
		case GroundFootStep.footStepAudioType.Grass: 
			useSmokeEffect = true;
			return "footstep_grass";
		case GroundFootStep.footStepAudioType.Wood : 
			useSmokeEffect = false;
			return "footstep_wood";
			
		case GroundFootStep.footStepAudioType.Desert: 
			useSmokeEffect = true;
			// Desert uses the grass sound with smoke.
			return "footstep_grass";
			
		default : 
			useSmokeEffect = false;
			Debug.LogError("Exception, unable to find result"); 
			return string.Empty;
			
		}
	}


}
