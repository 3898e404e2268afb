/*
 * Defines a Laser whose Awake, after the base setup, sets toggleSibling, doubles the gun's
 * SkillDamageDuration damage and adds SuperLaserPrivot aiming.
 */
using UnityEngine;

public class SuperLaser : Laser
{
    protected override void Awake()
    {
        base.Awake();
        toggleSibling = true;
        laserGunGO.GetComponent<SkillDamageDuration>().dmg *= 2;
        laserGunGO.AddComponent<SuperLaserPrivot>();
    }
}
