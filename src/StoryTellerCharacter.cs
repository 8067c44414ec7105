/*
 * Spawns a storyteller NPC and shows or hides it as game events pass, with a teleport effect on
 * each change. The model, material and animator are loaded from resources using the name in the
 * details entry. Start has a fixed order: the model must exist before the material, animator and
 * Snapper setup, and both walk points must be set before the first GameEventUpdated. A walking
 * storyteller moves back and forth between its start position and the detached face point. It does
 * this through NavMeshAgent, with walkToNextPoint and characterWalkCompleted calling each other on
 * timers. A standing one swaps its agent for a carving obstacle after 2 s. Execute,
 * showMessageBoard and MessageBoardClosedCallback pause and resume that loop around a dialogue.
 */
using UnityEngine;

public class StoryTellerCharacter : MonoBehaviour {

    /// <summary>
    /// Index into StoryTellersList; Start, enableStoryTeller and showMessageBoard all read the
    /// details for this ID, so it must be set before Start runs.
    /// </summary>
    public int storyTellerID = 0;
    GameObject characterBlender = null;
    /// <summary>
    /// Resource name from the details entry; it picks the mesh prefab path and both the folder and
    /// file name of the material in loadCharacterMatrial.
    /// </summary>
    string characterBlenderPath = null;

    public string walkingAnimationName = "Walking";
    public string idleAnimationName = "DwarfIdle";

    /// <summary>
    /// Root scale captured in Start; hideEventCharacter tweens the root to zero and
    /// showEventCharacter grows it back toward this value.
    /// </summary>
    Vector3 originalCharScale;
    Vector3 originalRotation;
    /// <summary>
    /// Chooses between walking between the two walk points and standing still; read in Start,
    /// showEventCharacter and talkToHeroStateComplete.
    /// </summary>
    public bool walk = false;

    /// <summary>
    /// Start position of the root. The walk alternates by always heading for whichever of
    /// walkPointA and walkPointB is farther from the current position.
    /// </summary>
    Vector3 walkPointA;
    Vector3 walkPointB;
    Animator characterAnimationComponent;

    void Start () {

        characterBlenderPath = Singleton<StoryTellersList>.Instance.getStoryTellerDetails(storyTellerID).characterBlender;

        // Resources.Load gives null for an unknown path, and Instantiate then throws, so a bad
        // characterBlender name stops Start here.
        characterBlender = Instantiate(Resources.Load("Characters/Citizens/MeshFiles/" + characterBlenderPath, typeof(GameObject))) as GameObject;
        characterBlender.transform.parent = transform;
        // Offset and scale are local to the root, so the root's show and hide scale tweens resize
        // the model along with it.
        characterBlender.transform.localPosition = new Vector3(0, 0.4f, 0);
        characterBlender.transform.localScale = Vector3.one * 1.85f;

        // Needs a Snapper on this object; the spawned model is handed over as its front reference.
        GetComponent<Snapper>().minDistanceFromSnapper = 1.5f;
        GetComponent<Snapper>().infrontOfTransform = characterBlender.transform;

        loadAllAnimations();
        loadCharacterMatrial();

        // Read after the model is parented but before any tween, so it holds the authored root
        // scale.
        originalCharScale = transform.localScale;

        // FaceChild is detached before reading its position so it becomes the fixed second walk
        // point and facing target, then destroyed. Both points are set before GameEventUpdated,
        // whose show turns a standing character towards walkPointB.
        GameObject myFace = transform.FindChild("FaceChild").gameObject;
        myFace.transform.parent = null;

        walkPointA = transform.position;
        walkPointB = myFace.transform.position;

        // Subscribing and then calling once makes the initial visibility match events already
        // passed.
        Singleton<GameController>.Instance.subscribeToGameEventChanges(this);
        GameEventUpdated();

        // The agent is added after GameEventUpdated; showEventCharacter only queues
        // walkToNextPoint 0.1 s out, so the agent exists by then.
        gameObject.AddComponent<NavMeshAgent>();
        // Turning is done by iTween on the model in lookAtObjectSmoothly, so the agent must not
        // rotate the root; without autoBraking it keeps its speed up to the destination.
        gameObject.GetComponent<NavMeshAgent>().updateRotation = false;
        gameObject.GetComponent<NavMeshAgent>().autoBraking = false;
        gameObject.GetComponent<NavMeshAgent>().speed = 0.75f;

        if(walk)
        {
            // walkToNextPoint cancels its own pending calls first, so the 0.1 s call queued by
            // showEventCharacter also cancels this 2 s one.
            Invoke("walkToNextPoint", 2);
        }
        else
        {
            // A standing storyteller keeps its agent for only 2 s before DeleteAgent replaces it.
            Invoke("DeleteAgent", 2);
        }

        characterBlender.transform.LookAt(myFace.transform.position);
        // Only the yaw of the LookAt is kept, so the model stays upright even if the face point is
        // higher or lower.
        characterBlender.transform.eulerAngles = new Vector3(0, characterBlender.transform.eulerAngles.y, 0);
        originalRotation = characterBlender.transform.eulerAngles;
        // The face object is no longer needed once its position has been copied into walkPointB.
        Destroy(myFace);

    }

