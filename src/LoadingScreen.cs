/*
 * Controls a full-screen white overlay used to cover screen transitions. Fades are iTween value
 * tweens that push alpha through setAlpha. Each fade first cancels any pending deactivation and
 * stops running tweens, so a later call always overrides an earlier one. FadeIn returns its
 * duration so callers can schedule what follows.
 */
using UnityEngine;

public class LoadingScreen : Singleton<LoadingScreen>
{
	private void Start()
	{
		// The overlay is 10 px larger than the screen in each dimension, so no edges show, and it
		// starts fully opaque.
		base.transform.GetComponent<UITexture>().width = (int)Singleton<NGUIManager>.Instance.screenWidth + 10;
		base.transform.GetComponent<UITexture>().height = (int)Singleton<NGUIManager>.Instance.screenHeight + 10;
		base.transform.GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 1f);
		base.transform.localPosition = Vector3.zero;
	}

	public void FadeOut()
	{
		this.FadeOut(1f);
	}

	public void FadeOut(float time)
	{
		Singleton<OnScreenInstructions>.Instance.hideInstructionsLable();
		// An older scheduled deactivation is cancelled and re-armed below, so only the newest one
		// fires.
		base.CancelInvoke("DisableLoadingScreen");
		iTween.Stop(base.gameObject);
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[] { "from", base.transform.GetComponent<UITexture>().color.a, "to", 0f, "time", time, "easetype", "linear", "onupdate", "setAlpha" }));
		// Deactivation follows after a fixed 5 s, whatever the fade time is.
		base.Invoke("DisableLoadingScreen", 5f);
	}

	public void FadeInBackground()
	{
		this.EnableLoadingScreen();
		base.CancelInvoke("DisableLoadingScreen");
		iTween.Stop(base.gameObject);
		// Partial cover at alpha 0.7 over 0.15 s. Unlike the other fades, it raises the overlay's
		// depth to 19.
		base.GetComponent<UITexture>().depth = 19;
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[] { "from", base.transform.GetComponent<UITexture>().color.a, "to", 0.7f, "time", 0.15f, "easetype", "linear", "onupdate", "setAlpha" }));
	}

	public float FadeIn()
	{
		return this.FadeIn(0.5f);
	}

	public float FadeIn(float time)
	{
		this.EnableLoadingScreen();
		// Without this cancel, a pending deactivation from an earlier FadeOut would hide the
		// overlay mid-fade.
		base.CancelInvoke("DisableLoadingScreen");
		iTween.Stop(base.gameObject);
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[] { "from", base.transform.GetComponent<UITexture>().color.a, "to", 1f, "time", time, "easetype", "linear", "onupdate", "setAlpha" }));
		return time;
	}

	/// <summary>
	/// Called by name through iTween's onupdate on every tween step.
	/// </summary>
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
