/*
 * Skill whose cast starts the character's comet run for skillDuration.
 */
using UnityEngine;

public class Comet : Skill {

	protected override void DoSkill() {
		base.DoSkill();
		MainCharacter.bc.DoCometRun(skillDuration);
	}
}
