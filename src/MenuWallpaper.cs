/*
 * Fades a menu backdrop, using the same tween pattern as LoadingScreen. The backdrop starts
 * transparent and is deactivated after 1 s. FadeIn brings it to fadeInPercantage over 0.5 s, and
 * FadeOut returns it to 0 and deactivates it after 5 s.
 */
using UnityEngine;

public class MenuWallpaper : Singleton<MenuWallpaper>
{
	public float fadeInPercantage = 0.7f;

	private void Start()
	{
		// Resetting to 0.7 here overrides any value set in the Inspector.
		this.fadeInPercantage = 0.7f;
		_ = Singleton<MenuWallpaper>.Instance;
		base.transform.GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 0f);
		base.Invoke("DisableLoadingScreen", 1f);
	}

	public void FadeOut()
	{
		base.CancelInvoke("DisableLoadingScreen");
		iTween.Stop(base.gameObject);
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[] { "from", base.transform.GetComponent<UITexture>().color.a, "to", 0f, "time", 1f, "easetype", "linear", "onupdate", "setAlpha" }));
		base.Invoke("DisableLoadingScreen", 5f);
	}

	public float FadeIn()
	{
		this.EnableLoadingScreen();
		base.CancelInvoke("DisableLoadingScreen");
		iTween.Stop(base.gameObject);
		float fadeTime = 0.5f;
		// Tweens up to the partial alpha rather than to 1. The returned 0.5 lets callers wait for
		// the fade to finish.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[] { "from", base.transform.GetComponent<UITexture>().color.a, "to", this.fadeInPercantage, "time", fadeTime, "easetype", "linear", "onupdate", "setAlpha" }));
		return fadeTime;
	}

	private void setAlpha(float newAlpha)
	{
		base.transform.GetComponent<UITexture>().color = new Color(1f, 1f, 1f, newAlpha);
	}

	public void EnableLoadingScreen()
	{
		base.gameObject.SetActive(true);
	}

	public void DisableLoadingScreen()
	{
		base.gameObject.SetActive(false);
	}
}
