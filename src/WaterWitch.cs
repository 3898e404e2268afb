/*
 * Defines a GiantWaterball variant whose passive skill runs the base DoSkill and whose Reset
 * clears bulletTrans before the base Reset.
 */
using UnityEngine;

public class WaterWitch : GiantWaterball
{
    protected override void DoPassiveSkill()
    {
        base.DoSkill();
    }

    protected override void Reset()
    {
        bulletTrans = null;
        base.Reset();
    }
}
