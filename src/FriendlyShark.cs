using UnityEngine;

public class FriendlyShark : Skill {

	// The shark saves the character from the sea more often (SharkTrap.Decide).
	protected override void StartPassiveSkill() {
		BuffManager.PassiveSkillBuffsCacher(effectValue, BuffManager.PassiveSkillBuffType.SharkSaveChance);
		BuffManager.ApplyPassiveSkillBuffs();
	}

	protected override float GetEffectValue() {
		return (item.level + 1) * item.baseItem.upgradeEffectMultiplier;
	}
}
