using UnityEngine;

/// <summary>
/// A price: an amount of coins or of gems (Higgs Bosons), as a pet egg or a pet upgrade costs.
/// CoinsGemsManager.CheckCost and SpendCost pay it.
/// </summary>
public class Cost
{
	public CostType type;
	public int amount;

	/// <summary>
	/// Only Coin and Gem are currencies; any other type is read as coins.
	/// </summary>
	public Cost(ShopItemType type, int amount)
	{
		if (type != ShopItemType.Coin && type != ShopItemType.Gem)
		{
			Debug.LogWarning("Cost - " + type + " is not a currency, read as coins.");
		}
		this.type = type == ShopItemType.Gem ? CostType.Gems : CostType.Coins;
		this.amount = amount;
	}

	/// <summary>
	/// The price as shown to the player, e.g. "500 coins" or "1 Higgs Boson".
	/// </summary>
	public string costStr
	{
		get
		{
			return amount + " " + StringHelper.LocalizePlural(CoinsGemsManager.GetShopItemTypeString((ShopItemType)type), amount);
		}
	}

	public override string ToString()
	{
		return string.Format("[Cost: type={0}, amount={1}]", type, amount);
	}
}
