using UnityEngine;

/// <summary>
/// Hit points of a boss that has no BossAI (the panda event): BossWeakpoint hands hits here,
/// isPlayHurt asks the owner for one hurt reaction once currHurtDmgTaken reaches hurtHP, and isDead
/// is set at zero hp. The values come from the active boss data when there is one.
/// </summary>
public class BossHP : MonoBehaviour
{
	public int maxHP = 1000;
	public int hurtHP = 200;
	[HideInInspector]
	public int hp;
	[HideInInspector]
	public int currHurtDmgTaken;
	[HideInInspector]
	public bool isPlayHurt;
	[HideInInspector]
	public bool isDead;

	private void OnEnable()
	{
		if (BossDatabase.activeBossData != null)
		{
			maxHP = BossDatabase.activeBossData.maxHP;
			hurtHP = BossDatabase.activeBossData.hurtHP;
		}
		hp = maxHP;
		currHurtDmgTaken = 0;
		isPlayHurt = false;
		isDead = false;
		if (UIGamePlay.instance != null && UIGamePlay.instance.uiBossHP != null)
		{
			UIGamePlay.instance.uiBossHP.InitInitHPBar(StringHelper.Localize(name), maxHP);
		}
	}

	public void ReceiveDamage(int dmg)
	{
		if (isDead)
		{
			return;
		}
		hp -= dmg;
		if (UIGamePlay.instance != null && UIGamePlay.instance.uiBossHP != null)
		{
			UIGamePlay.instance.uiBossHP.UpdateHPBar(hp, maxHP);
		}
		if (hp <= 0)
		{
			hp = 0;
			isDead = true;
			if (UIGamePlay.instance != null && UIGamePlay.instance.uiBossHP != null)
			{
				UIGamePlay.instance.uiBossHP.ShowBossHPBar(false);
			}
			return;
		}
		currHurtDmgTaken += dmg;
		if (currHurtDmgTaken >= hurtHP)
		{
			currHurtDmgTaken = 0;
			isPlayHurt = true;
		}
	}
}
