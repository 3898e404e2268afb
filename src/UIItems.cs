/*
 * Drives an NGUI items screen with clothing, ticket and treasure containers and one shared confirm
 * panel. The Show methods enter a game state, set curItems, activate only the matching container
 * through Toggle, and then fill its grid. Grids are built only when empty and otherwise refreshed
 * in place. Slot names carry a two-digit index prefix that UpdateTicketsNumber and
 * TreasuresReIndex strip with Substring(2). The confirm panel either runs queued onConfirm
 * delegates or calls the remembered UIItemsItem's ProcessSell. The ShowObtained* views clear that
 * item, so confirming them only runs delegates.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIItems : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last UIItems to awake wins. CleanUp and UIItemsItem reach the screen
	/// through it.
	/// </summary>
	public static UIItems instance;
	
	public GameObject ticketItemsSlotPrefab;
	
	public GameObject treasureSlotPrefab;
	
	public GameObject clothesItemsSlotPrefab;
	
	public GameObject keyItemsSlotPrefab;
	
	private GameObject clothesItemsGO;
	
	private GameObject ticketsItemsGO;
	
	private GameObject treasuresItemsGO;
	
	private GameObject confirmPanelGO;
	
	/// <summary>
	/// None, or any value without a case in ToggleItems, leaves every container hidden.
	/// </summary>
	public enum ItemsType {None, Clothes, TreasureBoxes, Tickets};
	
	private ItemsType curItems;
	
	private UIItemsItem curItemsItem;
	
	/// <summary>
	/// One-shot callbacks, run and cleared only by Toggle(false).
	/// </summary>
	public List<EventDelegate> onExit = new List<EventDelegate>();
	
	/// <summary>
	/// One-shot callbacks that ProcessConfirm runs ahead of any sell. HideConfirm discards them.
	/// </summary>
	public List<EventDelegate> onConfirm = new List<EventDelegate>();

	void Awake() {
		instance = this;
		
		clothesItemsGO = transform.Find("ClothingItems").gameObject;
		ticketsItemsGO = transform.Find("TicketsItems").gameObject;
		treasuresItemsGO = transform.Find("TreasuresItems").gameObject;
		
		confirmPanelGO = transform.Find("SellConfirm").gameObject;
		
		if (UIHelper.isNotDefaultScreen) {
			// The clip width (z) grows by 1200 * ratio / 1.6 - 1200. For example, a ratio of about
			// 1.778 adds about 133 units, and a ratio of 1.6 adds nothing.
			treasuresItemsGO.transform.Find("UIPanel").GetComponent<UIPanel>().baseClipRegion += new Vector4(0f, 0f, 1f, 0f) * (1200f * UIHelper.screenRatio/1.6f - 1200f);
			ticketsItemsGO.GetComponent<UIPanel>().baseClipRegion += new Vector4(0f, 0f, 1f, 0f) * (1200f * UIHelper.screenRatio/1.6f - 1200f);
		}
	}
	
	private void Toggle(bool isEnabled = true) {
		// Toggle(false) does not hide any container; it only fires and clears onExit.
		if (isEnabled) {
			ToggleItems();
		} else {
			if (onExit.Count > 0) {
				EventDelegate.Execute(onExit);
				onExit.Clear();
			}
		}
	}
	
	private void ToggleItems() {
		clothesItemsGO.SetActive(false);
		ticketsItemsGO.SetActive(false);
		treasuresItemsGO.SetActive(false);
		
		switch (curItems) {
		case ItemsType.Clothes:
			clothesItemsGO.SetActive(true);
			break;
		case ItemsType.TreasureBoxes:
			treasuresItemsGO.SetActive(true);
			break;
		case ItemsType.Tickets:
			ticketsItemsGO.SetActive(true);
			break;
		}
	}

	public void ShowTreasureBoxesItems() {
		GameState.SwitchState_Enter(CurrentGameState.ItemsTreasures);
		curItems = ItemsType.TreasureBoxes;
		
		Toggle();
		
		InitializeTreasureItems();
	}
	
	public void ShowTicketsItems() {
		GameState.SwitchState_Enter(CurrentGameState.ItemsTickets);
		curItems = ItemsType.Tickets;
		
		Toggle();
		
		InitializeTicketItems();
	}
	
	/// <summary>
	/// forceReset empties the grid so rows are rebuilt from TreasureDatabase. Without it an
	/// existing grid is kept. Each slot's index is its position in obtainedTreasures, and the key
	/// counts are refreshed either way.
	/// </summary>
	public void InitializeTreasureItems(bool forceReset = false) {
		GameObject rootItemsGO = treasuresItemsGO.transform.Find("UIPanel/UIGrid").gameObject;
		if (forceReset) {
			TransformHelper.DestroyChildren(rootItemsGO.transform);
		}
		if (rootItemsGO.transform.childCount <= 0) {
			UIGrid uiGrid = rootItemsGO.GetComponent<UIGrid>();
		
			int index = 0;
			foreach (TreasureType tt in TreasureDatabase.obtainedTreasures) {
				GameObject go = NGUITools.AddChild(rootItemsGO, treasureSlotPrefab);
				// The index is zero-padded, so index 3 gives "03" followed by the treasure type
				// name.
				go.name = index.ToString("D2") + tt;
				go.GetComponent<UITreasureSlot>().UpdateSlot(index, tt);
				index++;
			}
			
			uiGrid.Reposition();
			
			treasuresItemsGO.transform.Find("UIPanel").GetComponent<UIScrollView>().ResetPosition();
		}
		
		UpdateKeysNumber();
	}
	
	private void InitializeTicketItems() {
		GameObject rootItemsGO = ticketsItemsGO.transform.Find("UIGrid").gameObject;
		if (rootItemsGO.transform.childCount <= 0) {
			UIGrid uiGrid = rootItemsGO.GetComponent<UIGrid>();
			
			// The counter starts at -1 and increments before the zero-count skip, so it tracks
			// position in numTickets, not row position. Distance and price depend on that
			// position.
			int index = -1;
			foreach (KeyValuePair<string, int> pair in TicketDatabase.numTickets) {
				index++;
				if (pair.Value <= 0) continue;
				
				GameObject go = NGUITools.AddChild(rootItemsGO, ticketItemsSlotPrefab);
				
				UpdateTicketSlot(go, index, pair.Key, pair.Value);
			}
			
			uiGrid.Reposition();
			
			ticketsItemsGO.GetComponent<UIScrollView>().ResetPosition();
		} else {
			UpdateTicketsNumber();
		}
	}
	
	/// <summary>
	/// Example: index 2 gives the name "02" + world, the distance "3000m" and a sell gain of
	/// TICKETS_COINS[2] / 2 with integer division, so 125 becomes 62. The "New" marker is only
	/// switched on here, never off.
	/// </summary>
	private void UpdateTicketSlot(GameObject go, int index, string world, int num) {
		go.name = index.ToString("D2") + world;
				
		// This local hides the component's own transform for the rest of the method.
		Transform transform = go.transform;
				
		transform.Find("Ticket/Name").GetComponent<UILabel>().text = StringHelper.UCFirst(world);
		transform.Find("Ticket/Distance").GetComponent<UILabel>().text = (index + 1) * 1000 + "m";
		transform.Find("Ticket/Icon").GetComponent<UISprite>().spriteName = "world_" + world;
		transform.Find("NumberOwned/Value").GetComponent<UILabel>().text = num.ToString();
		UIItemsItem item = transform.Find("Sell").GetComponent<UIItemsItem>();
		item.productName = world;
		item.coinsGain = TicketDatabase.TICKETS_COINS[index] / 2;
		
		if (TicketDatabase.IsNewTicket(world)) {
			transform.Find("New").gameObject.SetActive(true);
		}
	}
	
	public void UpdateKeysNumber() {
		treasuresItemsGO.transform.Find("Owned/GoldenKeysOwned/Value").GetComponent<UILabel>().text = TreasureDatabase.numGoldenKeys.ToString();
		treasuresItemsGO.transform.Find("Owned/KeysOwned/Value").GetComponent<UILabel>().text = TreasureDatabase.numKeys.ToString();
		treasuresItemsGO.transform.Find("Owned/MagnifiersOwned/Value").GetComponent<UILabel>().text = TreasureDatabase.numMagnifiers.ToString();
	}
	
	public void UpdateTicketsNumber() {
		List<string> worlds = new List<string>();
		List<Transform> needRemoveTransforms = new List<Transform>();
		Transform gridTransform = ticketsItemsGO.transform.Find("UIGrid");
		// The world key is recovered from the row name by dropping the two-digit prefix. The
		// lookup then throws if the world is missing from numTickets.
		foreach (Transform transform in gridTransform) {
			string thisWorld = transform.name.Substring(2);
			worlds.Add(thisWorld);
			
			int num = TicketDatabase.numTickets[thisWorld];
			if (num <= 0) {
				needRemoveTransforms.Add(transform);
			} else {
				transform.Find("NumberOwned/Value").GetComponent<UILabel>().text = num.ToString();
				transform.Find("Sell").GetComponent<UIItemsItem>().isEnabled = num > 0;
				transform.Find("New").gameObject.SetActive(TicketDatabase.IsNewTicket(thisWorld));
			}
		}
		
		foreach (Transform t in needRemoveTransforms) {
			// Destroy is deferred to the end of the frame. Unparenting first keeps the removed
			// rows out of the Reposition below.
			t.parent = null;
			Destroy(t.gameObject);
		}
		
		GameObject rootItemsGO = ticketsItemsGO.transform.Find("UIGrid").gameObject;
		int numAdded = 0;
		int index = -1;
		foreach (KeyValuePair<string, int> pair in TicketDatabase.numTickets) {
			index++;
			// Only worlds without a row and with a positive count are added. Repositioning happens
			// only if something was added or removed.
			if (worlds.Contains(pair.Key)) continue;
			if (pair.Value <= 0) continue;
				
			GameObject go = NGUITools.AddChild(rootItemsGO, ticketItemsSlotPrefab);
			UpdateTicketSlot(go, index, pair.Key, pair.Value);
			
			numAdded++;
		}
		
		if (numAdded > 0 || needRemoveTransforms.Count > 0) {
			rootItemsGO.GetComponent<UIGrid>().Reposition();
		}
	}
	
	/// <summary>
	/// Call this after a treasure slot is removed. Slots above the removed index shift down by one
	/// and their prefixes are rewritten. For example, removing index 1 turns "03" + type into "02"
	/// + type, keeping names and indices aligned with database positions.
	/// </summary>
	public void TreasuresReIndex(int removedSlotIndex) {
		treasuresItemsGO.transform.Find("UIPanel/UIGrid").GetComponent<UIGrid>().Reposition();
		foreach (Transform transform in treasuresItemsGO.transform.Find("UIPanel/UIGrid")) {
			UITreasureSlot uiTS = transform.GetComponent<UITreasureSlot>();
			if (uiTS.index > removedSlotIndex) {
				uiTS.index--;
				transform.name = (uiTS.index).ToString("D2") + transform.name.Substring(2);
			}
		}
	}
	
	/// <summary>
	/// The icon is cloned from the sibling "Icon" or, for tickets, "Ticket/Icon". Bottom-pivoted
	/// icons are lowered 70 units to fit the holder. The item is remembered for ProcessConfirm.
	/// </summary>
	public void ShowConfirm(UIItemsItem itemsItem, string subtitle) {
		confirmPanelGO.SetActive(true);
		curItemsItem = itemsItem;
		
		Transform itemHolderTransform = confirmPanelGO.transform.Find("IconHolder");
		TransformHelper.DestroyChildren(itemHolderTransform);
		
		
		Transform itemTransform = itemsItem.transform.parent.Find("Icon");
		if (itemTransform == null) {
			itemTransform = itemsItem.transform.parent.Find("Ticket/Icon");
		}
		
		GameObject go = NGUITools.AddChild(itemHolderTransform.gameObject, itemTransform.gameObject);
		if (go.GetComponent<UIWidget>().pivot == UIWidget.Pivot.Bottom) {
			go.transform.localPosition -= Vector3.up * 70f;
		}
		
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) {
			// Raising every widget's depth by 50 draws the clone above the panel's own widgets.
			w.depth = w.depth + 50;
		}
		
		confirmPanelGO.transform.Find("Subtitle").GetComponent<UILabel>().text = subtitle;
	}
	
	private void HideConfirmRaw() {
		confirmPanelGO.SetActive(false);
		
		// Closing the confirm panel on the clothes view also resets the clothing changer.
		if (curItems == ItemsType.Clothes) {
			UIClothingItems.instance.ResetClothingChanger();
		}
	}
	
	public void HideConfirm() {
		HideConfirmRaw();
		onConfirm.Clear();
	}
	
	/// <summary>
	/// Queued delegates take priority and suppress the sell. After a ShowObtained* view,
	/// curItemsItem is null, so without delegates this only closes the panel.
	/// </summary>
	public void ProcessConfirm() {
		HideConfirmRaw();
		
		if (onConfirm.Count > 0) {
			EventDelegate.Execute(onConfirm);
			onConfirm.Clear();
		} else if (curItemsItem != null) {
			curItemsItem.ProcessSell();
		}
	}
	
	public void ShowObtainedClothes(ClothingItem ci) {
		confirmPanelGO.SetActive(true);
		curItemsItem = null;
		
		Transform itemHolderTransform = confirmPanelGO.transform.Find("IconHolder");
		TransformHelper.DestroyChildren(itemHolderTransform);
		
		GameObject go = NGUITools.AddChild(itemHolderTransform.gameObject, clothesItemsSlotPrefab);
		go.GetComponent<UIClothingSlot>().UpdateSlot(ci);
		go.transform.Find("Sell").gameObject.SetActive(false);
		go.collider.enabled = false;
		
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) {
			w.depth = w.depth + 50;
		}
		
		confirmPanelGO.transform.Find("Subtitle").GetComponent<UILabel>().text = string.Empty;
	}
	
	public void ShowObtainedTreasure(TreasureType tt) {
		confirmPanelGO.SetActive(true);
		curItemsItem = null;
		
		Transform itemHolderTransform = confirmPanelGO.transform.Find("IconHolder");
		TransformHelper.DestroyChildren(itemHolderTransform);
		
		GameObject go = NGUITools.AddChild(itemHolderTransform.gameObject, treasureSlotPrefab);
		// Index -1 marks a display-only slot that does not correspond to a database position.
		go.GetComponent<UITreasureSlot>().UpdateSlot(-1, tt);
		foreach (Transform t in go.transform) {
			if (t.name != "Icon") {
				t.gameObject.SetActive(false);
			}
		}
		go.transform.GetComponent<UISprite>().enabled = false;
		go.transform.Find("Drop").gameObject.SetActive(false);
		go.collider.enabled = false;
		
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) {
			w.depth = w.depth + 50;
		}
		
		confirmPanelGO.transform.Find("Subtitle").GetComponent<UILabel>().text = "A " + TreasureDatabase.GetTreasureName(tt) + " is found!";
	}
	
	public void ShowObtainedTicket(int index, string world) {
		confirmPanelGO.SetActive(true);
		curItemsItem = null;
		
		Transform itemHolderTransform = confirmPanelGO.transform.Find("IconHolder");
		TransformHelper.DestroyChildren(itemHolderTransform);
		
		GameObject go = NGUITools.AddChild(itemHolderTransform.gameObject, ticketItemsSlotPrefab);
		// The ticket slot is shown at half size and lowered. Only its "Ticket" child stays
		// visible, and its count is displayed as 1.
		go.transform.localScale = Vector3.one * 0.5f;
		go.transform.localPosition = Vector3.down * 30f;
		UpdateTicketSlot(go, index, world, 1);
		foreach (Transform t in go.transform) {
			if (t.name != "Ticket") {
				t.gameObject.SetActive(false);
			}
		}
		go.transform.GetComponent<UISprite>().enabled = false;
		
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) {
			w.depth = w.depth + 50;
		}
		
		confirmPanelGO.transform.Find("Subtitle").GetComponent<UILabel>().text = StringHelper.UCFirst(world) + " ticket is found!";
	}
	
	public void ShowObtainedKey(int numKeys, bool isGoldenKeys = false) {
		confirmPanelGO.SetActive(true);
		curItemsItem = null;
		
		Transform itemHolderTransform = confirmPanelGO.transform.Find("IconHolder");
		TransformHelper.DestroyChildren(itemHolderTransform);
		
		GameObject go = NGUITools.AddChild(itemHolderTransform.gameObject, keyItemsSlotPrefab);
		go.transform.localPosition = Vector3.down * 122f;
		go.GetComponent<UISprite>().spriteName = isGoldenKeys ? "shop_key_golden" : "shop_key";
		// Concatenating with an empty string turns the count into label text.
		go.transform.Find("Multiplier/Value").GetComponent<UILabel>().text = string.Empty + numKeys;
		
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) {
			w.depth = w.depth + 50;
		}
		
		confirmPanelGO.transform.Find("Subtitle").GetComponent<UILabel>().text = numKeys + " " + (isGoldenKeys ? "golden " : string.Empty) + "keys are found!";
	}
	
	public void ShowKeysShop() {
		UIShop.ShowKeysShop();
	}
	
	public void ShowCoinsShop() {
		UIShop.ShowCoinsShop();
	}
	
	public void ShowGemsShop() {
		UIShop.ShowGemsShop();
	}
	
	/// <summary>
	/// Empties the ticket and treasure grids so the next Show call rebuilds them. It needs instance
	/// to be set by Awake first.
	/// </summary>
	public static void CleanUp() {
		TransformHelper.DestroyChildren(instance.ticketsItemsGO.transform.Find("UIGrid"));
		TransformHelper.DestroyChildren(instance.treasuresItemsGO.transform.Find("UIPanel/UIGrid"));
	}
	
	public void DoHide() {
		UIMenu.ShowMainMenu();
	}
}
