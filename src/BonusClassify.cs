/*
 * Ten bonus source categories, numbered from zero in declaration order.
 */
using UnityEngine;

public enum BonusClassify
{
	StageComplete,
	DailyMission,
	Lottery,
	Medal,
	PetPurchase,
	Tutorial,
	RedeemCode,
	LoginGift,
	Quest,
	GiftPack,
}
