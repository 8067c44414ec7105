/*
 * Moves a joystick cursor over NGUI controls. refreshCursorableItems gathers active, visible
 * buttons with onClick delegates and joystick-draggable items under NGUIManager, skipping names in
 * safeNames, then selects the item nearest (-screenWidth/2, screenHeight/2). Update maps the
 * directional buttons to moving the selection to the nearest other item toward that side, the ok
 * button to running its onClick, and the next button to advancing an active TextBoard; holding ok
 * on a drag item turns the side buttons into drags. With no joystick or no items, deactivateCurser
 * hides the cursor and empties the list, which stops Update from reading input.
 */
using UnityEngine;
using System.Collections.Generic;

public class CursorController : Singleton<CursorController> {
	public GameObject selectedGO;
	bool isDragButton;

	public List<GameObject> cursorableItems = new List<GameObject>();

	List<string> safeNames = new List<string>();

	void Start () {
		_ = CursorController.Instance;
		safeNames.Clear ();
		safeNames.Add ("ActionButton");
		safeNames.Add ("MenuPopup");
		safeNames.Add ("PauseButton");
		safeNames.Add ("TextBoardTexture");
		deactivateCurser ();
	}

	/// <summary>
	/// Labels pass at once; any other item passes only when its UIWidget alpha is above zero, so a
	/// fully faded control is left out.
	/// </summary>
	public bool isAlphaNotZero(GameObject pGO) {
		if(pGO.GetComponent<UILabel>()) {
			return true;	//labels cant handle alpha
		}
		if(pGO.GetComponent<UIWidget>().color.a > 0.0f) {
			return true;
		}

		return false;
	}

	[ContextMenu("refreshCursorableItems")]
	public void refreshCursorableItems() {
		cursorableItems.Clear ();
		// With no joystick connected the list stays empty and the cursor hidden.
		if (Input.GetJoystickNames ().Length == 0) {
			deactivateCurser();
			return;
		}

		UIButton[] allButtons = NGUIManager.Instance.gameObject.GetComponentsInChildren<UIButton>();
		foreach(UIButton button in allButtons) {
			if(button.gameObject.activeInHierarchy && button.onClick.Count != 0) {
				if (isAlphaNotZero(button.gameObject)) {
					if(!safeNames.Contains(button.gameObject.name)) {
						cursorableItems.Add (button.gameObject);
					}
				}
			}
		}

		DragableWithJoystick[] draggableitems = NGUIManager.Instance.gameObject.GetComponentsInChildren<DragableWithJoystick>();
		foreach(DragableWithJoystick draggableitem in draggableitems) {
			if(draggableitem.gameObject.activeInHierarchy) {
				if (isAlphaNotZero(draggableitem.gameObject)) {
					if(!safeNames.Contains(draggableitem.gameObject.name)) {
						cursorableItems.Add (draggableitem.gameObject);
					}
				}
			}
		}

		if (cursorableItems.Count > 0) {
			GetComponent<UIWidget>().enabled = true;
			GetComponent<UITexture>().enabled = true;
			// Example: a 1280 by 720 screen starts the search from (-640, 360).
			selectNearestObject (new Vector2(-NGUIManager.Instance.screenWidth/2, NGUIManager.Instance.screenHeight/2));
		} else {
			deactivateCurser();
		}
	}

	public void deactivateCurser() {
		// Cancelling here keeps a refresh scheduled with Invoke from showing the cursor again.
		CancelInvoke ("refreshCursorableItems");
		cursorableItems.Clear ();
		GetComponent<UIWidget>().enabled = false;
		GetComponent<UITexture>().enabled = false;
	}

	void selectNearestObject(Vector2 p_position, GameObject exceptionObject = null){
		selectedGO = exceptionObject;
		// If no other item lies nearer than 99999 units, the current selection (none on a first
		// pick) stays and the cursor does not move.
		float lowestDistance = 99999;
		foreach(GameObject availablGO in cursorableItems) {
			if (availablGO != exceptionObject) {
				Vector3 globalPostion = NGUIManager.getGlobalNGUIPos(availablGO.transform);
				float distance = Vector2.Distance (new Vector2 (globalPostion.x, globalPostion.y), p_position);
				if (distance < lowestDistance) {
					lowestDistance = distance;
					selectedGO = availablGO;
				}
			}
		}
		moveCursorToSelectedObject ();
	} 

