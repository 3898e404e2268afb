/*
 * Applies a summoned skill's damage to whatever its trigger collider touches, and returns the
 * skill to an object pool once its hit budget runs out. OnTriggerEnter keeps only colliders that
 * carry CollidableObjects and hands them to DoEncounter. DoEncounter switches on collideType to
 * one of the Do...Damage methods, and each of those applies dmg, registers a hit with
 * MainCharacter.ss and places a combo effect. numBulletEncounter is the shared hit budget:
 * non-penetrable hits check it before calling Despawn and count it down, and OnDisable restores
 * its Awake value so a pooled instance starts fresh. Subclasses override DoEncounter, the damage
 * methods and Despawn to change this flow.
 */
using UnityEngine;
using System;

/// <summary>
/// General skill combat script for all skills that summoning from freezly cards
/// </summary>
[RequireComponent(typeof(Collider))]
public class SkillDamage : MonoBehaviour
{
    // BEGIN OF EDITABLE SECTION
    public int dmg;
    /// <summary>
    /// Knockback strength passed to MonsterLiteAI.DealtDamage; other target kinds don't receive it.
    /// </summary>
    public float pushBack = 2;//when damage a monster
    /// <summary>
    /// When true, boss, enemy and enemy-bullet hits neither spend numBulletEncounter nor despawn
    /// the skill.
    /// </summary>
    public bool penetrable;
    /// <summary>
    /// Layer name resolved once in Awake into againstLayerInt; while it is empty, againstLayerInt
    /// stays -1.
    /// </summary>
    public string againstLayer = string.Empty;
    /// <summary>
    /// Hit budget for non-penetrable skills: a hit that finds it at 1 or less despawns the skill,
    /// and otherwise enemy and bullet hits subtract one. With 3, enemy hits go 3→2, then 2→1, and
    /// the third hit despawns.
    /// </summary>
    public int numBulletEncounter = 1;
    /// <summary>
    /// Above zero, the camera nudge starts in OnEnable and stops in OnDisable.
    /// </summary>
    public float shakeDuration;
    public bool destroyProps;
    /// <summary>
    /// When set, Despawn returns this object's transform to the pool instead of the skill's own.
    /// </summary>
    public GameObject destructRootGO;//chí¹o theo gameobject của transform về pool mà ko chí¹o theo gameobject của skill
    public string dispawnPool = "Objects";

    /// <summary>
    /// Chooses the hit-particle color in DoMagicHitParticle and is passed to monsters along with
    /// the damage; NONE gives no particle.
    /// </summary>
    public CardBaseItem.CardColor cardElement = CardBaseItem.CardColor.NONE;
    protected int againstLayerInt = -1;
    // END OF EDITABLE SECTION

    private Transform myTransform;
    /// <summary>
    /// Copy of the starting hit budget, written back in OnDisable so a pooled instance reused after
    /// a despawn gets its count back.
    /// </summary>
    private int initNumbBulletEncounter;

    void Awake()
    {
        initNumbBulletEncounter = numBulletEncounter;

        if (againstLayer != string.Empty)
        {
            // NameToLayer returns -1 for an unknown name, so a misspelled layer leaves the same
            // value as an empty one.
            againstLayerInt = LayerMask.NameToLayer(againstLayer);
        }

        // OnTriggerEnter needs a trigger on one side of the contact; this check only warns and
        // keeps going.
        if (!collider.isTrigger)
        {
            Debug.LogWarning("Collider of " + name + " need to be set is trigger to work with SkillDamage!");
        }

        // A non-penetrable skill with no budget gets 2: the first enemy hit takes it from 2 to 1,
        // and the next hit despawns.
        if (!penetrable && numBulletEncounter <= 0)
        {
            numBulletEncounter = 2;
        }

        myTransform = transform;

        // Zero or negative damage is allowed but is flagged in the log.
        if (dmg <= 0)
        {
            Debug.LogWarning(GetType() + " ==> NOTE: card basic damage is " + dmg + "!");
        }
    }

    void OnEnable()
    {
        if (shakeDuration > 0)
        {
            GameCamera.instance.CameraNudge(shakeDuration);
        }
    }

    void OnTriggerEnter(Collider other)//Đụng trigger damage, hoặc friendly
    {
        CollidableObjects collidableObject = other.GetComponent<CollidableObjects>();
        // Colliders without CollidableObjects are ignored.
        if (collidableObject == null)
        {
            return;
        }

        DoEncounter(other, collidableObject);
    }

