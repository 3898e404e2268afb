/*
 * Holds a curse type and its duration, defaulting to Silence with a duration of 10.
 */
using UnityEngine;

public class Curse : MonoBehaviour {
	public CurseType curseType = CurseType.Silence;
	public float curseDuration = 10;

}
