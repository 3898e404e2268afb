/*
 * Starts a BuffManager coin-extra buff of coinsExtra, 1 by default, for skillDuration, with
 * allowSameSkill turned off on Awake.
 */
using UnityEngine;

public class Wealthy : Skill
{
    protected int coinsExtra = 1;
	
	private void Awake()
	{
        allowSameSkill = false;
	}

    protected override void DoSkill()
	{
        StartCoroutine(BuffManager.DoCoinExtraBuff(coinsExtra, skillDuration));
	}
}
