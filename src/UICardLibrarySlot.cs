/*
 * Shows one card-library position, looked up in CardLibrary by slotIndex, and routes clicks into
 * the sell selection or the detail view depending on UICardSell.isSelling. Positions at or beyond
 * the bag size are locked. When the base click check fails on a locked position, the bag-extension
 * prompt opens. Touching a card clears its new flag and hides the new-card sign.
 */
using System;
using UnityEngine;

public class UICardLibrarySlot : UICardSlot {
	public static UICardLibrarySlot selectedSlot;
	
	private bool isLock {
		// With bagSize 30, for example, positions 30 and up are locked.
		get { return slotIndex >= CharacterBag.bagSize; }
	}

	public override CardGameItem observedItem
	{
		get { return CardLibrary.instance != null ? CardLibrary.GetItem(slotIndex) : null; }
	}

	[HideInInspector]
	public int slotIndex = -1;

	private void OnEnable() { 
		ToggleNewCardSign();
	}

	protected override bool OnClick() {
		if(observedItem != null){
			observedItem.isNew = false;
		}
		ToggleNewCardSign ();

		if (base.OnClick()) {
			if (UICardSell.isSelling) {
				// In sell mode, a click flips this position in or out of UICardSell's index list,
				// adjusting the coin total and the tick size to match.
				if (UICardSell.instance.sellSlotIndexs.Contains(slotIndex)) {
					UnMarkSell();
					UICardSell.instance.sellSlotIndexs.Remove(slotIndex);
					UICardSell.instance.RemoveSell(item);
				}
				else {
					MarkSell();
					UICardSell.instance.sellSlotIndexs.Add(slotIndex);
					UICardSell.instance.AddSell(item);
				}
				UICardSell.instance.SetAnimation();
			}
			else {
				// Otherwise this position becomes the library's current and selected slot before
				// the detail view opens.
				CardLibrary.curSlotIndex = slotIndex;
				selectedSlot = this;
				
				// Show details
				ToggleCardDetail();
				
				if (ti != null) {
					ti.EndTutorial();
				}
			}

			return true;
		}
		else {
			if (isLock) {
				UIExtendBag.AskExtendBag(5);
			}
		}

		return false;
	}

	/// <summary>
	/// Replaces the base press handling without calling it, so the press-and-hold timer is not
	/// started from this override.
	/// </summary>
	protected override void OnPress(bool isPressed) {
		if (observedItem != null) {
			observedItem.isNew = false;			
		}
		ToggleNewCardSign ();
	}

	[UnityEngine.ContextMenu("ShowIsNew")]
	public void ShowIsNew()
	{
		Debug.Log("IsNew: " + observedItem.isNew);
		Debug.Log("newCardSprite.enabled = " + (observedItem == null?false: observedItem.isNew));
	}

	public override void ScaleSlot() {
		// Slots whose GameObject name contains "Detail" are drawn at 95% size.
		if (name.Contains("Detail")) {
			transform.localScale = Vector3.one * 0.95f;
		}
		else {
			transform.localScale = Vector3.one;
		}
	}

	public override void UpdateSlot() {		
		base.UpdateSlot();
		
		ToggleNewCardSign();
		
		if (item == null) {
			// The lock overlay shows only on an empty slot past the bag size.
			if (isLock ) {
				ToggleLock();
			}
			else {
				ToggleLock(false);
			}
		}
		else {
			ToggleLock( false);
		}
	}

	public override CardGameItem Replace(CardGameItem item) {
		return CardLibrary.Replace(slotIndex, item);
	}

	public void SelectSlot() {
		if (tick != null) {
			tick.enabled = true;
		}
	}
	
	public void DeselectSlot() {
		if (tick != null) {
			tick.enabled = false;
		}
	}
	
	public void MarkSell() {
		// A tick selected for sale is enlarged to 100x100; UnMarkSell puts it back to 46x42.
		tick.SetDimensions(100, 100);
	}

	public void UnMarkSell() {
		tick.SetDimensions(46, 42);
	}
}
