/*
 * Eight monster emotions; NoEmotion is zero and therefore the default.
 */
using UnityEngine;

public enum MonsterEmotion {

	NoEmotion,
	Angry,
	Shocked,
	Taunt1,
	Taunt2,
	TaunRunning,
	ShockedRunning,
	ShockedRunningSideways,
}
