/*
 * Seven card mission kinds numbered from zero; BuyNormal is the default.
 */
using UnityEngine;

public enum CardMissionObject
{
	BuyNormal,
    BuyGold,
    UpgradeAmountCards,
    UpgradeOneCardTo,
    Card_Synthesis,
	Use,
	Card_Variation,
}
