/*
 * Registers this fan cow in MonsterLiteAI's monster and fan-cow lists. A fan hit pushes the
 * character with left wind. At index 0 it also disables the fan, and after 0.75 s it applies the
 * opposite force and clears the slow state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExtremeFanCow : FanCow {

	void Start()
	{
		MonsterLiteAI.monsters.Add(this);
		MonsterLiteAI.fancows.Add(this);
	}

	protected override void ApplyFanForce(float fPwr, int index)
	{
		if(index == 0)
		{			
			disableFan = true;
			base.StartCoroutine("ResetFan", fPwr);
		}
		MainCharacter.bc.ApplyLeftWindForce(fPwr, true);
		applyingSlow = true; 
		powerIndex = index;
	}
	
	private IEnumerator ResetFan (float fPwr)
	{
		disableFan = true;
		yield return new WaitForSeconds(0.75f);
		MainCharacter.bc.ApplyLeftWindForce(-fPwr, false);
		disableFan = false;
		applyingSlow = false;
		powerIndex = -1;
	}

}
