/*
 * Forms the base for skills that fire a pooled bullet prefab from the SpellCaster. Start preloads
 * three copies of prefabName. DoSkill runs a coroutine that casts once, and when multicast is set
 * casts again 0.1 seconds apart. Each cast spawns the bullet at the caster and clamps its height
 * with GetPosition using its collider size. It then copies damage, push back, penetration and
 * encounter count to its SkillDamage and pushes it right with a force scaled by the character's
 * buffed walk speed.
 */
using UnityEngine;

public abstract class Spell : Skill
{
    protected abstract string prefabName { get; }

    /// <summary>
    /// A value of zero or less leaves any DistanceSelfDestruct distance on the bullet unchanged.
    /// </summary>
    public float bulletDistance = -1;
    public int numBulletEncounter = 1;
    public bool penetrate = false;

    protected Transform bulletTrans;
    protected Vector3 bulletScale = Vector3.one;
    protected Vector3 spawnOffset = Vector3.zero;

    protected int pushBack = 2;
    protected float bulletFroce = 100;
    protected bool multicast = false;

    private Transform spellCasterTransform;

	public override string[] spawnedPrefabs{ get{ return new string[]{prefabName}; } }

    protected void Start()
    {
        spellCasterTransform = SpellCaster.instance.transform;
        GameObject skillPrefabTemp = AssetBundleManager.LoadSkill(prefabName);
        bulletTrans = skillPrefabTemp.transform;
        if (skillPrefabTemp != null)
            ObjectsGenerator.PreloadPrefab(skillPrefabTemp, 3);
    }

    protected override void DoSkill()
    { 
        StartCoroutine(MultiCastSpell());
    }

    void CastSpell()
    {
        // base.DoSkill runs once per cast, so a multicast spell calls it several times.
        base.DoSkill();

        SpellCaster.instance.PlayCastAnimation();

        GameObject bullet = ObjectsGenerator.GenerateObject(
            spellCasterTransform.localPosition + spawnOffset,
            bulletTrans,
            Vector3.zero,
            bulletScale);
        // Turning physics on and clearing velocity before AddForce makes each cast start from
        // rest, whatever state the object had before.
        bullet.rigidbody.isKinematic = false;
        bullet.rigidbody.velocity = Vector3.zero;

        BoxCollider bc = bullet.GetComponent<BoxCollider>();
        if (bc != null)
        {
            // Half the scaled collider height is passed so GetPosition keeps the whole bullet
            // inside the caster's band. A size.y of 10 at scale 2 gives 10.
            float hpsh2 = bc.size.y / 2 * bullet.transform.localScale.y;
            bullet.transform.localPosition = SpellCaster.instance.GetPosition(hpsh2);
        }
        else
        {
            SphereCollider sp = bullet.GetComponent<SphereCollider>();
            if (sp != null)
            {
                // For a sphere the value is radius / 2 times the Y scale, and the clamped position
                // is then raised 5 units.
                float hpsh2b = sp.radius / 2 * bullet.transform.localScale.y;
                bullet.transform.localPosition = SpellCaster.instance.GetPosition(hpsh2b) + Vector3.up * 5;
            }
        }
       
        bullet.name = this.GetType().ToString();// for telling which spell kills the monster
        bullet.GetComponent<SkillDamage>().dmg = this.damage;
        bullet.GetComponent<SkillDamage>().pushBack = this.pushBack;
        bullet.GetComponent<SkillDamage>().penetrable = this.penetrate;
        bullet.GetComponent<SkillDamage>().numBulletEncounter = this.numBulletEncounter;
        if (bulletDistance > 0)
        {
            DistanceSelfDestruct ds;
            if ((ds = bullet.GetComponent<DistanceSelfDestruct>()) != null)
            {
                ds.distance = bulletDistance;
            }
        }
        // With bulletFroce 100 and a walkSpeedBuffed of 50, the rightward force is 100 × 50 × 1.2
        // = 6000.
        bullet.rigidbody.AddForce(Vector3.right * bulletFroce * MainCharacter.bc.walkSpeedBuffed * 1.2f);

    }

    private System.Collections.IEnumerator MultiCastSpell()
    {
        CastSpell();
        if (multicast)
        {
            // The loop starts at 1 because the first cast already happened, so cardLevel 3 gives
            // three casts in total.
            for (int i = 1; i < cardLevel; i++)
            {
                yield return new WaitForSeconds(0.1f);
                CastSpell();
            }
        }
    }
}
