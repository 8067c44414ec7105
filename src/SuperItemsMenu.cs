/*
 * Lets the player swap two spell slots by tapping one item and then another. The first tap stores
 * that item, sets isForExchange and starts a looping shake on every other child. The second tap
 * stops the shaking and exchanges the two. Each child's GameObject name is its slot number. A swap
 * exchanges both the stored spell IDs and the two names, then slides the items into each other's
 * places, so each name still matches the slot where its item now sits.
 */
using UnityEngine;

public class SuperItemsMenu : Singleton<SuperItemsMenu> {

    private bool isForExchange;

    private SuperItemsMenuButton firstItem, secondItem;

    // Use this for initialization
    void Start () {

    }

    public void refreshSuperItemsMenu() {
        foreach(Transform child in transform) {
            child.GetOrAddComponent<SuperItemsMenuButton>().updateItemButtonInfo();
        }
    }

    /// <summary>
    /// Tapping the already selected item a second time stops the shake and swaps nothing, because
    /// first and second are the same item.
    /// </summary>
    public void oneItemClicked(SuperItemsMenuButton pItem) {
        if(isForExchange == true) {
            secondItem = pItem;
            stopShakingAllItems();
            exchangeItemOneWithTwo();
        } else {
            firstItem = pItem;
            shakeAllItems(pItem.transform);
        }
    }

    private void exchangeItemOneWithTwo() {
        if(firstItem != secondItem) {
            // Each name must parse as an integer, or int.Parse throws.
            int itemSlot1 = int.Parse(firstItem.gameObject.name);
            int itemSlot2 = int.Parse(secondItem.gameObject.name);

            int itemID1 = SharedStorage.Instance.getSpellAtSlot(itemSlot1);
            int itemID2 = SharedStorage.Instance.getSpellAtSlot(itemSlot2);

            Vector3 pos1 = firstItem.transform.localPosition;
            Vector3 pos2 = secondItem.transform.localPosition;

            // The names are swapped together with the positions, so later refreshes read the slot
            // that each item now occupies.
            firstItem.gameObject.name = itemSlot2+"";
            secondItem.gameObject.name = itemSlot1+"";

            SharedStorage.Instance.setSpellItem(itemSlot1, itemID2);
            SharedStorage.Instance.setSpellItem(itemSlot2, itemID1);

            // With ignoretimescale set, the slide runs even when Time.timeScale is zero. It takes
            // half of guiAnimationSpeed.
            iTween.MoveTo(firstItem.gameObject, iTween.Hash("position", pos2, "time", NGUIManager.guiAnimationSpeed/2, "islocal",true,"easetype",iTween.EaseType.easeInOutQuad,"ignoretimescale",true));
            iTween.MoveTo(secondItem.gameObject, iTween.Hash("position", pos1, "time", NGUIManager.guiAnimationSpeed/2, "islocal",true,"easetype",iTween.EaseType.easeInOutQuad,"ignoretimescale",true));
        }
    }

    private void shakeAllItems(Transform pException) {
        isForExchange = true;
        foreach(Transform child in transform) {
            if(child != pException) {
                // The huge time with a loop type keeps the shake going until
                // StopByName("itemshake") ends it. The tapped item is skipped and stays still.
                iTween.ShakeRotation(child.gameObject, iTween.Hash("name", "itemshake","amount",Vector3.one*5,"time",100000000f,"looptype",iTween.LoopType.loop,"ignoretimescale",true));
            }
        }
    }

    public void stopShakingAllItems() {
        isForExchange = false;
        foreach(Transform child in transform) {
            iTween.StopByName(child.gameObject, "itemshake");
            // Stopping a shake leaves the item at some mid-swing angle, so its rotation is reset
            // to zero.
            child.eulerAngles = Vector3.zero;
        }
    }


}
