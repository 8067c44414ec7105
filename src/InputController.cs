/*
 * Turns touch, keyboard and gamepad input into player movement, camera rotation and taps on world
 * objects. Each frame, Update first lets a press skip a running cut scene, then polls keys and
 * sticks, then steps a touch state machine. A press goes from Idle to Begin and then to Move or
 * Stationary on each frame. A release goes through End for one frame and back to Idle. Drags and
 * two-finger twists turn the camera, and the End frame raycasts the tap to choose a Snapper for
 * the player to walk to. characterWalkingCompleted later acts on that target, and a separate pair
 * of methods arms and fires a hero summon through the action button.
 */
using UnityEngine;

public class InputController : Singleton<InputController> {

	public enum InputType
	{
		Walk,
		EnemySelector,
		HeroSelector,
		RangeSelector,
		ShooterGame,
		HeroSummon
	}

	private enum eTouchCases
	{
		TouchBegain,
		TouchMove,
		TouchEnd,
		TouchStationary,
		TouchIdel
	}

	public enum ControlType
	{
		PointAndClick,
		VirtualJoystick
	}

	public InputType currentInputType;
	public ControlType currentControlType;

	/// <summary>
	/// TouchIdel is the resting state. Update moves it forward while the screen is pressed and back
	/// through TouchEnd after release.
	/// </summary>
	private eTouchCases currentTouchState = eTouchCases.TouchIdel;
	/// <summary>
	/// -500 marks that no two-finger angle has been recorded yet in the current press. It is reset
	/// on release.
	/// </summary>
	private float prevAngle = -500;
	private float prevDistance = -5000;
	private float prevX = 0;
	private float prevY = 0;
	private Vector3 TouchBeginPos;
	public Character selectedPlayer;
	private int TouchMovedCounter = 0;

	public bool isTouchEnabled;
	
	/// <summary>
	/// Grows by 100 on each single-touch frame and is set to 0 on release. Two-finger handling
	/// therefore starts only if the second finger lands before any single-touch frame of the press
	/// has run. The two-finger branch sets it to -1 to keep the gesture going.
	/// </summary>
	private float timeSinceOneFingerTouch = -5000;
	
	public float angleMultiplier = 50f;
	public float pinchMultiplier = 0.25f;

	private float minTimeToConsiderSingleTouch = 0.1f;

	private bool isPressed;

	private Snapper currentSnapper;
	public Box currentMovingBox;
	private ClickPosCircle clickedPosCircle;
	public GameObject areaAttackCircle;
	private LayerMask layerToBeRaycastedTo;
	public MonoBehaviour mHeroSummonedCallBackObject;
	public Character heroToBeSummoned;
	public string mHeroSummonedCallBackMethode = string.Empty;

	public float angleMultiplier2D = 1;
	public float pinchMultiplier2D = 1;

	protected InputController()
	{

	}
	// Use this for initialization
	void Start () {
		currentSnapper = null;
		isTouchEnabled = false;
		// Routes NGUI events that hit no widget to this object, which is how OnPress below learns
		// of presses on the game world.
		UICamera.fallThrough = gameObject;
		clickedPosCircle = (Instantiate(Resources.Load("Misc/clickPosCircle", typeof(GameObject))) as GameObject).GetComponent<ClickPosCircle>();
		areaAttackCircle = Instantiate(Resources.Load("Misc/AreaSelector", typeof(GameObject))) as GameObject;
		// Bit mask with only the Touchable layer set, so tap raycasts ignore every other layer.
		layerToBeRaycastedTo = 1 << LayerMask.NameToLayer("Touchable");
		// Start overwrites any inspector value of these two fields.
		angleMultiplier2D = 5f;
		pinchMultiplier2D = 0.4f;
		touchCounterMargine = 0;
	}
	public void OnHover (bool isOver)
	{

	}

