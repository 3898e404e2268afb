using UnityEngine;

/// <summary>
/// How many cards the library holds. Saved in PlayerPrefs under "BagSize"; the server's player
/// record sets it on login, and gems extend it.
/// </summary>
public class CharacterBag {
	public const int DEFAULT_BAG_SIZE = 20;
	/// <summary>
	/// Gems for each extra slot, the price UIExtendBag asks for.
	/// </summary>
	public const int GEMS_PER_SLOT = 50;
	private const string KEY_BAG_SIZE = "BagSize";

	private static int _bagSize = -1;

	/// <summary>
	/// Read once from PlayerPrefs (DEFAULT_BAG_SIZE when unset); setting it saves it.
	/// </summary>
	public static int bagSize
	{
		get
		{
			if (_bagSize < 0)
				_bagSize = PlayerPrefs.GetInt(KEY_BAG_SIZE, DEFAULT_BAG_SIZE);
			return _bagSize;
		}
		set
		{
			_bagSize = Mathf.Max(0, value);
			PlayerPrefs.SetInt(KEY_BAG_SIZE, _bagSize);
		}
	}

	/// <summary>
	/// "size|", e.g. "20|".
	/// </summary>
	public static string validateChecksumStr
	{
		get { return bagSize + "|"; }
	}

	/// <summary>
	/// Adds UIExtendBag.extendAmount slots for GEMS_PER_SLOT gems each (UIExtendBag has checked the
	/// gems), records the purchase with the server and rebuilds the library view.
	/// </summary>
	public static void ExtendBag()
	{
		int amount = Mathf.Max(1, UIExtendBag.extendAmount);
		int costGems = GEMS_PER_SLOT * amount;

		CoinsGemsManager.SpendGems(costGems);
		bagSize += amount;

		ServerManager.StartPostShopTransaction(ShopItemType.Gem, costGems, -1, ShopItemType.ExtendBag, amount, -1);

		if (UILibrary.instance != null)
			UILibrary.instance.Reset();
	}

	public static void StaticReset()
	{
		_bagSize = -1;
	}
}
