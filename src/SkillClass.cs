/*
 * Two skill classes: Special is zero and Normal is one.
 */
using UnityEngine;

public enum SkillClass{
	Special,
	Normal,
}
