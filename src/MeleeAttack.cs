/*
 * Casting runs the base step, then plays the named animation on the main character and the skill's
 * shot sound.
 */
using UnityEngine;

public class MeleeAttack : Skill {
	
	public string weaponName;
	public string actionName;
	
	protected override void DoSkill() {
		base.DoSkill();
		
		MainCharacter.bc.anim.Play(actionName);
		AudioManager.instance.PlayGamingSoundEffect(shotAudio, false);
	}
}
