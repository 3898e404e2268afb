/*
 * Shows one gift pack item: depending on isIconUseSprite, it enables either the atlas sprite or
 * the texture icon, hides the other, calls MakePixelPerfect(130, 130) on the visible one, and
 * writes the name and an "x"-prefixed amount such as "x3".
 */
using UnityEngine;

public class UIGiftPackSlot : MonoBehaviour
{
	public UISprite iconSprite;
	public UITexture iconTexture;

	public UILabel itemNameLabel;
	public UILabel itemCountLabel;

	private GiftPackItem giftPackItem;

	public void Init(GiftPackItem giftPackItem)
	{
		this.giftPackItem = giftPackItem;

		if (giftPackItem.isIconUseSprite)
		{
			iconSprite.gameObject.SetActive(true);
			iconSprite.spriteName = giftPackItem.iconSpriteName;
			iconTexture.gameObject.SetActive(false);
			iconSprite.MakePixelPerfect(130, 130);
		}
		else
		{
			iconSprite.gameObject.SetActive(false);
			iconTexture.gameObject.SetActive(true);
			iconTexture.mainTexture = giftPackItem.iconTexture;
			iconTexture.MakePixelPerfect(130, 130);
		}

		itemNameLabel.text = giftPackItem.displayName;
		itemCountLabel.text = "x" + giftPackItem.amount;
	}
}
