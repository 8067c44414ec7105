using UnityEngine;

/// <summary>
/// The bar over an enemy: the foreground's x scale is the fill.
/// </summary>
public class HealthBar : MonoBehaviour {

	public Transform barForeground;

	/// <summary>
	/// Takes 0 to 100; values outside are clamped.
	/// </summary>
	public void setBarPercantage(float percantage)
	{
		Vector3 scale = barForeground.localScale;
		scale.x = Mathf.Clamp(percantage, 0, 100) / 100f;
		barForeground.localScale = scale;
	}
}
