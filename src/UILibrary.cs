/*
 * Keeps the library's two views in step with CardLibrary.itemsTotal: a detail grid with one slot
 * per item, and a brief view split into pages of numBriefSlotsPerPage slots. Both slot lists are
 * static and cleared in Awake. Start builds both views, and OnEnable rebuilds them afterwards,
 * adding or destroying only the difference. Other methods switch views, keep sell selections
 * across sorts and update the page label from the centered page.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILibrary : MonoBehaviour {

  public static bool isDetailPanelOpen { get { return instance.panelDetailGO.activeSelf; } }

  private static List<UICardLibrarySlot> detailSlots = new List<UICardLibrarySlot>();
  private static List<UICardLibrarySlot> briefSlots = new List<UICardLibrarySlot>();

  private const int NUM_BRIEF_ROW = 3;

  public static UILibrary instance;

  public GameObject librarySlotDetailPrefab;
  public GameObject libraryBriefPagePrefab;

  public GameObject panelDetailGO;
  public GameObject panelBriefGO;

  public GameObject slotsPanelBriefGO;
  public GameObject slotsGridDetailGO;
  public UIGrid detailUIGrid;

  public UILabel pageNumberLabel;
  private UIScrollView briefPanelScrollView;

  private bool initialized;

  /// <summary>
  /// Zero until the first brief page exists, then that page grid's maxPerLine times three rows.
  /// </summary>
  private int numBriefSlotsPerPage = 0;

  private int numPages {
    get {
      if(numBriefSlotsPerPage == 0) {
        return 0;
      }
      // Pages cover the larger of bag size and item count; e.g. bag 40, items 45 and 24 slots per
      // page give ceil(45/24) = 2.
      return Mathf.CeilToInt(1f * Mathf.Max(CharacterBag.bagSize, CardLibrary.itemsTotal) / numBriefSlotsPerPage);
    }
  }

  void Awake() {
    instance = this;
    // The lists are static, so entries left from an earlier instance are dropped here.
    detailSlots.Clear();
    briefSlots.Clear();
    slotsPanelBriefGO.GetComponent<UICenterOnChild>().onFinished = UpdatePageNum;
    briefPanelScrollView = slotsPanelBriefGO.GetComponent<UIScrollView>();
  }

  public void Start() {
    InitializeDetailSlots();
    InitializeBriefSlots();
    panelBriefGO.SetActive(false);
    initialized = true;
  }

  public void OnEnable() {
    // Re-initialize if needed
    if(initialized) {
      InitializeDetailSlots();
      InitializeBriefSlots();
    }
  }

  public static void Toggle(bool isShown = true) {
    instance.gameObject.SetActive(isShown);
    instance.transform.localPosition = isShown ? Vector3.zero : Vector3.left * 1500f;// Use transform here for Animation
    if(TutorialManager.isCardRelatingTutorialRunning && isShown) {
      // During a card tutorial the library opens on the detail panel, switching to it if needed,
      // with its scroll reset.
      if(!isDetailPanelOpen) {
        instance.SwitchPanel();// Default is brief mode
      }
      // Reset the scroll panel
      instance.panelDetailGO.transform.Find("DetailPanel").GetComponent<UIScrollView>().ResetPosition();
    }
  }

  #region Slot Initializing Methods

  public void InitializeDetailSlots() {
    int currSlotsTotal = detailSlots.Count;
    int totalSlots = CardLibrary.itemsTotal;
    // Works only on the difference: with 10 slots and 12 items, slots 10 and 11 are added; with 12
    // slots and 9 items, slots 9 to 11 are removed.
    if(currSlotsTotal != totalSlots) {

      // Add detail slot
      for(int i = currSlotsTotal; i < totalSlots; i++) {
        GameObject newSlot = NGUITools.AddChild(slotsGridDetailGO, librarySlotDetailPrefab);
        // D3 pads the index to three digits, matching the Find used when removing slots.
        newSlot.name = "StorageSlotDetail" + i.ToString("D3");
        UICardLibrarySlot itemSlot = newSlot.GetComponent<UICardLibrarySlot>();
        itemSlot.slotIndex = i;
        detailSlots.Add(itemSlot);
      }

      bool detailSlotRemoved = totalSlots < currSlotsTotal;
      // Remove the extra detail slot
      for(int i = totalSlots; i < currSlotsTotal; i++) {
        Transform slotTF = slotsGridDetailGO.transform.Find("StorageSlotDetail" + i.ToString("D3"));
        if(slotTF != null) {
          UICardLibrarySlot detailSlot = slotTF.GetComponent<UICardLibrarySlot>();
          detailSlots.Remove(detailSlot);

          // Immediate destroy child
          slotTF.parent = null;
          // Destroy takes effect later in the frame, so the detach above is what keeps Reposition
          // from laying this slot out.
          Destroy(slotTF.gameObject);
        }
      }
      // Reposition the detail slot grid
      detailUIGrid.Reposition();
      // Scroll is reset only when slots were removed, so the view is not left past the shortened
      // grid.
      if(detailSlotRemoved) {
        panelDetailGO.transform.Find("DetailPanel").GetComponent<UIScrollView>().ResetPosition();
      }
    }

  }

  public void InitializeBriefSlots() {
    int currSlotsTotal = briefSlots.Count;
    int totalSlots = CardLibrary.itemsTotal;

    int numBriefPage = slotsPanelBriefGO.transform.childCount;
    if(currSlotsTotal <= totalSlots) {
      // Each brief page is one child of the panel; new pages number their slots after the existing
      // ones, starting at 0 before the page size is known.
      int slotIndex = numBriefPage * numBriefSlotsPerPage;
      // Runs once while the page size is unknown, then adds pages until there is one more than
      // numPages; e.g. with numPages 2 it stops at 3, and the block below removes the last.
      while(numBriefSlotsPerPage <= 0 || numBriefPage <= numPages) {// Only add new page when the bag exceeds the capacity
        numBriefPage += 1;
        GameObject briefPageGO = NGUITools.AddChild(slotsPanelBriefGO, libraryBriefPagePrefab);
        briefPageGO.name = "Page" + numBriefPage;
        UIGrid uiGrid = briefPageGO.transform.Find("ItemSlotsGrid").GetComponent<UIGrid>();
        if(numBriefSlotsPerPage == 0) {
          // The page size is fixed by the first page's grid: columns per line times NUM_BRIEF_ROW.
          numBriefSlotsPerPage = uiGrid.maxPerLine * NUM_BRIEF_ROW;
        }
        float xOffset = uiGrid.maxPerLine * uiGrid.cellWidth;
        // Pages sit side by side, each one grid width plus 200 further right, at a fixed height of
        // 55.
        briefPageGO.transform.localPosition = new Vector3(xOffset * (numBriefPage - 1) + (numBriefPage - 1)/* Add a pixel gap between neighboring grids*/ * 200, 55, 0);
        foreach(Transform slotTF in briefPageGO.transform.Find("ItemSlotsGrid").transform) {
          UICardLibrarySlot itemSlot = slotTF.GetComponent<UICardLibrarySlot>();
          itemSlot.slotIndex = slotIndex;
          briefSlots.Add(itemSlot);
          slotIndex++;// itemsTotal is not a final value due to CleanUp() method
        }
      }
      UpdatePageNum();
    }
    // Remove extra slot
    if(numBriefPage > numPages) {
      while(numBriefPage > numPages) {
        numBriefPage -= 1;
        Transform grid = slotsPanelBriefGO.transform.GetChild(slotsPanelBriefGO.transform.childCount - 1);
        foreach(Transform slotTF in grid.Find("ItemSlotsGrid").transform) {
          UICardLibrarySlot detailSlot = slotTF.GetComponent<UICardLibrarySlot>();
          briefSlots.Remove(detailSlot);
        }
        // Immediate destroy child
        grid.parent = null;
        Destroy(grid.gameObject);
      }
      UIScrollView scrollView = slotsPanelBriefGO.GetComponent<UIScrollView>();
      ResetPositionReversely(scrollView);
      UpdatePageNum();
    }
  }

  #endregion

  #region Interaction Methods

  public void SwitchPanel() {
    panelDetailGO.SetActive(!panelDetailGO.activeSelf);
    panelBriefGO.SetActive(!panelBriefGO.activeSelf);
    if(panelDetailGO.activeSelf) {
      InitializeDetailSlots();
      if(UICardSell.isSelling) {
        UICardSell.instance.Cancel();
      }
    }
  }

  public void StorageSort(CardSortBy sortBy, CardOrderBy orderBy) {
    // Store selected items
    List<CardGameItem> selectedItems = new List<CardGameItem>();
    // Sell selections are stored as indexes, so the items are captured before the sort moves them.
    if(UICardSell.instance.sellSlotIndexs.Count > 0) {
      foreach(int index in UICardSell.instance.sellSlotIndexs) {
        selectedItems.Add(CardLibrary.GetItem(index));
      }
    }

    CardLibrary.Sort(sortBy, orderBy);

    // Reset selected items
    if(selectedItems.Count > 0) {
      // After the sort each captured item is found again by reference and its new index
      // re-selected.
      UICardSell.instance.Reset(false);
      foreach(CardGameItem selectedItem in selectedItems) {
        for(int i = 0, max = CardLibrary.slotsTotal; i < max; ++i) {// slotTotal does not subject to page change
          if(CardLibrary.GetItem(i) == selectedItem) {
            UICardSell.instance.sellSlotIndexs.Add(i);
            break;
          }
        }
      }
    }
  }

  public void ClearSell() {
    foreach(UICardLibrarySlot briefSlot in briefSlots) {
      briefSlot.DeselectSlot();
    }
  }

  public void UpdatePageNum() {
    UICenterOnChild centeredOnChild = slotsPanelBriefGO.GetComponent<UICenterOnChild>();
    if(centeredOnChild == null) { return; }
    GameObject pageSlot = centeredOnChild.centeredObject;
    // The centered page is read before Recenter; "Page3" yields "3" after the four-letter prefix,
    // so the label shows e.g. "3/5".
    centeredOnChild.Recenter();
    string currPageNum = "1";
    if(pageSlot != null) {
      currPageNum = pageSlot.name.Substring(4);
    }
    pageNumberLabel.text = currPageNum + "/" + numPages;
  }

  public void ClearSelected() {
    UICardSell.instance.Reset();
  }

  public void ClearAllCardsNew() {
    foreach(UICardLibrarySlot briefSlot in briefSlots) {
      briefSlot.ToggleNewCardSign();
    }
    foreach(UICardLibrarySlot detailSlot in detailSlots) {
      detailSlot.ToggleNewCardSign();
    }
  }

  public void ResetDetail() {
    UICardSlot.ResetDeatilSlot();
  }

  #endregion

  #region Handling Storage Slot Methods

  public void CleanUp() {
    CleanUpDetailSlots();
    CleanUpBriefSlots();
  }

  public void CleanUpDetailSlots() {
    TransformHelper.DestroyChildren(slotsGridDetailGO.transform);
    detailSlots.Clear();
  }

  public void CleanUpBriefSlots() {
    // Detaching children inside foreach changes the list being walked, so the outer loop repeats
    // until none are left.
    while(slotsPanelBriefGO.transform.childCount != 0) {
      foreach(Transform grid in slotsPanelBriefGO.transform) {
        // Immediate destroy child
        grid.parent = null;
        Destroy(grid.gameObject);
      }
    }
    briefSlots.Clear();
  }

  /// <summary>
  /// Use 'hard' reset.
  /// </summary>
  public void Reset() {
    panelBriefGO.SetActive(false);
    panelDetailGO.SetActive(false);
    CleanUp();
    // Start is called directly to rebuild both views after everything has been destroyed.
    Start();
  }

  public void ClearBag() {
    List<int> equippedSlotIndex = new List<int>();
    // Passes every index from 0 to slotsTotal - 1 to RemoveItemsAt.
    for(int index = 0, max = CardLibrary.slotsTotal; index < max; index++) {
      equippedSlotIndex.Add(index);
    }
    CardLibrary.RemoveItemsAt(equippedSlotIndex);
    ClearAllCardsNew();
  }

  public void EquipRandomItem() {
    CardLibrary.Equip(CardGameItem.CreateRandom(UnityEngine.Random.Range(0, 10)));
    CardLibrary.UpdateCardsTotal();
    OnEnable();// Make sure the bag refreshes
  }
  #endregion

  public void DoHide() {
    Hide();
  }
  public static void Hide() {
    // Hide the new card sign for frontpage slots
    UIFrontpage.ResetNewCardsCount();
    UIMenu.ShowMainMenu();
    instance.ResetDetail();
    Toggle(false);
  }

  public static void ToggleSellFlag(bool isShown = true) {
    for(int index = 0; index < briefSlots.Count; index++) {
      if(isShown) {
        // Only slots holding an item get selected; hiding the flag deselects every slot.
        if(briefSlots[index].item != null) {
          briefSlots[index].SelectSlot();
        }
      }
      else {
        briefSlots[index].DeselectSlot();
      }
    }
  }

  public static void UnSelectAll() {
    for(int i = 0; i < briefSlots.Count; i++) {
      briefSlots[i].UnMarkSell();
    }
  }

  /// <summary>
  /// Resets the scroll view with its content pivot mirrored, Left to Right and Top to Bottom, then
  /// restores it, so content aligns to the opposite edge; other pivots reset unchanged.
  /// </summary>
  private void ResetPositionReversely(UIScrollView scrollView) {
    if(scrollView != null) {
      UIWidget.Pivot originalPivot = scrollView.contentPivot;
      switch(originalPivot) {
        case UIWidget.Pivot.Left:
          scrollView.contentPivot = UIWidget.Pivot.Right;
          break;
        case UIWidget.Pivot.Right:
          scrollView.contentPivot = UIWidget.Pivot.Left;
          break;
        case UIWidget.Pivot.Bottom:
          scrollView.contentPivot = UIWidget.Pivot.Top;
          break;
        case UIWidget.Pivot.Top:
          scrollView.contentPivot = UIWidget.Pivot.Bottom;
          break;
      }
      scrollView.ResetPosition();
      scrollView.contentPivot = originalPivot;
    }
    else {
      Debug.LogError("UILibrary::ResetPositionReversely() >> Received UIScrollView reference is null. Double check.");
    }
  }

}
