/*
 * A menu button whose GameObject name is its spell slot number. A click hands the button to
 * SuperItemsMenu, and a refresh shows the icon of the spell stored at that slot.
 */
using UnityEngine;

public class SuperItemsMenuButton : MonoBehaviour {

    // Use this for initialization
    void Start () {
        GetComponent<UIButton>().onClick.Add(new EventDelegate(this,"superItemButtonClicked"));
    }

    private void superItemButtonClicked() {
        SuperItemsMenu.Instance.oneItemClicked(this);
    }

    public void updateItemButtonInfo() {
        int superItemID = SharedStorage.Instance.getSpellAtSlot(int.Parse(gameObject.name));
        transform.GetComponent<UITexture>().mainTexture = ItemsList.Instance.getIconTextureForItemID(superItemID);
    }


}
