/*
 * Displays one gift pack. UpdateGiftPackItem rebuilds one child slot per pack item, fills in the
 * localized name and old and new prices, and lays out the grid; DoBuy starts the billing coroutine
 * for the pack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGiftPackShopSlot : MonoBehaviour
{
	public GiftPack giftPack;
	public GameObject giftPackSlotPrefab;
	public GameObject gridGO;
	public UILabel packNameLabel;
	public UILabel fullPriceLabel;
	public UILabel newPriceLabel;

	public virtual void UpdateGiftPackItem()
	{
		gridGO.transform.DestroyChildren();
		foreach (GiftPackItem freeItem in giftPack.giftPackItems)
		{
			GameObject giftPackItemGO = NGUITools.AddChild(gridGO, giftPackSlotPrefab);
			UIGiftPackSlot giftPackSlot = giftPackItemGO.GetComponent<UIGiftPackSlot>();
			if (giftPackSlot != null)
				giftPackSlot.Init(freeItem);
		}
		packNameLabel.text = giftPack.name.Localize();
		fullPriceLabel.text = "Was: {0}".Localize(giftPack.fullPriceString);
		newPriceLabel.text = "Now: {0}".Localize(giftPack.priceString);

        gridGO.GetComponent<UIGrid>().Reposition();
        // The grid is laid out again 0.2 seconds later as well as now; StartCoroutine needs this
        // object active, which is why UIAds activates itself before calling this.
        StartCoroutine(WaitAndRepositionCoroutine());
    }

    private IEnumerator WaitAndRepositionCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        gridGO.GetComponent<UIGrid>().Reposition();
    }

	public virtual void DoBuy()
	{
		// Ignored while a reward animation holds a gift pack, so no purchase starts during
		// another's reward display.
		if (UIRewardAnimation.giftPack != null)
			return;

		StartCoroutine(BillingManager.instance.BuyGiftPack(giftPack));
	}
}