	public void OnPress (bool isDown)
	{
		// Update treats true as a finger or mouse button held down.
		isPressed = isDown;
	}

	public void OnSelect (bool selected)
	{
	}

	public void OnClick ()
	{
	}

	public void OnDoubleClick ()
	{
	}

	public void OnDragEnd ()
	{}

	public void OnScroll (float delta)
	{}

	public void OnKey (KeyCode key)
	{}
	/// <summary>
	/// Returns the direction from pos1 to pos2 in degrees, counterclockwise from the +x axis, in
	/// the range 0 to 360. Example: a difference of (0,1) gives Vector2.Angle 90 and a cross z of
	/// -1, so the result stays 90. A difference of (0,-1) gives a cross z of 1, so the result is
	/// 360-90 = 270.
	/// </summary>
	private static float Angle(Vector2 pos1, Vector2 pos2) 
	{
		Vector2 v1 = pos2 - pos1;
		Vector2 v2 = new Vector2(1,0);

	
		float angle = Vector2.Angle(v1,v2);
		float sign = Vector3.Cross(v1, v2).z;
		if (sign > 0)
		    angle = 360 - angle;
		return angle;
	}
	/// <summary>
	/// Index offset into Input.touches. With margin m, m+1 touches are needed for a single-touch
	/// position and m+2 for the two-finger gesture.
	/// </summary>
	public int touchCounterMargine = 0;

	/// <summary>
	/// Polls the keyboard, gamepad and the Escape and Menu keys once per frame while touch is
	/// enabled. Movement values are snapped to -5, 0 or 5 before they reach the player.
	/// </summary>
	void checkWASDSpace()
	{
		float verticalInput = 0;
		float horizontalInput = 0;
		
		
		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");
		float rh = Input.GetAxis("RightH");
		float rv = Input.GetAxis("RightV");
		
		if(h != 0)
		{
			// Axis values within ±0.3 count as no input. For example, h = 0.2 leaves
			// horizontalInput at 0, while h = 0.5 gives 5.
			if(h > 0.3f)
			{
				horizontalInput = 5;
			}
			else if(h < -0.3f)
			{
				horizontalInput = -5;
			}
		}
		
		if(v != 0)
		{
			if(v > 0.3f)
			{
				verticalInput = 5;
			}
			else if(v < -0.3f)
			{
				verticalInput = -5;
			}
		}
		
		if(rh != 0 || rv != 0)
		{
			if(Singleton<CameraController>.Instance.isFollowingObject())
			{
				rightStickMoved(rv*6.0f, -rh*3.0f);
			}
		}
		
		
		// These buttons are checked after the stick, so a held button overrides the stick on that
		// axis.
		if(Input.GetKey(KeyCode.JoystickButton4))
		{
			verticalInput = 5;
		}
		
		if(Input.GetKey(KeyCode.JoystickButton6))
		{
			verticalInput = -5;
		}
		
		if(Input.GetKey(KeyCode.JoystickButton5))
		{
			horizontalInput = 5;
		}
		
		if(Input.GetKey(KeyCode.JoystickButton7))
		{
			horizontalInput = -5;
		}
		
		if(horizontalInput != 0 || verticalInput != 0)
		{
			if(Singleton<NGUIManager>.Instance.isGUIAllowed(false))
			{
				// Movement is passed on only when NGUIManager allows GUI input.
				Singleton<InputController>.Instance.selectedPlayer.moveToDirection(verticalInput, horizontalInput);
			}
		}
		
		
		// Buttons 12 to 15 click SuperItemsContainer children 3 down to 0.
		if(Input.GetKeyDown(KeyCode.JoystickButton12))
		{
			Singleton<SuperItemsContainer>.Instance.clickChild(3);
		}
		
		if(Input.GetKeyDown(KeyCode.JoystickButton13))
		{
			Singleton<SuperItemsContainer>.Instance.clickChild(2);
		}
		
		if(Input.GetKeyDown(KeyCode.JoystickButton14))
		{
			Singleton<SuperItemsContainer>.Instance.clickChild(1);
		}
		
		if(Input.GetKeyDown(KeyCode.JoystickButton15))
		{
			Singleton<SuperItemsContainer>.Instance.clickChild(0);
		}
		
		if(Input.GetKeyDown(KeyCode.JoystickButton0))
		{
			Singleton<NGUIManager>.Instance.joystickPauseButtonClicked();
		}
		
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
		{
			// The back handler gets the key first. Only when it returns false does the key open
			// the pause menu.
			if(!Singleton<ActionButton>.Instance.onAndroidBackHomeButtonClicked())
			{
				Singleton<NGUIManager>.Instance.joystickPauseButtonClicked();
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton11))
		{
			Singleton<ActionButton>.Instance.onActionButtonClicked();
		}
		if(Input.GetKeyDown(KeyCode.M) || Input.GetKeyDown(KeyCode.JoystickButton8) || Input.GetKeyDown(KeyCode.JoystickButton10))
		{
			Singleton<RollButton>.Instance.onRollButtonClicked();
		}
	}

