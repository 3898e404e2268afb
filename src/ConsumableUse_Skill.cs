using UnityEngine;

public class ConsumableUse_Skill : ConsumableUse {
	Skill skill;
	
	protected override void Init() {
		base.Init();
		// The skill name with spaces removed must match a component type name, otherwise
		// AddComponent returns null and the next line throws.
		var skillName = item.skill.Replace(" ", string.Empty); // remove the spaces before aplying conversion
		skill = this.gameObject.AddComponent(skillName) as Skill;
		skill.isConsumableSkill = true;
		skill.skillDuration     = item.duration;
	}
	
	protected override void DoUse() {
		base.DoUse();
		skill.DoConsumableSkill();
	}

	/// <summary>
	/// Removes the added skill component once its duration has elapsed.
	/// </summary>
	void OnDestroy() {
		if (skill != null) Destroy(skill, (float)skill.skillDuration);
	}
}
