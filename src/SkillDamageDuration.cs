/*
 * Turns a skill into a damage zone that hits each target inside its trigger again every
 * dmgCooldown seconds, rather than once per contact. The inherited OnTriggerEnter and DoEncounter
 * still route each contact, but the overridden damage methods mostly just register the target,
 * hitting at once only when dmg is enough to finish it. Update then deals the timed damage, and
 * targets leave through OnTriggerExit or through Update's dead or inactive checks. Each target
 * kind uses a pair of parallel lists, one for targets and one for last-hit times, whose indexes
 * must stay aligned on every add and remove. Start forces penetrable to true so hits never despawn
 * the zone, and OnEnable clears all lists for pooled reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkillDamageDuration : SkillDamage
{
    //BEGIN OF EDITABLE SECTION
    public float dmgCooldown = 0.3f;
    //END OF EDITABLE SECTION

    private List<MonsterLiteAI> collidedMosters = new List<MonsterLiteAI>();
    /// <summary>
    /// Indexed like collidedMosters: each entry holds the Time.time of that monster's last hit.
    /// </summary>
    private List<float> collidedMosterTimes = new List<float>();
    private List<PropObject> collidedProps = new List<PropObject>();
    private List<float> collidedPropTimes = new List<float>();
    /// <summary>
    /// Weakpoints store their times in collidedBossTimes, index for index.
    /// </summary>
    private List<BossWeakpoint> collidedBossWP = new List<BossWeakpoint>();
    private List<BossAI> collidedBosses = new List<BossAI>();
    private List<float> collidedBossTimes = new List<float>();
    private List<VehicleAI> collidedVehicles = new List<VehicleAI>();
    private List<float> collidedVehicleTimes = new List<float>();
    private List<TornadoAI> collidedPhenomenons = new List<TornadoAI>();
    private List<float> collidedPhenomenonTimes = new List<float>();

    /// <summary>
    /// Start runs after Awake, so the base Awake checks see the inspector value of penetrable. From
    /// then on, the base DoEncounter returns before any despawn or budget change.
    /// </summary>
    void Start()
    {
        penetrable = true;
    }

    /// <summary>
    /// Removes the target and its time at the same index so the pair stays aligned; a target that
    /// isn't listed is left alone.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        CollidableObjects collidableObject = other.GetComponent<CollidableObjects>();
        if (collidableObject == null)
        {
            return;
        }

        switch (collidableObject.collideType)
        {
            case CollideType.Boss:
                for (int i = 0, maxi = collidedBossWP.Count; i < maxi; i++)
                {
                    if (collidedBossWP[i] == collidableObject)
                    {
                        collidedBossWP.RemoveAt(i);
                        collidedBossTimes.RemoveAt(i);
                        break;
                    }
                }
                
                break;
            case CollideType.Vehicle:
                for (int i = 0, maxi = collidedVehicles.Count; i < maxi; i++)
                {
                    if (collidedVehicles[i] == collidableObject)
                    {
                        collidedVehicles.RemoveAt(i);
                        collidedVehicleTimes.RemoveAt(i);
                        break;
                    }
                }

                break;
            case CollideType.Phenomenon:
                for (int i = 0, maxi = collidedPhenomenons.Count; i < maxi; i++)
                {
                    if (collidedPhenomenons[i] == collidableObject)
                    {
                        collidedPhenomenons.RemoveAt(i);
                        collidedPhenomenonTimes.RemoveAt(i);
                        break;
                    }
                }

                break;
            case CollideType.Enemy:
                for (int i = 0, maxi = collidedMosters.Count; i < maxi; i++)
                {
                    if (collidedMosters[i] == collidableObject)
                    {
                        collidedMosters.RemoveAt(i);
                        collidedMosterTimes.RemoveAt(i);
                        break;
                    }
                }
                break;
            case CollideType.Prop:
                for (int i = 0, maxi = collidedProps.Count; i < maxi; i++)
                {
                    if (collidedProps[i] == collidableObject)
                    {
                        collidedProps.RemoveAt(i);
                        collidedPropTimes.RemoveAt(i);
                        break;
                    }
                }
                break;
            default:
                int otherLayer = other.gameObject.layer;
                if (againstLayerInt > 0 && againstLayerInt != otherLayer)
                {
                    return;
                }
                break;
        }
    }

    /// <summary>
    /// For each kind, a target whose last hit is more than dmgCooldown ago is either dropped or hit
    /// again and stamped with the current time. Dropping decrements both i and maxi, so the element
    /// shifted into slot i is checked next and the loop ends at the new count.
    /// </summary>
    void Update()
    {
        //Boss
        for (int i = 0, maxi = collidedBossWP.Count; i < maxi; i++)
        {
            if (Time.time > collidedBossTimes[i] + dmgCooldown)
            {
                if (collidedBossWP[i].bossAI.isDead)
                {
                    collidedBossWP.RemoveAt(i);
                    collidedBossTimes.RemoveAt(i);
                    maxi--;
                    i--;
                    continue;
                }

                base.DoBossDamage(collidedBossWP[i]);
                collidedBossTimes[i] = Time.time;
            }
        }

        for (int i = 0, maxi = collidedMosters.Count; i < maxi; i++)
        {
            // With dmgCooldown 0.3 and a stored time of 5.0, the next hit lands on the first frame
            // after 5.3.
            if (Time.time > collidedMosterTimes[i] + dmgCooldown)
            {
                // Covers monsters that were destroyed, deactivated or killed by other sources
                // while still listed.
                if (collidedMosters[i] == null || collidedMosters[i].gameObject == null || !collidedMosters[i].gameObject.activeSelf || collidedMosters[i].hp <= 0)
                {
                    collidedMosters.RemoveAt(i);
                    collidedMosterTimes.RemoveAt(i);
                    maxi--;
                    i--;
                    continue;
                }
                base.DoMonsterDamage(collidedMosters[i]);
                if (collidedMosters[i].name == "Chicka LuckyStar")
                {
                    print(dmg);
                }
                collidedMosterTimes[i] = Time.time;
            }
        }

        for (int i = 0, maxi = collidedProps.Count; i < maxi; i++)
        {
            if (Time.time > collidedPropTimes[i] + dmgCooldown)
            {
                // Props use activeInHierarchy, so a prop under a disabled parent is dropped as
                // well.
                if (collidedProps[i] == null || collidedProps[i].gameObject == null || !collidedProps[i].gameObject.activeInHierarchy || collidedProps[i].hp <= 0)
                {
                    collidedProps.RemoveAt(i);
                    collidedPropTimes.RemoveAt(i);
                    maxi--;
                    i--;
                    continue;
                }

                base.DoPropDamage(collidedProps[i]);
                collidedPropTimes[i] = Time.time;
            }
        }

        for (int i = 0, maxi = collidedVehicles.Count; i < maxi; i++)
        {
            if (Time.time > collidedVehicleTimes[i] + dmgCooldown)
            {
                // Vehicles, and phenomena below, leave their lists once isDying is set.
                if (collidedVehicles[i].isDying)
                {
                    collidedVehicles.RemoveAt(i);
                    collidedVehicleTimes.RemoveAt(i);
                    maxi--;
                    i--;
                    continue;
                }

                base.DoVehicleDamage(collidedVehicles[i]);
                collidedVehicleTimes[i] = Time.time;
            }
        }

        for (int i = 0, maxi = collidedPhenomenons.Count; i < maxi; i++)
        {
            if (Time.time > collidedPhenomenonTimes[i] + dmgCooldown)
            {
                if (collidedPhenomenons[i].isDying)
                {
                    collidedPhenomenons.RemoveAt(i);
                    collidedPhenomenonTimes.RemoveAt(i);
                    maxi--;
                    i--;
                    continue;
                }

                base.DoPhenomenonDamage(collidedPhenomenons[i]);
                collidedPhenomenonTimes[i] = Time.time;
            }
        }
    }

    /// <summary>
    /// Pooled reuse starts with empty lists; the camera nudge is repeated here because Unity calls
    /// this method in place of the base one.
    /// </summary>
    void OnEnable()
    {
        collidedBosses.Clear();
        collidedBossWP.Clear();
        collidedBossTimes.Clear();
        collidedMosters.Clear();
        collidedMosterTimes.Clear();
        collidedProps.Clear();
        collidedPropTimes.Clear();
        collidedPhenomenons.Clear();
        collidedPhenomenonTimes.Clear();
        collidedVehicles.Clear();
        collidedVehicleTimes.Clear();

        if (shakeDuration > 0)
        {
            GameCamera.instance.CameraNudge(shakeDuration);
        }
    }

    protected override void DoBossDamage(BossAI bh, bool interrupt = false)
    {
        if (bh.hp <= dmg)//chí¹o 1 lần
        {
            base.DoBossDamage(bh);
        }

        //LOOP CHICKEN!
        if (collidedBosses.Contains(bh))
        {
            return;
        }
        collidedBosses.Add(bh);
        collidedBossTimes.Add(Time.time - dmgCooldown);
    }

    protected override void DoBossDamage(BossWeakpoint bh, bool interrupt = false)
    {
        // A weakpoint whose boss has hp no higher than dmg takes an immediate hit on contact, so a
        // killing blow isn't held back until the next tick.
        if (bh.bossAI.hp <= dmg)//chí¹o 1 lần
        {
            base.DoBossDamage(bh);
        }

        //LOOP CHICKEN!
        if (collidedBossWP.Contains(bh))
        {
            // A target that is already listed keeps its entry and timer, so overlapping contacts
            // don't double the hit rate.
            return;
        }
        collidedBossWP.Add(bh);
        // Stamping Time.time - dmgCooldown makes the target due as soon as time advances. Entered
        // at 5.0 with a cooldown of 0.3, the stored 4.7 gives 4.7 + 0.3 = 5.0, which this frame's
        // Update doesn't exceed but the next frame does.
        collidedBossTimes.Add(Time.time - dmgCooldown);
    }
    protected override void DoMonsterDamage(MonsterLiteAI ma)
    {
        // Same lethal-hit shortcut and registration as the weakpoint version.
        if (ma.hp <= dmg)
        {
            base.DoMonsterDamage(ma);
        }

        if (collidedMosters.Contains(ma))
        {
            return;
        }
        collidedMosters.Add(ma);
        collidedMosterTimes.Add(Time.time - dmgCooldown);
    }

    protected override void DoPropDamage(PropObject propObj)
    {
        // Lethal-hit shortcut for props; destroyProps has already been checked by the DoEncounter
        // that called this method.
        if (propObj.hp <= dmg)
        {
            base.DoPropDamage(propObj);
        }

        if (collidedProps.Contains(propObj))
        {
            return;
        }
        collidedProps.Add(propObj);
        collidedPropTimes.Add(Time.time - dmgCooldown);
    }

    protected override void DoVehicleDamage(VehicleAI vehicleObject)
    {
        if (vehicleObject.hp <= dmg)
        {
            base.DoVehicleDamage(vehicleObject);
        }

        if (collidedVehicles.Contains(vehicleObject))
        {
            return;
        }
        collidedVehicles.Add(vehicleObject);
        collidedVehicleTimes.Add(Time.time - dmgCooldown);
    }

    protected override void DoPhenomenonDamage(TornadoAI tornado)
    {
        if (tornado.hp <= dmg)
        {
            base.DoPhenomenonDamage(tornado);
        }

        if (collidedPhenomenons.Contains(tornado))
        {
            return;
        }
        collidedPhenomenons.Add(tornado);
        collidedPhenomenonTimes.Add(Time.time - dmgCooldown);
    }

    #region DEBUG
    /// <summary>
    /// Editor context-menu helper that logs the names of the monsters currently listed, separated
    /// by |.
    /// </summary>
    [ContextMenu("PrintMonters")]
    void PrintMonters()
    {
        string t = string.Empty;
        foreach (var m in collidedMosters)
        {
            t += m.name + "|";
        }
        Debug.Log(t);
    }

    /// <summary>
    /// Same helper for the props currently listed.
    /// </summary>
    [ContextMenu("PrintProps")]
    void PrintProps()
    {
        string t = string.Empty;
        foreach (var p in collidedProps)
        {
            t += p.name + "|";
        }
        Debug.Log(t);
    }
    #endregion
}
