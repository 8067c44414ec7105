/*
 * Walks a character to a point with its nav mesh agent. moveToPosition stores the target, resumes
 * the agent toward it and enters this state, or reports completion at once when the character is
 * within 0.1 units. Each frame runs one of two phases. The search phase waits for a path and a
 * speed above 1, and gives up to idle after more than 20 frames. The moving phase turns the model
 * along the path, moves the camera for player characters, and ends at idle inside the arrival
 * margin.
 */
using UnityEngine;

public class CharacterStateWalking : CharacterStateBase {
	private bool pathFound;
	private Vector3 currLocation = new Vector3 ();
	public float backDistanceMultiplier = 3;
	private bool walkingFailed = true;

	private int totalTries;

	void Start () {
	
	}
	
	public void moveToPosition(Vector3 targetPosition){
		if (Vector3.Distance (transform.position, targetPosition) > 0.1F) {
			currentProperties.moveToPoint.x = targetPosition.x;
			currentProperties.moveToPoint.y = targetPosition.y;
			currentProperties.moveToPoint.z = targetPosition.z;
            if (currentProperties.agent.enabled)
            {
                if (currentProperties.agent.isOnNavMesh)
                {
                    currentProperties.agent.Resume();
            		currentProperties.agent.SetDestination (currentProperties.moveToPoint);
                }
            }
			ChangeCharacterState (this);
		} else {
			InputController.Instance.characterWalkingCompleted ();
		}
	}

	public override void startState ()
	{
		walkingFailed = false;
		pathFound = false;
		totalTries = 0;
	}

	public override void excuteState ()
	{
		if (pathFound) {
			// The arrival margin is clamped to at least 0.2 units before the arrival checks, so a
			// margin of 0.05 becomes 0.2.
			if(currentProperties.movingDistanceMargine < 0.2f){
				currentProperties.movingDistanceMargine = 0.2f;
			}
			// A speed below 1 outside the arrival margin sends the state back to the search branch
			// instead of ending the walk.
			if(Vector3.Magnitude(currentProperties.agent.velocity) < 1 && currentProperties.agent.remainingDistance > currentProperties.movingDistanceMargine){
				pathFound = false;
			}else if (currentProperties.agent.remainingDistance <= currentProperties.movingDistanceMargine) {
				Debug.Log ("Walking complete inside excute state");
                currentProperties.agent.Stop(true);
				walkingFailed = false;
				ChangeCharacterState (GetComponent<CharacterStateIdle>());
				InputController.Instance.characterWalkingCompleted ();
			} else {
				// Only x and z of the next position are tracked, and currLocation's y keeps its
				// starting zero, so the facing rotation stays level.
				Vector3 localPrevloc = currLocation;
				currLocation.x = currentProperties.agent.nextPosition.x;
				currLocation.z = currentProperties.agent.nextPosition.z;
				if (currLocation != localPrevloc) {
					currentProperties.characterBlender.transform.rotation = Quaternion.Lerp (currentProperties.characterBlender.transform.rotation,
	                                                                         Quaternion.LookRotation (currLocation - localPrevloc), Time.deltaTime * currentProperties.lookSpeed);
				}
                if (!currentProperties.parentCharacter.isPlayerEnemy && !currentProperties.parentCharacter.isNPC)
                {
				    Vector3 targetPosition = currentProperties.characterBlender.transform.position + currentProperties.characterBlender.transform.forward * -1;
				    CameraController.Instance.smoothMoveToPosition (targetPosition);
                }
			}
		} else {
			if(currentProperties.agent.hasPath && Vector3.Magnitude(currentProperties.agent.velocity) > 1){
				pathFound = true;
				currLocation.x = currentProperties.agent.nextPosition.x;
				currLocation.z = currentProperties.agent.nextPosition.z;
				runAnimation ("Run");
			}else{
				// Distance here is measured on the ground plane. Within 1 unit the walk is treated
				// as found and handed to the moving phase, which checks the remaining distance on
				// the next frame.
				float distance = Vector2.Distance(new Vector2(currentProperties.moveToPoint.x,currentProperties.moveToPoint.z),new Vector2(transform.position.x,transform.position.z));
				if(distance<1){
					walkingFailed = false;
					pathFound = true;
				}
				// totalTries is reset only in startState, so frames spent searching again after a
				// stall count toward the same limit of 20.
				totalTries++;
				if(totalTries > 20){
					walkingFailed = true;
					ChangeCharacterState (GetComponent<CharacterStateIdle>());
				}
			}
		}
	}

	public override void endState ()
	{
		animationRunningCompleted ();
        if (currentProperties.agent.enabled)
        {
            if (currentProperties.agent.isOnNavMesh)
            {
                currentProperties.agent.Stop(true);
            }
        }
	}
}
