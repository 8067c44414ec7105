/*
 * Plays the story screen after a hero is chosen. It starts hidden, and once shown it fades the
 * loading screen out and stays up for 35 s. Then it fades back in and hands off to GameLogo's
 * delayed transition, which starts the game because a player value is set by then.
 */
using UnityEngine;

public class GameStoryIntro : Singleton<GameStoryIntro>
{
	private bool isGameStoryHiding;

	private void Start()
	{
		_ = Singleton<GameStoryIntro>.Instance;
		base.gameObject.SetActive(false);
		this.isGameStoryHiding = false;
		// Places the Oracle child at the bottom-left corner, half a screen left and half a screen
		// down from the centre.
		base.transform.FindChild("Oracle").localPosition = new Vector2(-Singleton<NGUIManager>.Instance.screenWidth / 2f, -Singleton<NGUIManager>.Instance.screenHeight / 2f);
	}

	public void showGameStory()
	{
		Singleton<LoadingScreen>.Instance.FadeOut();
		base.Invoke("hideGameStory", 35f);
	}

	private void hideGameStory()
	{
		// The flag makes the fade and handoff run at most once, even if hideGameStory is invoked
		// again.
		if (!this.isGameStoryHiding)
		{
			this.isGameStoryHiding = true;
			Singleton<LoadingScreen>.Instance.FadeIn(3f);
			// Waits 3.2 s so the 3 s fade-in finishes, matching the timing GameLogo uses.
			base.Invoke("gameLogoClickedDelayed", 3.2f);
			Singleton<SoundEffectsController>.Instance.Invoke("stopLevelMusic", 1f);
		}
	}

	public void gameLogoClickedDelayed()
	{
		Singleton<GameLogo>.Instance.gameLogoClickedDelayed();
	}
}
