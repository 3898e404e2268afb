/*
 * Uses the skill-damage flow as a shield that absorbs a set number of encounters and then breaks.
 * InitShield sets dmg, derives numBulletEncounter from it and stores a callback. The overridden
 * DoEncounter makes every collision type spend the budget regardless of penetrable, and Despawn
 * runs the callback before returning the object to its pool.
 */
using UnityEngine;

public class SkillDamageOnShield : SkillDamage
{
    //only destructible by dmg multiplied with 50
    public int divider = 50;

    EventDelegate onShieldBroken;

    protected override void DoEncounter(Collider other, CollidableObjects collidedObject)
    {
        switch (collidedObject.collideType)
        {
            case CollideType.Boss:
                DoMagicHitParticle(other);
                DoBossDamage((BossWeakpoint)collidedObject);
                // Unlike in the base class, boss hits also count down the budget.
                if (numBulletEncounter <= 1)
                {
                    Despawn();
                }
                else
                {
                    numBulletEncounter--;
                }
                break;
            case CollideType.Enemy:
                DoMagicHitParticle(other);
                DoMonsterDamage((MonsterLiteAI)collidedObject);
                if (numBulletEncounter <= 1)
                {
                    Despawn();
                }
                else if (!other.gameObject.name.Contains("Baby"))
                {
                    numBulletEncounter--;
                }
                break;
            case CollideType.Prop:
                // Props spend the budget even when destroyProps is off and no damage is dealt.
                if (destroyProps)
                {
                    DoPropDamage(other.GetComponent<PropObject>());
                }
                if (numBulletEncounter <= 1)
                {
                    Despawn();
                }
                numBulletEncounter--;
                break;
            case CollideType.Vehicle:
                DoMagicHitParticle(other);
                DoVehicleDamage(other.GetComponent<VehicleAI>());
                if (numBulletEncounter <= 1)
                {
                    Despawn();
                }
                numBulletEncounter--;
                break;
            case CollideType.Phenomenon:
                DoPhenomenonDamage(other.GetComponent<TornadoAI>());
                if (numBulletEncounter <= 1)
                {
                    Despawn();
                }
                numBulletEncounter--;
                break;
            case CollideType.Bullet:
                DoMagicHitParticle(other);
                DoBulletDamage(collidedObject);
                if (numBulletEncounter <= 1)
                {
                    Despawn();
                }
                numBulletEncounter--;
                break;
            default:
                break;
        }
    }

    protected override void Despawn()
    {
        // The callback runs before the object goes back to the pool.
        if (onShieldBroken != null)
        {
            onShieldBroken.Execute();
        }

        if (destructRootGO != null)
        {
            ObjectsGenerator.Despawn(destructRootGO.transform, dispawnPool);
        }
        else
        {
            ObjectsGenerator.Despawn(transform, dispawnPool);
        }
    }

    /// <summary>
    /// Call this after each spawn: OnDisable restores the budget captured in Awake, not the one set
    /// here.
    /// </summary>
    public void InitShield(int dmg, EventDelegate d)
    {
        this.dmg = dmg;
        // dmg / divider is already integer division: dmg 260 with divider 50 gives 5 encounters,
        // while dmg 30 gives 0, which is raised to 1.
        int n = Mathf.FloorToInt(dmg / divider);
        numBulletEncounter = n > 0 ? n : 1;
        onShieldBroken = d;
    }
}
