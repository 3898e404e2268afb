/*
 * Three curse kinds; Slow is zero and therefore the default value.
 */
using UnityEngine;

public enum CurseType{
	Slow,
	NoJump,
	Silence,
}
