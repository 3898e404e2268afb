/*
 * Adds enough walk speed for skillDuration to reach 100, but never less than 30: speed 60 gains
 * 40, and speed 80 gains 30.
 */
using UnityEngine;

public class Coffee : Skill {

	float speedAdditioner;

	void Awake()
	{
		allowSameSkill = false;
		disableSkillsOnCasting = new string[]{"BulletTime"};
	}

	protected override void DoSkill()
	{
		speedAdditioner = Mathf.Max(100 - MainCharacter.bc.walkSpeed, 30);
		StartCoroutine(BuffManager.DoSpeedBuffAddition(speedAdditioner, skillDuration, true));
	}
}
