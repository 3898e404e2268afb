/*
 * Player stats source types and screen aspect ratios; Unknown is last, at five.
 */
using UnityEngine;

public enum PlayerStatsType
{
	Myself,
	Facebook,
	RandomAdded,
	Random,
	Robot,
}

public enum ScreenAspect {
	
	SixteenToTen,
	SeventeenToTen,
	SixteenToNine,
	ThreeToTwo,
	FourToThree,
	Unknown,
}
