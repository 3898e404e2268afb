/*
 * Summons a cannon 50 units ahead of the character, never over a gap. It then raises the cannon's
 * CannonAI height by the item bonus, which is level times the upgrade multiplier.
 */
using UnityEngine;

public class Cannon : Summon {

	CannonAI ai;

	Vector3 RAYCAST_POS_OFFSET = new Vector3(50, 5, 0);

	protected override string prefabName{ get{ return "Cannon"; }}

	void Awake()
	{
		spawnPosOffset = new Vector3(50, 0, 0);
		doNotSpawnOnGap = true;
	}

	protected override void DoSkill()
	{
		RenewSpawnOffset();

		base.DoSkill();
		ToggleBridgeCoroutine(1.5f);
		ai = summonTrans.GetComponentInChildren<CannonAI>();
		ai.height += effectValue;
	}

	protected override float GetEffectValue()
	{
		return item.level * item.baseItem.upgradeEffectMultiplier;
	}

	public override string GetBonusValueString()
	{
		// The bonus is shown floored, so 2.7 reads as 2.
		return Mathf.FloorToInt(GetEffectValue()).ToString();
	}
}
