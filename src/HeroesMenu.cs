/*
 * Runs the hero selection menu, which starts hidden and lays itself out against the screen's left
 * edge. Clicking an icon makes it opaque and shows its matching image. Confirming, by click or
 * joystick button 0, stores the hero id as the player value, locks the menu and fades into
 * GameStoryIntro 3.2 s later.
 */
using System;
using UnityEngine;

public class HeroesMenu : Singleton<HeroesMenu>
{
	public GameObject inactiveIcons;

	public GameObject iconsBackground;

	public GameObject menuBackground;

	public GameObject heroIconsParent;

	public GameObject heroImagesParent;

	/// <summary>
	/// Holds -1 until a hero is chosen; Start selects a default right away.
	/// </summary>
	public int selectedHeroID = -1;

	private void Start()
	{
		_ = Singleton<HeroesMenu>.Instance;
		base.gameObject.SetActive(false);
		this.iconsBackground.transform.localPosition = new Vector2(-Singleton<NGUIManager>.Instance.screenWidth / 2f, 0f);
		this.iconsBackground.GetComponent<UITexture>().height = (int)Singleton<NGUIManager>.Instance.screenHeight + 4;
		this.inactiveIcons.transform.localPosition = new Vector2(-Singleton<NGUIManager>.Instance.screenWidth / 2f + 62f, 0f);
		this.heroIconsParent.transform.localPosition = this.inactiveIcons.transform.localPosition;
		this.menuBackground.GetComponent<UITexture>().width = (int)Singleton<NGUIManager>.Instance.screenWidth + 2;
		// Preselects the icon at child index 1 by simulating its click, which also plays the
		// button sound.
		this.heroIconsParent.transform.GetChild(1).GetComponent<HeroSelectButton>().buttonSelected();
	}

	public void heroSelectionChanged(string pGO_name)
	{
		// Throws FormatException if the name is not an integer.
		this.selectedHeroID = int.Parse(pGO_name);
		foreach (Transform heroIcon in this.heroIconsParent.transform)
		{
			if (heroIcon.gameObject.name == pGO_name)
			{
				heroIcon.GetComponent<UITexture>().alpha = 1f;
			}
			else
			{
				// Unselected icons are dimmed to alpha 0.01 rather than 0.
				heroIcon.GetComponent<UITexture>().alpha = 0.01f;
			}
			// Removing any TweenColor keeps a running tween from overwriting the alpha just set.
			UnityEngine.Object.Destroy(heroIcon.GetComponent<TweenColor>());
		}
		foreach (Transform heroImage in this.heroImagesParent.transform)
		{
			if (heroImage.gameObject.name == pGO_name)
			{
				heroImage.GetComponent<UITexture>().enabled = true;
			}
			else
			{
				heroImage.GetComponent<UITexture>().enabled = false;
			}
		}
	}

	public void selectHeroClicked()
	{
		Singleton<CursorController>.Instance.deactivateCurser();
		Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("logo");
		Singleton<SharedStorage>.Instance.setPlayerName(this.selectedHeroID);
		// Disabling every collider blocks further clicks. It also stops the joystick path in
		// Update, which checks a collider's enabled state.
		foreach (BoxCollider boxCollider in base.GetComponentsInChildren<BoxCollider>())
		{
			boxCollider.enabled = false;
		}
		Singleton<LoadingScreen>.Instance.FadeIn(3f);
		base.Invoke("showGameStory", 3.2f);
	}

	public void showGameStory()
	{
		base.gameObject.SetActive(false);
		Singleton<GameStoryIntro>.Instance.gameObject.SetActive(true);
		Singleton<GameStoryIntro>.Instance.showGameStory();
	}

	public void Update()
	{
		// Joystick button 0 confirms the selection only while the first child collider found is
		// still enabled.
		if (Input.GetKeyDown(KeyCode.JoystickButton0) && base.GetComponentInChildren<BoxCollider>().enabled)
		{
			this.selectHeroClicked();
		}
	}
}
