/*
 * Melee attack whose Awake sets the HammerTime action and its matching sound.
 */
using UnityEngine;

public class HammerTime : MeleeAttack {

	void Awake() {
		actionName = "HammerTime";
		shotAudio = AudioManager.GamingSoundEffect.HammerTime;
	}
}
