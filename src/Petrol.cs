/*
 * Passive boost for same-color spells. While active, each spell's bullet distance grows by 20%,
 * non-penetrating spells become penetrating, and spells with a positive bullet encounter count
 * gain effectValue more encounters. Reset undoes each change, restoring penetration only on the
 * spells this skill switched on.
 */
using System.Collections.Generic;
using UnityEngine;
using iutil;

public class Petrol : Skill
{
	List<Spell> nonPenetrableSkillList = new List<Spell>();

	protected override void StartPassiveSkill()
	{
		nonPenetrableSkillList.Clear();
		foreach (Skill skill in sameColorSkillList) {
			if (skill is Spell) {
				Spell spell = skill as Spell;
				spell.bulletDistance *= 1.2f;
				if (!spell.penetrate) {
					spell.penetrate = true;
					nonPenetrableSkillList.Add(spell);
				}
				if (spell.numBulletEncounter > 0) {
					spell.numBulletEncounter += (int) effectValue;
				}
			}
		}
	}

	protected override void Reset()
	{
		if (SkillManager.instance.debugMode) {
			Debug.Log("Petrol::Reset()");
		}

		foreach (Skill skill in sameColorSkillList) {
			if (skill is Spell) {
				Spell spell = skill as Spell;
				if (SkillManager.instance.debugMode) {
					Debug.Log("Petrol::Reset() >> Reset spell: " + spell.item.baseItem.skill);
				}
				spell.bulletDistance /= 1.2f;
				if (spell.numBulletEncounter > 0) {
					spell.numBulletEncounter -= (int) effectValue;
				}
			}
		}
		foreach (Spell spell in nonPenetrableSkillList) {
			spell.penetrate = false;
		}
		base.Reset();
	}

	protected override float GetEffectValue()
	{
		// The effect is the floored upgrade bonus plus one, so level 3 with multiplier 0.5 gives
		// floor(1.5) + 1 = 2.
		return Mathf.FloorToInt(item.level * item.baseItem.upgradeEffectMultiplier) + 1;
	}

	public override string GetBonusValueString()
	{
		return GetEffectValue().ToString();
	}
}
