/*
 * Puts a hero in a zone and checks its state, position, camera and sound, using the same device
 * keys, taps and sticks a player uses. Zone.Enter leaves the hero awaiting summon at the spawn
 * point (10,0,10); the walking, turning and rolling tests start from Zone.Summoned.
 */
using UnityEngine;
using Xunit;

/// <summary>The hero in a zone: start and summon, walking, the camera, rolling, footsteps and area
/// music, driven through the device as the player does.</summary>
public class HeroTests
{
	static CameraController Camera() { return CameraController.Instance; }

	[Fact]
	public void ZoneStartPutsTheHeroOnItsSpawnPointAndTheActionButtonSummonsIt()
	{
		Character hero = Zone.Enter(2);
		Assert.Equal(new Vector3(10, 0, 10), hero.transform.position);
		Assert.Same(hero.transform, Camera().objectToFollow);
		Assert.True(Camera().isFollowingObject());
		Assert.Equal("SkyFang", SoundEffectsController.Instance.currentMusic);
		Assert.Equal("SkyFang", SoundEffectsController.Instance.currentAmbient);
		Assert.IsType<CharacterStateSummonUp>(hero.getCharacterState());
		// Before summoning the action button reads Summon; after the click and two seconds the
		// hero is idle in walk input and it reads Attack.
		Assert.Equal("Summon", Zone.ActionLabel());

		World.Do("click UI Root/ActionButton");
		Assert.IsType<CharacterStateSummon>(hero.getCharacterState());
		World.Do("wait 2");
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
		Assert.Equal(InputController.InputType.Walk, InputController.Instance.currentInputType);
		Assert.Equal("Attack", Zone.ActionLabel());
	}

	[Fact]
	public void TheJoystickTheStickAndTheGamepadWalkTheHeroAndTheCameraFollows()
	{
		Character hero = Zone.Summoned(1);
		Vector3 start = hero.transform.position, cameraStart = Camera().transform.position;
		// Dragging the knob up runs the hero; afterward hero and camera have each moved over 4
		// units, and the saved distance counts it.
		Input.device.Drag(GameObject.Find("UI Root/VirtualJoystick/Knob"), new Vector2(0, 80), 2);
		World.Do("wait 1");
		Assert.IsType<CharacterStateJoystickWalking>(hero.getCharacterState());
		Assert.Equal(Animator.StringToHash("Run"), hero.currentProperties.characterAnimator.GetCurrentAnimatorStateInfo(0).tagHash);
		World.Do("wait 1.5");
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
		Assert.True(Vector3.Distance(start, hero.transform.position) > 4);
		Assert.True(Vector3.Distance(cameraStart, Camera().transform.position) > 4);
		Assert.True(SharedStorage.Instance.getgamePlayTotalDistance() >= 4);

		// The same walk is checked for the Vertical stick axis and for holding gamepad button 5,
		// each covering over 2 units in a second.
		foreach (bool stick in new[] { true, false })
		{
			start = hero.transform.position;
			if (stick) Input.device.SetAxis("Vertical", 1); else Input.device.HoldKey(KeyCode.JoystickButton5, true);
			World.Do("wait 1");
			Assert.IsType<CharacterStateJoystickWalking>(hero.getCharacterState());
			if (stick) Input.device.SetAxis("Vertical", 0); else Input.device.HoldKey(KeyCode.JoystickButton5, false);
			World.Do("wait 0.2");
			Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
			Assert.True(Vector3.Distance(start, hero.transform.position) > 2);
		}
	}

