/*
 * Runs in-app purchases. Awake loads the product table from a CSV resource into a static
 * dictionary and adds the Android payment bridge to the same GameObject. Each Buy coroutine
 * follows one order: post an unpaid transaction to the server, ask the bridge to charge, wait
 * until the bridge's callback fills the static billingResult, then let CheckBillingResult report
 * the outcome and reset it. On success a matching handler grants the goods, adds the price to the
 * IAP total, logs analytics and then posts the paid transaction, using the id that the unpaid post
 * stored in _iapTransactionId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BillingManager : MonoBehaviour 
{		
	public static BillingManager instance;
	
	/// <summary>
	/// Server id of the transaction in progress. PostIAPTransactionUnpaid sets it to -1 and the
	/// server callback fills it in; PostIAPTransactionPaid waits until it is zero or more, sends
	/// it, and then sets it back to -1.
	/// </summary>
	private int _iapTransactionId = 0;
	
	public bool debugMode;
	
	/// <summary>
	/// Static, so it is shared by every instance and kept across scene loads; keyed by productId,
	/// and each lookup in this class reads from it.
	/// </summary>
	private static Dictionary<string, LocalIAPProduct> localProductsDict = new Dictionary<string, LocalIAPProduct>();

	/// <summary>
	/// Written by EGameAndroidManager (reset in Buy, set in OnCallback) and set back to None by
	/// CheckBillingResult, so each purchase starts from None.
	/// </summary>
	public static BillingResult billingResult = BillingResult.None;
	
	/// <summary>
	/// Set to true by EGameAndroidManager.Buy and back to false once WaitForBillingResultCoroutine
	/// sees a result.
	/// </summary>
	public static bool isWaitingResponse = false;
	
	void Awake()
	{
		instance = this;
		
		// The dictionary is static and Dictionary.Add throws on a duplicate key, so it is emptied
		// before every reload.
		localProductsDict.Clear();
		
		ReadProductList();
		
		// The bridge is added to this GameObject, and its Awake records this GameObject's name as
		// the listener it passes to the payment plugin.
		gameObject.AddComponent<EGameAndroidManager>();
	}
	
	void Start () 
	{

	}
	
	void ReadProductList()
	{
		TextAsset textAsset = Resources.Load<TextAsset>("BillingProductDatabase");
		string[] nonEmptyLines = textAsset.SplitCsvToRows(false, false);
		

		
		// Starts at index 1 to skip the header row and skips rows with fewer than two fields.
		// LocalIAPProduct reads eight columns, so each kept row needs all eight, and a repeated
		// productId makes Add throw, which stops the load at that row.
		for(int i = 1, imax = nonEmptyLines.Length; i < imax; i++)
		{
			string[] dataSplit = nonEmptyLines[i].SplitCsvRow();				
			if(dataSplit.Length < 2)
				continue;
				
			LocalIAPProduct newProduct = new LocalIAPProduct(dataSplit);
			localProductsDict.Add(newProduct.productId, newProduct);
		}
	}
	
	/// <summary>
	/// Returns null and logs a warning when the id is not in the table.
	/// </summary>
	public static LocalIAPProduct GetLocalProduct(string productId)
	{
		if(localProductsDict.ContainsKey(productId))		
			return localProductsDict[productId];
		
		Debug.LogWarning("BillingManager:GetLocalProduct - productId not found");
		return null;
	}
	
	/// <summary>
	/// Returns true only for Succeed. Failed and Cancelled each show their dialog and log an
	/// analytics event with that outcome. None logs nothing. Every path sets the result back to
	/// None; for example, Cancelled shows the cancel dialog, logs "Cancelled" under eventKey and
	/// returns false.
	/// </summary>
	bool CheckBillingResult(string eventKey)
	{
		switch(BillingManager.billingResult)
		{
			case BillingResult.Succeed:				
				GameAnalytics.IAPResultEvent(eventKey, "Succeed");
				BillingManager.billingResult = BillingResult.None;
				return true;
			
			case BillingResult.Failed:
				UIConfirm.ShowSMSPurchaseFail();
				GameAnalytics.IAPResultEvent(eventKey, "Failed");
				break;
			
			case BillingResult.Cancelled:
				UIConfirm.ShowSMSPurchaseCancel();
				GameAnalytics.IAPResultEvent(eventKey, "Cancelled");
				break;
		}
		
		BillingManager.billingResult = BillingResult.None;
		return false;
	}
	
	/// <summary>
	/// The half-second wait comes first, then it polls once per frame. There is no timeout, so it
	/// ends only after OnCallback has written a value other than None.
	/// </summary>
	IEnumerator WaitForBillingResultCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		
		while(BillingManager.billingResult == BillingResult.None)
		{
			yield return null;
		}

		isWaitingResponse = false;
	}
	
	void DoChineseBilling(string productId)
	{
		EGameAndroidManager.Buy(productId);
	}
	
	/// <summary>
	/// Fixed price per tier. Tiers 1 to 3 are multiples of 6 (6, 12, 18), tier 4 is 25, tier 18 is
	/// 118, and any tier outside 1 to 18 returns 0.
	/// </summary>
	public static float GetTierPrice(int tier)
	{
		switch(tier)
		{
			case 1:
				return 1 * 6;
			case 2:
				return 2 * 6;
			case 3:
				return 3 * 6;
			case 4:
				return 25;
			case 5:
				return 30;
			case 6:
				return 40;
			case 7:
				return 45;
			case 8:
				return 50;
			case 9:
				return 60;
			case 10:
				return 68;
			case 11:
				return 73;
			case 12:
				return 78;
			case 13:
				return 88;
			case 14:
				return 93;
			case 15:
				return 98;
			case 16:
				return 108;
			case 17:
				return 113;
			case 18:
				return 118;
		}
		
		return 0;
	}
	
	public static string GetTierPriceString(int tier)
	{
		// Adding "" turns the float into text; tier 2 gives "12", which fills the "${0}" pattern.
		return StringHelper.Localize("${0}", GetTierPrice(tier) + "");
	}
	
	/// <summary>
	/// Logs an error and returns 0 for an unknown id, so price strings for a missing product show
	/// 0.
	/// </summary>
	public static float GetProductPrice(string productId)
	{
		if (!localProductsDict.ContainsKey(productId))
		{
			Debug.LogError("Cannot find '" + productId + "'");
			return 0;
		}
		
		return localProductsDict[productId].price;
	}
	
	public static string GetProductPriceString(string productId)
	{
		return StringHelper.Localize("${0}", GetProductPrice(productId) + "");
	}
	
	public static string GetProductCurrencyPriceString(string productId)
	{
		// Fills the pattern with the currency code first and the price second.
		return StringHelper.Localize("${0} {1}", GetProductCurrencyCode(productId), GetProductPrice(productId) + "");
	}
	
	public static string GetProductTitle(string productId)
	{
		// Returns an empty string for every id.
		return string.Empty;
	}

	public static string GetProductCurrencyCode(string productId)
	{
		// Every product reports the same currency code, whatever the id.
		return "RMB";
	}
	
	public static string GetProductIAPId(string productId)
	{
		return GetLocalProduct(productId).iapId;
	}
	
	/// <summary>
	/// Clears the stored id first, so PostIAPTransactionPaid cannot send an earlier transaction's
	/// id. In SERVER_MODE it shows a loading dialog and waits for the server call. Otherwise it
	/// starts the call and returns at once, so billing can begin while the id is still -1.
	/// </summary>
	IEnumerator PostIAPTransactionUnpaid(string productId, ShopItemType shopItemType, int amount, int targetId = -1)
	{
		float price = GetProductPrice(productId);
		string currency = GetProductCurrencyCode(productId);
		string iapId = GetProductIAPId(productId);
		
		_iapTransactionId = -1;
		
		if (ServerSettings.SERVER_MODE)
		{
			UILoadingDialogue.Show("UIShopItem:PostIAPTransactionUnpaid");			
			yield return StartCoroutine(ServerManager.instance.PostIAPTransactionUnpaid(price, currency, iapId, shopItemType, amount, targetId, (int value) => 
			{
				_iapTransactionId = value;
			}));
			UILoadingDialogue.Hide();
		}
		else
		{
			StartCoroutine(ServerManager.instance.PostIAPTransactionUnpaid(price, currency, iapId, shopItemType, amount, targetId, (int value) => 
			{
				_iapTransactionId = value;
			}));			
		}
	}
	
	/// <summary>
	/// In both modes it first waits for the unpaid post's callback to supply an id. In SERVER_MODE
	/// the loading dialog stays up through that wait and the paid post. Otherwise the paid post
	/// runs in the background.
	/// </summary>
	IEnumerator PostIAPTransactionPaid()
	{
		if (ServerSettings.SERVER_MODE)
		{
			UILoadingDialogue.Show("UIShopItem:PostIAPTransactionPaid");
			
			while(_iapTransactionId < 0)
				yield return null;			

			yield return StartCoroutine(ServerManager.instance.PostIAPTransactionPaid(_iapTransactionId));			
			UILoadingDialogue.Hide();
		}
		else
		{
			while(_iapTransactionId < 0)
				yield return null;		
			
			StartCoroutine(ServerManager.instance.PostIAPTransactionPaid(_iapTransactionId));			
			yield return null;
		}
		
		_iapTransactionId = -1;
	}

	/// <summary>
	/// The unpaid record is posted before billing starts. The success handler is started rather
	/// than awaited, so this coroutine can end before the grant's paid post finishes.
	/// </summary>
	public IEnumerator BuyCoins(UIShopSlot uiShopItem)
	{
		yield return StartCoroutine(PostIAPTransactionUnpaid(uiShopItem.productId, ShopItemType.Coin, uiShopItem.productValue));
	
		DoChineseBilling(uiShopItem.productId);
		yield return StartCoroutine(WaitForBillingResultCoroutine());
		
		// The event key carries the amount; a 500-coin slot logs under "IAP_Result_Coins_500".
		if (CheckBillingResult("IAP_Result_Coins_" + uiShopItem.productValue))
		{
			StartCoroutine(OnBuyCoinsSuccess(uiShopItem));
		}
	}

	IEnumerator OnBuyCoinsSuccess(UIShopSlot uiShopItem)
	{
		float price = GetProductPrice(uiShopItem.productId);
		int gainCoins = uiShopItem.productValue;
		// Coins are granted before the dialog is built, so the dialog shows the new total.
		CoinsGemsManager.GainCoins(gainCoins);
		
		// Adds the product's table price to the running IAP total.
		LoginGiftDatabase.AddIAPTotal(price);
		
		UIConfirm.Show(
			UIConfirm.Type.Normal, 
			StringHelper.Localize("Purchase Succeed"), 
			StringHelper.Localize("You now have {0} {1}. Happy shopping!", CoinsGemsManager.GetCoins().ToString(), StringHelper.Localize("Coins")), 
			3);
		
		GameAnalytics.IAPBuyCoinsEvent(gainCoins, price);
		
		// The paid transaction is posted only after the goods are granted.
		yield return StartCoroutine(PostIAPTransactionPaid());
	}
	
	/// <summary>
	/// Same flow as BuyCoins with the Gem item type and a gems event key.
	/// </summary>
	public IEnumerator BuyGems(UIShopSlot uiShopItem)
	{
		yield return StartCoroutine(PostIAPTransactionUnpaid(uiShopItem.productId, ShopItemType.Gem, uiShopItem.productValue));
		DoChineseBilling(uiShopItem.productId);
		yield return StartCoroutine(WaitForBillingResultCoroutine());
		
		if (CheckBillingResult("IAP_Result_Gems_" + uiShopItem.productValue))
		{
			StartCoroutine(OnBuyGemsSuccess(uiShopItem));
		}
	}

	IEnumerator OnBuyGemsSuccess(UIShopSlot uiShopItem)
	{
		// Extra logging only when debugMode is set in the inspector.
		if (debugMode)
		{
			Debug.Log(string.Format("BillingManager:OnBuyGemsSuccess({0}|{1})", uiShopItem.productId, uiShopItem.productValue));
		}
		
		// Price comes from the product table, so an unknown id records 0.
		float price = GetProductPrice(uiShopItem.productId);
		int gainGems = uiShopItem.productValue;
		CoinsGemsManager.GainGems(gainGems);

		LoginGiftDatabase.AddIAPTotal(price);
		
		// The dialog reads the total back from CoinsGemsManager after the grant.
		UIConfirm.Show(
			UIConfirm.Type.Normal, 
			StringHelper.Localize("Purchase Succeed"), 
			StringHelper.Localize("You now have {0} {1}. Happy shopping!", CoinsGemsManager.GetGems().ToString(), StringHelper.Localize("Higgs Bosons")), 
			3);
		
		GameAnalytics.IAPBuyGemsEvent(gainGems, price);
		
		yield return StartCoroutine(PostIAPTransactionPaid());
	}
	
	/// <summary>
	/// Same flow as BuyCoins with the Energy item type; the amount granted is the slot's
	/// productValue.
	/// </summary>
	public IEnumerator BuyEnergy(UIShopSlot uiShopItem)
	{
		yield return StartCoroutine(PostIAPTransactionUnpaid(uiShopItem.productId, ShopItemType.Energy, uiShopItem.productValue));
		DoChineseBilling(uiShopItem.productId);
		yield return StartCoroutine(WaitForBillingResultCoroutine());
		
		if (CheckBillingResult("IAP_Result_Energy_" + uiShopItem.productValue))
		{
			StartCoroutine(OnBuyEnergySuccess(uiShopItem));
		}
	}

	IEnumerator OnBuyEnergySuccess(UIShopSlot uiShopItem)
	{
		float price = GetProductPrice(uiShopItem.productId);
		int gainEnergy = uiShopItem.productValue;
		// Energy is added to StaminaManager, and the dialog then reads currentStamina back.
		StaminaManager.AddStamina(gainEnergy);
		
		LoginGiftDatabase.AddIAPTotal(price);
		
		UIConfirm.Show(
			UIConfirm.Type.Normal, 
			StringHelper.Localize("Purchase Succeed"), 
			StringHelper.Localize("You now have {0} {1}. Happy shopping!", StaminaManager.currentStamina.ToString(), StringHelper.Localize("Energy")), 
			3);
		
		GameAnalytics.IAPBuyEnergyEvent(gainEnergy, price);
		
		yield return StartCoroutine(PostIAPTransactionPaid());
	}
	
	/// <summary>
	/// Posts with an amount of 1, and the analytics key uses the pack's id rather than a value.
	/// </summary>
	public IEnumerator BuyGiftPack(GiftPack giftPack)
	{
		yield return StartCoroutine(PostIAPTransactionUnpaid(giftPack.productId, ShopItemType.GiftPack, 1));
		DoChineseBilling(giftPack.productId);
		yield return StartCoroutine(WaitForBillingResultCoroutine());
		
		if (CheckBillingResult("IAP_Result_GiftPack_" + giftPack.id))
		{
			StartCoroutine(OnBuyGiftPackSuccess(giftPack));
		}
		
		// The ads UI is turned back on after any outcome, including failure and cancel.
		UIAds.isEnabled = true;
	}

	IEnumerator OnBuyGiftPackSuccess(GiftPack giftPack)
	{
		// Obtain grants the pack contents. The price recorded comes from the pack itself, not from
		// the product table.
		giftPack.Obtain();

		LoginGiftDatabase.AddIAPTotal(giftPack.price);
		
		GameAnalytics.IAPBuyGiftPackEvent(giftPack.id, giftPack.price);
		
		yield return StartCoroutine(PostIAPTransactionPaid());
	}
	 
	/// <summary>
	/// Uses a fixed product id and posts an amount of 3.
	/// </summary>
	public IEnumerator BuyRevive()
	{
		yield return StartCoroutine(PostIAPTransactionUnpaid("com.calririo.go2school.revive", ShopItemType.Revive, 3));
		DoChineseBilling("com.calririo.go2school.revive");
		yield return StartCoroutine(WaitForBillingResultCoroutine());
		
		if (CheckBillingResult("IAP_Result_Revive"))
		{
			StartCoroutine(OnBuyReviveSuccess());
		}
		
		// The revive UI is turned back on after any outcome.
		UIRevive.isEnabled = true;
	}

	IEnumerator OnBuyReviveSuccess()
	{
		float price = GetProductPrice("com.calririo.go2school.revive");
		
		// The revive is started and not awaited, so it runs alongside the server posts below.
		StartCoroutine(MainCharacter.bc.DoReviveCoroutine());
		
		LoginGiftDatabase.AddIAPTotal(price);
		
		GameAnalytics.IAPBuyReviveEvent(price);
		
		// Once the paid post is done, a usage record is sent; in SERVER_MODE it waits behind the
		// loading dialog.
		yield return StartCoroutine(PostIAPTransactionPaid());
		
		if (ServerSettings.SERVER_MODE)
		{
			UILoadingDialogue.Show("BillingManager:OnBuyReviveSuccess");			
			yield return StartCoroutine(ServerManager.instance.PostUsage(3, ShopItemType.Gem, 20, 0, string.Empty));
			UILoadingDialogue.Hide();
		}
		else
		{
			StartCoroutine(ServerManager.instance.PostUsage(3, ShopItemType.Gem, 20, 0, string.Empty));
		}
	}
	
	public IEnumerator BuyRevivePack()
	{
		// Uses a fixed product id, an amount of 1 and a fixed target value.
		yield return StartCoroutine(PostIAPTransactionUnpaid("com.calririo.go2school.revivepack", ShopItemType.RevivePack, 1, 7));
		DoChineseBilling("com.calririo.go2school.revivepack");
		yield return StartCoroutine(WaitForBillingResultCoroutine());
		
		if (CheckBillingResult("IAP_Result_RevivePack"))
		{
			StartCoroutine(OnBuyRevivePackSuccess());
		}
		
		UIRevive.isEnabled = true;
	}
	
	IEnumerator OnBuyRevivePackSuccess()
	{
		float price = GetProductPrice("com.calririo.go2school.revivepack");
		
		// Revives the character and adds consumable items, both before the IAP total is updated.
		StartCoroutine(MainCharacter.bc.DoReviveCoroutine());
		ConsumableItemDatabase.AddAndReplaceItem(1, 10);
		
		LoginGiftDatabase.AddIAPTotal(price);
		
		GameAnalytics.IAPBuyRevivePackEvent(price);
		
		yield return StartCoroutine(PostIAPTransactionPaid());
	}
	
	/// <summary>
	/// The character's id is posted as the target. The analytics key replaces spaces with
	/// underscores, so a name like "Blue Cat" logs "IAP_Result_Character_Blue_Cat".
	/// </summary>
	public IEnumerator BuyCharacter(Character character)
	{
		yield return StartCoroutine(PostIAPTransactionUnpaid(character.productId, ShopItemType.Character, 1, character.id));
		DoChineseBilling(character.productId);
		yield return StartCoroutine(WaitForBillingResultCoroutine());
		
		if (CheckBillingResult("IAP_Result_Character_" + character.name.Replace(" ", "_")))
		{
			StartCoroutine(OnBuyCharacterSuccess(character));
		}
	}

	IEnumerator OnBuyCharacterSuccess(Character character)
	{
		float price = GetProductPrice(character.productId);
		
		CharacterManager.ObtainCharacter(character);
		
		LoginGiftDatabase.AddIAPTotal(price);
		
		GameAnalytics.IAPBuyCharacterEvent(character.name, price);
		
		yield return StartCoroutine(PostIAPTransactionPaid());
	}
	
	public IEnumerator BuyCharacterMaxLevel()
	{
		// The target is the character that is active when the purchase starts.
		yield return StartCoroutine(PostIAPTransactionUnpaid("com.calririo.go2school.maxlevel", ShopItemType.CharacterMaxLevel, 1, CharacterManager.activeCharacterId));
		DoChineseBilling("com.calririo.go2school.maxlevel");
		yield return StartCoroutine(WaitForBillingResultCoroutine());
		
		if (CheckBillingResult("IAP_Result_MaxLevel"))
		{
			StartCoroutine(OnBuyCharacterMaxLevelSuccess());
		}
	}

	IEnumerator OnBuyCharacterMaxLevelSuccess()
	{
		float price = GetProductPrice("com.calririo.go2school.maxlevel");
		
		// Levels up first and then refreshes the max-level button so it matches the new level.
		CharacterManager.LevelUpMax();
		UIStats.ToggleMaxLevelButton();
		
		LoginGiftDatabase.AddIAPTotal(price);
		
		GameAnalytics.IAPBuyMaxLevelEvent(price);		
		
		yield return StartCoroutine(PostIAPTransactionPaid());
	}
}
