/*
 * Sets allowSameSkill to false on Awake, and its DoSkill override is empty and does not call the
 * base.
 */
using UnityEngine;

public class StrongMan : Skill
{
    private static float buffValue = 0.2f;

    private void Awake ()
    {
        allowSameSkill = false;
    }	

    protected override void DoSkill ()
    {
    }
}
