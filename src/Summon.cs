/*
 * Forms the base for skills that spawn a pooled prefab from the cards bundle relative to the
 * character. Start preloads three copies into poolName. DoSkill starts from the character's x plus
 * spawnPosOffset and may move past an upcoming gap or lift to the character's height. The subclass
 * flags then choose whether to update SkillDamage or RocketMaker damage, put dust and despawn
 * after the animation. RenewSpawnOffset sets the offset's y from the floor ahead.
 */
using UnityEngine;
using System.Collections;

public abstract class Summon : Skill
{
    public Transform summonTrans;

    protected bool doNotSpawnOnGap = false;
    protected bool followCharacterHeight = false;
    protected bool destructAfterPlay = false;
    protected bool doUpdateSkillDamage = false;
    protected bool doUpdateRocketMaker = false;

    protected abstract string prefabName { get; }

    /// <summary>
    /// The probe starts 50 right of and 5 above the character, and its x is also the length of the
    /// horizontal ray.
    /// </summary>
    protected readonly Vector3 rayStartOffset = new Vector3(50, 5, 0);
    protected string poolName = "Loots";
    protected Vector3 spawnPosOffset = Vector3.zero;
    protected bool putDust = true;

    public override string[] spawnedPrefabs { get { return new string[] { prefabName }; } }

    protected void Start()
    {
        GameObject skillPrefabTemp = ObjectsGenerator.LoadPrefab("cards", prefabName).gameObject;
        if (skillPrefabTemp != null)
            ObjectsGenerator.PreloadPrefab(skillPrefabTemp, 3, poolName);

    }

    protected override void DoSkill()
    {
        base.DoSkill();
        if (prefabName != null)
        {
            // Only the character's x is used here. y and z come from spawnPosOffset unless
            // followCharacterHeight adds the character's y.
            Vector3 summonPos = Vector3.right * MainCharacter.tf.position.x + spawnPosOffset;
            if (doNotSpawnOnGap && LandsGenerator.hasGapOnFront)
            {
                if (LandsGenerator.IsInNextGap(summonPos.x, 10f, 0))
                {
                    // The safe point replaces the whole position, dropping spawnPosOffset's y and
                    // z.
                    summonPos = Vector3.right * LandsGenerator.NextSafeSpawnPoint(summonPos.x);
                }
            }
            if (followCharacterHeight)
                summonPos = summonPos + Vector3.up * MainCharacter.tf.position.y;

            summonTrans = ObjectsGenerator.GenerateObject(
                summonPos,
                "cards", prefabName, Vector3.zero, Vector3.zero, poolName).transform;

            if (doUpdateSkillDamage)
                UpdateSkillDamage(summonTrans, damage);

            if (doUpdateRocketMaker)
                UpdateRocketMakerDamage(summonTrans, damage);

            if (putDust)
                FxAnimation.PutDust(summonPos + Vector3.up * 15f, "PuffFXAnim", Vector3.one * 15f);

            if (destructAfterPlay)
                StartCoroutine(WaitForAnimationToDestruct());
        }
    }

    IEnumerator WaitForAnimationToDestruct()
    {
        // Nothing is despawned when the summon has no Animation among its children.
        Animation anim = summonTrans.GetComponentInChildren<Animation>();
        if (anim != null)
        {
            yield return new WaitForSeconds(anim.clip.length);
            ObjectsGenerator.Despawn(summonTrans, poolName);
        }
    }

    protected virtual void RenewSpawnOffset()
    {
        Vector3 rayFrom = MainCharacter.tf.position + rayStartOffset;

        // Moves the origin up 10 units at a time until the 50-unit horizontal ray no longer hits
        // floor, so the downward ray starts above the terrain ahead.
        while (Physics.Raycast(rayFrom, Vector3.right, rayStartOffset.x, LayerCacher.floorLayers))
           rayFrom += Vector3.up * 10f;

        RaycastHit hit;

        // On a hit, the hit's y becomes the offset's y, x is kept and z is set to 0. With no hit
        // the offset is unchanged.
        if (Physics.Raycast(rayFrom, Vector3.down, out hit, Mathf.Infinity, LayerCacher.floorLayers))
        {
            spawnPosOffset = new Vector3(spawnPosOffset.x, hit.point.y, 0);
        }
    }
}
