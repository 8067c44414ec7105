/*
 * Slides four child items, named "1" to "4", on and off screen and keeps each one's visibility in
 * step with its assigned super item. Start sets a show and a hide position for each item from
 * NGUIManager's screen width. Items 1 and 2 sit near the left edge and items 3 and 4 near the
 * right, and each hide position lies 500 units further outward. The show and hide methods move all
 * four items with staggered times. SuperItemsContainerUpdate refreshes each child's
 * SuperItemButton, and clickChild routes a press by child index.
 */
using UnityEngine;

public class SuperItemsContainer : Singleton<SuperItemsContainer> {

    private GameObject item1GO;
    private Vector2 item1ShowPos, item1HidePos;
    private GameObject item2GO;
    private Vector2 item2ShowPos, item2HidePos;
    private GameObject item3GO;
    private Vector2 item3ShowPos, item3HidePos;
    private GameObject item4GO;
    private Vector2 item4ShowPos, item4HidePos;

    // Use this for initialization
    void Start () {
        _ = SuperItemsContainer.Instance;

        // Puts the container at its parent's origin before the item positions below are worked
        // out.
        transform.localPosition = new Vector2(0,0);

        item1GO = transform.FindChild("1").gameObject;
        // Example with screenWidth 1280: show is (-640+100, 270) = (-540, 270), and hide is
        // (-1040, 270).
        item1ShowPos = new Vector2(-NGUIManager.Instance.screenWidth/2+100, 270);
        item1HidePos = item1ShowPos + new Vector2(-500,0);

        item2GO = transform.FindChild("2").gameObject;
        item2ShowPos = new Vector2(-NGUIManager.Instance.screenWidth/2+100, 100);
        item2HidePos = item2ShowPos + new Vector2(-500,0);

        item3GO = transform.FindChild("3").gameObject;
        // The right-hand items mirror the left ones: with screenWidth 1280, item 3 shows at x 540
        // and hides at x 1040.
        item3ShowPos = new Vector2(NGUIManager.Instance.screenWidth/2-100, 100);
        item3HidePos = item3ShowPos + new Vector2(500,0);

        item4GO = transform.FindChild("4").gameObject;
        item4ShowPos = new Vector2(NGUIManager.Instance.screenWidth/2-100, 270);
        item4HidePos = item4ShowPos + new Vector2(500,0);
    }

    /// <summary>
    /// All four moves start together but take 1, 1.1, 1.2 and 1.3 time units, so the items settle
    /// one after another in order 1 to 4.
    /// </summary>
    public void SuperItemsContainerShow() {
        animateItem(item1GO,item1ShowPos,1);
        animateItem(item2GO,item2ShowPos,1.1f);
        animateItem(item3GO,item3ShowPos,1.2f);
        animateItem(item4GO,item4ShowPos,1.3f);
    }

    public void SuperItemsContainerHide() {
        animateItem(item1GO,item1HidePos,1);
        animateItem(item2GO,item2HidePos,1.1f);
        animateItem(item3GO,item3HidePos,1.2f);
        animateItem(item4GO,item4HidePos,1.3f);
    }

    private void animateItem(GameObject pItem,Vector2 pPos,float pAniTime) {
        // This stops tweens on the container itself, not on pItem; a slide already running on the
        // item is stopped by iTween itself when the new move starts.
        iTween.Stop(gameObject);
        iTween.easeOutExpoMovingEffect(pItem, pPos, pAniTime);
    }

    /// <summary>
    /// Adds a SuperItemButton to any child that lacks one, then refreshes it. The ID is read after
    /// the refresh, so it is the updated value. An ID of -1 hides the child, and any other ID shows
    /// it.
    /// </summary>
    public void SuperItemsContainerUpdate() {
        foreach(Transform child in transform) {
            child.GetOrAddComponent<SuperItemButton>().updateItemButtonInfo();
            if(child.GetComponent<SuperItemButton>().superItemID == -1) {
                child.gameObject.SetActive(false);
            } else {
                child.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// lastActivatedButton is static and shared by all SuperItemButtons. When it is null, nothing
    /// happens.
    /// </summary>
    public void disableActiveSuperIfAny() {
        if(SuperItemButton.lastActivatedButton != null) {
            SuperItemButton.lastActivatedButton.cancelPower();
        }
    }

    /// <summary>
    /// childID is a sibling index, so an index outside the child count makes GetChild throw. A
    /// press on an inactive child plays the error sound only while the menu popup is closed.
    /// </summary>
    public void clickChild(int childID) {
        if(transform.GetChild(childID).gameObject.activeInHierarchy == true) {
            transform.GetChild(childID).GetComponent<SuperItemButton>().onSuperItemButtonClicked();
        } else if(NGUIManager.Instance.getMenuPopup().gameObject.activeInHierarchy == false) {
            SoundEffectsController.Instance.playSoundEffectOneShot("error");
        }
    }


}
