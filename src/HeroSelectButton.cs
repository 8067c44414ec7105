/*
 * Reports a click on a hero icon to HeroesMenu, passing the object's name as the hero's identity.
 */
using UnityEngine;

public class HeroSelectButton : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "buttonSelected"));
	}

	public void buttonSelected()
	{
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");
		// HeroesMenu parses this name with int.Parse, so icon objects must be named with integers.
		Singleton<HeroesMenu>.Instance.heroSelectionChanged(base.gameObject.name);
	}
}
