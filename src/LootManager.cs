/*
 * Collects pickups tagged Card that carry a LootGenerator. It adds their lootedItem to a static
 * list shared across instances, plays coinDisappear, and attaches fxSelfDestruct.
 */
using UnityEngine;

public class LootManager : MonoBehaviour
{
	public static BetterList<CardGameItem> lootedItems = new BetterList<CardGameItem>();
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Card")
		{
			LootGenerator item = other.GetComponent<LootGenerator>();
			if (item != null)
			{
				lootedItems.Add(item.lootedItem);
				other.GetComponent<tk2dAnimatedSprite> ().Play ("coinDisappear");
				other.gameObject.AddComponent<fxSelfDestruct> ();
			}
		}
	}
	
	
}
