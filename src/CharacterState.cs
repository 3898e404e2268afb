/*
 * Thirteen character states numbered from zero; Idle is the default value.
 */
using UnityEngine;

public enum CharacterState{
	Idle,
	Walking,
	Running,
	Jumping,
	Stunned,
	Dying,
	Prepare,
	Attack,
	Boosting,
	Impact,
	Dead,
	Hold,
	Reviving
}
