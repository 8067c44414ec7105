/*
 * Drives a horizontal slider for sound-effect volume. Start reads the saved sound level and
 * positions the knob on a track from local x -867 to -361. Dragging holds the knob on that track
 * at a fixed y and sets the sound volume to its fractional position. Releasing re-clamps, applies
 * the level once more and stores it in SharedStorage so the next Start restores it.
 */
using UnityEngine;

public class soundDragButton : DragableWithJoystick
{
	private float dragButtonY;
	private float dragButtonX;
	private float dragButtonStartX;
	private float dragButtonEndX;
	
	//dragButtonX = min + (percentageSaved * (max - min);
	protected override void Start() {
		base.Start();
		// The starting local y is kept and written back on every move and release, locking the
		// knob to one row.
		dragButtonY = this.transform.localPosition.y;
		
		dragButtonStartX = -867;
		dragButtonEndX = -361;
		
		// For example, a saved 0.25 maps to -867 + 0.25 × 506 = -740.5. Values above 1 or below 0
		// are clamped to the track ends.
		dragButtonX = SharedStorage.Instance.getGameSound() * (dragButtonEndX - dragButtonStartX);
		dragButtonX = dragButtonStartX + dragButtonX;
		
		this.transform.localPosition = new Vector3(Mathf.Clamp(dragButtonX, dragButtonStartX, dragButtonEndX),
                                                    dragButtonY,
                                                    0.0f);
	}
	
	protected override void OnDragDropStart () {base.OnDragDropStart();
		
	}
	protected override void OnDragDropMove(Vector2 delta) {base.OnDragDropMove(delta);
		// Positions already on the track keep their x. The following checks pull x back to -361 or
		// -867 when the drag overshoots.
		if (this.transform.localPosition.x >= dragButtonStartX){
			if (this.transform.localPosition.x <= dragButtonEndX){
				this.transform.localPosition = new Vector3(this.transform.localPosition.x,
					                                        dragButtonY,
					                                        0.0f);
			}
		}
		if (this.transform.localPosition.x > dragButtonEndX){
			this.transform.localPosition = new Vector3(dragButtonEndX,
                                                        dragButtonY,
                                                        0.0f);
		}
		if (this.transform.localPosition.x < dragButtonStartX){
			this.transform.localPosition = new Vector3(dragButtonStartX,
                                                        dragButtonY,
                                                        0.0f);
		}
		
		// The fraction is the distance from the left end over the 506-unit span. For example, x =
		// -361 gives 1, full volume, and x = -867 gives 0, silent.
		float preCent = (this.transform.localPosition.x - dragButtonStartX)/(dragButtonEndX - dragButtonStartX);
		// The volume is applied live while dragging. Nothing is stored until the release.
		SoundEffectsController.Instance.setSoundVolume(preCent);
		
	}
	
	protected override void OnDragDropRelease (GameObject surface)
	{
		if (this.transform.localPosition.x >= dragButtonStartX){
			if (this.transform.localPosition.x <= dragButtonEndX){
				this.transform.localPosition = new Vector3(this.transform.localPosition.x,
					                                        dragButtonY,
					                                        0.0f);
			}
		}
		if (this.transform.localPosition.x > dragButtonEndX){
			this.transform.localPosition = new Vector3(dragButtonEndX,
				                                        dragButtonY,
				                                        0.0f);
		}
		if (this.transform.localPosition.x < dragButtonStartX){
			this.transform.localPosition = new Vector3(dragButtonStartX,
				                                         dragButtonY,
				                                         0.0f);
		}
		
		float preCent = (this.transform.localPosition.x - dragButtonStartX)/(dragButtonEndX - dragButtonStartX);
		Debug.Log("Sound percant is " + preCent);
		SoundEffectsController.Instance.setSoundVolume(preCent);
		// Persisting here lets the next Start rebuild the same knob position from the stored
		// fraction.
		SharedStorage.Instance.setGameSound(preCent);
		
		// The base release runs after this override has finished clamping and saving.
		base.OnDragDropRelease(surface);
	}
}
