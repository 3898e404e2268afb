/*
 * Runs the inventory screen. Each Show override points showList at the matching owned-items list
 * from ClothingDatabase, then lets the base class redraw. Awake publishes the instance and starts
 * on the All filter. Selling removes the item from the owned items, saves them, and reloads the
 * current page.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIClothingItems : UIClothing {
    public static UIClothingItems instance;

    public UILabel totalOwnedLabel;

    public Transform emptyInventoryNotification;

    void Awake() {
        instance = this;
        // Init attributes for current UI
        curType = -1;
    }

    void Start() {
        UpdateOwnedCount();
    }

    protected override void UpdateSlots() {
        // showList is dereferenced here, so it must be non-null before any page is shown, unlike
        // in the base class. The empty-inventory notice shows when the list has no items.
        emptyInventoryNotification.gameObject.SetActive(showList.Count <= 0);

        base.UpdateSlots();
    }

    public override void ShowAll() {
        showList = ClothingDatabase.ownedItems;
        base.ShowAll();
    }

    public override void ShowHeadwears() {
        showList = ClothingDatabase.ownedHeadwears;
        base.ShowHeadwears();
    }

    public override void ShowHandwears() {
        showList = ClothingDatabase.ownedHandwears;
        base.ShowHandwears();
    }

    public override void ShowEyewears() {
        showList = ClothingDatabase.ownedEyewears;
        base.ShowEyewears();
    }

    public override void ShowShoes() {
        showList = ClothingDatabase.ownedShoess;
        base.ShowShoes();
    }

    public override void ShowMouthwears() {
        showList = ClothingDatabase.ownedMouthwears;
        base.ShowMouthwears();
    }

    public override void ShowClothes() {
        showList = ClothingDatabase.ownedClothes;
        base.ShowClothes();
    }

    public override void ShowBags() {
        showList = ClothingDatabase.ownedBags;
        base.ShowBags();
    }

    public void UpdateOwnedCount() {
        // The count comes from ClothingDatabase.ownedClothes.
        totalOwnedLabel.text = "" + ClothingDatabase.ownedClothes.Count;
    }

    public void ProcessSell(ClothingItem ci){

            // On the All page showList is this same list object, so ReloadPage redraws from data
            // that is already updated.
            ClothingDatabase.ownedItems.Remove(ci);
            ClothingDatabase.SaveOwnedClothes();

        ReloadPage();
    }
}
