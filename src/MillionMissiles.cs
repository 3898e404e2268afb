/*
 * Missile volley of 10 plus 1.5 per card level shots, fired every 0.05 seconds.
 */
using UnityEngine;
using iutil;
using com.ootii.Messages;

public class MillionMissiles : Missile
{
	protected new void Awake()
	{
		base.Awake();
		missilesNum = Mathf.FloorToInt(cardLevel * 1.5f) + 10;
		fireRate = 0.05f;
	}
}
