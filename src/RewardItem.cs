using UnityEngine;
using System.Collections;

/// <summary>
/// One prize: of a lottery slot, a login gift, a quest or a redeem code. The type, amount and
/// target are what CoinsGemsManager.GainShopItem credits when the prize is collected.
/// </summary>
public class RewardItem
{
	public int id;
	public ShopItemType prizeType;
	public int prizeAmount;
	public int prizeTargetId;

	public RewardItem(ShopItemType prizeType, int prizeAmount, int prizeTargetId)
	{
		this.prizeType = prizeType;
		this.prizeAmount = prizeAmount;
		this.prizeTargetId = prizeTargetId;
	}

	/// <summary>
	/// From a server row: shop_items_id, amount, target_id, and id when the row has one.
	/// </summary>
	public RewardItem(Hashtable ht)
	{
		this.id = CSVHelper.GetInt("" + ht["id"], 0);
		this.prizeType = (ShopItemType)CSVHelper.GetInt("" + ht["shop_items_id"], (int)ShopItemType.None);
		this.prizeAmount = CSVHelper.GetInt("" + ht["amount"], 0);
		this.prizeTargetId = CSVHelper.GetInt("" + ht["target_id"], 0);
	}

	/// <summary>
	/// A row of the lottery's or the login gifts' table as they are kept, "id|type|amount|targetId";
	/// null for a short row. Its part of the table's checksum is checksumRaw.
	/// </summary>
	public static RewardItem FromRow(string row)
	{
		string[] cols = row.Split('|');
		if (cols.Length < 4)
			return null;
		RewardItem item = new RewardItem((ShopItemType)CSVHelper.GetInt(cols[1], 0), CSVHelper.GetInt(cols[2], 0), CSVHelper.GetInt(cols[3], 0));
		item.id = CSVHelper.GetInt(cols[0], 0);
		return item;
	}

	public string checksumRaw
	{
		get { return ServerHelper.GetChecksumRaw(new string[] { "" + id, "" + (int)prizeType, "" + prizeAmount, "" + prizeTargetId }); }
	}

	/// <summary>
	/// Characters are shown by their texture (iconTextrue); every other prize by a sprite.
	/// </summary>
	public bool isUseSprite
	{
		get { return prizeType != ShopItemType.Character && prizeType != ShopItemType.TryCharacter; }
	}

	public string iconSpriteName
	{
		get
		{
			switch (prizeType)
			{
				case ShopItemType.Coin:
					return "wealth_angel";
				case ShopItemType.Gem:
					return "HiggsWhole";
				case ShopItemType.Clothing:
					return "clothesRandomPortrait";
				case ShopItemType.Card:
					return "common_cards";
				case ShopItemType.Energy:
					return "main_menu_power_circle_fg";
				case ShopItemType.Consumable:
					return ConsumableItemDatabase.GetItem(prizeTargetId).iconSpriteName;
				default:
					return "common_giftbox_Outlined";
			}
		}
	}

	public Texture iconTextrue
	{
		get
		{
			if (isUseSprite) return null;
			return CharacterDatabase.GetItem(prizeTargetId).iconTexture;
		}
	}

	public override string ToString()
	{
		return string.Format("[RewardItem: id={0}, prizeType={1}, prizeAmount={2}, prizeTargetId={3}]", id, prizeType, prizeAmount, prizeTargetId);
	}
}
