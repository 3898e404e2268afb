/*
 * Runs the shop screen on top of UIClothing. Each page shows today's shop items of one type,
 * followed by the owned items of that type. The static cart (cartClothingItems with coinsTotal and
 * gemsTotal) tracks pending purchases, and the update helpers push it into the labels and buttons
 * through the static instance. ConfirmBuy checks funds and asks for confirmation. ProcessBuy then
 * posts each transaction, spends the currency, grants the item and clears the cart. Leaving with a
 * cart that is not empty goes through CheckCanHide's prompt, and disabling the screen clears the
 * cart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIClothingShop : UIClothing {
    public static UIClothingShop instance;
    /// <summary>
    /// These are the pending costs per currency. A positive value in either total counts as a cart
    /// that is not empty. This class only reads and clears them.
    /// </summary>
    public static int coinsTotal = 0;
    public static int gemsTotal = 0;

    public UILabel totalCoinsLabel;
    public UILabel totalGemsLabel;
    
    public GameObject cancelBuyCoinsButtonGO;
    public GameObject cancelBuyGemsButtonGO;
    public GameObject buyButtonGO;

    public static List<ClothingItem> cartClothingItems = new List<ClothingItem>();

    /// <summary>
    /// Reset calls ClothingChanger.instance, so that singleton must exist before this component
    /// wakes.
    /// </summary>
    protected void Awake() {
        instance = this;
        Reset();
    }

    void Start() {
        ShowHeadwears();
    }

    /// <summary>
    /// Returns true when both totals are zero, so the caller may go on. Otherwise it opens a prompt
    /// listing the localized names of the cart items, one per line, and returns false, so the
    /// action can only go on through the prompt's callback. isExit chooses ResetAndHide, which
    /// closes the shop, over ResetAndDoCallBack, which runs the latest exit callback.
    /// </summary>
    public static bool CheckCanHide( bool isExit = false) {
        if (coinsTotal > 0 || gemsTotal > 0) {
			string clothingItemsDescription = string.Empty;

			foreach (ClothingItem ci in cartClothingItems) {
				clothingItemsDescription += StringHelper.Localize(ci.name) + "\n";
			}

            if (isExit) {
                UIConfirm.Show( ResetAndHide, null, UIConfirm.Type.Normal,
                    StringHelper.Localize("Sure To Exit?"),
					StringHelper.Localize("You still got pending clothings in shopping cart.") + ":\n" + clothingItemsDescription);
            } else {
                UIConfirm.Show( ResetAndDoCallBack, null, UIConfirm.Type.Normal,
                    StringHelper.Localize("Sure To Exit?"),
					StringHelper.Localize("You still got pending clothings in shopping cart.") + ":\n" + clothingItemsDescription);
            }
            
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// Each helper returns early when no shop instance exists, so this call does nothing while the
    /// shop isn't loaded.
    /// </summary>
    public static void UpdateBuyInfo() {
        UpdateBuyCoinsTotal();
        UpdateBuyGemsTotal();
        UpdateBuyButton();
    }

    static void UpdateBuyCoinsTotal() {
        if ( instance == null) return;

        instance.totalCoinsLabel.text = "" + coinsTotal;
        instance.cancelBuyCoinsButtonGO.SetActive(coinsTotal > 0);
    }

    static void UpdateBuyGemsTotal() {
        if (instance == null) return;

        instance.totalGemsLabel.text = "" + gemsTotal;
        instance.cancelBuyGemsButtonGO.SetActive(gemsTotal > 0);
    }

    static void UpdateBuyButton() {
        if (instance == null) return;

        instance.buyButtonGO.SetActive(coinsTotal > 0 || gemsTotal > 0);
    }

    static void ResetBuyTotal() {
        Reset();
        UpdateBuyInfo();
    }

    public void ConfirmBuy() {
        // Nothing happens when both totals are zero. Coins are checked before gems, so if both are
        // short, only the coin prompt shows. When both totals are positive, the two amounts are
        // joined into one localized sentence.
        if (( gemsTotal > 0) || (coinsTotal > 0)) {
            if (CoinsGemsManager.CheckCoins(coinsTotal) == false) {
                UIConfirm.ShowNoCoins(ShowCoinsShop, null);
            } else if (CoinsGemsManager.CheckGems(gemsTotal) == false) {
                UIConfirm.ShowNoGems(ShowGemsShop, null);
            } else {
                string description = string.Empty;

                if (gemsTotal > 0 && coinsTotal > 0) {
                    
					description = 
						StringHelper.Localize("{0} and {1}.",
						                      StringHelper.Localize("{0} {1}", "" + gemsTotal, StringHelper.Localize("Higgs Bosons")),
					                          StringHelper.Localize("{0} {1}", "" + coinsTotal, StringHelper.Localize("coins")));

                } else if (gemsTotal > 0) {
					description = StringHelper.Localize("{0} {1}.", "" + gemsTotal, StringHelper.Localize("Higgs Bosons"));
                } else if (coinsTotal > 0) {
					description = StringHelper.Localize("{0} {1}.", "" + coinsTotal, StringHelper.Localize("coins"));
                }

                UIConfirm.Show( ProcessBuy, null, UIConfirm.Type.Normal,
					StringHelper.Localize("Purchase Confirm"),
					StringHelper.Localize("This costs {0} in total.", description));
            }
        }
    }

    public void ShowCoinsShop() {
        // The callback makes the coin shop return to the clothing shop after a top-up.
        UIShop.ShowCoinsShop(UIShop.ShowClothingShop);
    }

    public void ShowGemsShop() {
        UIShop.ShowGemsShop(UIShop.ShowClothingShop);
    }


    public void ProcessBuy() {
        StartCoroutine(ProcessBuyCoroutine());
    }

    /// <summary>
    /// In server mode each transaction is awaited in turn behind a loading dialogue. Otherwise the
    /// posts are started without waiting and the whole loop finishes in one frame. Each item's
    /// currency follows isUnlocked: coins when unlocked, gems when not.
    /// </summary>
    IEnumerator ProcessBuyCoroutine() {
        if (ServerSettings.SERVER_MODE) {
            UILoadingDialogue.Show("UIClothingShop:ProcessBuyCoroutine");
        }

        foreach (ClothingItem ci in cartClothingItems) {
            if (ServerSettings.SERVER_MODE) {
                yield return StartCoroutine(ServerManager.instance.PostShopTransaction(
                    ci.isUnlocked ? ShopItemType.Coin : ShopItemType.Gem,
                    ci.isUnlocked ? ci.costCoins : ci.costGems,
                    -1,
                    ShopItemType.Clothing,
                    1,
                    ci.id));
            } else {
                StartCoroutine(ServerManager.instance.PostShopTransaction(
                    ci.isUnlocked ? ShopItemType.Coin : ShopItemType.Gem,
                    ci.isUnlocked ? ci.costCoins : ci.costGems,
                    -1,
                    ShopItemType.Clothing,
                    1,
                    ci.id));
            }
            
            // Currency is spent per item from its own cost, not from coinsTotal or gemsTotal.
            if (ci.isUnlocked) {
                CoinsGemsManager.SpendCoins(ci.costCoins);
                GameAnalytics.BuyClothingCoinsEvent(ci);
            } else {
                CoinsGemsManager.SpendGems(ci.costGems);
                GameAnalytics.BuyClothingGemsEvent(ci);
            }

            ClothingDatabase.ObtainClothing(ci);
        }

        if (ServerSettings.SERVER_MODE) {
            UILoadingDialogue.Hide();
        }
        

        // Counts the items bought in this batch. It must run before ResetBuyTotal clears the cart,
        // or the count would be 0.
        MedalManager.CheckRank(MedalID.ClothPurchase_Total, cartClothingItems.Count, save: true, rankUp: true);
        
        ClothingChanger.SaveWearedClothings();
        ResetBuyTotal();
        // The redraw shows the items just bought as owned.
        ReloadPage();

    }

    public void CancelBuyCoins() {
        ClothingChanger.instance.Reset(ShopItemType.Coin);
        coinsTotal = 0;
        UpdateBuyInfo();
        UpdateDefenseLabel();
    }

    public void CancelBuyGems() {
        ClothingChanger.instance.Reset(ShopItemType.Gem);
        gemsTotal = 0;
        UpdateBuyInfo();
        UpdateDefenseLabel();
    }

    static void CancelBuy() {
        ResetBuyTotal();
        UpdateDefenseLabel();
    }

    /// <summary>
    /// Uses instance without a null check, unlike the update helpers, so a live shop is required.
    /// </summary>
    public static void UpdateDefenseLabel() {
        instance.defLabel.text = "" + ClothingChanger.GetDefense();
    }

    /// <summary>
    /// This method hides the non-virtual base StripBoy, so the cart is cleared only when the call
    /// goes through a UIClothingShop reference.
    /// </summary>
    public void StripBoy() {
        CancelBuy();
        base.StripBoy();
    }

    /// <summary>
    /// A type that matches no case, such as -1, falls back to curType, which is set to 0 when
    /// outside 0..6. The method then calls itself again with that value on the static instance.
    /// </summary>
    public void ShowShopPage( int type = 0) {
        
        
        switch (type) {
            case (int)ClothingItem.Type.Headwear:
                ShowHeadwears();
                break;
            case (int)ClothingItem.Type.Handwear:
                ShowHandwears();
                break;
            case (int)ClothingItem.Type.Eyewear:
                ShowEyewears();
                break;
            case (int)ClothingItem.Type.Shoes:
                ShowShoes();
                break;
            case (int)ClothingItem.Type.Mouthwear:
                ShowMouthwears();
                break;
            case (int)ClothingItem.Type.Clothes:
                ShowClothes();
                break;
            case (int)ClothingItem.Type.Bag:
                ShowBags();
                break;
            default:
                if ( curType < 0 || curType > 6) {
                    curType = 0;
                }
                instance.ShowShopPage(curType);
                break;
            
        }
    }

    public override void ShowHeadwears() {
        // Copying today's list means AddRange leaves ClothingDatabase's list unchanged. Shop items
        // come first and owned items follow.
        showList = new List<ClothingItem>(ClothingDatabase.GetTodayShopList(ClothingItem.Type.Headwear));
        showList.AddRange( ClothingDatabase.ownedHeadwears);
        base.ShowHeadwears();
    }

    public override void ShowHandwears() {
        showList = new List<ClothingItem>(ClothingDatabase.GetTodayShopList(ClothingItem.Type.Handwear));
        showList.AddRange(ClothingDatabase.ownedHandwears);
        base.ShowHandwears();
    }

    public override void ShowEyewears() {
        showList = new List<ClothingItem>(ClothingDatabase.GetTodayShopList(ClothingItem.Type.Eyewear));
        showList.AddRange(ClothingDatabase.ownedEyewears);
        base.ShowEyewears();
    }

    public override void ShowShoes() {
        showList = new List<ClothingItem>(ClothingDatabase.GetTodayShopList(ClothingItem.Type.Shoes));
        showList.AddRange(ClothingDatabase.ownedShoess);
        base.ShowShoes();
    }

    public override void ShowMouthwears() {
        showList = new List<ClothingItem>(ClothingDatabase.GetTodayShopList(ClothingItem.Type.Mouthwear));
        showList.AddRange(ClothingDatabase.ownedMouthwears);
        base.ShowMouthwears();
    }

    public override void ShowClothes() {
        showList = new List<ClothingItem>(ClothingDatabase.GetTodayShopList(ClothingItem.Type.Clothes));
        showList.AddRange(ClothingDatabase.ownedClothes);
        base.ShowClothes();
    }

    public override void ShowBags() {
        showList = new List<ClothingItem>(ClothingDatabase.GetTodayShopList(ClothingItem.Type.Bag));
        showList.AddRange(ClothingDatabase.ownedBags);

        // Each unowned special item is inserted at index 0, so specials A then B end up as B, A,
        // ahead of today's bags and the owned bags.
        if (ClothingDatabase.specialItemsList != null && ClothingDatabase.specialItemsList.Count > 0) {
            for (int i = 0; i < ClothingDatabase.specialItemsList.Count; i++) {
                if (ClothingDatabase.specialItemsList[i].owned == false) {
                    showList.Insert(0, ClothingDatabase.specialItemsList[i]);
                }
            }
        }

        base.ShowBags();
    }

    /// <summary>
    /// Runs only the most recently added onExit delegate, wrapped in a one-item list for
    /// EventDelegate.Execute, and then removes it.
    /// </summary>
    public static void ResetAndDoCallBack() {
        CancelBuy();

        if (UIShop.instance.onExit.Count > 0) {
            List<EventDelegate> list = new List<EventDelegate>();

            int i = UIShop.instance.onExit.Count;
            list.Add(UIShop.instance.onExit[i - 1]);
            EventDelegate.Execute(list);
            UIShop.instance.onExit.RemoveAt(i - 1);
        }
    }

    public static void ResetAndHide() {
        CancelBuy();
        UIShop.Hide();
    }

    /// <summary>
    /// Clears both totals and the cart item list, then resets ClothingChanger with
    /// ShopItemType.None.
    /// </summary>
    static void Reset() {
        coinsTotal = 0;
        gemsTotal = 0;
        cartClothingItems.Clear();
        ClothingChanger.instance.Reset(ShopItemType.None);
    }

    /// <summary>
    /// Leaving the screen drops any pending cart.
    /// </summary>
    void OnDisable() {
        Reset();
    }
}
