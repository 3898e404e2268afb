/*
 * Shows one wheel slot and the RewardItem behind it. ChangePrize picks the icon and label by prize
 * type, and UILottery's try character check can switch the slot to a free redraw and back by
 * rewriting the item's prizeType.
 */
using System;
using UnityEngine;

public class UILotteryPrize : MonoBehaviour
{
    public UISprite iconSprite;
    public UITexture iconTexture;
    public UILabel itemCountLabel;
    public RewardItem item;

    /// <summary>
    /// The type saved by ChangePrizeToFree, for ChangePrizeToOriginal to put back.
    /// </summary>
    ShopItemType _origPrizeType;

    public void ChangePrizeToFree()
    {
        // Skips a slot that is already free, so the saved type is not overwritten with None.
        if (item.prizeType == ShopItemType.None)
            return;
        _origPrizeType = item.prizeType;
        item.prizeType = ShopItemType.None;
        itemCountLabel.gameObject.SetActive(true);
        itemCountLabel.text = StringHelper.Localize("FREE");
    }

    public void ChangePrizeToOriginal()
    {
        // Restores only from None, the state that ChangePrizeToFree leaves.
        if (item.prizeType != ShopItemType.None)
            return;

        item.prizeType = _origPrizeType;
        itemCountLabel.gameObject.SetActive(false);
    }

    public void ChangePrize(RewardItem rewardItem)
    {
        item = rewardItem;
        switch (item.prizeType)
        {
            case ShopItemType.None:
                iconSprite.gameObject.SetActive(false);
                iconTexture.gameObject.SetActive(false);
                itemCountLabel.gameObject.SetActive(true);
                itemCountLabel.text = StringHelper.Localize("FREE");
                break;

            case ShopItemType.Character:
                iconSprite.gameObject.SetActive(false);
                iconTexture.gameObject.SetActive(true);
                {
                    // The icon is a random character at index 1 up to itemsTotal - 1, since
                    // integer Random.Range excludes its upper bound; it is not tied to
                    // prizeTargetId.
                    iconTexture.mainTexture = CharacterDatabase.GetItemByIndex(UnityEngine.Random.Range(1, CharacterDatabase.itemsTotal)).iconTexture;
                    itemCountLabel.gameObject.SetActive(false);
                }
                break;

            case ShopItemType.TryCharacter:
                iconSprite.gameObject.SetActive(false);
                iconTexture.gameObject.SetActive(true);
                {
                    // A try character prize shows its own target character's icon.
                    iconTexture.mainTexture = CharacterDatabase.GetItem(rewardItem.prizeTargetId).iconTexture;
                    itemCountLabel.gameObject.SetActive(false); 
                }
                break;

            default:
                iconSprite.gameObject.SetActive(true);
                iconTexture.gameObject.SetActive(false);
                iconSprite.spriteName = item.iconSpriteName;
                iconSprite.MakePixelPerfect();
                itemCountLabel.gameObject.SetActive(true);
                // Other types show their sprite and the amount, for example x50 for an amount of
                // 50.
                itemCountLabel.text = "x" + item.prizeAmount;
                break;
        }
    }
}
