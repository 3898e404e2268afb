/*
 * Provides a Summon variant that spawns 120 units ahead of the character, 2 units above the land
 * height measured 200 units ahead. When the spawned object has a child named prefabName plus
 * "Anim" whose name contains FirePillar, it queues FStart, FActive and FEnd to play in order.
 */
using UnityEngine;
using System.Collections;

public abstract class SummonOnEnemy : Summon
{
    protected bool stepUpEnemy = true;

    protected override void DoSkill()
    {
        spawnPosOffset =
            Vector3.up * (LandsGenerator.GetLandHeight(MainCharacter.tf.position.x + 200f) + 2f) + Vector3.right * 120f;
        base.DoSkill();
        if (summonTrans != null)
        {
            Transform skillAnim = summonTrans.Find(prefabName + "Anim");
            if (skillAnim != null)
            {
                if (skillAnim.name.Contains("FirePillar"))
                {
                    Animation anim = skillAnim.GetComponent<Animation>();
                    anim.PlayQueued("FStart");
                    anim.PlayQueued("FActive");
                    anim.PlayQueued("FEnd");
                }
            }
        }
    }

    System.Collections.IEnumerator TestAnim()
    {
        yield return new WaitForEndOfFrame();
        Debug.Break();
    }

    IEnumerator WaitToStepUpMonster(MonsterLiteAI m)
    {
        yield return new WaitForSeconds(0.5f);
        m.DealtDamage(damage, cardColor, 0f);
    }
}
