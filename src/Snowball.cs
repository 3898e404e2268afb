/*
 * Multicast shock spell cast over 0.8 seconds, with bullets reaching 250 units and a bullet
 * encounter count of 1.
 */
using UnityEngine;

public class Snowball : Spell
{
	protected override string prefabName {
		get {
			return "Snowball";
		}
	}

	void Awake() 
	{
		castingDuration = .8f;
		numBulletEncounter = 1;
		bulletDistance = 250;

		isShock = true;
		multicast = true;
	}
}
