using UnityEngine;

/// <summary>
/// The shop's characters page: one character at a time, browsed with next and previous, with a
/// detail board for its description and skills. A character is bought with gems or coins, or as
/// an in-app purchase through BillingManager; an owned one can be made the active character.
/// </summary>
public class UICharacterShop : MonoBehaviour {
	public static UICharacterShop instance;

	public GameObject detailBoardGO;
	public GameObject buyButtonGO;
	public GameObject useButtonGO;
	public GameObject activeGO;
	public GameObject costGemsGO;
	public GameObject costCoinsGO;
	public UITexture iconTexture;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel costLabel;
	public UILabel descriptionLabel;
	public UILabel skillLabel;

	private int index;

	Character character {
		get { return CharacterDatabase.GetItemByIndex(index); }
	}

	void Awake() {
		instance = this;
	}

	void OnEnable() {
		// Opens on the active character.
		index = CharacterManager.activeCharacter.index;
		UpdatePage();
	}

	public void ShowNext() {
		index = (index + 1) % CharacterDatabase.itemsTotal;
		HideCharacterDetailBoard();
		UpdatePage();
	}

	public void ShowPrevious() {
		index = (index + CharacterDatabase.itemsTotal - 1) % CharacterDatabase.itemsTotal;
		HideCharacterDetailBoard();
		UpdatePage();
	}

	void UpdatePage() {
		Character c = character;
		bool isActive = c.id == CharacterManager.activeCharacterId;

		nameLabel.text = StringHelper.Localize(c.name);
		levelLabel.text = StringHelper.Localize("Level {0}", string.Empty + c.level);
		iconTexture.mainTexture = c.iconTexture;

		buyButtonGO.SetActive(!c.owned && !c.isNotForSale);
		useButtonGO.SetActive(c.owned && !isActive);
		activeGO.SetActive(c.owned && isActive);

		// An in-app purchase shows its price string and no currency icon.
		costLabel.gameObject.SetActive(!c.owned && !c.isNotForSale);
		costLabel.text = c.costString;
		costGemsGO.SetActive(!c.owned && !c.isIAP && c.costType == ShopItemType.Gem);
		costCoinsGO.SetActive(!c.owned && !c.isIAP && c.costType == ShopItemType.Coin);
	}

	public void ShowCharacterDetailBoard() {
		Character c = character;
		descriptionLabel.text = StringHelper.Localize(c.description);
		skillLabel.text = c.skill;
		detailBoardGO.SetActive(true);
	}

	public void HideCharacterDetailBoard() {
		detailBoardGO.SetActive(false);
	}

	public void Buy() {
		Character c = character;
		if (c.owned || c.isNotForSale) return;

		if (c.isIAP) {
			// On BillingManager, so the purchase goes on if the shop is closed meanwhile.
			BillingManager.instance.StartCoroutine(BillingManager.instance.BuyCharacter(c));
			return;
		}

		bool isGems = c.costType == ShopItemType.Gem;
		UIConfirm.Show(ConfirmBuy, null, isGems ? UIConfirm.Type.Gem : UIConfirm.Type.Coin,
			StringHelper.Localize("Buy Character"),
			StringHelper.Localize("Buy {0} for {1} {2}?", new string[] {
				StringHelper.Localize(c.name), string.Empty + c.costAmount,
				StringHelper.Localize(isGems ? "Higgs Bosons" : "coins") }),
			0, c.costAmount);
	}

	public void ConfirmBuy() {
		Character c = character;
		if (c.owned) return;

		if (c.costType == ShopItemType.Gem) {
			if (!CoinsGemsManager.CheckGems(c.costAmount)) {
				UIConfirm.ShowNoGems(UIShop.ShowGemsShop, null, c.costAmount);
				return;
			}
			CoinsGemsManager.SpendGems(c.costAmount);
		} else if (c.costType == ShopItemType.Coin) {
			if (!CoinsGemsManager.CheckCoins(c.costAmount)) {
				UIConfirm.ShowNoCoins(UIShop.ShowCoinsShop);
				return;
			}
			CoinsGemsManager.SpendCoins(c.costAmount);
		} else {
			return;
		}

		CharacterManager.ObtainCharacter(c);
		GameAnalytics.BuyCharacterEvent(c.id, c.costType, c.costAmount);
		ServerManager.StartPostShopTransaction(c.costType, c.costAmount, 0, ShopItemType.Character, 1, c.id);
		UpdatePage();
	}

	/// <summary>
	/// Makes the shown character, if owned, the active one.
	/// </summary>
	public void Use() {
		Character c = character;
		if (!c.owned) return;

		CharacterManager.activeIndex = c.index;
		CharacterManager.ResetCharacter();
		ServerManager.instance.StartCoroutine(ServerManager.instance.PostActiveCharacter());
		UpdatePage();
	}
}
