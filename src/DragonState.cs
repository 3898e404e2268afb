/*
 * Seven dragon behavior states; StompAttack, not Idle, is zero and the default.
 */
using UnityEngine;

public enum DragonState {

	StompAttack,
	BreatheLand,
	BreatheAir,
	Chase,
	Idle,
	Land,
	Hurt,
}
