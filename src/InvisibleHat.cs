using UnityEngine;

public class InvisibleHat : Skill {

	protected override void DoSkill() {
		base.DoSkill();
		// Out of sight and untouchable for the card's duration.
		MainCharacter.bc.ToggleInvisible(true, skillDuration);
		MainCharacter.bc.SetInvulerable(skillDuration, false);
	}
}