	void moveCursorToSelectedObject() {
		if (selectedGO != null) {
			Vector2 gpos = NGUIManager.getGlobalNGUIPos (selectedGO.transform);
			this.transform.localPosition = new Vector3(gpos.x, gpos.y, 0);

			// A UIDragDropItem selection switches Update into drag handling while ok is held.
			if(selectedGO.GetComponent<UIDragDropItem>() != null) {
				isDragButton = true;
			} else {
				isDragButton = false;
			}
		}
	}

	[ContextMenu("leftClicked")]
	void leftClicked() {
		if (selectedGO != null) {
			// The probe lies one widget width left of the selection; for example, a 200-wide
			// button at (100, 0) probes (-100, 0), and the nearest other item to that point is
			// selected.
			Vector2 position = NGUIManager.getGlobalNGUIPos (selectedGO.transform) + new Vector2 (-NGUIMath.CalculateRelativeWidgetBounds (selectedGO.transform).size.x, 0);
			selectNearestObject (position, selectedGO);
		}
	}

	[ContextMenu("rightClicked")]
	void rightClicked() {
		if (selectedGO != null) {
			Vector2 position = NGUIManager.getGlobalNGUIPos (selectedGO.transform) + new Vector2 (NGUIMath.CalculateRelativeWidgetBounds (selectedGO.transform).size.x, 0);
			selectNearestObject (position, selectedGO);
		}
	}

	[ContextMenu("upClicked")]
	void upClicked() {
		if (selectedGO != null) {
			// Up and down probe one widget height away instead of a width.
			Vector2 position = NGUIManager.getGlobalNGUIPos (selectedGO.transform) + new Vector2 (0, NGUIMath.CalculateRelativeWidgetBounds (selectedGO.transform).size.y);
			selectNearestObject (position, selectedGO);
		}
	}

	[ContextMenu("downClicked")]
	void downClicked() {
		if (selectedGO != null) {
			Vector2 position = NGUIManager.getGlobalNGUIPos (selectedGO.transform) + new Vector2 (0, -NGUIMath.CalculateRelativeWidgetBounds (selectedGO.transform).size.y);
			selectNearestObject (position, selectedGO);
		}
	}

	[ContextMenu("clickSelected")]
	public void clickSelected() {
		if (selectedGO != null) {
			if (selectedGO.GetComponent<UIButton> () != null) {
				// Selections without a UIButton, such as drag items, do nothing on ok.
				EventDelegate.Execute (selectedGO.GetComponent<UIButton> ().onClick);
			} 
		}
	}

	void Update() {
		if (cursorableItems.Count > 0) {
			// GetKey rather than GetKeyDown makes a drag step every frame the side button is held,
			// and the return skips the next-button check for that frame.
			if (isDragButton &&
				((Input.GetKey(KeyCode.JoystickButton14) || Input.GetKey(KeyCode.Space)))) {
				if(Input.GetKey(KeyCode.JoystickButton5)) {
					selectedGO.GetComponent<DragableWithJoystick>().dragRight();
					moveCursorToSelectedObject();
				}

				if(Input.GetKey(KeyCode.JoystickButton7)) {
					selectedGO.GetComponent<DragableWithJoystick>().dragLeft();
					moveCursorToSelectedObject();
				}
				return;
			} else {
				if(Input.GetKeyDown(KeyCode.JoystickButton4)) {	//North
					upClicked();
				}

				if(Input.GetKeyDown(KeyCode.JoystickButton6)) {	//South
					downClicked();
				}

				if(Input.GetKeyDown(KeyCode.JoystickButton5)) {	//West
					rightClicked();
				}

				if(Input.GetKeyDown(KeyCode.JoystickButton7)) {	//east
					leftClicked();
				}

				if(Input.GetKeyDown(KeyCode.JoystickButton14) || Input.GetKeyDown(KeyCode.Space)) {	//ok button
					clickSelected();
				}
			}

			if(Input.GetKeyDown(KeyCode.JoystickButton13) || Input.GetKeyDown(KeyCode.Escape)) {	//next button
				//skip textbard
				if(TextBoard.Instance.gameObject.activeInHierarchy) {
					TextBoard.Instance.nextText ();
				}
			}
		}
	}
}
