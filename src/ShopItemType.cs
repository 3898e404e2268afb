/*
 * Shop item kinds start with Coin at zero; None sits last at 22, so the default value is Coin.
 */
using UnityEngine;

public enum ShopItemType {
	Coin,
    Gem,
    Clothing,
    Card,
    Ticket,
    Key,
    GoldenKey,
    Magnifier,
    Energy,
    Treasure,
    Pet,
    Consumable,
    Character,
    TryCharacter,
    ExtendBag,
	ClothingSet,
	GiftPack,
	Usage,
	GoldenFeather,
	CharacterMaxLevel,
	Revive,
	RevivePack,
	
	None,
}
