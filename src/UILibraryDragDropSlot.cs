/*
 * Lets a library slot be dragged onto a deck slot, where dropping equips its card. With a tutorial
 * attached, drag start puts releaseAtGO on a panel at newPanelDepth and raises the dragged clone's
 * depth by one. The release restores or removes that panel, and a drop outside a deck slot shows
 * the swipe arrow again, while any drag movement hides it.
 */
using UnityEngine;

public class UILibraryDragDropSlot : UIDragDropItem {

  private UICardLibrarySlot storageSlot;
  [HideInInspector]
  public TutorialInstance ti;
  [HideInInspector]
  public GameObject releaseAtGO;
  [HideInInspector]
  public GameObject swipeArrow;
  [HideInInspector]
  public string dragItemName = string.Empty;
  [HideInInspector]
  public int newPanelDepth = int.MinValue;
  [HideInInspector]
  public int oriPanelDepth = int.MinValue;

  void Awake() {
    storageSlot = GetComponent<UICardLibrarySlot>();
  }

  protected void OnDragStart() {

    // Empty slots are not dragged: returning before the base call starts no drag.
    if(storageSlot.item == null) { return; }
    base.OnDragStart();

    if(ti != null && releaseAtGO != null) {
      AddOrChangePanelOnRelaseAtGo();
      ChangePanelDepthOnClonedItem();
    }
  }

  protected override void OnDragDropMove(Vector2 delta) {
    base.OnDragDropMove(delta);
    SwipeArrorToggle(false);
  }

  protected override void OnDragDropRelease(GameObject surface) {

    if(surface != null) {
      UIDeckSlot deckSlot = surface.GetComponent<UIDeckSlot>();
      if(deckSlot != null) {
        deckSlot.EquipEquipment(storageSlot);
        if(ti != null) {
          ti.EndTutorial();
          ResetOrRemovePanelOnRelaseAtGo();
          newPanelDepth = int.MinValue;// To reset panelDepth
        }
      }
      else {
        if(ti != null) {
          ResetOrRemovePanelOnRelaseAtGo();
          SwipeArrorToggle(true);
        }
      }
    }

    base.OnDragDropRelease(surface);
  }

  private void AddOrChangePanelOnRelaseAtGo() {

    if(releaseAtGO == null) { return; }

    // oriPanelDepth left at int.MinValue means releaseAtGO gets a new panel, which the release
    // later destroys; otherwise its existing panel is re-depthed.
    if(oriPanelDepth == int.MinValue) {
      UIPanel releaseAtGOPanel = releaseAtGO.AddComponent<UIPanel>();
      releaseAtGOPanel.depth = newPanelDepth;
    }
    else {
      releaseAtGO.GetComponent<UIPanel>().depth = newPanelDepth;
    }
    // Turning the object off and on re-runs its enable handling with the new panel depth in place.
    releaseAtGO.SetActive(false);
    releaseAtGO.SetActive(true);
  }

  private void ChangePanelDepthOnClonedItem() {
    // Unity names instantiated copies with a "(Clone)" suffix, so the dragged copy is found by
    // name; if none is found, nothing changes.
    GameObject clonedItem = GameObject.Find(dragItemName + "(Clone)");
    if(clonedItem == null) { return; }


    UIPanel clonedItemPanel = clonedItem.GetComponent<UIPanel>();
    if(clonedItemPanel == null) {
      clonedItemPanel = clonedItem.AddComponent<UIPanel>();
    }
    clonedItemPanel.depth++;// add local depth to prevent blocking by the background mask
  }

  private void ResetOrRemovePanelOnRelaseAtGo() {
    if(releaseAtGO == null) { return; }

    UIPanel releaseAtGOPanel = releaseAtGO.GetComponent<UIPanel>();
    if(releaseAtGOPanel == null) { return; }

    if(oriPanelDepth == int.MinValue) {
      Destroy(releaseAtGOPanel);
    }
    else {
      releaseAtGOPanel.depth = oriPanelDepth;
    }
    oriPanelDepth = int.MinValue;// Reset original panel depth
    releaseAtGO.SetActive(false);
    releaseAtGO.SetActive(true);
  }

  private void SwipeArrorToggle(bool isToggle) {
    if(swipeArrow != null && swipeArrow.activeSelf != isToggle) {
      swipeArrow.SetActive(isToggle);
    }
  }

}
