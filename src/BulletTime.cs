/*
 * Slows the whole game to a quarter speed for skillDuration while doubling the character's walk
 * speed; it cannot be cast while Coffee is active.
 */
using UnityEngine;
using System.Collections;

public class BulletTime : Skill {

	float walkSpeedInit;
	float timeScaleInit;

	void Awake ()
	{
		allowSameSkill = false;
		disableSkillsOnCasting = new string[]{"Coffee"};
	}

	protected override void DoSkill ()
	{
		StartCoroutine(DoBulletTime());
	}

	IEnumerator DoBulletTime()
	{
		MainCharacter.bc.DoText(StringHelper.Localize("Bullet time start!"));

		// Both values are saved first, so that DoBulletTime and Reset can restore exactly what was
		// there before.
		timeScaleInit = Time.timeScale;
		Time.timeScale = 0.25f;
		walkSpeedInit = MainCharacter.bc.walkSpeed;
		MainCharacter.bc.walkSpeed *= 2;

		// WaitForSeconds counts scaled time, so at a time scale of 0.25 a 4-second duration lasts
		// about 16 real seconds.
		yield return new WaitForSeconds(skillDuration);
		
		MainCharacter.bc.DoText(StringHelper.Localize("Bullet time stop!"));

		Time.timeScale = timeScaleInit;
		MainCharacter.bc.walkSpeed = walkSpeedInit;
		
		yield break;
	}

	protected override void Reset()
	{
		if(isCasting)
		{
			Time.timeScale = timeScaleInit;
			MainCharacter.bc.walkSpeed = walkSpeedInit;
		}

		base.Reset();
	}
}
