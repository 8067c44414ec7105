/*
 * Moves an NGUI drag-drop item by running a complete 10-unit drag left or right per call.
 */
using UnityEngine;

public class DragableWithJoystick : UIDragDropItem {

	public void dragLeft() {
		StartDragging ();
		OnDrag (new Vector2 (-10.0f, 0));
		StopDragging (this.gameObject);
	}
	
	public void dragRight() {
		StartDragging ();
		OnDrag (new Vector2 (10.0f, 0));
		StopDragging (this.gameObject);
	}
}
