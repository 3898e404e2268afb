using UnityEngine;

/// <summary>
/// A part of an enemy that hurts the character on touch (a boss's hand, a truck's front). A boss
/// sets damage from its data and bossAI to itself, and hears of every hit it lands through
/// BossAI.DealtBossDamage.
/// </summary>
public class EnemyDamage : CollidableObjects
{
	public int damage = 10;
	public float pushBack = 3f;
	[HideInInspector]
	public BossAI bossAI;

	private void Awake()
	{
		collideType = CollideType.EnemyDamage;
	}

	public void OnEncounter(GameObject go)
	{
		if (go != MainCharacter.go && go.layer != LayerCacher.playerLayer)
		{
			return;
		}
		MainCharacter.bc.DoHit(pushBack, -Mathf.Abs(damage), true, false);
		if (bossAI != null)
		{
			bossAI.DealtBossDamage();
		}
	}
}
