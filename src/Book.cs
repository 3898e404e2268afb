/*
 * A passive skill that rescales the other non-passive skills in sameColorSkillList while it is
 * active. By default it lowers their particlesNeeded; when isBook_ExtendDuration is set and
 * shrinking is off, it raises their skillDuration instead. StartPassiveSkill saves each original
 * value in oriValues in list order, and Reset writes them back in that same order. The list must
 * therefore hold the same skills, in the same order, between the two calls.
 */
using UnityEngine;

public class Book : Skill
{
	protected bool isBook_ExtendDuration;

	protected float[] oriValues;
	protected bool isBook_ShrinkParticleNeeded = true;
	
	// Passive Skill
	protected override void StartPassiveSkill()
	{
		int arrayLength = sameColorSkillList.Count;

		// The array is sized to the whole list, but only non-passive entries are written, so
		// trailing slots can stay zero.
		oriValues = new float[arrayLength];

		int count = 0;

		foreach(Skill s in sameColorSkillList)
		{
			if(s && !s.isPassive)
			{
				if(isBook_ShrinkParticleNeeded)
				{
					if(SkillManager.instance.debugMode) {Debug.Log(s.GetType() + "==> ori particle: " + s.particlesNeeded + " effect: " + effectValue);}

					oriValues[count] = s.particlesNeeded;
					count++;
					// effectValue acts as a multiplier here: 10 particles times 0.7 rounds to 7.
					s.particlesNeeded = Mathf.RoundToInt(s.particlesNeeded * effectValue);

					if(SkillManager.instance.debugMode) {Debug.Log(s.GetType() + "==> new particle: " + s.particlesNeeded);}
				}
				else if (isBook_ExtendDuration)
				{
					if(SkillManager.instance.debugMode) {Debug.Log(s.GetType() + "==> ori skillduration: " + s.skillDuration + " effect: " + effectValue);}

					oriValues[count] = s.skillDuration;
					count++;
					// Mathf.Round gives whole seconds, so 5 seconds times 1.6 becomes 8.
					s.skillDuration = Mathf.Round(s.skillDuration * effectValue);

					if(SkillManager.instance.debugMode) {Debug.Log(s.GetType() + "==> new skillduration: " + s.skillDuration);}
				}
			}
		}
	}

	protected override void Reset()
	{
		// If nothing was recorded, it returns without restoring anything and without calling
		// base.Reset.
		if(oriValues == null || oriValues.Length == 0) return;
		int count = 0;

		foreach(Skill s in sameColorSkillList)
		{
			if(s && !s.isPassive)
			{
				if(isBook_ShrinkParticleNeeded)
				{
					s.particlesNeeded = (int)oriValues[count];
					count++;

					if(SkillManager.instance.debugMode) {Debug.Log(s.GetType() + "==> reset particle: " + s.particlesNeeded);}
				}
				else if (isBook_ExtendDuration)
				{
					s.skillDuration = oriValues[count];
					count++;

					if(SkillManager.instance.debugMode) {Debug.Log(s.GetType() + "==> reset skillduration: " + s.skillDuration);}
				}
			}
		}

		base.Reset();
	}

	protected override float GetEffectValue()
	{
		float value = 1f;

		if(isBook_ShrinkParticleNeeded)
		{
			// At level 2 with an upgrade multiplier of 0.05, this gives 1 - 0.1 - 0.2 = 0.7, a 30%
			// cut; the extend branch gives 0.1 + 1.5 = 1.6.
			value = 1f - item.level * item.baseItem.upgradeEffectMultiplier - 0.2f;
		}
		else if (isBook_ExtendDuration)
		{
			value = item.level * item.baseItem.upgradeEffectMultiplier + 1.5f;
		}

		return value;
	}

	public override string GetBonusValueString()
	{
		if(isBook_ShrinkParticleNeeded)
		{
			// Both modes show the multiplier as a whole percentage, so 0.7 appears as 70%.
			return string.Format("{0:P0}", GetEffectValue());
		}
		else if(isBook_ExtendDuration)
		{
			return string.Format("{0:P0}", GetEffectValue());
		}

		return string.Empty;
	}
}
