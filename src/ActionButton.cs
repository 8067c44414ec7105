/*
 * Singleton UI button that shows a context label and runs the matching action. Objects reported
 * through colliderEntered and colliderExit are kept in objectsInTrigger, and
 * refreshActionButtonText relabels the button after each change to that list or to the target. A
 * press calls onActionButtonClicked. That either invokes the method registered with
 * setUpActionButtonForTarget, or acts on the tracked object closest to the point in front of the
 * selected player, falling back to that player's attack. showActionButton and hideActionButton
 * slide the button between two positions fixed in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionButton : Singleton<ActionButton> {
	
	
	/// <summary>
	/// Kept free of duplicates by colliderEntered, which removes an object before appending it, so
	/// the most recently entered object is last.
	/// </summary>
	public List<GameObject> objectsInTrigger = new List<GameObject>();
	public bool isPressed = false;
	
	GameObject buttonTexture = null;
	GameObject buttonText = null;
	
	Vector3 showPos;
	Vector3 hidePos;
	
	/// <summary>
	/// While set, this target overrides both the label and the click action, and
	/// targetScriptMethodeName is called on it by name through MonoBehaviour.Invoke.
	/// </summary>
	private MonoBehaviour targetScript = null;
	private string targetScriptMethodeName;
	private string targetActionButtonText;
	
	
	// Use this for initialization
	void Start () 
	{
		_ = Singleton<ActionButton>.Instance;
		// Offsets from the NGUIManager screen size, e.g. 1280x720 gives (590, -340, 0); showPos
		// copies this and hidePos lies 500 units below it.
		transform.localPosition = new Vector3(Singleton<NGUIManager>.Instance.screenWidth/2 - 50,-Singleton<NGUIManager>.Instance.screenHeight/2+20);
		
		// Both children must exist: FindChild returns null for a missing name, and reading
		// .gameObject then throws.
		buttonTexture = transform.FindChild("Texture").gameObject;
		buttonText = transform.FindChild("Label").gameObject;
		
		showPos = transform.localPosition;
		hidePos = showPos + new Vector3(0,-500,0);
	}
	
	public void onCharacterStartWalking()
	{
	}
	
	public void onCharacteEndWalking()
	{
	}
	
	public void OnPress (bool isDown)
	{
		// Only the up-to-down transition triggers the action, so holding the button fires once;
		// release just records the state.
		if(!isPressed && isDown)
		{
			onActionButtonClicked();	
		}
		
		isPressed = isDown;
	}
	
	public void setUpActionButtonForTarget(MonoBehaviour p_targetScript, string p_targetScriptMethodeName, string p_targetActionButtonText)
	{
		targetScript = p_targetScript;
		targetScriptMethodeName = p_targetScriptMethodeName;
		targetActionButtonText = p_targetActionButtonText;
		
		refreshActionButtonText();
	}
	
	/// <summary>
	/// Clears only when the caller is the current target, so cleanup from an earlier target leaves
	/// a newer one in place; the label is refreshed either way.
	/// </summary>
	public void cleanUpActionButtonTarget(MonoBehaviour p_targetScript)
	{
		if(targetScript == p_targetScript)
		{
			targetScript = null;
			targetScriptMethodeName = string.Empty;
			targetActionButtonText = string.Empty;
		}
		
		refreshActionButtonText();
	}
	
	public void cleanUpActionButtonElements()
	{
		objectsInTrigger.Clear();
		
		refreshActionButtonText();
	}
	
	
	private void refreshActionButtonText()
	{
		// Precedence: a registered target's text wins outright; otherwise "Break" is written
		// first, replaced by "Attack" when the list is empty, and otherwise kept only if no
		// component check below matches.
		if(targetScript != null)
		{
			buttonText.GetComponent<UILabel>().text = targetActionButtonText;	
			return;
		}
		
		
		// refresh bread button since using sword hits can also break stuff on the map
		if(!Singleton<GameController>.Instance.isOnCombatMode() && Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateActionButtonAttack>().breakablesAvailable())
		{
			buttonText.GetComponent<UILabel>().text = "Break";
		}
		
		if(objectsInTrigger.Count == 0)
		{
			buttonText.GetComponent<UILabel>().text = "Attack";
			return;
		}

		// When the closest object is over 5 units away, getClosestObjectFromPlayer removes it via
		// cleanListFromObject, which calls this method again; each round removes one object, so
		// the recursion ends once the list empties or an object lies in range, and this outer call
		// then leaves the label as it was.
		GameObject closestActionObject = getClosestObjectFromPlayer();
		if(closestActionObject == null)
		{
			return;
		}
		
		// Checked before the rest and returns, so an object with a WeaponClassLock always reads
		// "Attack" whatever else it carries.
		if(closestActionObject.GetComponent<WeaponClassLock>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Attack";
			return;
		}
		// Later matches overwrite earlier ones, so an object with several components gets the last
		// matching label; a snapper with no labelled component gets "Action".
		if(closestActionObject.GetComponent<Snapper>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Action";
		}
		if(closestActionObject.GetComponent<Box>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Push";
		}
		if(closestActionObject.GetComponent<LockedGate>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Unlock";
		}
		// colliderEntered only adds objects carrying Snapper, Box, WeaponClassLock or a locked
		// LockedGate, so checks like this one match only objects that also carry one of those or
		// that reach the public list another way.
		if(closestActionObject.GetComponent<InfoCharacter>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Talk";
		}
		if(closestActionObject.GetComponent<EventCharacter>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Talk";
		}
		if(closestActionObject.GetComponent<EventObject>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Read";
		}
		if(closestActionObject.GetComponent<StoryTellerCharacter>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Talk";
		}
		if(closestActionObject.GetComponent<ChestBoxes>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Open";
		}
		if(closestActionObject.GetComponent<TeleportationPortalTrigger>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Teleport";
		}
		if(closestActionObject.GetComponent<Gate>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Teleport";
		}
		if(closestActionObject.GetComponent<CheckPoint>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Touch";
		}
		if(closestActionObject.GetComponent<ShootingMiniGame>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Action";
		}
		if(closestActionObject.GetComponent<Signboard>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Read";
		}
		
		if(closestActionObject.GetComponent<BreakableItem>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Break";
		}
		if(closestActionObject.GetComponent<TimedSwitch>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Activate";
		}
		if(closestActionObject.GetComponent<MiniShop>() != null)
		{
			buttonText.GetComponent<UILabel>().text = "Shop";
		}		
	}
	
	public void colliderEntered(Collider other)
	{
		// An object is tracked if it has a Snapper, Box or WeaponClassLock, or a LockedGate that
		// is still locked; an unlocked gate is not added.
		bool addActionButton=false;
		
		if(other.GetComponent<Snapper>() != null)
		{
			addActionButton = true;
		}
		if(other.GetComponent<Box>() != null)
		{
			addActionButton = true;
		}
		
		if(other.GetComponent<WeaponClassLock>() != null)
		{
			addActionButton = true;
		}
		
		if(other.GetComponent<LockedGate>() != null && other.GetComponent<LockedGate>().isGateLocked())
		{
			addActionButton = true;
		}
		
		if(addActionButton)
		{
			//elimina el que esta, per tornar-lo a colocar un cop al final, aixi no hi han duplicits i sempre esta del ultim afegit
			cleanListFromObject(other.gameObject);
			
			objectsInTrigger.Add(other.gameObject);
		}

		refreshActionButtonText();
	}
	
	public void cleanListFromObject(GameObject pGO)
	{
		// List.Remove drops only the first match, so the loop repeats until every copy is gone.
		while(objectsInTrigger.Contains(pGO))
		{
			objectsInTrigger.Remove(pGO);
		}
		refreshActionButtonText();
	}

	public void colliderExit(Collider other)
	{	
		cleanListFromObject(other.gameObject);
		refreshActionButtonText();
	}

	public bool onAndroidBackHomeButtonClicked()
	{
		if(targetScript != null)
		{
			targetScript.Invoke(targetScriptMethodeName, 0);
			return true;
		}
		
		return false;
	}
	
	public void onActionButtonClicked()
	{
		ButtonPop.popGameObjectAsButton(buttonTexture, 1.2f);
		
		if(targetScript != null)
		{
			
			targetScript.Invoke(targetScriptMethodeName, 0);
		}
		else
		{
			
			if(!Singleton<NGUIManager>.Instance.isGUIAllowed(true))
			{
				return;
			}
			
			if(objectsInTrigger.Count == 0)
			{
				Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateActionButtonAttack>().onActionButtonPressed();
				return;
			}
			
			Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("button");
			
			// Unlike the label, which takes the last matching component, the click takes the first
			// in this order: BreakableItem, WeaponClassLock, Box, LockedGate, Snapper. An object
			// with Box and LockedGate is labelled "Unlock" but pushed.
			GameObject closestActionObject = getClosestObjectFromPlayer();
			if(closestActionObject == null)
			{
				return;
			}
			
			if(closestActionObject.GetComponent<BreakableItem>() != null)
			{
				Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateActionButtonAttack>().onActionButtonPressed();
				// The closest breakable is queued first; the loop then queues every breakable in
				// the list, which still includes the closest one.
				Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateActionButtonAttack>().addBoxToQ(closestActionObject.GetComponent<BreakableItem>());
				foreach(GameObject objectInRange in objectsInTrigger)
				{
					if(objectInRange.GetComponent<BreakableItem>() != null)
					{
						Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateActionButtonAttack>().addBoxToQ(objectInRange.GetComponent<BreakableItem>());
					}
				}
				
				return;
			}

			if(closestActionObject.GetComponent<WeaponClassLock>() != null)
			{
				
				closestActionObject.GetComponent<WeaponClassLock>().Execute();
				return;
			}
			if(closestActionObject.GetComponent<Box>() != null)
			{
				closestActionObject.GetComponent<Box>().clickFurtherestArrowFromMainPlayer();
				return;
			}
			if(closestActionObject.GetComponent<LockedGate>() != null)
			{
				closestActionObject.GetComponent<LockedGate>().tryToUnlockDoor();
				return;
			}
			if(closestActionObject.GetComponent<Snapper>() != null)
			{
				closestActionObject.GetComponent<Snapper>().Execute();
				return;
			}
		}
	}
	
	/// <summary>
	/// Requires a non-empty list, which both callers check first. Distance is measured to
	/// getPosInFrontOfCharacter, and the strict comparison keeps the earliest listed object on
	/// ties. E.g. distances 3 and 7 return the first; 6 and 8 remove the 6-unit object and return
	/// null.
	/// </summary>
	GameObject getClosestObjectFromPlayer()
	{
		GameObject closestObject = objectsInTrigger[0];
		float closestDistance = Vector3.Distance(objectsInTrigger[0].transform.position, Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateActionButtonAttack>().getPosInFrontOfCharacter());
		
		foreach(GameObject trackedObject in objectsInTrigger)
		{
			float testDistance = Vector3.Distance(trackedObject.transform.position, Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateActionButtonAttack>().getPosInFrontOfCharacter());
			
			if(testDistance < closestDistance)
			{
				closestDistance = testDistance;
				closestObject = trackedObject;
			}
		}

		if(closestDistance > 5 && closestObject != null)
		{
			cleanListFromObject(closestObject);	
			return null;
		}
		
		return closestObject;
	}
	
	/// <summary>
	/// Acts only while a tween exists or the button is over 1 unit from showPos. It enables the
	/// collider, restarts the tween, cancels pending calls and reschedules itself after twice the
	/// animation time, repeating an interrupted move until no iTween remains and the button sits
	/// within 1 unit.
	/// </summary>
	public void showActionButton()
	{
		// delayed buttons fix
		if(GetComponent<iTween>() != null || Mathf.Abs(transform.localPosition.y-showPos.y) > 1)
		{
			GetComponent<BoxCollider>().enabled = true;
			
			iTween.Stop(gameObject);	
			iTween.MoveTo(gameObject, iTween.Hash("position",showPos,"islocal",true,"time",NGUIManager.guiAnimationSpeed,"easetype",iTween.EaseType.easeInOutQuad));

			CancelInvoke("hideActionButton");
			CancelInvoke("showActionButton");
			Invoke("showActionButton",NGUIManager.guiAnimationSpeed*2);
		}
	}
	
	/// <summary>
	/// Mirror of showActionButton toward hidePos; the collider is disabled so a hidden button takes
	/// no presses, and cancelling a pending showActionButton stops its re-check from pulling the
	/// button back up.
	/// </summary>
	public void hideActionButton()
	{
		if(GetComponent<iTween>() != null || Mathf.Abs(transform.localPosition.y-hidePos.y) > 1)
		{
			GetComponent<BoxCollider>().enabled = false;
			
			iTween.Stop(gameObject);	
			iTween.MoveTo(gameObject, iTween.Hash("position",hidePos,"islocal",true,"time",NGUIManager.guiAnimationSpeed,"easetype",iTween.EaseType.easeInOutQuad));

			CancelInvoke("showActionButton");
			CancelInvoke("hideActionButton");
			Invoke("hideActionButton",NGUIManager.guiAnimationSpeed*2);
		}
	}
	
}
