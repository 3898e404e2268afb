/*
 * A deck slot bound by slotIndex to a CardDeck position. Clicking it while a library card is
 * selected equips that card, swapping the two; otherwise it opens the detail of its own card.
 * Equipping also clears the selection and mask, refreshes the library views and posts the slot to
 * the server.
 */
using UnityEngine;

public class UIDeckSlot : UICardSlot {

  [HideInInspector]
  public int slotIndex = -1;

  public override CardGameItem observedItem { get { return CardDeck.GetItem(slotIndex); } }

  void Awake() {
    isEnabled = true;// UIDeckSlot is always enabled
  }

  protected new void Start() {
    base.Start();
    UIDeck.instance.slots[slotIndex] = this;
  }

  protected override bool OnClick() {
    // An empty slot skips the base click check, so it can still receive a selected library card.
    if(item == null || base.OnClick()) {
      if(UICardLibrarySlot.selectedSlot != null) {// Equip from Library
        EquipEquipment(UICardLibrarySlot.selectedSlot);
        if(UIDeck.instance != null) {
          UIDeck.instance.StopAnimation();
          UIDeck.instance.ShakeCardSlot(gameObject);
        }
        return true;
      }
      if(item != null) {
        ToggleCardDetail(true);
        if(ti != null) {
          ti.EndTutorial();
        }
        return true;
      }
    }
    return false;
  }

  public void EquipEquipment(UICardLibrarySlot storageSlot) {
    Replace(storageSlot.Replace(item));
    UICardLibrarySlot.selectedSlot = null;
    UIDeck.ToggleBackgroundMask(false);
    CardLibrary.UpdateCardsTotal();
    UILibrary.instance.InitializeDetailSlots();
    ServerManager.StartPostDeckCard(slotIndex);
  }

  public override CardGameItem Replace(CardGameItem item) {
    return CardDeck.Replace(slotIndex, item);
  }

}
