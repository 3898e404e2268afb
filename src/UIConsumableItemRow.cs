/*
 * Shows one shop item with its pack price, owned count, icon and tick mark, and forwards taps to
 * UIConsumableItems. A first tap on an unticked item shows its description and ticks it; a tap on
 * a ticked item also buys a pack. SellOnClick sells up to ten.
 */
using UnityEngine;

public class UIConsumableItemRow : MonoBehaviour 
{
	const string DEFAULT_ICON_SPRITE	= "box_brown";
	
	public ConsumableItem 				item;
	public UILabel						costLabel;
	public UILabel						countLabel;
	public UISprite						iconSprite;
	public GameObject					tickGO;

	protected virtual void OnClick ()
	{
		if(!item.isTicked) 
		{
			UIConsumableItems.SetTapedItem(item);
			UIConsumableItems.TickRow(this);
		}
		else 
		{
			UIConsumableItems.SetTapedItem(item);
			UIConsumableItems.BuyTapedItem(item);
			UIConsumableItems.TickRow(this);
		}
	}	
	
	public void SellOnClick() {
		if (this.item.amount <= 0) return;
		
		// Ten or fewer sells the whole stock and removes the tick; more sells ten, e.g. 7 sells 7
		// and 25 sells 10.
		if (item.amount <= 10 && item.amount > 0) 
		{
			UIConsumableItems.SellTappedItem(this.item, item.amount);
			RemoveTick();
		} 
		else 
		{
			UIConsumableItems.SellTappedItem(this.item, 10);
		}
	}
	
	public virtual void UpdateRow()
	{
		if (costLabel != null) {
			// Shows the price of a pack of ten, e.g. cost 5 shows 50.
			costLabel.text 		= "" + item.costCoins * 10;
		}
		if (item.amount > 0) {
			countLabel.gameObject.SetActive(true);
			countLabel.text 	= "x" + item.amount;
		}
		else {
			countLabel.gameObject.SetActive(false);
		}
		
		iconSprite.spriteName 	 = item.iconSpriteName;
		TickRow();
	}
	
	public virtual void UpdateRow(ConsumableItem item)
	{
		this.item = item;
		this.UpdateRow();
	}
	
	public void TickRow() {
		if(tickGO != null) {
			tickGO.SetActive(item.isTicked);
		}
	}
	
	public void RemoveTick() {
		if(tickGO != null) {
			// Only clears the flag in memory: nothing is written to storage and tickedItems is
			// left unchanged.
			item.isTicked = false;
			tickGO.SetActive(false);
		}
	}
}
