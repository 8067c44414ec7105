/*
 * Runs an on-screen joystick as a draggable NGUI item. While a drag is active, each frame passes
 * the knob's offset from its rest point to the selected player's moveToDirection, with the offset
 * capped at a radius of 100 units. Releasing the drag recentres the knob and sets a walking player
 * idle. The show and hide methods slide the parent onto or off screen with iTween. Each keeps
 * re-invoking itself until the parent settles, and each cancels the other's retries.
 */
using UnityEngine;

public class VirtualJoystick : UIDragDropItem
{
	/// <summary>
	/// Assigned at the end of Start, so it is null until this component has started.
	/// </summary>
	public static VirtualJoystick Instance = null;
	private Vector2 joyStickCenter;
	private Vector3 showPos;
	private Vector3 hidePos;
	
	private Vector2 deltaFromCenter;
	private bool isInDragMode = false;
	
	protected override void Start() {
		base.Start();
		// This anchors the parent near the bottom-left corner. For example, a 1024×768 screen
		// gives (-482, -374).
		transform.parent.localPosition = new Vector3(-NGUIManager.Instance.screenWidth/2f + 30f,-NGUIManager.Instance.screenHeight/2f + 10f);
		joyStickCenter = new Vector2(this.transform.localPosition.x,this.transform.localPosition.y);
		showPos = transform.parent.localPosition;
		// The hidden position is 500 units below the shown one.
		hidePos = showPos + new Vector3(0,-500,0);
		Instance = this;
	}
	
	protected override void Update() {
		base.Update();
		if(isInDragMode)
		{
			// The player is not moved while the GUI check fails, but drag mode stays on, so
			// movement resumes once the check passes.
			if(!NGUIManager.Instance.isGUIAllowed(false))
				return; // if not in the correct mode, no walking;
			
			// The offset is passed as (y, x), in that argument order.
			InputController.Instance.selectedPlayer.moveToDirection(deltaFromCenter.y,deltaFromCenter.x);
		}
	}
	protected override void OnDragDropMove (Vector2 delta)
	{base.OnDragDropMove (delta);
		// Both the offset and the distance are computed from the knob's local position after the
		// base drag has moved it.
		deltaFromCenter = new Vector2(this.transform.localPosition.x,this.transform.localPosition.y) - joyStickCenter;
		float distanceFromCenter = Mathf.Sqrt(deltaFromCenter.x*deltaFromCenter.x + deltaFromCenter.y*deltaFromCenter.y);
		// Offsets past the radius are scaled back onto the circle. For example, (120, 160) has
		// length 200, normalises to (0.6, 0.8) and becomes (60, 80), and the knob is moved there.
		if(distanceFromCenter > 100f)
		{
			deltaFromCenter.x /= distanceFromCenter;
			deltaFromCenter.y /= distanceFromCenter;
			distanceFromCenter = 100f;
			deltaFromCenter.x *= distanceFromCenter;
			deltaFromCenter.y *= distanceFromCenter;
			this.transform.localPosition = joyStickCenter + deltaFromCenter;
		}
	}
	
	protected override void OnDragDropEnd () {
		base.OnDragDropEnd();
		this.transform.localPosition = joyStickCenter;
		isInDragMode = false;
		// Resets the touch margin that OnDragDropStart may have set.
		InputController.Instance.touchCounterMargine = 0; // the touch began is no longer relevant 
		// Only a player in the joystick-walking state is idled, so a different state entered
		// during the drag is kept.
		if(InputController.Instance.selectedPlayer.getCharacterState() == InputController.Instance.selectedPlayer.GetComponent<CharacterStateJoystickWalking>())
			InputController.Instance.selectedPlayer.setIdle();
	}
	
	protected override void OnDragDropStart () {base.OnDragDropStart();
		SuperItemsContainer.Instance.disableActiveSuperIfAny();
		
		// With fewer than two touches, the margin is set to 1.
		if(Input.touchCount < 2) // only 1 touchbegan process that we should bypass (there is 1 player not 2)
			InputController.Instance.touchCounterMargine = 1;
		isInDragMode = true;
	}
	
	
	public void showVirtualJoystick()
	{
		// Runs while an iTween is attached or the parent is more than 1 unit from the shown y.
		// Once both conditions are false, the retry chain ends.
		if(GetComponent<iTween>() != null || Mathf.Abs(this.transform.parent.localPosition.y-showPos.y) > 1f)
		{
			// The collider is enabled on show and disabled on hide, so a hidden joystick cannot
			// begin a drag.
			this.GetComponent<BoxCollider>().enabled = true;
			iTween.Stop(gameObject);
			
			iTween.MoveTo(this.transform.parent.gameObject, 
			              iTween.Hash("position",
			                          showPos, 
			                          "islocal", 
			                          true, 
			                          "time", 
			                          NGUIManager.guiAnimationSpeed,
			                          "easetype", 
			                          iTween.EaseType.easeInOutQuad));
			
			// Clearing both pending calls means only the most recent show or hide keeps retrying,
			// after twice the animation time.
			CancelInvoke("hideVirtualJoystick");
			CancelInvoke("showVirtualJoystick");
			// call it every time I want to disable it cause it might not fade out completelly
			Invoke("showVirtualJoystick",NGUIManager.guiAnimationSpeed*2f);
		}
	}
	
	public void hideVirtualJoystick()
	{
		if(GetComponent<iTween>() != null || Mathf.Abs(this.transform.parent.localPosition.y-hidePos.y) > 1f)
		{
			this.GetComponent<BoxCollider>().enabled = false;
			iTween.Stop(gameObject);
			
			iTween.MoveTo(this.transform.parent.gameObject, 
			              iTween.Hash("position",
			                          hidePos, 
			                          "islocal", 
			                          true, 
			                          "time", 
			                          NGUIManager.guiAnimationSpeed,
			                          "easetype", 
			                          iTween.EaseType.easeInOutQuad));
			
			CancelInvoke("showVirtualJoystick");
			CancelInvoke("hideVirtualJoystick");
			// call it every time I want to disable it cause it might not fade out completelly
			Invoke("hideVirtualJoystick",NGUIManager.guiAnimationSpeed*2f);
		}
	}
}
