/*
 * A dash skill that, while it lasts, makes the character invulnerable for skillDuration plus half
 * a second, multiplies speed by BLINK_SPEED_MULTIPLIER, sets gravity to zero and blocks the Turtle
 * and Comet skills.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Blink script.
/// </summary>
public class Blink : Skill {

	const float BLINK_SPEED_MULTIPLIER = 5f;

	void Awake ()
	{
		allowSameSkill = false;
	}

	protected override void DoSkill ()
	{
		StartCoroutine(DoBlink());
	}
	
	IEnumerator DoBlink (){
		MainCharacter.bc.SetInvulerable(skillDuration + 0.5f);

		StartCoroutine(BuffManager.DoSpeedBuffMultiple(BLINK_SPEED_MULTIPLIER, skillDuration));
		StartCoroutine(BuffManager.DoGravityBuff(0, skillDuration));

		ToggleSkills(false, new List<string>{"Turtle", "Comet"});
		
		yield return new WaitForSeconds(skillDuration);
		
		ToggleSkills(true, new List<string>{"Turtle", "Comet"});
	}

	protected override void Reset()
	{
		// Turns Turtle and Comet back on here as well, so they do not stay disabled if the skill
		// is reset before DoBlink ends its wait.
		ToggleSkills(true, new List<string>{"Turtle", "Comet"});
		base.Reset();
	}
}
