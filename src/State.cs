/*
 * Six behavior states numbered from zero; Idle is the default.
 */
using UnityEngine;

public enum State {
	
	Idle,
	MeleeAttack,
	RangeAttack,
	Approaching,
	MovingBack,
	Chase,
}
