using UnityEngine;

/// <summary>
/// A monster that comes at the player from the front, moved by its FrontFollowerAI. PlayerOnSight
/// runs once per spawn when the player gets within SIGHT_DISTANCE, and _ctrHPLoot counts down the
/// damage taken so subclasses can drop loot every so many hp.
/// </summary>
[RequireComponent(typeof(FrontFollowerAI))]
public class MA_Frontal : MonsterAI
{
	protected const float SIGHT_DISTANCE = 300f;
	protected const int HP_PER_LOOT = 250;

	protected FrontFollowerAI _myAI;
	protected int _ctrHPLoot = HP_PER_LOOT;

	private bool _playerOnSight;

	protected override void Awake()
	{
		base.Awake();
		_myAI = GetComponent<FrontFollowerAI>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		_playerOnSight = false;
		_ctrHPLoot = HP_PER_LOOT;
	}

	public virtual void PlayerOnSight()
	{
	}

	protected override void DoPostFixedUpdate()
	{
		if (!_playerOnSight && this.distance > -SIGHT_DISTANCE)
		{
			_playerOnSight = true;
			PlayerOnSight();
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		// MonsterAI's own damage path marks no death, so a kill through it is finished here.
		if (this.stats != null && this.hp <= 0 && !this.isDead)
		{
			this.isDead = true;
			DoDying();
		}
	}

	protected override int DamageCalculation(int dmg, Element attackAttri)
	{
		int result = base.DamageCalculation(dmg, attackAttri);
		_ctrHPLoot -= result;
		return result;
	}
}
