/*
 * Six vehicle phases; Intro is zero and None is last, at five.
 */
using UnityEngine;

public enum VehicleState{
	
	Intro,
	Idle,
	Attack,
	PostAttack,
	Leave,
	None,
}