    /// <summary>
    /// Replaces the agent with a carving obstacle so other agents route around the standing
    /// character. Because the agent is then gone, talkToHeroStateStart checks for it before calling
    /// Stop.
    /// </summary>
    void DeleteAgent()
    {
        Destroy(GetComponent<NavMeshAgent>());
        gameObject.AddComponent<NavMeshObstacle>().carving = true;
    }



    /// <summary>
    /// Runs once from Start and then on each event change through the GameController subscription;
    /// enableStoryTeller decides between show and hide.
    /// </summary>
    public void GameEventUpdated()
    {
        if (enableStoryTeller() == true)
        {
            showEventCharacter();
        }
        else
        {
            hideEventCharacter();
        }
    }


    void hideEventCharacter()
    {
        // The effect plays only if the model is still visible, so repeated hides make no extra
        // thunder.
        if (characterBlender.activeInHierarchy == true)
        {
            TeleportationPortalTrigger.activateTeleportationEffect(transform.position);
        }
        // Cancelling first leaves a single pending disable, 1 s after the last hide. The 0.2 s
        // root shrink has finished well before then.
        CancelInvoke("setEventCharacterDisabled");
        Invoke("setEventCharacterDisabled", 1);

        // Collider off and removal from the ActionButton list take effect at once, so the
        // vanishing character can no longer be used.
        GetComponent<CapsuleCollider>().enabled = false;
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, Vector3.zero, 0.2f);

