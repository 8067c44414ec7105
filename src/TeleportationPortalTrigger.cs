/*
 * Paired teleport portals: each portal finds its sibling under the same parent and sends the
 * selected player to that sibling's Position child. A portal becomes active, with effect and
 * collider on, once its starting event has passed; portals inside a PuzzleGroup skip the event
 * subscription. Execute either asks whether to teleport or, if a required in-app product is not
 * yet bought, starts the purchase. A successful purchase records it and calls Execute again. The
 * static activateTeleportationEffect is also used by StoryTellerCharacter when it shows and hides.
 */
using UnityEngine;

public class TeleportationPortalTrigger : MonoBehaviour {
    private TeleportationPortalTrigger otherPortal;
    public Vector3 portalTransportationPosition;
    public string targetLocationName = string.Empty;
    public int activateStartingEvent = 0;
    public int activateStartingSubEvent = 0;
    private bool isPortalActive = false;

    void Start()
    {
        // The arrival point for players coming from the other portal; the sibling's yesClicked
        // reads it.
        portalTransportationPosition = transform.FindChild("Position").position;

        // With more than two portals under one parent, the last one found becomes the partner;
        // with none, otherPortal stays null.
        foreach (Transform child in transform.parent)
        {
            if (child.transform != transform && child.GetComponent<TeleportationPortalTrigger>() != null)
            {
                otherPortal = child.GetComponent<TeleportationPortalTrigger>();
            }
        }
        if (targetLocationName == string.Empty)
        {

        }

        // A portal under a PuzzleGroup keeps its scene state; only direct calls to activatePortal
        // or deactivatePortal change it.
        if (transform.parent.parent != null && transform.parent.parent.GetComponent<PuzzleGroup>() != null)
        {
            return;
        }

        Singleton<GameController>.Instance.subscribeToGameEventChanges(this);
        GameEventUpdated();
    }

    public void GameEventUpdated()
    {
        if (EventList.eventPassed(activateStartingEvent, activateStartingSubEvent))
        {
            activatePortal();
        }
        else
        {
            deactivatePortal();
        }
    }

    

    public void activatePortal()
    {
        isPortalActive = true;
        transform.FindChild("TeleportationPortalEffect").gameObject.SetActive(true);
        GetComponent<CapsuleCollider>().enabled = true;
    }

    public void deactivatePortal()
    {
        isPortalActive = false;
        transform.FindChild("TeleportationPortalEffect").gameObject.SetActive(false);
        GetComponent<CapsuleCollider>().enabled = false;
    }

    public void Execute()
    {
        // The purchase requirement is looked up with the same event pair that activates the
        // portal.
        EventsInAppPurchaseRequirments preRequest = Singleton<EventList>.Instance.getEventPreRequest(activateStartingEvent, activateStartingSubEvent);

        if(showOptionsBoard(preRequest))
        {
            string message = "Do you want to teleport?";
            if (targetLocationName != string.Empty)
            {
                message = "Do you want to teleport to " + targetLocationName + "?";
            }
            Singleton<TextBoard>.Instance.showOptionsTextBoard("Teleport portal", message, this, "Yes", "yesClicked", "No", "noClicked");
        }
        else
        {
            Singleton<IAPController>.Instance.processInAppPurchase(preRequest.productName, this);
        }
    }

    /// <summary>
    /// Purchase callback: marks the product as bought, so the repeated Execute passes
    /// showOptionsBoard and shows the question.
    /// </summary>
    void onInAppSuccess()
    {
        EventsInAppPurchaseRequirments preRequest = Singleton<EventList>.Instance.getEventPreRequest(activateStartingEvent, activateStartingSubEvent);

        Singleton<SharedStorage>.Instance.setPackagePurchased(preRequest.productName, true);
        Execute();
    }

    void onInAppFailed()
    {
        // Touch input is re-enabled here after a failed purchase, as it is in noClicked.
        Singleton<InputController>.Instance.isTouchEnabled = true;
    }

    /// <summary>
    /// The requirement stage -1/-1 with the literal product name "null" means nothing is required.
    /// Any other requirement shows the board only if SharedStorage reports the product as bought.
    /// </summary>
    bool showOptionsBoard(EventsInAppPurchaseRequirments preRequest)
    {
        if (preRequest.mStage.eventStageNumber == -1 &&
            preRequest.mStage.subEventStageNumber == -1 &&
            preRequest.productName == "null")
        {
            return true;
        }
        bool isPurchased = Singleton<SharedStorage>.Instance.isPackagePurchased(preRequest.productName);
        
        if(isPurchased == true)
        {
            return true;
        }
        return false;
    }

    public void yesClicked()
    {
        Singleton<TextBoard>.Instance.hideTextBoard();
        // Sends the player to the partner portal's Position, not to this one's.
        Singleton<InputController>.Instance.selectedPlayer.teleportToPoint(otherPortal.portalTransportationPosition);
    }

    public void noClicked()
    {
        Singleton<TextBoard>.Instance.hideTextBoard();
        Singleton<InputController>.Instance.isTouchEnabled = true;
    }

    /// <summary>
    /// Spawns the thunder effect and sound at a point and hands the effect to
    /// SpecialEffectAutoDestroy. Both are skipped during level optimization.
    /// </summary>
    public static  void activateTeleportationEffect(Vector3 pPosition)
    {
        if (Singleton<LevelController>.Instance.isLevelOptmizationInProgress == false)
        {
            GameObject mTelepEffect = Singleton<SpecialEffectsController>.Instance.getSpecialEffectNewCopy("teleport_thunder");
            mTelepEffect.transform.position = pPosition;
            mTelepEffect.AddComponent<SpecialEffectAutoDestroy>();
            mTelepEffect.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(false, 0);
            Singleton<SoundEffectsController>.Instance.playSoundEffectOneShotIfAllowancePassedSinceLastPlayed("teleport_thunder", 0.5f);
        }
    }
}
