/*
 * Runs a pushable box. On start it restores a saved position, wires five 3D buttons (one extender
 * and four arrows) to its public methods, and finds the NavMeshObstacle it toggles while moving.
 * Pressing an arrow sets the shared direction field and raycasts for free space ahead of and
 * behind the box. If the way is free, it stores the target in nextPOS and brings the selected
 * player to the push spot. moveToNextPos, when called, tweens the box to nextPOS. isBoxMoving
 * makes the ray checks fail and the arrow presses do nothing until movingBoxCompleted saves the
 * new position and refreshes which arrows show.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// A pushable box that moves one unit per push along its own axes. Its position is saved under
/// keyName and restored on load.
/// </summary>
public class Box : MonoBehaviour {

	/// <summary>
	/// Length of every ray in the two checks, in world units. With rays starting 0.45 ahead of the
	/// centre for a 0.5-unit direction, they reach 1.4 units out.
	/// </summary>
	private const float rayCastCheckDistance = 0.95f;

	/// <summary>
	/// Half the edge of a one-unit box. It scales the push direction to 0.5 units, and times 0.8 it
	/// insets the ray corners 0.4 units from the centre.
	/// </summary>
	private const float halfBoxSize = 0.5f;

	/// <summary>
	/// The scene position as invariant "x,y,z" text, passed as the fallback when reading storage
	/// under keyName.
	/// </summary>
	private string xyzDefaultBoxLocation;

	/// <summary>
	/// The scene position at Start, before any saved position is applied; resetBoxLocation slides
	/// the box back to it.
	/// </summary>
	private Vector3 OriginalPOS;

	/// <summary>
	/// Where the next move ends: set one unit ahead by a successful check, set to the scene
	/// position by resetBoxLocation, and read by moveToNextPos.
	/// </summary>
	private Vector3 nextPOS;

	/// <summary>
	/// Storage key rebuilt in Start from the zone name and the object's custom ID, so any value set
	/// in the inspector is replaced.
	/// </summary>
	public string keyName;

	private string tempLevelName ;

	public float speed;

	/// <summary>
	/// Current push direction in world space, half a unit long, shared by the checks, the button
	/// handlers and getPositionBehindBoxPush.
	/// </summary>
	private Vector3 direction;

	/// <summary>
	/// How many direction lengths behind the centre the pusher stands; Start overwrites the
	/// inspector value with 1.45.
	/// </summary>
	public float playerDistanceFromBox = 2.3f;

    /// <summary>
    /// Tween time of a push; being static, it is shared by every box.
    /// </summary>
    public static float boxMoveTime = 2f;

    /// <summary>
    /// Set at the start of each tween and cleared in movingBoxCompleted. While it is set, the
    /// checks return false and the arrow handlers do nothing.
    /// </summary>
    private bool isBoxMoving;

    private GameObject extenderGo;
    private GameObject forwardGO;
    private GameObject backwardGO;
    private GameObject leftGO;
    private GameObject rightGO;

       	/// <summary>
       	/// Static, so each box's Start writes the same single-layer mask; the rays only see
       	/// colliders on that layer.
       	/// </summary>
       	private static LayerMask layerToBeRaycastedTo ;

	// Use this for initialization
    private NavMeshObstacle mNavObstacle; 
	void Start () {

        playerDistanceFromBox = 1.45f;
        layerToBeRaycastedTo = 1 << LayerMask.NameToLayer("MovingBoxObstacles");
        speed = 1;
        foreach (Transform child in transform) // all NavMeshObstacles must be on the first child, if not then it will mess up the NavMesh gnerating being 
        {
            if (child.gameObject.GetComponent<MeshRenderer>() != null)
            {
                // Carving cuts the box's footprint out of the NavMesh so agents path around it.
                child.gameObject.transform.GetOrAddComponent<NavMeshObstacle>().carving = true;
                break;
            }
        }
        
        // Captured before the saved position is applied, so the fallback is the scene position.
        xyzDefaultBoxLocation = transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + transform.position.y.ToString(CultureInfo.InvariantCulture)+ "," + transform.position.z.ToString(CultureInfo.InvariantCulture);

        OriginalPOS = transform.position;
        // An ID of -1 is only reported: Start carries on, and the key below then contains -1.
        if (transform.GetOrAddComponent<CustomObjectID>().mID == -1)
        {
            Debug.LogError("Serious error, custom ID is -1",gameObject);
            Singleton<WarningsPopup>.Instance.showWarningMessageBoard("Serious error, custom ID is -1 for GameObject named " + this.gameObject.name);
        }
        // keyName must be built before getBoxLocation reads storage with it.
        keyName = "movingbox_" + Singleton<LevelController>.Instance.currentZoneName + "_" +this.GetComponent<CustomObjectID>().mID;

        transform.position = getBoxLocation();
        nextPOS = transform.position;

        // Each button gets this box and a method name as a plain string, so renaming any of the
        // five handlers also means changing these strings.
        extenderGo = transform.FindChild("DirectionButtons/Extender").gameObject;
        extenderGo.AddComponent<Button3D>();
        extenderGo.GetComponent<Button3D>().triggerObject = this;
        extenderGo.GetComponent<Button3D>().triggerMethodeName = "extendFourButtons";

        forwardGO = transform.FindChild("DirectionButtons/Forward").gameObject;
        forwardGO.AddComponent<Button3D>();
        forwardGO.GetComponent<Button3D>().triggerObject = this;
        forwardGO.GetComponent<Button3D>().triggerMethodeName = "forwardButtonPressed";

        backwardGO = transform.FindChild("DirectionButtons/Backward").gameObject;
        backwardGO.AddComponent<Button3D>();
        backwardGO.GetComponent<Button3D>().triggerObject = this;
        backwardGO.GetComponent<Button3D>().triggerMethodeName = "backwardButtonPressed";

        leftGO = transform.FindChild("DirectionButtons/Left").gameObject;
        leftGO.AddComponent<Button3D>();
        leftGO.GetComponent<Button3D>().triggerObject = this;
        leftGO.GetComponent<Button3D>().triggerMethodeName = "leftButtonPressed";

        rightGO = transform.FindChild("DirectionButtons/Right").gameObject;
        rightGO.AddComponent<Button3D>();
        rightGO.GetComponent<Button3D>().triggerObject = this;
        rightGO.GetComponent<Button3D>().triggerMethodeName = "rightButtonPressed";

        // Only the extender starts clickable, while the arrows' shown or hidden state is computed
        // now from the restored position.
        enableExtenderButton();
        refreshWaysButtons();

        // Searched after the carving obstacle above was added: on this object first, then its
        // children, then the parent's children.
        mNavObstacle = this.GetComponent<NavMeshObstacle>();
        if (mNavObstacle == null)
        {
            mNavObstacle = this.GetComponentInChildren<NavMeshObstacle>();
            if (mNavObstacle == null)
            {
                mNavObstacle = transform.parent.GetComponentInChildren<NavMeshObstacle>();
            }
        }
	}

    private void disableNavMeshObstacle()
    {
        mNavObstacle.enabled = false;
    }

    private void enableNavMeshObstacle()
    {
        mNavObstacle.enabled = true;
    }

    /// <summary>
    /// Slides the box back to its scene position over 0.5 s without any ray check.
    /// movingBoxCompleted runs at 1 s, after the tween, to save the position and re-enable the
    /// obstacle.
    /// </summary>
    public void resetBoxLocation()
    {
        nextPOS = OriginalPOS;

        iTween.MoveTo(this.gameObject, OriginalPOS,0.5f);
        isBoxMoving = true;
        this.disableNavMeshObstacle();
        this.Invoke("movingBoxCompleted", 1f);

        AnimationBase.runAnimationNamed(this.gameObject, "BoxSmoke",true,false,false);
    }
    /// <summary>
    /// The stored value is "x,y,z" text, written and parsed with the invariant culture, so a locale
    /// that writes decimals with a comma does not split it wrongly.
    /// </summary>
    private Vector3 getBoxLocation()
    {
        // xyzDefaultBoxLocation is the fallback. The text must hold three comma-separated numbers:
        // "1.5,0,-2" gives (1.5, 0, -2).
        string xyz = Singleton<SharedStorage>.Instance.getMainBoxLocation(keyName,xyzDefaultBoxLocation);
        string[] xyzAsArray = xyz.Split(',');
        return new Vector3(float.Parse(xyzAsArray[0], CultureInfo.InvariantCulture), float.Parse(xyzAsArray[1], CultureInfo.InvariantCulture), float.Parse(xyzAsArray[2], CultureInfo.InvariantCulture));
    }
    /// <summary>
    /// Called once a move has finished, so the saved text is the resting position.
    /// </summary>
    private void setBoxLocation()
    {
        string xyz = transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + transform.position.z.ToString(CultureInfo.InvariantCulture);
        Singleton<SharedStorage>.Instance.setMainBoxLocation(keyName, xyz);
    }

    /// <summary>
    /// This checks a push along direction, which is expected to be half a box long. It returns
    /// false while moving, or when any of the six rays hits a non-trigger obstacle. On success it
    /// sets nextPOS one unit ahead.
    /// </summary>
    bool checkForwardBackwardDirection()
    {
        Debug.Log("checkForwardBackwardDirection: ");

        if (isBoxMoving)
            return false;

        // Offsets of 0.4 units, inside the box's 0.5 half-extent, so the corner rays stay within
        // its width and height.
        Vector3 up = transform.TransformDirection(Vector3.up) * halfBoxSize * 0.8f;
        Vector3 left = transform.TransformDirection(Vector3.left) * halfBoxSize * 0.8f;
        Vector3 right = transform.TransformDirection(Vector3.right) * halfBoxSize * 0.8f;

        Vector3 down = transform.TransformDirection(Vector3.down) * halfBoxSize * 0.8f;

        // With a 0.5-unit direction, the front rays start 0.45 units ahead of the centre, just
        // inside the front face.
        Vector3 fwLT = transform.position + (direction * 0.9f) + up + left;
        Vector3 fwRT = transform.position + (direction * 0.9f) + up + right;
        Vector3 fwCT = transform.position + (direction * 0.9f);

        Vector3 fwLB = transform.position + (direction * 0.9f) + down + left;
        Vector3 fwRB = transform.position + (direction * 0.9f) + down + right;


        // One ray checks the side the pusher stands on, looking back from 0.45 to 1.4 units behind
        // the centre. Its start drops 0.4 on the local down axis and rises 0.5 on world y, so on
        // an upright box it sits 0.1 above centre.
        Vector3 baLT = transform.position - (direction * 0.9f) + (down + new Vector3(0, halfBoxSize, 0));

        Debug.DrawRay(baLT, -direction * 2f, Color.gray, 200f);
        Ray rayLT = new Ray(baLT, -direction * rayCastCheckDistance);
        RaycastHit hit;
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance, layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            // A trigger hit does not block; only a solid collider refuses the push.
            if (hit.collider.isTrigger == false)
            {
                Debug.Log("Forward Ray hit a 1 " + hit.transform.gameObject.name);
                return false;
            }
        }


        Debug.DrawRay(fwLT, direction * 2f, Color.blue, 200f);
        rayLT = new Ray(fwLT, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance, layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {
                Debug.Log("Forward Ray hit a 2 " + hit.transform.gameObject.name);
                return false;
            }
        }

        Debug.DrawRay(fwRT, direction * 2f, Color.yellow, 200f);
        rayLT = new Ray(fwRT, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance, layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {
                
                Debug.Log("Forward Ray hit a 3 " + hit.transform.gameObject.name);
                return false;
            }
        }

        Debug.DrawRay(fwCT, direction * 2f, Color.black, 200f);
        rayLT = new Ray(fwCT, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance, layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {
                Debug.Log("Forward Ray hit a 4 " + hit.transform.gameObject.name);
                return false;
            }
        }

        Debug.DrawRay(fwLB, direction * 2f, Color.green, 200f);
        rayLT = new Ray(fwLB, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance, layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {
                Debug.Log("Forward Ray hit a 5 " + hit.transform.gameObject.name);
                return false;
            }
        }

        Debug.DrawRay(fwRB, direction * 2f, Color.red, 200f);
        rayLT = new Ray(fwRB, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance, layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {
                Debug.Log("Forward Ray hit a 6 " + hit.transform.gameObject.name);
                return false;
            }
        }

        // direction * 2 is one unit: a box at (0,0,0) pushed along world +z gets nextPOS (0,0,1).
        nextPOS = transform.position + direction * 2;
		return true;
	}

    /// <summary>
    /// Same six-ray test as checkForwardBackwardDirection for a sideways push. The corner offsets
    /// run along the box's local forward and back instead of left and right, and success also sets
    /// nextPOS one unit ahead.
    /// </summary>
    bool checkRightLeftDirection()
    {
        Debug.Log("checkRightLeftDirection: ");

        if (isBoxMoving)
            return false;
        Vector3 up = transform.TransformDirection(Vector3.up) * halfBoxSize * 0.8f;
        Vector3 forward = transform.TransformDirection(Vector3.forward) * halfBoxSize * 0.8f;
        Vector3 backward = transform.TransformDirection(Vector3.back) * halfBoxSize * 0.8f;

        Vector3 down = transform.TransformDirection(Vector3.down) * halfBoxSize * 0.8f;
        
        Vector3 fwLT = transform.position + (direction * 0.9f) + up + forward;
        Vector3 fwRT = transform.position + (direction * 0.9f) + up + backward;
        Vector3 fwCT = transform.position + (direction * 0.9f);

        Vector3 fwLB = transform.position + (direction * 0.9f) + down + forward;
        Vector3 fwRB = transform.position + (direction * 0.9f) + down + backward;


        Vector3 baLT = transform.position - (direction * 0.9f) + (down+ new Vector3(0, halfBoxSize,0));

        Debug.DrawRay(baLT,-direction*2f, Color.gray,200f);
        Ray rayLT = new Ray(baLT, -direction * rayCastCheckDistance);
        RaycastHit hit;
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance,layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {
                
                Debug.Log("Forward Ray hit a 7" + hit.transform.gameObject.name);
                return false;
            }
        }
        

        Debug.DrawRay(fwLT,direction*2f, Color.blue,200f);
        rayLT = new Ray(fwLT, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance,layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {
                
                Debug.Log("Forward Ray hit a 8" + hit.transform.gameObject.name);
                return false;
            }
        }

        Debug.DrawRay(fwRT,direction*2f, Color.yellow,200f);
        rayLT = new Ray(fwRT, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance,layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {
                
                Debug.Log("Forward Ray hit a 9" + hit.transform.gameObject.name);
                return false;
            }
        }

        Debug.DrawRay(fwCT, direction * 2f, Color.black, 200f);
        rayLT = new Ray(fwCT, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance, layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {

                Debug.Log("Forward Ray hit a 10" + hit.transform.gameObject.name);
                return false;
            }
        }

        Debug.DrawRay(fwLB, direction * 2f, Color.green, 200f);
        rayLT = new Ray(fwLB, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance, layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {

                Debug.Log("Forward Ray hit a 11" + hit.transform.gameObject.name);
                return false;
            }
        }

        Debug.DrawRay(fwRB, direction * 2f, Color.red, 200f);
        rayLT = new Ray(fwRB, direction * rayCastCheckDistance);
        if (Physics.Raycast(rayLT, out hit, rayCastCheckDistance, layerToBeRaycastedTo))
        {
            Debug.Log("Hit Name: " + hit.transform.gameObject.name);
            if (hit.collider.isTrigger == false)
            {

                Debug.Log("Forward Ray hit a 12" + hit.transform.gameObject.name);
                return false;
            }
        }
        

        nextPOS = transform.position + direction * 2;
        return true;
    }

	public void forwardButtonPressed(){	
     
        // Collapsing comes first, so the arrows close even when the push is refused or a move is
        // running.
        deExtendFourButtons();
		if (!isBoxMoving) {
            // The InputController learns which box is being pushed before the player is sent off.
            Singleton<InputController>.Instance.currentMovingBox = this;
			// direction is set right before the check and the player walk that read it.
			direction = transform.TransformDirection(Vector3.forward) * halfBoxSize;
            Debug.Log("FORWARD");
			
			bool isMovable = checkForwardBackwardDirection();
            if (isMovable)
            {
                movePlayerBehindPushLocation();
            }

		}
	}
    /// <summary>
    /// Mirror of forwardButtonPressed along the box's local back axis.
    /// </summary>
    public void backwardButtonPressed()
    {
   
        deExtendFourButtons();
        if (!isBoxMoving)
        {
            Singleton<InputController>.Instance.currentMovingBox = this;
            direction = transform.TransformDirection(Vector3.back) * halfBoxSize;
            Debug.Log("BACK");

            bool isMovable = checkForwardBackwardDirection();
            if (isMovable)
            {
                movePlayerBehindPushLocation();
            }
			
		}
    }
    /// <summary>
    /// Mirror of forwardButtonPressed along the box's local right axis, using the sideways check.
    /// </summary>
    public void rightButtonPressed()
    {
      
        deExtendFourButtons();
        if (!isBoxMoving)
        {
            Singleton<InputController>.Instance.currentMovingBox = this;
            direction = transform.TransformDirection(Vector3.right) * halfBoxSize;
            Debug.Log("RIGHT");
            bool isMovable = checkRightLeftDirection();
            if (isMovable)
            {
                movePlayerBehindPushLocation();
            }
			
		}
    }
    /// <summary>
    /// Mirror of rightButtonPressed along the box's local left axis.
    /// </summary>
    public void leftButtonPressed()
    {

        deExtendFourButtons();
        if (!isBoxMoving)
        {
            Singleton<InputController>.Instance.currentMovingBox = this;
            direction = transform.TransformDirection(Vector3.left) * halfBoxSize;
            Debug.Log("LEFT");
            bool isMovable = checkRightLeftDirection();
            if (isMovable)
            {
                movePlayerBehindPushLocation();
            }
			
		}
    }

    void movePlayerBehindPushLocation()
    {
       // Only x and z are compared. Within 0.3 units the walk is reported finished at once;
       // otherwise the player is sent to the push spot.
       if( Vector2.Distance(new Vector2(getPositionBehindBoxPush().x,getPositionBehindBoxPush().z), new Vector2(Singleton<InputController>.Instance.selectedPlayer.transform.position.x, Singleton<InputController>.Instance.selectedPlayer.transform.position.z)) < 0.3f)
       {
           Singleton<InputController>.Instance.characterWalkingCompleted();
       }
       else
       {
           Singleton<InputController>.Instance.selectedPlayer.moveToPosition(getPositionBehindBoxPush());
       }
    }

    public Vector3 getPositionBehindBoxPush()
    {
        // Example: a box centred at (0,0.5,0) pushed along world +z has direction (0,0,0.5). The
        // spot is then 0.5 × 1.45 = 0.725 back and 0.5 lower: (0,0,-0.725).
        return transform.position - direction * playerDistanceFromBox -new Vector3(0,0.5f,0);
    }

    public void extendFourButtons()
    {
        // moveToNextPos also schedules this method, so a queued call is cancelled first. During a
        // move it then does nothing; otherwise it opens the arrows, refreshes them and restarts a
        // 5 s collapse timer.
        CancelInvoke("extendFourButtons");
        if (!isBoxMoving)
        {
            enableFourButtons();
            refreshWaysButtons();
            CancelInvoke("deExtendFourButtons");
            Invoke("deExtendFourButtons", 5);
        }
    }

    public void refreshWaysButtons()
    {
        // Left and right use the sideways check, back and forward the lengthwise one. While the
        // box moves every check fails, so every arrow is hidden.
        refreshWayButton(Vector3.left,true,leftGO);
        refreshWayButton(Vector3.right,true,rightGO);
        refreshWayButton(Vector3.back,false,backwardGO);
        refreshWayButton(Vector3.forward,false,forwardGO);
    }

    /// <summary>
    /// The check runs on the shared direction and nextPOS fields, so both are put back afterwards:
    /// a push chosen before the refresh keeps its own.
    /// </summary>
    public void refreshWayButton(Vector3 pDirection,bool pIsLeftRight, GameObject pGameObject)
    {
        Vector3 chosenDirection = direction, chosenNextPOS = nextPOS;
        direction = transform.TransformDirection(pDirection) * halfBoxSize;

        bool cachedIsCanMove;
        if (pIsLeftRight)
        {
            cachedIsCanMove = checkRightLeftDirection();
        }
        else
        {
            cachedIsCanMove = checkForwardBackwardDirection();
        }
        direction = chosenDirection;
        nextPOS = chosenNextPOS;
        // A free way plays the arrow's show animation, a blocked one its hide animation.
        if(cachedIsCanMove){
            AnimationBase.runAnimationNamed(pGameObject, "showarrow", true, true, false);
        }else{
            AnimationBase.runAnimationNamed(pGameObject, "hidearrow", true, true, false);
        }
    }

    public void deExtendFourButtons()
    {
        enableExtenderButton();
        // Cancelling the pending 5 s collapse keeps an early collapse from leaving a stale timer.
        CancelInvoke("deExtendFourButtons");
    }


    /// <summary>
    /// Extender and arrows are switched through their colliders only. This and enableExtenderButton
    /// set all five each time, so exactly one of the two sets is clickable.
    /// </summary>
    public void enableFourButtons()
    {
        extenderGo.GetComponent<BoxCollider>().enabled = false;
        forwardGO.GetComponent<BoxCollider>().enabled = true;
        leftGO.GetComponent<BoxCollider>().enabled = true;
        rightGO.GetComponent<BoxCollider>().enabled = true;
        backwardGO.GetComponent<BoxCollider>().enabled = true;
    }

    public void enableExtenderButton()
    {
        extenderGo.GetComponent<BoxCollider>().enabled = true;
        forwardGO.GetComponent<BoxCollider>().enabled = false;
        leftGO.GetComponent<BoxCollider>().enabled = false;
        rightGO.GetComponent<BoxCollider>().enabled = false;
        backwardGO.GetComponent<BoxCollider>().enabled = false;

    }

    /// <summary>
    /// Relies on nextPOS from the last successful check or reset. The box is locked and its
    /// obstacle turned off for the linear tween. 0.1 s after the tween ends, movingBoxCompleted
    /// saves and unlocks, and extendFourButtons reopens the arrows.
    /// </summary>
    public void moveToNextPos()
    {
        this.isBoxMoving = true;
        this.disableNavMeshObstacle();
        iTween.MoveTo(this.gameObject, iTween.Hash("position",nextPOS,"time",boxMoveTime,"easetype",iTween.EaseType.linear));
        this.Invoke("movingBoxCompleted",boxMoveTime+0.1f);
        this.Invoke("extendFourButtons", boxMoveTime + 0.1f);
        Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("sliding_rock");
        AnimationBase.runAnimationNamed(this.gameObject, "BoxSmoke", true, false, false);
    }

    void movingBoxCompleted()
    {
        // Cleared before the refresh, because the checks fail while it is set.
        isBoxMoving = false;
        this.setBoxLocation();
        this.refreshWaysButtons();
        this.enableNavMeshObstacle();
    }


    /// <summary>
    /// Picks the arrow farthest from the player and clicks it as if pressed. The comparisons are
    /// strict, so ties keep the earlier of forward, back, right, left. With distances 3, 1, 2, 2,
    /// forward is picked.
    /// </summary>
    public void playerCollidedWithBox()
    {
        if (!isBoxMoving)
        {
            float longerDist = Vector3.Distance(Singleton<InputController>.Instance.selectedPlayer.transform.position, forwardGO.transform.position);
            selectedCollideMoveDirection = forwardGO;
            float candidateDist = Vector3.Distance(Singleton<InputController>.Instance.selectedPlayer.transform.position, backwardGO.transform.position);
            if (candidateDist > longerDist)
            {
                longerDist = candidateDist;
                selectedCollideMoveDirection = backwardGO;
            }

            candidateDist = Vector3.Distance(Singleton<InputController>.Instance.selectedPlayer.transform.position, rightGO.transform.position);
            if (candidateDist > longerDist)
            {
                longerDist = candidateDist;
                selectedCollideMoveDirection = rightGO;
            }

            candidateDist = Vector3.Distance(Singleton<InputController>.Instance.selectedPlayer.transform.position, leftGO.transform.position);
            if (candidateDist > longerDist)
            {
                longerDist = candidateDist;
                selectedCollideMoveDirection = leftGO;
            }

            playerCollidedWithBoxDelayed();
        }
    }


    /// <summary>
    /// Runs at once when called from playerCollidedWithBox. It clicks the stored arrow's Button3D
    /// once and clears the choice, and does nothing if none is stored or the box is moving.
    /// </summary>
    void playerCollidedWithBoxDelayed()
    {
        
        if (!isBoxMoving && selectedCollideMoveDirection != null)
        {
            selectedCollideMoveDirection.GetComponent<Button3D>().onButtonClicked();
            selectedCollideMoveDirection = null;
        }
    }

    public void clickFurtherestArrowFromMainPlayer()
    {
        // Same path as a collision: the farthest arrow gets clicked.
        playerCollidedWithBox();
    }
    /// <summary>
    /// Arrow picked by playerCollidedWithBox; null again after it has been clicked.
    /// </summary>
    private GameObject selectedCollideMoveDirection;
}
