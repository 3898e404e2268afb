using UnityEngine;

/// <summary>
/// The part of a boss that takes hits (collide type Boss). Hits from skills (SkillDamage) and from
/// the character (BoyController) go to the BossAI above it, or to a BossHP when the boss has no AI.
/// interrupt marks a part that also knocks the character back when it is touched.
/// </summary>
public class BossWeakpoint : CollidableObjects
{
	public bool interrupt;
	[HideInInspector]
	public BossAI bossAI;
	[HideInInspector]
	public BossHP bossHP;

	private void Awake()
	{
		collideType = CollideType.Boss;
		// The weak point is a child part of the boss; the nearest owner up the hierarchy is used.
		for (Transform t = transform; t != null && bossAI == null && bossHP == null; t = t.parent)
		{
			bossAI = t.GetComponent<BossAI>();
			if (bossAI == null)
			{
				bossHP = t.GetComponent<BossHP>();
			}
		}
		if (bossAI == null && bossHP == null)
		{
			Debug.LogWarning("BossWeakpoint on " + name + " has no BossAI or BossHP above it.");
		}
	}

	public void DoHit(int dmg)
	{
		if (bossAI != null)
		{
			bossAI.ReceiveDamage(dmg, interrupt);
		}
		else if (bossHP != null)
		{
			bossHP.ReceiveDamage(dmg);
		}
	}
}
