/*
 * Monster audio cues, with NONE at zero as the default value.
 */
using UnityEngine;

public enum MonsterAudioType {

	NONE,
	Chicka_Small,
	Chicka_Normal,
	Chicka_Big,
	Chicka_Plode,
	Chicka_BigBounce,
}
