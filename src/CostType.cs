/// <summary>
/// What a price is paid in. The values are the ShopItemType numbers, as the server takes them.
/// </summary>
public enum CostType
{
	Coins = ShopItemType.Coin,
	Gems = ShopItemType.Gem,
}
