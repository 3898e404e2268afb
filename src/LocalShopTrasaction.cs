/*
 * Records a shop trade as a from and a to item type, amount and id, plus a server-time stamp, and
 * converts it to and from a seven-field pipe-separated string, a separator-free checksum string
 * and URL query fragments. Callers can run CheckDataValid before the string constructor so it does
 * not index past the end of the split array.
 */
using System;
using UnityEngine;

public struct LocalShopTrasaction
{
	public ShopItemType fromType;
	public int fromAmount;
	public int fromId;
	public ShopItemType toType;
	public int toAmount;
	public int toId;
	public string dateCreated;
	
	public LocalShopTrasaction(string s)
	{
		string[] ss = s.Split(new char[] {'|'});
		int idx = 0;
		// Unlike the CSVHelper parsing in the other records, int.Parse throws FormatException on
		// an empty or non-numeric field rather than falling back to a default.
		this.fromType = (ShopItemType)(int.Parse(string.Empty+ss[idx++]));
		this.fromAmount = int.Parse(string.Empty+ss[idx++]);
		this.fromId = int.Parse(string.Empty+ss[idx++]);
		this.toType = (ShopItemType)(int.Parse(string.Empty+ss[idx++]));
		this.toAmount = int.Parse(string.Empty+ss[idx++]);
		this.toId = int.Parse(string.Empty+ss[idx++]);
		this.dateCreated = ss[idx++];
	}
	
	public LocalShopTrasaction(ShopItemType fromType, int fromAmount, int fromId, ShopItemType toType, int toAmount, int toId)
	{
		this.fromType = fromType;
		this.fromAmount = fromAmount;
		this.fromId = fromId;
		this.toType = toType;
		this.toAmount = toAmount;
		this.toId = toId;
		this.dateCreated = ServerManager.serverTime.ToString("yyyy-MM-dd HH:mm:ss");
	}
	
	public static bool CheckDataValid(string data)
	{
		string[] ss = data.Split(new char[] {'|'});
		// Only counts fields, matching the seven the string constructor reads; "a|b|c|d|e|f|g"
		// passes here but still throws in int.Parse there.
		return (ss.Length >= 7);
	}
	
	public override string ToString()
	{
		return string.Format("[LocalShopTrasaction: fromType={0}, fromAmount={1}, fromId={2}, toType={3}, toAmount={4}, toId={5}, dateCreated={6}]", fromType, fromAmount, fromId, toType, toAmount, toId, dateCreated);
	}
	
	public string playerPrefsString
	{
		get
		{
			return string.Empty+(int)fromType+'|'+fromAmount+'|'+fromId+'|'+(int)toType+'|'+toAmount+'|'+toId+'|'+dateCreated;
		}
	}
	
	public string checksumRaw
	{
		get
		{
			// Same field order as playerPrefsString, with no separators between values.
			return string.Empty+(int)fromType+fromAmount+fromId+(int)toType+toAmount+toId+dateCreated;
		}
	}
	
	public string url
	{
		get
		{
			return "&from_shop_items_id[]="+(int)fromType+"&from_amount[]="+fromAmount+"&from_id[]="+fromId+"&to_shop_items_id[]="+(int)toType+"&to_amount[]="+toAmount+"&to_id[]="+toId+"&date_created[]="+WWW.EscapeURL(dateCreated);
		}
	}
}
