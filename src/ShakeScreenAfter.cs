using UnityEngine;

public class ShakeScreenAfter : MonoBehaviour 
{
	public float delay;
	// Use this for initialization
	void Start () 
	{
		// Hands delay to GameController once, when this object starts.
		Singleton<GameController>.Instance.ShakeScreenAfter(delay);
	}
}
