using UnityEngine;

/// <summary>
/// Each value is the medal's id on the server (medals_id) and in Resources/MedalDatabase.csv, so
/// the numbers are fixed rather than implicit.
/// </summary>
public enum MedalID
{
	Run_Total = 1,
	Run_OneRound = 2,
	GamePoints = 3,
	GamingTime = 4,
	PlayQuantity = 5,
	MonsterKill_Total = 6,
	MonsterKill_OneRound = 7,
	Coins_Total = 8,
	Gems_Total = 9,
	Candy_Total = 10,
	Particles_Total = 11,
	DoubleJump_Total = 12,
	DoubleJump_OneRound = 13,
	RainbowRun_Total = 14,
	RainbowRun_OneRound = 15,
	ReviveTimes_Total = 16,
	ReviveTimes_OneRound = 17,
	DieOnShark_Total = 18,
	DieOnShark_OneRound = 19,
	DieBetweenOnLand = 20,
	BlackHoleEnter = 21,
	GoldRain_Total = 22,
	CardsUse_Total = 23,
	CardsUse_OneRound = 24,
	CardsUpgrade_Total = 25,
	CardsUpgradeGold_Total = 26,
	CardsCollection_Common = 27,
	CardsCollection_Rare = 28,
	CardsCollection_Red = 29,
	CardsCollection_Yellow = 30,
	CardsCollection_Green = 31,
	CardsCollection_Blue = 32,
	CardsCollection_Black = 33,
	ClothPurchase_Total = 34,
}
