/*
 * Marked Serializable so Unity can store its two public float fields.
 */
using UnityEngine;

[System.Serializable]
public struct FanPower
{
	public float range;
	public float slowAmount;
}
