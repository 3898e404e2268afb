/*
 * Applies a speed buff addition of -0.7 for skillDuration through BuffManager, with allowSameSkill
 * turned off on Awake.
 */
using UnityEngine;
using System.Collections;

public class Turtle : Skill
{
    float speedMultiplier = -.7f;
	
	private void Awake ()
	{
        allowSameSkill = false;
	}
	
	protected override void DoSkill ()
	{
        StartCoroutine(DoTurtle());
	}

    IEnumerator DoTurtle()
    {
        yield return StartCoroutine(BuffManager.DoSpeedBuffAddition(speedMultiplier, skillDuration));
    }
}