	[Fact]
	public void ADragATwistAndTheRightStickTurnTheCamera()
	{
		Character hero = Zone.Summoned(1);
		float angle = Camera().angleDegree;
		// A 300-pixel rightward drag from (500,500), on no UI object, lowers angleDegree and
		// leaves the camera where reCalculateCameraPosition puts it.
		Input.device.Drag(null, new Vector2(300, 0), 1, new Vector2(500, 500));
		World.Do("wait 1.5");
		Assert.True(Camera().angleDegree < angle);
		Assert.Equal(Camera().reCalculateCameraPosition(), Camera().transform.position);

		angle = Camera().angleDegree;
		Input.device.Drag(null, Vector2.zero, 0.5f);
		PlayerLoop.Step();
		// The first finger stays at (100,100) while the second goes from its right, (200,100), to
		// above it, (100,200): a quarter turn that raises angleDegree.
		Input.device.QueueTouches(new Touch { position = new Vector2(100, 100), phase = TouchPhase.Began }, new Touch { position = new Vector2(200, 100), phase = TouchPhase.Began });
		Input.device.QueueTouches(new Touch { position = new Vector2(100, 100), phase = TouchPhase.Stationary }, new Touch { position = new Vector2(100, 200), phase = TouchPhase.Began });
		World.Do("wait 1");
		Assert.True(Camera().angleDegree > angle);

		angle = Camera().angleDegree;
		// The right stick lowers angleDegree like the rightward drag, leaving the hero idle.
		Input.device.SetAxis("RightH", 1);
		World.Do("wait 0.5");
		Input.device.SetAxis("RightH", 0);
		Assert.True(Camera().angleDegree < angle);
		Assert.Equal(Camera().reCalculateCameraPosition(), Camera().transform.position);
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
	}

	[Fact]
	public void MRollsTheHeroForwardUnlessItIsFrozen()
	{
		Character hero = Zone.Summoned(3);
		Vector3 start = hero.transform.position;
		World.Do("key M");
		Assert.IsType<CharacterStateRollFront>(hero.getCharacterState());
		World.Do("wait 1");
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
		Vector3 forward = hero.currentProperties.characterBlender.transform.forward;
		// The roll must cover over 4 units along the blender's forward direction.
		Assert.True(Vector3.Dot(hero.transform.position - start, forward) > 4);

		hero.freezeCharacter();
		// Once frozen, the roll button leaves the hero idle.
		World.Do("click UI Root/RollButton");
		Assert.IsType<CharacterStateIdle>(hero.getCharacterState());
	}

	[Fact]
	public void FootstepsSoundOfTheGroundAndAnAreaChangesTheMusicWhileTheHeroIsInIt()
	{
		Character hero = Zone.Enter(1, () =>
		{
			GameObject cave = new GameObject("Cave");
			cave.transform.position = new Vector3(20, 0, 10);
			BoxCollider area = cave.AddComponent<BoxCollider>();
			area.isTrigger = true;
			area.size = new Vector3(4, 4, 4);
			cave.AddComponent<BackgroundMusicTrigger>().backgroundMusicName = "Cave";
		});
		CharacterAnimationEventsHandler events = hero.currentProperties.characterBlender.GetComponent<CharacterAnimationEventsHandler>();
		events.playLeftFootStepsSound();
		Assert.Equal("footstep_wood", hero.currentFootStepsName);
		// Steps sound of wood until the Ground's type is set to Grass.
		GameObject.Find("Ground").GetComponent<GroundFootStep>().mFootStep = GroundFootStep.footStepAudioType.Grass;
		events.playRightFootStepsSound();
		Assert.Equal("footstep_grass", hero.currentFootStepsName);

		// Inside the 4-unit Cave box music and ambient switch to Cave; back at the spawn point the
		// SkyFang music returns.
		hero.transform.position = new Vector3(20, 0, 10);
		World.Do("wait 0.5");
		Assert.Equal("Cave", SoundEffectsController.Instance.currentMusic);
		Assert.Equal("Cave", SoundEffectsController.Instance.currentAmbient);
		hero.transform.position = new Vector3(10, 0, 10);
		World.Do("wait 0.5");
		Assert.Equal("SkyFang", SoundEffectsController.Instance.currentMusic);
	}
}
