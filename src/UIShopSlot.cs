/*
 * One shop entry. A click starts a store purchase through BillingManager when productId is set;
 * otherwise it checks the player's coins or gems and asks UIShop to confirm. ProcessLocalPurchase
 * runs the coroutine for the slot's type, which posts a shop transaction, charges coins or gems,
 * grants the goods and reports to GameAnalytics. In SERVER_MODE the transaction is awaited, and
 * card IDs come from the server's reply. Otherwise the transaction is not awaited and card IDs are
 * rolled locally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShopSlot : MonoBehaviour {

	/// <summary>
	/// Holds the last single card bought; it is set to null before a ten-card purchase.
	/// </summary>
	public static CardGameItem shopItem;
	/// <summary>
	/// When not empty, marks a real-money store product and sends clicks to BillingManager instead
	/// of using coin or gem costs.
	/// </summary>
	public string productId = string.Empty;
	public string productName = string.Empty;
	public UILabel costLabel;

	public ShopItemType type;
	/// <summary>
	/// A cost above zero decides which currency OnClick checks; coins are checked before gems.
	/// </summary>
	public int coinsCost;
	public int gemsCost;
	/// <summary>
	/// The quantity granted by the purchase; for cards, 1 buys a single card and any other value
	/// buys the ten-card pack.
	/// </summary>
	public int productValue;

	/// <summary>
	/// When false, a click only shows the locked message.
	/// </summary>
	public bool isEnabled = true;

	/// <summary>
	/// Filled in slot order by the ten-card purchase and read by UIShopTenCards.Show.
	/// </summary>
	public static CardGameItem[] shopTenItems = new CardGameItem[10];
	/// <summary>
	/// Returns the IDs of shopTenItems in slot order; every entry must be set, because each one is
	/// dereferenced.
	/// </summary>
	static List<int> shopTenItemIDs
	{
		get
		{
			List<int> ids = new List<int>();
			foreach (CardGameItem cgItem in shopTenItems)
			{
				ids.Add(cgItem.baseItemID);
			}
			return ids;
		}
	}

	void Start()
	{
		// Shows the store's price string for real-money products; all other slots keep their label
		// text.
		if(!string.IsNullOrEmpty(productId) && costLabel != null)
			costLabel.text = BillingManager.GetProductPriceString(productId);
	}

	public void OnClick()
	{
		if(isEnabled)
		{
			// Store products skip the coin and gem checks entirely.
			if(productId != string.Empty)
			{
				StartCoroutine(PrepareOnlinePurchase());

				return;
			}

			if(coinsCost > 0)
			{
				if(CoinsGemsManager.CheckCoins(coinsCost))
				{
					// Passes this slot together with the question, which is built from the
					// quantity, the product name and the coin cost.
					UIShop.instance.ShowConfirm(
						this,
						StringHelper.Localize("Purchase {0} {1} using {2} {3}?",
						                      productValue.ToString(), StringHelper.Localize(StringHelper.UCFirst(productName)), 
											coinsCost.ToString(), StringHelper.Localize("coins")));
				}
				else
				{
					// When there are not enough coins, plays the coin bar animation and offers the
					// coin shop, with ShowCoinsShop as the callback.
					UIStatusBar.PlayCoinsAnim();
					UIConfirm.ShowNoCoins(ShowCoinsShop, null);
				}

				return;
			}

			if(gemsCost > 0)
			{
				if(CoinsGemsManager.CheckGems(gemsCost))
				{
					UIShop.instance.ShowConfirm(
						this, 
						StringHelper.Localize("Purchase {0} {1} using {2} {3}?",
						              	productValue.ToString(), StringHelper.Localize(StringHelper.UCFirst(productName)), 
										gemsCost.ToString(), StringHelper.LocalizePlural("Higgs Boson", productValue)));
				}
				else
				{
					UIStatusBar.PlayGemsAnim();
					UIConfirm.ShowNoGems(ShowGemsShop, null);
				}

				return;
			}

			// A card slot whose coinsCost is -1, and which has no gem cost, does nothing when
			// clicked.
			if(type == ShopItemType.Card && coinsCost == -1)
			{
				return;
			}
		}
		else
		{
			// The message names the slot type in lower case, so Ticket becomes ticket.
			UIConfirm.Show(UIConfirm.Type.Normal, 
				StringHelper.Localize("Locked"), 
				StringHelper.Localize("Ops, this {0} is locked from purchase. Level up more to unlock!", StringHelper.Localize(type.ToString().ToLower())),
				5);
		}
	}

	public void ShowMyShop()
	{
		UIShop.ShowShop(type);
	}

	public void ShowCoinsShop()
	{
		// ShowMyShop reopens the shop on this slot's type; it is handed to the coin shop as the
		// callback.
		EventDelegate.Callback showMyShop = ShowMyShop;
		UIShop.ShowCoinsShop(showMyShop);
	}

	public void ShowGemsShop()
	{
		EventDelegate.Callback showMyShop = ShowMyShop;
		UIShop.ShowGemsShop(showMyShop);
	}

	IEnumerator PrepareOnlinePurchase()
	{
		// Only coin, gem and energy products have store purchases; any other type ends at once.
		switch(type)
		{
			case ShopItemType.Coin:
				yield return StartCoroutine(BillingManager.instance.BuyCoins(this));
				break;
			case ShopItemType.Gem:
				yield return StartCoroutine(BillingManager.instance.BuyGems(this));
				break;
			case ShopItemType.Energy:
				yield return StartCoroutine(BillingManager.instance.BuyEnergy(this));
			break;
		}

		yield break;
	}

	/// <summary>
	/// Runs the local purchase for the slot's type and finishes when it does; Gem has no case here,
	/// so a Gem slot does nothing.
	/// </summary>
	public IEnumerator ProcessLocalPurchase()
	{
		switch(type)
		{
			case ShopItemType.Coin:
				yield return StartCoroutine(ProcessCoinsPurchaseCoroutine());
				break;
			case ShopItemType.Card:
				yield return StartCoroutine(ProcessCardPurchaseCoroutine());
				break;
			case ShopItemType.Ticket:
				yield return StartCoroutine(ProcessTicketPurchaseCoroutine());
				break;
			case ShopItemType.Key:
				yield return StartCoroutine(ProcessKeyPurchaseCoroutine());
				break;
			case ShopItemType.GoldenKey:
				yield return StartCoroutine(ProcessGoldenKeyPurchaseCoroutine());
				break;
			case ShopItemType.Magnifier:
				yield return StartCoroutine(ProcessMagnifierPurchaseCoroutine());
				break;
			case ShopItemType.Energy:
				yield return StartCoroutine(ProcessStaminaPurchaseCoroutine());
				break;
		}

		yield break;
	}

	IEnumerator ProcessCoinsPurchaseCoroutine()
	{
		// Spends gems to get coins. In SERVER_MODE the transaction is awaited before local totals
		// change; otherwise it runs alongside and the totals change at once. The other Process
		// coroutines follow the same pattern.
		if(ServerSettings.SERVER_MODE)
		{
			yield return StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.Coin, productValue, -1));
		}
		else
		{
			StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.Coin, productValue, -1));
		}

		CoinsGemsManager.SpendGems(gemsCost);
		CoinsGemsManager.GainCoins(productValue);

		UIConfirm.Show(UIConfirm.Type.Normal, 
			StringHelper.Localize("Purchase Succeed"), 
			StringHelper.Localize("You now have {0} {1}. Happy shopping!", CoinsGemsManager.GetCoins().ToString(), StringHelper.Localize("coins")),
			3);

		GameAnalytics.BuyCoinsEvent(productValue, gemsCost);
		
		yield break;
	}

	IEnumerator ProcessCardPurchaseCoroutine()
	{
		// A gem price marks this as the gold card machine.
		bool isGoldCard = gemsCost > 0;

		// With a full library nothing is bought. The player is asked to extend the bag by enough
		// slots for one more card; for example, 50 cards in a 50-slot bag asks for 1.
		if(CardLibrary.isFull)
		{
			UILoadingDialogue.Hide();
			UIExtendBag.AskExtendBag(CardLibrary.itemsTotal - CharacterBag.bagSize + 1);
			UIShop.Hide();
			yield break;
		}

		string result = string.Empty;
		int newCardId = 1;

		// A productValue of 1 buys one card; any other value takes the ten-card branch.
		if(productValue == 1)
		{
			if(isGoldCard)	// Buy Gold Card
			{
				bool isTutorialCard = false;
				// During the buy-card tutorial, the card is chosen by the player's color; a result
				// of -1 falls through to the normal gold purchase.
				if(TutorialManager.isBuyCardTutorialRunning)
				{
					newCardId = TutorialManager.GetTutorialCardByPlayerColor();
					if(newCardId != -1)
					{
						StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Coin, coinsCost, -1, ShopItemType.Card, 1, newCardId));
						isTutorialCard = true;
					}
				}

				if(!isTutorialCard)
				{
					if(ServerSettings.SERVER_MODE)
					{
						// The server's reply is parsed as the new card's ID.
						yield return StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.Card, 1, -1, value => { result = value; }));
						newCardId = CSVHelper.GetInt(result);
					}
					else
					{
						// Offline, the card is rolled locally and its ID is sent with the
						// transaction.
						newCardId = CardGameItem.CreateRandom(true).baseItemID;
                        StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.Card, 1, newCardId));
					}
				}

				CoinsGemsManager.SpendGems(gemsCost);

				MissionManager.DoMission(MissionExcuteKeyword.CardMission, CardMissionObject.BuyGold, 1);
				GameAnalytics.BuyOneGoldCardEvent(gemsCost);
			}
			else	// Buy Normal Card
			{
				if(ServerSettings.SERVER_MODE)
				{
					yield return StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Coin, coinsCost, -1, ShopItemType.Card, 1, -1, value => { result = value; }));
					newCardId = CSVHelper.GetInt(result);
				}
				else
				{
					newCardId = CardGameItem.CreateRandom(false).baseItemID;
                    StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Coin, coinsCost, -1, ShopItemType.Card, 1, newCardId));
				}

				CoinsGemsManager.SpendCoins(coinsCost);

				MissionManager.DoMission(MissionExcuteKeyword.CardMission, CardMissionObject.BuyNormal, 1);
				GameAnalytics.BuyOneNormalCardEvent(coinsCost);
			}

			// Every path yields a card ID, which is turned into an item, equipped and shown in the
			// card machine.
			shopItem = CardGameItem.CreateNewItem(newCardId);
        	CardLibrary.Equip(shopItem);
        	UIShop.ToggleCardMachine();

        	GameAnalytics.BuyCardColorEvent(shopItem.baseItem.color);
		}
		else
		{
			shopItem = null;
			// A fresh array, so entries from the previous pack are not reused.
			shopTenItems = new CardGameItem[10];

			if(ServerSettings.SERVER_MODE)
			{
				// Pays with coins when coinsCost is above zero and with gems otherwise; the reply
				// is expected to hold ten comma-separated card IDs.
				yield return StartCoroutine(ServerManager.instance.PostShopTransaction((coinsCost > 0 ? ShopItemType.Coin : ShopItemType.Gem) ,coinsCost > 0 ? coinsCost : gemsCost, -1, 
																						ShopItemType.Card, 10, -1, value => { result = value; }));
			}
			else
			{
				// Builds the same comma-separated form locally, such as "12,7,...,30", so both
				// paths share the parsing below.
				for(int i = 0; i < 10; ++i)
				{
					if(i != 0) result += ",";
					result += CardGameItem.CreateRandom(isGoldCard).baseItemID.ToString();
				}
			}

			// ","[0] is the comma character; resultSplit must hold at least ten entries for the
			// loop below.
			string[] resultSplit = result.Split(","[0]);

			UIShop.ToggleCardMachine();

			if(coinsCost > 0)
			{
				CoinsGemsManager.SpendCoins(coinsCost);
			}
			else
			{
				CoinsGemsManager.SpendGems(gemsCost);
			}

			for(int i = 0; i < 10; ++i)
			{
				newCardId = CSVHelper.GetInt(resultSplit[i]);
				shopTenItems[i] = CardGameItem.CreateNewItem(newCardId);

				// Each card is equipped with the second argument set to false, unlike the
				// single-card path.
				CardLibrary.Equip(shopTenItems[i], false);

				if(coinsCost > 0)
				{
					MissionManager.DoMission(MissionExcuteKeyword.CardMission, CardMissionObject.BuyNormal, 10);
                    GameAnalytics.BuyTenNormalCardEvent(coinsCost);
				}
				else if(gemsCost > 0)
				{
					MissionManager.DoMission(MissionExcuteKeyword.CardMission, CardMissionObject.BuyGold, 10);
					GameAnalytics.BuyTenGoldCardEvent(gemsCost);
				}

				GameAnalytics.BuyCardColorEvent(shopTenItems[i].baseItem.color);
			}

			// Medal progress for the seven card collections is written one after another, each one
			// awaited.
			yield return StartCoroutine(MedalManager.instance.WriteProgress(MedalID.CardsCollection_Rare));
	        yield return StartCoroutine(MedalManager.instance.WriteProgress(MedalID.CardsCollection_Common));
	        yield return StartCoroutine(MedalManager.instance.WriteProgress(MedalID.CardsCollection_Blue));
	        yield return StartCoroutine(MedalManager.instance.WriteProgress(MedalID.CardsCollection_Red));
	        yield return StartCoroutine(MedalManager.instance.WriteProgress(MedalID.CardsCollection_Green));
	        yield return StartCoroutine(MedalManager.instance.WriteProgress(MedalID.CardsCollection_Yellow));
	        yield return StartCoroutine(MedalManager.instance.WriteProgress(MedalID.CardsCollection_Black));
		}

		// Runs after both single and ten-card purchases, but not after the full-library exit.
		CardLibrary.UpdateCardsTotal();

		yield break;
	}

	IEnumerator ProcessTicketPurchaseCoroutine()
	{
		// Tickets are bought only when productName is set, because it supplies both the world ID
		// sent to the server and the ticket counted locally.
		if(!string.IsNullOrEmpty(productName))
		{
			if(ServerSettings.SERVER_MODE)
			{
				yield return StartCoroutine(ServerManager.instance.PostShopTransaction(coinsCost > 0 ? ShopItemType.Coin : ShopItemType.Gem ,coinsCost > 0 ? coinsCost : gemsCost, -1, 
																						ShopItemType.Ticket, 1, LandsGenerator.GetWorldID(productName)));
			}
			else
			{
				StartCoroutine(ServerManager.instance.PostShopTransaction(coinsCost > 0 ? ShopItemType.Coin : ShopItemType.Gem ,coinsCost > 0 ? coinsCost : gemsCost, -1, 
                                                                                        ShopItemType.Ticket, 1, LandsGenerator.GetWorldID(productName)));
			}

			// The currency follows the same rule as the transaction above: coins when coinsCost is
			// above zero, gems otherwise.
			if(coinsCost > 0)
			{
				CoinsGemsManager.SpendCoins(coinsCost);
			}
			else
			{
				CoinsGemsManager.SpendGems(gemsCost);
			}

			TicketDatabase.AddTicket(productName);

			UIConfirm.Show(UIConfirm.Type.Normal, 
				StringHelper.Localize("Purchase Succeed"), 
				StringHelper.Localize("You now have {0} {1} {2}. Happy shopping!", TicketDatabase.numTickets[productName].ToString(), StringHelper.Localize(StringHelper.UCFirst(productName)),
					StringHelper.LocalizePlural("ticket", TicketDatabase.numTickets[productName])),
				3);

			GameAnalytics.BuyTicketEvent(productName, coinsCost, gemsCost);
		}

		yield break;
	}

	IEnumerator ProcessKeyPurchaseCoroutine()
	{
		if(ServerSettings.SERVER_MODE)
		{
			yield return StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Coin, coinsCost, -1, ShopItemType.Key, productValue, -1));
		}
		else
		{
			StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Coin, coinsCost, -1, ShopItemType.Key, productValue, -1));
		}

		CoinsGemsManager.SpendCoins(coinsCost);

		// Keys are bought with coins; golden keys, magnifiers and energy below use gems.
		TreasureDatabase.numKeys += productValue;

		UIConfirm.Show(UIConfirm.Type.Normal, 
			StringHelper.Localize("Purchase Succeed"), 
			StringHelper.Localize("You now have {0} {1}. Happy shopping!", TreasureDatabase.numKeys.ToString(), StringHelper.LocalizePlural("key", TreasureDatabase.numKeys)),
			3);

		GameAnalytics.BuyKeyEvent(coinsCost);

		yield break;
	}

	IEnumerator ProcessGoldenKeyPurchaseCoroutine()
	{
		if(ServerSettings.SERVER_MODE)
		{
			yield return StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.GoldenKey, productValue, -1));
		}
		else
		{
			StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.GoldenKey, productValue, -1));
		}

		CoinsGemsManager.SpendGems(gemsCost);

		TreasureDatabase.numGoldenKeys += productValue;

		UIConfirm.Show(UIConfirm.Type.Normal, 
			StringHelper.Localize("Purchase Succeed"), 
			StringHelper.Localize("You now have {0} {1}. Happy shopping!", TreasureDatabase.numGoldenKeys.ToString(), StringHelper.LocalizePlural("golden key", TreasureDatabase.numGoldenKeys)),
			3);

		GameAnalytics.BuyGoldKeyEvent(gemsCost);

		yield break;
	}

	IEnumerator ProcessMagnifierPurchaseCoroutine()
	{
		if(ServerSettings.SERVER_MODE)
		{
			yield return StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.Magnifier, productValue, -1));
		}
		else
		{
			StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.Magnifier, productValue, -1));
		}

		CoinsGemsManager.SpendGems(gemsCost);

		TreasureDatabase.numMagnifiers += productValue;

		UIConfirm.Show(UIConfirm.Type.Normal, 
			StringHelper.Localize("Purchase Succeed"), 
			StringHelper.Localize("You now have {0} {1}. Happy shopping!", TreasureDatabase.numMagnifiers.ToString(), StringHelper.LocalizePlural("magnifier", TreasureDatabase.numMagnifiers)),
			3);

		GameAnalytics.BuyMagnifierEvent(gemsCost);

		yield break;
	}

	IEnumerator ProcessStaminaPurchaseCoroutine()
	{
		if(ServerSettings.SERVER_MODE)
		{
			yield return StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.Energy, productValue, -1));
		}
		else
		{
			StartCoroutine(ServerManager.instance.PostShopTransaction(ShopItemType.Gem, gemsCost, -1, ShopItemType.Energy, productValue, -1));
		}

		CoinsGemsManager.SpendGems(gemsCost);

		// Energy is added through StaminaManager, and the message then shows its currentStamina.
		StaminaManager.AddStamina(productValue);

		UIConfirm.Show(UIConfirm.Type.Normal, 
			StringHelper.Localize("Purchase Succeed"), 
			StringHelper.Localize("You now have {0} {1}. Happy shopping!", StaminaManager.currentStamina.ToString(), StringHelper.Localize("energy")),
			3);

		GameAnalytics.BuyEnergyEvent(productValue, gemsCost);

		yield break;
	}
}
