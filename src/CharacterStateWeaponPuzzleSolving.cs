/*
 * Makes a character attack a weapon lock. solveWeaponLock stores the lock and enters this state,
 * which plays the attack animation, turns toward the lock and sets the lock's hit transform as the
 * object to shoot. Ending the state clears the stored lock.
 */
using UnityEngine;

public class CharacterStateWeaponPuzzleSolving : CharacterStateBase {
	public WeaponClassLock currentWeaponClassLock;
	private Vector3 currLocation = new Vector3 ();

	void Start () {
	
	}

	public void solveWeaponLock(WeaponClassLock pCurrentWeaponClassLock){
		currentWeaponClassLock = pCurrentWeaponClassLock;
		ChangeCharacterState (this);
	}

	public override void startState ()
	{
		if (currentWeaponClassLock == null) {
			Debug.LogError ("Starting state with null weapon puzzle", gameObject);
		}
		runAnimation ("Attack");
        currentProperties.parentCharacter.lookAtObjectSmoothly(currentWeaponClassLock.gameObject.transform);

		currentProperties.interactiveObjectToBeShooted = currentWeaponClassLock.hitTransform;
	}

	public override void excuteState ()
	{
		
	}
	
	public override void endState ()
	{
		currentWeaponClassLock = null;
		animationRunningCompleted ();
	}
}