        Singleton<ActionButton>.Instance.cleanListFromObject(gameObject);

    }

    void showEventCharacter()
    {
        // Cancels a disable still pending from a hide less than 1 s earlier, so a quick hide then
        // show keeps the model active.
        CancelInvoke("setEventCharacterDisabled");

        // The effect plays only when the character comes back from hidden.
        if (characterBlender.activeInHierarchy == false)
        {
            TeleportationPortalTrigger.activateTeleportationEffect(transform.position);
        }

        characterBlender.SetActive(true);

        GetComponent<CapsuleCollider>().enabled = true;
        // Stops a running shrink before growing back toward the scale saved in Start.
        iTween.Stop(gameObject);
        iTween.ScaleToPunch(gameObject, originalCharScale, 0.3f);

        if(walk)
        {
            CancelInvoke("walkToNextPoint");
            Invoke("walkToNextPoint", 0.1f);
        }
        else
        {
            lookAtObjectSmoothly(walkPointB);
            characterAnimationComponent.Play(idleAnimationName);
        }
    }

    void setEventCharacterDisabled()
    {
        characterBlender.SetActive(false);
    }

    /// <summary>
    /// True once the appearance event has passed, and stays true until the disappearance event
    /// passes; a negative disappearanceEvent means it never disappears. Example: appearance passed
    /// and disappearanceEvent -1 gives true. Appearance passed and disappearance (5,1) passed gives
    /// false. Appearance not passed gives false whatever the disappearance values.
    /// </summary>
    bool enableStoryTeller()
    {
        _ = Singleton<SharedStorage>.Instance.getCurrentEvent();
        StoryTellerStruct details = Singleton<StoryTellersList>.Instance.getStoryTellerDetails(storyTellerID);

        if (EventList.eventPassed(details.appearanceEvent, details.appearanceSubEvent) == true)
        {
            if (details.disappearanceEvent < 0)
            {
                
                return true;
            }
            if (EventList.eventPassed(details.disappearanceEvent, details.disappearanceSubEvent) == true)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called back after the dialogue closes: the camera returns to its main follow target and the
    /// walk or idle state resumes.
    /// </summary>
    public void MessageBoardClosedCallback()
    {
        Singleton<CameraController>.Instance.pointBackToMainFollowObject();
        talkToHeroStateComplete();
    }
    /// <summary>
    /// Turns the selected player and the camera toward the model and halts this character, then
    /// opens the dialogue board 0.8 s later.
    /// </summary>
    public void Execute()
    {
        Singleton<InputController>.Instance.selectedPlayer.lookAtObjectSmoothly(transform);
        CameraDialogCutScene.pointToNearestPoint(characterBlender.transform, true, 1.0f);
        talkToHeroStateStart();
        Invoke("showMessageBoard", 0.8f);
    }
    public void showMessageBoard()
    {
        Singleton<TextBoard>.Instance.showStoryTellerTextboard(Singleton<StoryTellersList>.Instance.getStoryTellerDetails(storyTellerID), this);
    }

    void loadCharacterMatrial()
    {

        // Only direct children are searched. The first one with a SkinnedMeshRenderer gets the
        // material Characters/Citizens/<name>/Materials/<name> and the UnderWater layer. Because
        // of the break, later skinned children keep their own.
        foreach (Transform child in characterBlender.transform)
        {
            SkinnedMeshRenderer smesh = child.GetComponent<SkinnedMeshRenderer>();
            if (smesh != null)
            {
                child.gameObject.GetComponent<Renderer>().sharedMaterial = Resources.Load("Characters/Citizens/" + characterBlenderPath + "/Materials/" + characterBlenderPath, typeof(Material)) as Material;
                child.gameObject.layer = LayerMask.NameToLayer("UnderWater");
                break;
            }
        }
    }

    void loadAllAnimations()
    {
        // Reuses an Animator already on the prefab, adding one only if missing. The controller
        // asset is instantiated, so each storyteller gets its own copy.
        characterAnimationComponent = characterBlender.GetComponent<Animator>();
        if (characterAnimationComponent == null)
        {
            characterAnimationComponent = characterBlender.AddComponent<Animator>();
        }

        characterAnimationComponent.runtimeAnimatorController = Instantiate<RuntimeAnimatorController>(Resources.Load("Characters/Animations/AnimationController", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController);
        characterAnimationComponent.Play(idleAnimationName);
    }

    /// <summary>
    /// Gets the target yaw by briefly applying LookAt and reading the angles, then restores the old
    /// rotation. It then tweens only the yaw over 0.4 s, so the model turns without tilting. The
    /// Vector3 overload below does the same for a point.
    /// </summary>
    public void lookAtObjectSmoothly(Transform pObjectToLookAt)
    {
        Vector3 originalRotation = characterBlender.transform.eulerAngles;

        characterBlender.transform.LookAt(pObjectToLookAt.position);
        Vector3 newRotation = characterBlender.transform.eulerAngles;
        characterBlender.transform.eulerAngles = originalRotation;
        iTween.RotateTo(characterBlender, new Vector3(0, newRotation.y, 0), 0.4f);
    }
    public void lookAtObjectSmoothly(Vector3 pObjectToLookAt)
    {
        Vector3 originalRotation = characterBlender.transform.eulerAngles;

        characterBlender.transform.LookAt(pObjectToLookAt);
        Vector3 newRotation = characterBlender.transform.eulerAngles;
        characterBlender.transform.eulerAngles = originalRotation;
        iTween.RotateTo(characterBlender, new Vector3(0, newRotation.y, 0), 0.4f);
    }
    /// <summary>
    /// Heads for the farther walk point: standing at A, B is farther and is chosen; once near B, A
    /// is chosen. It only runs while the model is active, so a hidden walker stops rescheduling
    /// itself until showEventCharacter starts it again.
    /// </summary>
    public void walkToNextPoint()
    {
        // Collapses calls queued from Start, showEventCharacter, characterWalkCompleted or
        // talkToHeroStateComplete into this one.
        CancelInvoke("walkToNextPoint");
        if(characterBlender.activeInHierarchy == true)
        {
            Vector3 point = Vector3.zero;
            if (Vector3.Distance(transform.position, walkPointA) < Vector3.Distance(transform.position, walkPointB))
            {
                point = walkPointB;
            }
            else
            {
                point = walkPointA;
            }

            // Resume undoes the Stop made by characterWalkCompleted or talkToHeroStateStart.
            GetComponent<NavMeshAgent>().Resume();
            GetComponent<NavMeshAgent>().SetDestination(point);
            
            lookAtObjectSmoothly(point);
            
            // The handler is added again if missing, since talkToHeroStateStart destroys it. It is
            // pointed at characterWalkCompleted on this component with no delay.
            transform.GetOrAddComponent<NPCCharacterWalkingHandler>().callBackObject = this;
            transform.GetOrAddComponent<NPCCharacterWalkingHandler>().callBackMethode = "characterWalkCompleted";
            transform.GetOrAddComponent<NPCCharacterWalkingHandler>().callBackDelay = 0;
            characterAnimationComponent.Play(walkingAnimationName);
        }
    }

    /// <summary>
    /// Stops the agent and idles, then queues the next leg in 2 s. Meanwhile it turns toward the
    /// point that leg will pick, using the same farther-point rule as walkToNextPoint.
    /// </summary>
    public void characterWalkCompleted()
    {
        characterAnimationComponent.Play(idleAnimationName);
        GetComponent<NavMeshAgent>().Stop();
        Invoke("walkToNextPoint", 2);

        Vector3 point = Vector3.zero;
        if( Vector3.Distance(transform.position, walkPointA) < Vector3.Distance(transform.position, walkPointB))
        {
            point = walkPointB;
        }
        else
        {
            point = walkPointA;
        }

        lookAtObjectSmoothly(point);
    }

    /// <summary>
    /// Freezes the walk for the dialogue. The handler is destroyed so no callback reaches
    /// characterWalkCompleted, which would queue a new leg. The agent is stopped only if it still
    /// exists, and pending legs are cancelled.
    /// </summary>
    public void talkToHeroStateStart()
    {
        Destroy(GetComponent<NPCCharacterWalkingHandler>());

        if (GetComponent<NavMeshAgent>() != null)
        {
            GetComponent<NavMeshAgent>().Stop();
        }
        CancelInvoke("walkToNextPoint");

        lookAtObjectSmoothly(Singleton<InputController>.Instance.selectedPlayer.transform.position);
        characterAnimationComponent.Play(idleAnimationName);
    }

    /// <summary>
    /// Walkers resume 1 s after the dialogue, heading for whichever point is farther from where
    /// they stopped.
    /// </summary>
    public void talkToHeroStateComplete()
    {
        if(walk)
        {
            Invoke("walkToNextPoint", 1);
        }
        else
        {
            lookAtObjectSmoothly(walkPointB);
            characterAnimationComponent.Play(idleAnimationName);
        }
    }

    /// <summary>
    /// Editor context menu entry that logs this storyteller's resource name and main dialogue.
    /// </summary>
    [ContextMenu("Print name and message")]
    public void printNameAndMessage()
    {
        Debug.Log("Name: " + Singleton<StoryTellersList>.Instance.getStoryTellerDetails(storyTellerID).characterBlender);
        Debug.Log("Dialogue: " + Singleton<StoryTellersList>.Instance.getStoryTellerDetails(storyTellerID).mainDialog);
    }
}
