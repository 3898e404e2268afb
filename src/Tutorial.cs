/*
 * When the main character's object enters this trigger, resets all skills through SkillManager,
 * passing false.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	void OnTriggerEnter (Collider c) {
        if (c.gameObject == MainCharacter.go)
        {
            SkillManager.PublicResetAllSkills(false);
        }
	}
}
