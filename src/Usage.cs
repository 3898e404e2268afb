/*
 * Values start at 1, so zero matches no named member.
 */
using UnityEngine;

public enum Usage
{
    CardUpgrade = 1,
    CharacterPowerupsReset,
    Revive,
    OpenTreasure,
	PetLevelUp,
	CharacterLevelMax,
	RevivePack,
}
