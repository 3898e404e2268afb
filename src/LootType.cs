/*
 * Three loot kinds; Particles is zero and therefore the default.
 */
using UnityEngine;

public enum LootType{
	
	Particles,
	Coins,
	MilkBottle,
}
