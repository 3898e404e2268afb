/*
 * Three pet states; Jumping, not Grounded, is zero and the default.
 */
using UnityEngine;

public enum PetState{
	Jumping,
	Grounded,
	Airborne
}
