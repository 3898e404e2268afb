/*
 * Melee attack whose Awake sets the FryingPan action and weapon-swing sound.
 */
using UnityEngine;

public class FryingPan : MeleeAttack {

	void Awake() {
		actionName = "FryingPan";
		shotAudio = AudioManager.GamingSoundEffect.WeaponSwing;
	}
}
