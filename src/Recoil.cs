/*
 * Cooldowns are saved in sameColorSkillList order when the passive starts and written back by
 * index on Reset. A scaled cooldown that is not above the skill's duration is replaced by duration
 * minus 0.25.
 */
using UnityEngine;
using System.Collections.Generic;
using iutil;

// scale same-color skills' cooldown by the effect factor
public class Recoil : Skill
{

	List<float> originalCooldowns = new List<float>();

	protected override void StartPassiveSkill()
	{
		foreach (Skill skill in sameColorSkillList) {
			originalCooldowns.Add(skill.cooldown);
			if (SkillManager.instance.debugMode) {
				Debug.Log("Recoil:StartPassiveSkill - ori cool down is " + skill.cooldown);
			}
			float newCd = skill.cooldown * effectValue;
			// With effect 0.57, a 10 s cooldown becomes 5.7. If the duration were 6, the cooldown
			// would become 5.75 instead.
			if (newCd > skill.skillDuration) {
				skill.cooldown = newCd;
			} else {
				skill.cooldown = skill.skillDuration - 0.25f;
			}
			
			if (SkillManager.instance.debugMode) {
				Debug.Log("Recoil:StartPassiveSkill - new cool down is " + skill.cooldown);
			}
		}
	}

	protected override float GetEffectValue()
	{
		// The effect falls from 0.67 by the multiplier per level, so level 1 with 0.1 gives 0.57,
		// displayed as 57%.
		return 0.67f - item.level * item.baseItem.upgradeEffectMultiplier;
	}

	protected override void Reset()
	{
		for (int i = 0; i < sameColorSkillList.Count; i++) {
			sameColorSkillList[i].cooldown = originalCooldowns[i];
		}

		base.Reset();
	}

	public override string GetBonusValueString()
	{
		return string.Format("{0:P0}.", GetEffectValue());
	}
}
