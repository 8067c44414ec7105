using UnityEngine;

/// <summary>
/// Scrolls the main texture offset by xSpeed and ySpeed units per second.
/// </summary>
public class IncreamentUVOffsetForever : MonoBehaviour {

	public float xSpeed;
	public float ySpeed;
	
	
	// Use this for initialization
	void Start () {
		objectRenderer = GetComponent<Renderer> ();
	}
	
	private Vector2 textureOffset = new Vector2(0f,  0f);
	
	private Renderer objectRenderer;
	
	// Scrolls the material's main texture every frame
	void Update()
	{
		textureOffset += new Vector2(xSpeed*Time.deltaTime, ySpeed*Time.deltaTime);

		// This writes to the shared material, so every renderer using it scrolls too, and the
		// offset stays changed on the asset after play.
		objectRenderer.sharedMaterial.SetTextureOffset	("_MainTex", textureOffset);
	}
}
