using UnityEngine;

/// <summary>
/// One treasure in the items screen. Its "Icon" child shows the treasure and its "Drop" child is
/// the UIItemsItem that discards it, or, after Open, opens it (TreasureDatabase.OpenTreasure).
/// index is the treasure's place in TreasureDatabase.obtainedTreasures; -1 for a display copy.
/// </summary>
public class UITreasureSlot : MonoBehaviour {
	public int index = -1;
	public TreasureType treasureType;

	public void UpdateSlot(int index, TreasureType tt) {
		this.index = index;
		treasureType = tt;

		// e.g. "treasure_treasurebox1".
		transform.Find("Icon").GetComponent<UISprite>().spriteName = "treasure_" + tt.ToString().ToLower();

		UIItemsItem dropItem = transform.Find("Drop").GetComponent<UIItemsItem>();
		dropItem.type = UIItemsItem.ItemsType.Treasures;
		dropItem.productName = TreasureDatabase.GetTreasureName(tt);
		dropItem.openTreasureOnSell = false;
	}

	/// <summary>
	/// Asks to open this treasure. The confirm runs the Drop item with openTreasureOnSell set, so it
	/// opens instead of discarding; a cancel clears UIItems.onConfirm and nothing changes. Lacking
	/// its keys, the keys shop is offered.
	/// </summary>
	public void Open() {
		if (index < 0) return;
		// Without the keys it needs, the keys shop is offered instead.
		if (!TreasureDatabase.HasKeys(index)) {
			UIConfirm.Show(UIItems.instance.ShowKeysShop, null, UIConfirm.Type.Normal, StringHelper.Localize("Opps"), StringHelper.Localize("Not enough keys, buy some?"));
			return;
		}

		UIItemsItem dropItem = transform.Find("Drop").GetComponent<UIItemsItem>();
		UIItems.instance.ShowConfirm(dropItem, StringHelper.Localize("Open {0}?", dropItem.productName));
		UIItems.instance.onConfirm.Add(new EventDelegate(delegate {
			dropItem.openTreasureOnSell = true;
			dropItem.ProcessSell();
		}));
	}
}
