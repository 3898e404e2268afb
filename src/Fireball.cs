using UnityEngine;

/// <summary>
/// Red card spell: a fireball flies ahead and bursts on the first monster it hits; higher card
/// levels cast several, 0.1 s apart.
/// </summary>
public class Fireball : Spell
{
	protected override string prefabName
	{
		get { return "Fireball"; }
	}

	protected virtual void Awake()
	{
		castingDuration = 0.8f;
		numBulletEncounter = 1;
		bulletDistance = 250;
		isShock = true;
		multicast = true;
	}
}
