using UnityEngine;

public class TestSkillActive : TestSkill {
	
	/// <summary>
	/// Active cards need no setup before the skill runs.
	/// </summary>
	protected override void DoPreSkill() {
		/* No extra behaviours */
	}
}
