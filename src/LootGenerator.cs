/*
 * Turns a pickup into a concrete loot kind when Initialize is called. _RANDOM is resolved by a
 * weighted roll over the kinds below _LastDoNotUse. Each kind sets the collide type, the collected
 * value, the sprite and the scale. The pickup spends half a second on the Etheral layer before
 * joining Loots, and can get a random launch impulse.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class LootGenerator : CollidableObjects
{
	public LootType 	lootType = LootType._RANDOM;
	
	public int[] 		lootItemIDs = new int[0];
	public 	bool		isUseGravity = false;
	public 	bool		isAddForce = false;

	public enum LootType
	{
		Cryon,
		Coin,
		MoneyBagSmall,
		MoneyBagMedium,
		MoneyBagBig,
		Card,
		_LastDoNotUse,
		_RANDOM,
		GEM,
		Candy
	}
	
	/// <summary>
	/// -1 means the weight total has not been computed; once computed, it is cached statically.
	/// </summary>
	private static float totalLootChance = -1;
	
	private int 				_gold;
	private CardGameItem 		_item;
	
	public CardGameItem lootedItem
	{
		get { return _item; }
	}
	
	public int lootedGold
	{
		get { return _gold; }
	}
	
	private static float totalLootChanceGet
	{
		get
		{
			if(totalLootChance == -1)
			{
				float result = 0;
				// Sums only the kinds below _LastDoNotUse: 80+20+10+3+1+0 = 114. GEM and Candy are
				// never rolled.
				for(int i = 0; i < (int)LootType._LastDoNotUse; ++i)
				{
					result += GetLootChance((LootType)i);
				}
				totalLootChance = result;
			}
			
			return totalLootChance;
		}
	}
	
	private static float GetLootChance(LootType lootType)
	{
		switch(lootType)
		{
			case LootType.Cryon:
				return 80f;
			case LootType.Coin:
				return 20f;
			case LootType.MoneyBagSmall:
				return 10f;
			case LootType.MoneyBagMedium:
				return 3f;
			case LootType.MoneyBagBig:
				return 1f;
			case LootType.Card:
				return 0f;
			default:
				return 0;
		}
	}
	
	private LootType RandomLootType()
	{
		float rand = Random.value;
		float lootChanceDelt = 0;
		
		for(int i = 0; i < (int)LootType._LastDoNotUse; ++i)
		{
			// Cumulative shares over the weights. For example, rand 0.75 passes Cryon's 80/114 ≈
			// 0.702, and then Coin's share brings the total to about 0.877, so Coin is returned.
			lootChanceDelt += GetLootChance((LootType)i) / totalLootChanceGet;
			if(rand <= lootChanceDelt)
			{
				return (LootType)i;
			}
		}
		
		// Coin is the fallback if rounding leaves the running sum just below rand.
		return LootType.Coin;
	}
	
	private CardBaseItem RandomInvBaseItem()
	{
		// lootItemIDs must be non-empty; the integer Random.Range excludes its upper bound.
		int chosenIdx = Random.Range(0, lootItemIDs.Length);
		return CardDatabase.GetItem (lootItemIDs [chosenIdx]);
	}
	
	IEnumerator EtheralDelay () 
	{
		gameObject.layer = LayerMask.NameToLayer("Etheral");
		yield return new WaitForSeconds(0.5f);
		gameObject.layer = LayerMask.NameToLayer("Loots");
	}
	
	public void Initialize()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		
		// The rolled kind overwrites lootType, so a later Initialize keeps the same kind.
		if(lootType == LootType._RANDOM)
		{
			lootType = RandomLootType();
		}

		// Scale is reset first so the money bag multipliers apply to 1: small 2, medium 2.5, big
		// 3. Card has no case and keeps its previous collide type, value and sprite.
		transform.localScale = Vector3.one;
		
		StartCoroutine(EtheralDelay());
		switch(lootType)
		{
			case LootType.Cryon:
			{
				collideType  = CollideType.Particle;
				collectedValue = 1;
				sprite.SetSprite("coin_1");
				transform.localScale = Vector3.one;
			}
			break;
			
			case LootType.Coin:
			{
				collideType  = CollideType.Coin;
				collectedValue = 1;
				sprite.SetSprite("Coin");
				transform.localScale = Vector3.one;
			}
			break;
			
			case LootType.MoneyBagSmall:
			case LootType.MoneyBagMedium:
			case LootType.MoneyBagBig:
			{
				collideType  = CollideType.Coin;
				sprite.SetSprite("moneyBag");
				
				if(lootType == LootType.MoneyBagSmall)
				{
					collectedValue = 5;
					transform.localScale *= 2f;
				}
				else if(lootType == LootType.MoneyBagMedium)
				{
					transform.localScale *= 2.5f;
					collectedValue = 10;
				}
				else
				{
					transform.localScale *= 3.0f;
					collectedValue = 20;
				}
			}
			break;
		case LootType.GEM:
		{
			collideType  = CollideType.Gem;
			collectedValue = 1;
			sprite.SetSprite("Gem");
			transform.localScale = Vector3.one*2.5f;
		}
		break;
		case LootType.Candy:
			{
				collideType  = CollideType.Candy;
				collectedValue = 1;
				// The integer Random.Range returns 0, 1 or 2.
				int i = Random.Range(0,3);
				switch(i)
				{
				case 0: sprite.SetSprite("Icecream");
					break;
				case 1: sprite.SetSprite("CandyBrownO");
					break;
				case 2: default: sprite.SetSprite("Donut");
					break;
				}
				transform.localScale = Vector3.one*2.5f;
			}
		break;
		}
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.useGravity = isUseGravity;
		// Impulse x is walkSpeed plus 0 to 69, and y is 150 to 219, since the integer upper bounds
		// are exclusive.
		if(isAddForce)
		rigidbody.AddForce(new Vector3(MainCharacter.bc.walkSpeed + Random.Range(0, 70), Random.Range(150, 220), 0), ForceMode.Impulse);

	}
}