	/// <summary>
	/// Scales by unscaled frame time so the turn speed does not change with Time.timeScale, then
	/// re-applies the camera position and rotation.
	/// </summary>
	void rightStickMoved(float vertical, float horizntal)
	{
		Singleton<CameraController>.Instance.angleDegree += horizntal * Time.unscaledDeltaTime;
		Singleton<CameraController>.Instance.resetCameraPos();
		Singleton<CameraController>.Instance.resetCameraRotation();

	}


	
	void Update () {
		// While a cut scene runs, a press requests a skip and all other input is ignored for that
		// frame.
		if(Singleton<LevelController>.Instance.isCutSceneRunning)
		{
			if(isPressed)
			{
				Singleton<LevelController>.Instance.skipCutScene();
			}
			return;
		}
		
		if(isTouchEnabled)
		{
			checkWASDSpace();
		}

		if(isTouchEnabled && isPressed)
		{
			float posX = UICamera.lastTouchPosition.x;
			float posY = UICamera.lastTouchPosition.y;
			
			// A real touch at the margin index takes precedence over NGUI's last touch position,
			// which also covers mouse input.
			if(Input.touchCount >= 1 + touchCounterMargine)
			{
				posX = Input.touches[touchCounterMargine].position.x;
				posY = Input.touches[touchCounterMargine].position.y;
			}

			bool takeOneTouch = true;
			// The gesture needs a second finger, a mode other than the shooter game, a camera
			// following an object, and a second finger that arrives before any single-touch frame
			// of the press.
			if(Input.touchCount >= 2 + touchCounterMargine && currentInputType != InputController.InputType.ShooterGame && timeSinceOneFingerTouch < minTimeToConsiderSingleTouch && Singleton<CameraController>.Instance.isFollowingObject())
			{
				if(selectedPlayer.isWalking())
				{
					selectedPlayer.setIdle();
				}
				Singleton<GameController>.Instance.onMultiTouch();
				timeSinceOneFingerTouch = -1f;
				takeOneTouch = false;
				
				
				// Pushes a pressed state to TouchEnd and TouchEnd to Idle. The switch below
				// therefore runs the End handling once, and single-touch tracking does not resume
				// during the gesture.
				if(currentTouchState == eTouchCases.TouchEnd)
				{
					currentTouchState = eTouchCases.TouchIdel;
				}else if(currentTouchState != eTouchCases.TouchIdel){
					currentTouchState = eTouchCases.TouchEnd;
				}
				
				// The rotation step runs only in a frame where one of the two fingers has just
				// begun. The first such frame of a press only records the angle.
				if( (	Input.touches[0 + touchCounterMargine].phase == TouchPhase.Began) 
				   || (	Input.touches[touchCounterMargine + 1].phase == TouchPhase.Began)){

					float newAngle = Angle(Input.touches[touchCounterMargine].position, Input.touches[touchCounterMargine + 1].position);
					if(prevAngle == -500){
						prevAngle = newAngle;
					}else{
						// DeltaAngle wraps across 0/360, so going from 350 to 10 gives +20. That
						// value is converted to radians and scaled by frame time and
						// angleMultiplier.
						float diff = Mathf.DeltaAngle(prevAngle, newAngle);
						diff *= Mathf.Deg2Rad;
						Singleton<CameraController>.Instance.angleDegree += diff * Time.unscaledDeltaTime * angleMultiplier;
					}
					
					Singleton<CameraController>.Instance.resetCameraPos();
					Singleton<CameraController>.Instance.resetCameraRotation();


					prevAngle = newAngle;
				}

				
			}
			if(takeOneTouch)
			{
				timeSinceOneFingerTouch += 100;
				
				switch (currentTouchState) {
				case eTouchCases.TouchIdel:
					currentTouchState = eTouchCases.TouchBegain;
					break;
					
				case eTouchCases.TouchBegain:
				case eTouchCases.TouchMove:
				case eTouchCases.TouchStationary:
					{
						// During a short camera cut scene, the press is ended and the player is
						// stopped instead of the drag being tracked.
						if(Singleton<CameraController>.Instance.isRunningAShortCutScene())
						{
							if(currentTouchState == eTouchCases.TouchEnd)
							{
								currentTouchState = eTouchCases.TouchIdel;
							}else if(currentTouchState != eTouchCases.TouchIdel){
								currentTouchState = eTouchCases.TouchEnd;
							}
							selectedPlayer.setIdle();
							
						}else{
							// Compares against the previous frame's position, which the second
							// switch stores in prevX and prevY.
							if(prevX == posX && prevY == posY)
							{
								currentTouchState = eTouchCases.TouchStationary;
							}else{
								currentTouchState = eTouchCases.TouchMove;
							}
						}
					}
					break;
				}
			}

		}else{
			// Release resets the gesture markers and the single-touch timer, so the next press
			// starts fresh.
			prevAngle = -500;
			prevDistance = -5000;
			timeSinceOneFingerTouch = 0f;
			if(currentTouchState == eTouchCases.TouchEnd)
			{
				currentTouchState = eTouchCases.TouchIdel;
			}else if(currentTouchState != eTouchCases.TouchIdel){
				currentTouchState = eTouchCases.TouchEnd;
			}
		}
		
		Vector2 screenPos = UICamera.lastTouchPosition;
		
		if(Input.touchCount >= 1 + touchCounterMargine)
		{
			screenPos = Input.touches[touchCounterMargine].position;
		}
		
		// Begin records the start point, Move and Stationary turn the camera, and End handles the
		// tap. Idle does nothing.
		switch (currentTouchState) {		

				
		case eTouchCases.TouchBegain:
			{
				TouchBeginPos = screenPos;
				TouchMovedCounter = 0;
				prevX = TouchBeginPos.x;
				prevY = TouchBeginPos.y;
			}
			break;
			
		case eTouchCases.TouchEnd:
			{
				processTouchEndClickPos(screenPos);
				prevX = screenPos.x;
				prevY = screenPos.y;
			}
			break;
		case eTouchCases.TouchMove:
		case eTouchCases.TouchStationary:
			{
				TouchMovedCounter ++;
				processTouchMoveClickPos(screenPos);
				prevX = screenPos.x;
				prevY = screenPos.y;
			}
			break;
		}
	}
	

	
	/// <summary>
	/// Turns horizontal drag into camera yaw. With angleMultiplier2D at 5, a 100-pixel drag in a
	/// 1/60 s frame gives 100 × 0.01745 × 0.01667 × 5 ≈ 0.145, which is subtracted from
	/// angleDegree, so dragging right lowers it. Stationary frames give deltaX 0 and leave the
	/// angle unchanged.
	/// </summary>
	private void processTouchMoveClickPos(Vector2 screenPos)
	{
		Singleton<GameController>.Instance.onMultiTouch();
		float deltaX= screenPos.x - prevX;


		deltaX *= Mathf.Deg2Rad;
		Singleton<CameraController>.Instance.angleDegree -= deltaX * Time.unscaledDeltaTime * angleMultiplier2D;

		Singleton<CameraController>.Instance.resetCameraPos();
		Singleton<CameraController>.Instance.resetCameraRotation();
	}
	

	
	/// <summary>
	/// A tap that hits nothing on the Touchable layer within 1000 units does nothing. In shooter
	/// mode it only notifies a hit ThrowObject. Otherwise the hit Snapper becomes the walk target,
	/// and a hit without a Snapper clears the previous target.
	/// </summary>
	private void processTouchEndClickPos(Vector2 screenPos)
	{
		RaycastHit hit;
		if(!Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out hit, 1000, layerToBeRaycastedTo))
		{
			return;
		}
		if(currentInputType == InputType.ShooterGame)
		{
			if(hit.collider.GetComponent<ThrowObject>() != null)
			{
				hit.collider.GetComponent<ThrowObject>().rayCastHit();
			}
			return;
		}
		currentSnapper = hit.collider.GetComponent<Snapper>();
		if(currentSnapper != null)
		{
			selectedPlayer.moveToPosition(currentSnapper.getFrontPosition());
		}
	}
	
	/// <summary>
	/// Acts on a pending target only when the player stopped within 2 units of its point. Both
	/// targets are then cleared whether or not they fired, so each walk completion consumes them.
	/// </summary>
	public void characterWalkingCompleted()
	{
		Debug.Log("Walking complete inside characterWalkingCompleted");
		if(currentSnapper != null)
		{
			if(Vector3.Distance(selectedPlayer.transform.position, currentSnapper.getFrontPosition()) < 2)
			{
				currentSnapper.Execute();
			}
		}
		currentSnapper = null;
		
		if(currentMovingBox != null)
		{
			if(Vector3.Distance(selectedPlayer.transform.position, currentMovingBox.getPositionBehindBoxPush()) < 2)
			{
				selectedPlayer.GetComponent<CharacterStateMovingBox>().currentPushingBox = currentMovingBox;
				selectedPlayer.ChangeCharacterState(selectedPlayer.GetComponent<CharacterStateMovingBox>());
			}
		}
		currentMovingBox = null;
	}

	public void resetTouchState()
	{
		currentTouchState = eTouchCases.TouchIdel;
	}

	/// <summary>
	/// Stores the hero and a callback method name, then points the action button at
	/// heroSummonClicked. The summon happens only when that button is pressed.
	/// </summary>
	public void prepareToSummonAHero(Character pHero, MonoBehaviour pCallBackObj, string pMethodeName)
	{
		heroToBeSummoned = pHero;
		mHeroSummonedCallBackObject = pCallBackObj;
		mHeroSummonedCallBackMethode = pMethodeName;
		Singleton<ActionButton>.Instance.setUpActionButtonForTarget(this, "heroSummonClicked", "Summon");
	}

	/// <summary>
	/// Needs a prior prepareToSummonAHero call. Summons the hero at its current position, calls the
	/// stored method by name, then clears the stored state and releases the action button.
	/// </summary>
	public void heroSummonClicked()
	{
		heroToBeSummoned.summonToPoint(heroToBeSummoned.transform.position);
		mHeroSummonedCallBackObject.Invoke(mHeroSummonedCallBackMethode, 0);
		heroToBeSummoned = null;
		mHeroSummonedCallBackObject = null;
		mHeroSummonedCallBackMethode = string.Empty;
		Singleton<ActionButton>.Instance.cleanUpActionButtonTarget(this);
	}
}
