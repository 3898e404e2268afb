/*
 * Holds one row of the billing product table. The constructor takes eight columns in fixed order,
 * reading each with an incrementing index, so the array must have at least eight entries. Price is
 * parsed as a float. ToString prints every field for logging.
 */
using UnityEngine;

public class LocalIAPProduct
{
	public string productId
	{
		get;
		private set;
	}
	
	public string iapId
	{
		get;
		private set;
	}
	
	public string name
	{
		get;
		private set;
	}
	
	public float price
	{
		get;
		private set;
	}

	public string andgameKey
	{
		get;
		private set;
	}
	
	public string egameKey
	{
		get;
		private set;
	}
	
	public string wogameKey
	{
		get;
		private set;
	}
	
	public string mmgameKey
	{
		get;
		private set;
	}
	
	public LocalIAPProduct(string[] data)
	{
		int i = 0;
		
		productId = data[i++];
		iapId = data[i++];
		name = data[i++];
		price = data[i++].GetFloat();
		
		andgameKey = data[i++];
		egameKey = data[i++];
		wogameKey = data[i++];
		mmgameKey = data[i++];
	}
	
	public override string ToString()
	{		
		return string.Format("[LocalIAPProduct[: productId: {0}, iapId: {1}, name: {2}, price: {3}, andgameKey: {4}, egameKey: {5}, wogameKey: {6}, mmgameKey: {7}]",
			productId, iapId, name, price, andgameKey, egameKey, wogameKey, mmgameKey);
	}
}
