using UnityEngine;

/// <summary>
/// The press feedback of buttons: the button jumps to pScale times its size and settles back.
/// </summary>
public class ButtonPop {

	private const float popTime = 0.3f;

	public static void popGameObjectAsButton(GameObject pButton, float pScale)
	{
		pButton.transform.localScale = Vector3.one * pScale;
		iTween.ScaleToPunch(pButton, Vector3.one, popTime);
	}
}
