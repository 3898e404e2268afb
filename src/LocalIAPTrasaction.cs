/*
 * A purchase record kept as a value struct that round-trips through a pipe-separated string and
 * can also be rendered as checksum input or as URL query fragments. The string constructor reads
 * fields in the order playerPrefsString writes them, while the other constructor stamps server
 * time and starts unpaid.
 */
using System;
using UnityEngine;

public struct LocalIAPTrasaction
{
	public float price;
	public string currency;
	public string iapId;
	public ShopItemType shopItemType;
	public int amount;
	public int targetId;
	public bool paid;
	public string dateCreated;
	
	public LocalIAPTrasaction(string s)
	{
		// Needs at least eight fields; a shorter string throws IndexOutOfRangeException at the
		// first missing index, and fields past the eighth are ignored.
		string[] ss = s.Split(new char[] {'|'});
		int idx = 0;
		this.price = CSVHelper.GetFloat(ss[idx++], 0f);
		this.currency = ss[idx++];
		this.iapId = ss[idx++];
		this.shopItemType = (ShopItemType) CSVHelper.GetInt(ss[idx++], 0);
		this.amount = CSVHelper.GetInt(ss[idx++], 0);
		this.targetId = CSVHelper.GetInt(ss[idx++], 0);
		this.paid = CSVHelper.GetBool(ss[idx++]);
		this.dateCreated = ss[idx++];
	}
	
	public LocalIAPTrasaction(float price, string currency, string iapId, ShopItemType shopItemType, int amount, int targetId)
	{
		this.price = price;
		this.currency = currency;
		this.iapId = iapId;
		this.shopItemType = shopItemType;
		this.amount = amount;
		this.targetId = targetId;
		this.paid = false;
		this.dateCreated = ServerManager.serverTime.ToString("yyyy-MM-dd HH:mm:ss");
	}
	
	public override string ToString()
	{
		return String.Format("[LocalIAPTrasaction: price={0}, currency={1}, iapId={2}, shopItemType={3}, amount={4}, targetId={5}, paid={6}, dateCreated={7}]", price, currency, iapId, shopItemType, amount, targetId, paid, dateCreated);
	}
	
	public string playerPrefsString
	{
		get
		{
			// Starting with string.Empty makes every + a string concatenation, so each '|' is
			// appended as text instead of being added to price as a number.
			return string.Empty+price+'|'+currency+'|'+iapId+'|'+(int)shopItemType+'|'+amount+'|'+targetId+'|'+(paid?"1":"0")+'|'+dateCreated;
		}
	}
	
	public string checksumRaw
	{
		get
		{
			return string.Empty+price+currency+iapId+(int)shopItemType+amount+targetId+(paid?"1":"0")+dateCreated;
		}
	}
	
	public string url
	{
		get
		{
			// The [] keys let several records be appended into one query as arrays; only
			// dateCreated is escaped, since its format holds a space and colons.
			return "&price[]="+price+"&currency[]="+currency+"&iap_id[]="+iapId+"&shop_items_id[]="+(int)shopItemType+"&amount[]="+amount+"&target_id[]="+targetId+"&paid[]="+(paid?"1":"0")+"&date_created[]="+WWW.EscapeURL(dateCreated);
		}
	}
}