    /// <summary>
    /// Make the encounter between the SkillDamage and the CollidableObject. OVERRIDE to different CollideType case.
    /// </summary>
    /// <param name="other"></param>
    /// <param name="collidedObject"></param>
    protected virtual void DoEncounter(Collider other, CollidableObjects collidedObject)
    {
        switch (collidedObject.collideType)
        {
            // Boss hits despawn only when the budget is at 1 or less and never count it down
            // themselves, so with a budget above 1 a boss can be hit again and again.
            case CollideType.Boss:
                DoMagicHitParticle(other);
                DoBossDamage((BossWeakpoint)collidedObject);
                if (penetrable)
                {
                    return;
                }

                if (numBulletEncounter <= 1)
                {
                    Despawn();
                }

                break;
            case CollideType.Enemy:
                DoMagicHitParticle(other);
                DoMonsterDamage((MonsterLiteAI)collidedObject);
                if (penetrable)
                {
                    return;
                }

                if (numBulletEncounter <= 1)
                {
                    Despawn();
                }
                else if (!other.gameObject.name.Contains("Baby"))//if baby facehugger don't penetrate in check below
                {
                    // Objects whose name contains "Baby" take damage without spending the budget.
                    numBulletEncounter--;
                }

                break;
            // Props are damaged only when destroyProps is set, and they never use up the budget or
            // despawn the skill.
            case CollideType.Prop:
                if (destroyProps)
                {
                    DoPropDamage(other.GetComponent<PropObject>());
                }
                break;
            case CollideType.Vehicle:
                DoMagicHitParticle(other);
                DoVehicleDamage(other.GetComponent<VehicleAI>());
                break;
            case CollideType.Phenomenon:
                DoPhenomenonDamage(other.GetComponent<TornadoAI>());
                break;
            // Bullets handle the budget and despawn themselves in DoBulletDamage(EnemyBullet);
            // vehicles and phenomena leave it untouched.
            case CollideType.Bullet:
                DoMagicHitParticle(other);
                DoBulletDamage(collidedObject);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// This overload hands interrupt to ReceiveDamage; DoEncounter itself routes bosses to the
    /// BossWeakpoint overload.
    /// </summary>
    protected virtual void DoBossDamage(BossAI bh, bool interrupt = false) 
    {
        GenerateLoot(bh.transform.position);
        FxAnimation.PutText(bh.transform.position, "-" + dmg, 1);
        bh.ReceiveDamage(dmg, interrupt);
        bh.HpDropText(dmg, this.transform.position);
        MainCharacter.ss.AddHit();
        FxAnimation.PutComboAnimation_5x(myTransform.position, new Vector3(2, 2, 2));
    }

    /// <summary>
    /// The weakpoint applies the damage through DoHit, followed by the same hit count and combo
    /// effect as the other damage methods.
    /// </summary>
    protected virtual void DoBossDamage(BossWeakpoint bh, bool interrupt = false)
    {
        GenerateLoot(bh.transform.position);
        bh.DoHit(dmg);
        FxAnimation.PutText(bh.transform.position, "-" + dmg, 1);
        MainCharacter.ss.AddHit();
        FxAnimation.PutComboAnimation_5x(myTransform.position, new Vector3(2, 2, 2));
    }

    /// <summary>
    /// Monsters receive the element and pushBack along with dmg; unlike bosses and vehicles, no
    /// floating damage number is placed here.
    /// </summary>
    protected virtual void DoMonsterDamage(MonsterLiteAI ma)
    {
        GenerateLoot(ma.myTransform.position);
        ma.DealtDamage(dmg, cardElement, pushBack);
        MainCharacter.ss.AddHit();
        FxAnimation.PutComboAnimation_5x(myTransform.position, new Vector3(2, 2, 2));
    }

    /// <summary>
    /// A bullet-type collider may be an EnemyBullet or a MonsterLiteAI; the bullet wins when both
    /// exist, and the monster fallback gets ordinary monster damage without touching the budget.
    /// </summary>
    protected virtual void DoBulletDamage(CollidableObjects colObj)
    {
        EnemyBullet eb = colObj.GetComponent<EnemyBullet>();
        if (eb != null)
        {
            DoBulletDamage(eb);
        }
        else
        {
            MonsterLiteAI ma = colObj.GetComponent<MonsterLiteAI>();
            if (ma != null)
            {
                DoMonsterDamage(ma);
            }
        }
    }

    protected virtual void DoBulletDamage(EnemyBullet eb)
    {
        MainCharacter.ss.AddHit();

        FxAnimation.PutComboAnimation_5x(myTransform.position, new Vector3(2, 2, 2));
        // Skills whose name contains Torpedo add an explosion effect on top of the combo effect.
        if (name.Contains("Torpedo"))
        {
            FxAnimation.PutExplosiveHit(myTransform.position, Vector3.one);
        }

        if (eb != null)
        {
            eb.DestroySelf();
        }

        if (penetrable)
        {
            return;
        }

        if (numBulletEncounter <= 1)
        {
            Despawn();
        }
        else
        {
            numBulletEncounter--;
        }
    }

    protected virtual void DoPropDamage(PropObject propObj)
    {
        // A Prop-type collider without a PropObject arrives here as null and is skipped.
        if (propObj == null)
        {
            return;
        }
        GenerateLoot(propObj.transform.position);
        propObj.DoEncounter(dmg);
        MainCharacter.ss.AddHit();
        FxAnimation.PutComboAnimation_5x(myTransform.position, new Vector3(2, 2, 2));
    }

    protected virtual void DoVehicleDamage(VehicleAI vehicleObject)
    {
        if (vehicleObject == null)
        {
            return;
        }
        GenerateLoot(vehicleObject.transform.position);
        vehicleObject.DealtDamage(dmg);
        FxAnimation.PutText(vehicleObject.transform.position, "-" + dmg, 1);
        MainCharacter.ss.AddHit();
        FxAnimation.PutComboAnimation_5x(myTransform.position, new Vector3(2, 2, 2));
    }

    protected virtual void DoPhenomenonDamage(TornadoAI tornado)
    {
        if (tornado == null)
        {
            return;
        }
        GenerateLoot(tornado.transform.position);
        tornado.DealtDamage(dmg);
        FxAnimation.PutText(tornado.transform.position, "-" + dmg, 1);
        MainCharacter.ss.AddHit();
        FxAnimation.PutComboAnimation_5x(myTransform.position, new Vector3(2, 2, 2));
    }

    private void GenerateLoot(Vector3 pos)
    {
        if (dmg < 50)
        {
            return;
        }
    }

    /// <summary>
    /// Spawns the magic hit particle upon in the collider (by color)
    /// </summary>
    /// <param name="other"></param>
    protected void DoMagicHitParticle(Collider other)
    {
        // The particle goes at the target's left bounds edge, at mid height, on the z = 0 plane.
        Vector3 particlePos = new Vector3(other.bounds.min.x, other.bounds.center.y, 0);
        Vector3 particleScale = Vector3.one * 2;
        switch (cardElement)
        {
            case CardBaseItem.CardColor.Black:
                FxAnimation.PutExplosiveMagicHit(particlePos, FxAnimation.MAGIC_HIT_BLACK, particleScale);
                break;
            case CardBaseItem.CardColor.Red:
                FxAnimation.PutExplosiveMagicHit(particlePos, FxAnimation.MAGIC_HIT_RED, particleScale);
                break;
            // Yellow cards use the white effect.
            case CardBaseItem.CardColor.Yellow:
                FxAnimation.PutExplosiveMagicHit(particlePos, FxAnimation.MAGIC_HIT_WHITE, particleScale);
                break;
            case CardBaseItem.CardColor.Green:
                FxAnimation.PutExplosiveMagicHit(particlePos, FxAnimation.MAGIC_HIT_GREEN, particleScale);
                break;
            case CardBaseItem.CardColor.Blue:
                FxAnimation.PutExplosiveMagicHit(particlePos, FxAnimation.MAGIC_HIT_BLUE, particleScale);
                break;
            default:
                break;
        }
    }

    protected virtual void Despawn()
    {
        // When destructRootGO is set, the whole root is returned to dispawnPool rather than just
        // the skill object.
        if (destructRootGO != null)
        {
            ObjectsGenerator.Despawn(destructRootGO.transform, dispawnPool);
        }
        else
        {
            ObjectsGenerator.Despawn(transform, dispawnPool);
        }
    }

    public void OnDisable()
    {
        numBulletEncounter = initNumbBulletEncounter;//reset to initiate value
        // Stops the nudge begun in OnEnable, using the same shakeDuration check.
        if (shakeDuration > 0)
        {
            GameCamera.instance.StopCameraNudge();
        }
    }
}
