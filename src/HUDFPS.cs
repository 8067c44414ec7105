/*
 * Shows a frame-rate label that survives scene loads. The frame rate is recomputed about four
 * times a second, and the label is tinted red below 30, yellow below 58 and green otherwise.
 */
using System;
using UnityEngine;

public class HUDFPS : Singleton<HUDFPS>
{
	private float updateRate = 4f;

	private int frameCount;

	private float dt;

	public float fps;

	private void Start()
	{
		_ = Singleton<HUDFPS>.Instance;
		UnityEngine.Object.DontDestroyOnLoad(base.transform.gameObject);
	}

	private void Update()
	{
		this.frameCount++;
		this.dt += UnityEngine.Time.deltaTime;
		// With updateRate 4 the window is 0.25 s. For example, 15 frames in 0.26 s gives about
		// 57.7 FPS, which is shown in yellow.
		if (this.dt > 1f / this.updateRate)
		{
			this.fps = this.frameCount / this.dt;
			this.frameCount = 0;
			// Subtracting the window, rather than zeroing dt, carries the overshoot into the next
			// window.
			this.dt -= 1f / this.updateRate;
		}
		base.transform.GetComponent<UILabel>().text = string.Format("{0:F2} FPS", this.fps);
		if (this.fps < 30f)
		{
			base.transform.GetComponent<UILabel>().color = Color.red;
		}
		else if (this.fps < 58f)
		{
			base.transform.GetComponent<UILabel>().color = Color.yellow;
		}
		else
		{
			base.transform.GetComponent<UILabel>().color = Color.green;
		}
	}
}
