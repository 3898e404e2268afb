/*
 * Shop screen listing the gift packs with ids 1 to NUM_GIFT_PACKS. The grid is filled on enable
 * only when it is empty, with each slot bound to its pack and then laid out; CleanUp empties it so
 * the next enable rebuilds it. Show hides the front page, switches the status bar, adds a
 * background mask whose callback is Hide, and enters the GiftPackShop game state; Hide reverses
 * this and returns to the main menu.
 */
using UnityEngine;

public class UIGiftPackShop : MonoBehaviour
{
	private const int NUM_GIFT_PACKS = 4;

	public static UIGiftPackShop instance;

	public GameObject giftPackShopSlotPrefab;
	public GameObject gridGO;

	void Awake()
	{
		instance = this;
		Toggle(false);
	}

	void OnEnable()
	{
		if (gridGO.transform.childCount <= 0)
			Initialize();
	}

	void Initialize()
	{
		int giftPackIndex;
		for (giftPackIndex = 1; giftPackIndex <= NUM_GIFT_PACKS; ++giftPackIndex)
		{
			GameObject giftPackItemGO = NGUITools.AddChild(gridGO, giftPackShopSlotPrefab);
			// Zero-padded, e.g. index 1 becomes "GiftPack01".
			giftPackItemGO.name = "GiftPack" + giftPackIndex.ToString("D2");
			UIGiftPackShopSlot giftPackItemShopSlot = giftPackItemGO.GetComponent<UIGiftPackShopSlot>();
			giftPackItemShopSlot.giftPack = GiftPackDatabase.GetItem(giftPackIndex);
			giftPackItemShopSlot.UpdateGiftPackItem();
		}

		gridGO.GetComponent<UIGrid>().Reposition();
		gridGO.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	public static void Toggle(bool isShown = true)
	{
		instance.gameObject.SetActive(isShown);
		if (isShown)
			GameState.SwitchState_Enter(CurrentGameState.GiftPackShop);
	}

	public static void Show()
	{
		UIFrontpage.ToggleAll(false);
		UIStatusBar.SwitchMode(true);
		UIMenu.ToggleBackgroundMask(true, new EventDelegate.Callback(Hide));

		UIGiftPackShop.Toggle();
	}

	public static void Hide()
	{
		UIFrontpage.ToggleAll(true);
		UIGiftPackShop.Toggle(false);
		UIMenu.ShowMainMenu();
	}

	public static void CleanUp()
	{
		instance.gridGO.transform.DestroyChildren();
	}
}
