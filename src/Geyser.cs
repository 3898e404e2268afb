using UnityEngine;

/// <summary>
/// Blue card skill: a geyser bursts out of the ground ahead of the character, under the monsters
/// there, and is removed when its animation ends. Never placed over a gap.
/// </summary>
public class Geyser : SummonOnEnemy
{
	protected override string prefabName
	{
		get { return "Geyser"; }
	}

	protected void Awake()
	{
		castingDuration = 0.5f;
		isShock = true;
		doNotSpawnOnGap = true;
		doUpdateSkillDamage = true;
		destructAfterPlay = true;
	}
}
