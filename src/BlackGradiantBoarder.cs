/*
 * Fades a white-tinted UITexture's alpha over one second to one of three levels: 0.5 for FadeOut,
 * 0.75 for FadeIn and 0.95 for FadeInCutScene. Each call stops the running tween and starts from
 * the current alpha, so a new fade picks up wherever the last one stopped.
 */
using UnityEngine;

public class BlackGradiantBoarder : Singleton<BlackGradiantBoarder> {
	// Use this for initialization
	void Start () {}
	
	public void FadeOut() {
		iTween.Stop (this.gameObject);
		float time = 1.0f;
		iTween.ValueTo(this.gameObject, iTween.Hash("from", transform.GetComponent<UITexture>().color.a, "to", 0.5f, "time", time, "easetype", "linear",
			"onupdate", "setAlpha"));
	}

	public void FadeIn() {
		iTween.Stop (this.gameObject);
		float time = 1.0f;
		iTween.ValueTo(this.gameObject, iTween.Hash("from", transform.GetComponent<UITexture>().color.a, "to", 0.75f, "time", time, "easetype", "linear",
			"onupdate", "setAlpha"));
	}

	public void FadeInCutScene() {
		iTween.Stop (this.gameObject);
		float time = 1.0f;
		iTween.ValueTo(this.gameObject, iTween.Hash("from", transform.GetComponent<UITexture>().color.a, "to", 0.95f, "time", time, "easetype", "linear",
			"onupdate", "setAlpha"));
	}

	/// <summary>
	/// iTween calls this by name on each update, and the RGB is reset to white each time.
	/// </summary>
	void setAlpha(float newAlpha){
		transform.GetComponent<UITexture>().color = new Color(1, 1, 1, newAlpha);
	}
}
