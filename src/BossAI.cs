using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the boss fights. It takes the fight's data from BossDatabase.activeBossData (hp, hurt
/// threshold, berserk, attack damages, spells, coin reward, battle time), shows the boss HP bar,
/// runs the background monster spawner once the boss is down to half hp, and ends the fight: on a
/// kill (ReturnToNormal) the reward is dropped and, in a boss stage, the portal opens; a timed boss
/// leaves after its battle time.
/// </summary>
public class BossAI : MonoBehaviour
{
	/// <summary>
	/// The spawner runs while the boss has at most this share of its hp left.
	/// </summary>
	private const float SPAWNER_HP_SHARE = 0.5f;

	public int hp;
	public int maxHP;
	public int hurtHP;
	public bool isDead;
	public BossData bossData;

	protected int currHurtDmgTaken;
	protected List<string> attackList = new List<string>();
	protected List<EnemyDamage> enemyDamageScripts = new List<EnemyDamage>();
	protected List<BossSpell> bossSpells = new List<BossSpell>();

	protected Transform _myTrans;
	protected Transform _boyTrans;
	protected GameObject _myGO;
	protected GameObject _spawnerGO;
	protected Animator _myAnimator;

	protected bool _isLeaving;
	protected bool _isBerserk;
	protected float _berserkThreshold;
	protected float _berserkSpeed = 1f;
	protected int battleCount;

	private BossData _spellsData;
	private bool _battleEnded;
	private float _savedZOffset;

	protected virtual void Awake()
	{
		_myTrans = transform;
		_myGO = gameObject;
		_boyTrans = MainCharacter.tf;
		_myAnimator = GetComponent<Animator>();

		enemyDamageScripts = new List<EnemyDamage>(GetComponentsInChildren<EnemyDamage>(true));
		foreach (EnemyDamage ed in enemyDamageScripts)
		{
			ed.bossAI = this;
		}

		Transform spawnerTF = _myTrans.Find("MonsterSpawner");
		if (spawnerTF != null)
		{
			_spawnerGO = spawnerTF.gameObject;
		}
		else
		{
			_spawnerGO = new GameObject("MonsterSpawner");
			_spawnerGO.transform.parent = _myTrans;
		}
		if (_spawnerGO.GetComponent<MonsterSpawner>() == null)
		{
			_spawnerGO.AddComponent<MonsterSpawner>();
		}
		_spawnerGO.SetActive(false);

		ApplyBossData();
	}

	protected virtual void OnEnable()
	{
		_boyTrans = MainCharacter.tf;
		ApplyBossData();
		hp = maxHP;
		isDead = false;
		currHurtDmgTaken = 0;
		_isLeaving = false;
		_isBerserk = false;
		_battleEnded = false;
		_savedZOffset = GameCamera.zOffset;
		if (_myAnimator != null)
		{
			_myAnimator.speed = 1f;
		}
		if (_spawnerGO != null)
		{
			_spawnerGO.SetActive(false);
		}

		BossDatabase.activeBoss = this;
		if (UIGamePlay.instance != null && UIGamePlay.instance.uiBossHP != null && bossData != null)
		{
			UIGamePlay.instance.uiBossHP.InitInitHPBar(StringHelper.Localize(bossData.bossName), maxHP);
		}
	}

	/// <summary>
	/// Takes the fight's values from the active boss data; a pooled boss reused for another fight
	/// gets the new data and spells.
	/// </summary>
	private void ApplyBossData()
	{
		if (BossDatabase.activeBossData != null)
		{
			bossData = BossDatabase.activeBossData;
		}
		if (bossData == null)
		{
			Debug.LogError("BossAI: no active boss data for " + name);
			return;
		}
		maxHP = bossData.maxHP;
		hurtHP = bossData.hurtHP;
		// The table gives the berserk threshold as a share of hp (0.3) or as a percentage (30).
		_berserkThreshold = bossData.berserkPercentHP > 1f ? bossData.berserkPercentHP / 100f : bossData.berserkPercentHP;
		_berserkSpeed = bossData.berserkRate > 0f ? bossData.berserkRate : 1f;

		if (_spellsData != bossData)
		{
			foreach (BossSpell spell in bossSpells)
			{
				if (spell != null)
				{
					Destroy(spell);
				}
			}
			bossSpells.Clear();
			foreach (string spellName in bossData.bossSpells)
			{
				if (string.IsNullOrEmpty(spellName))
				{
					continue;
				}
				// "Summon_Tornado" style names summon; the others ("Missile", "Meteor") fire.
				BossSpell spell = spellName.StartsWith("Summon") ? _myGO.AddComponent<BossSummonSpell>() : _myGO.AddComponent<BossSpell>();
				spell.Init(spellName);
				bossSpells.Add(spell);
			}
			_spellsData = bossData;
		}
	}

	public virtual void ReceiveDamage(int dmg, bool interrupt = false)
	{
		if (isDead)
		{
			return;
		}
		int hpAfterDmg = hp - dmg;
		if (UIGamePlay.instance != null && UIGamePlay.instance.uiBossHP != null)
		{
			UIGamePlay.instance.uiBossHP.UpdateHPBar(hpAfterDmg, maxHP);
		}
		if (hpAfterDmg <= 0)
		{
			hp = 0;
			isDead = true;
			GotHurt();
			return;
		}
		hp = hpAfterDmg;
		currHurtDmgTaken += dmg;
		if (currHurtDmgTaken >= hurtHP)
		{
			currHurtDmgTaken = 0;
			GotHurt();
		}
		SetMonsterSpawner();
	}

	/// <summary>
	/// A boss without its own reaction just ends the fight when it dies.
	/// </summary>
	public virtual void GotHurt()
	{
		if (isDead)
		{
			ReturnToNormal();
			Despawn();
		}
	}

	/// <summary>
	/// Hook: one of the boss's damage parts hit the character.
	/// </summary>
	public virtual void DealtBossDamage()
	{
	}

	/// <summary>
	/// A milk circle ahead of a character with less than half hp.
	/// </summary>
	public virtual void DropBottle()
	{
		if (MainCharacter.bc.isDying || MainCharacter.bc.hp * 2 >= MainCharacter.bc.hpMax)
		{
			return;
		}
		Vector3 pos = MainCharacter.tf.position + Vector3.right * 100f;
		pos.y = 0f;
		CoinsParticleGenerator.GenerateCircularParticleGroupWithMilk(pos, 50f);
	}

	/// <summary>
	/// Hook: a spell of this boss has finished (BossSpell).
	/// </summary>
	public virtual void EndSpell()
	{
	}

	public void HpDropText(int dmg, Vector3 pos)
	{
		FxAnimation.PutText(pos + Vector3.up * 10f, "-" + dmg, 1);
	}

	protected void SetMonsterSpawner()
	{
		if (_spawnerGO != null)
		{
			_spawnerGO.SetActive(!isDead && hp <= maxHP * SPAWNER_HP_SHARE);
		}
	}

	/// <summary>
	/// A timed boss leaves, unbeaten, after its battle time.
	/// </summary>
	protected IEnumerator LeaveCoroutine()
	{
		yield return new WaitForSeconds(bossData.bossBattleTime);
		_isLeaving = true;
		EndBattle(false);
		Despawn();
	}

	/// <summary>
	/// The boss is beaten: the reward drops and the run goes back to normal.
	/// </summary>
	protected void ReturnToNormal()
	{
		EndBattle(true);
	}

	private void EndBattle(bool beaten)
	{
		if (_battleEnded)
		{
			return;
		}
		_battleEnded = true;
		StopSpells();
		if (_spawnerGO != null)
		{
			_spawnerGO.SetActive(false);
		}
		if (UIGamePlay.instance != null && UIGamePlay.instance.uiBossHP != null)
		{
			UIGamePlay.instance.uiBossHP.ShowBossHPBar(false);
		}
		GameCamera.zOffset = _savedZOffset;
		GameCamera.isInCouroutine = false;
		LandsGenerator.hasGap = true;
		if (LandsGenerator.instance != null)
		{
			LandsGenerator.instance.FlatEnd();
		}
		ObjectsGenerator generator = ObjectsGenerator.instance;
		if (generator != null)
		{
			generator.StopEvent();
		}
		if (!beaten || bossData == null)
		{
			return;
		}
		// Coin reward: a block of coinRewardSize.x by coinRewardSize.y coins over the boss.
		Vector3 rewardPos = _myTrans.position;
		rewardPos.y = 30f;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Coin_Loots", (int)bossData.coinRewardSize.x, (int)bossData.coinRewardSize.y, 10f, 10f, rewardPos);
		// In a boss stage the stage ends with the boss.
		if (bossData.bossType == BossType.BossBattle && !LandsGenerator.endlessMode && generator != null)
		{
			generator.StartCoroutine(generator.CreatePortal());
		}
	}

	private void StopSpells()
	{
		foreach (BossSpell spell in bossSpells)
		{
			if (spell != null)
			{
				spell.StopSpell();
			}
		}
	}

	/// <summary>
	/// The boss leaves the world (beaten if it died); subclasses put the object away after this.
	/// </summary>
	public virtual void Despawn()
	{
		EndBattle(isDead);
		if (BossDatabase.activeBoss == this)
		{
			BossDatabase.EndBossBattle();
		}
	}

	protected void LoadBattleCount(string prefKey)
	{
		battleCount = PlayerPrefs.GetInt(prefKey, 0);
	}

	/// <summary>
	/// Counts one more fight of this boss.
	/// </summary>
	protected void WriteBattleCount(string prefKey)
	{
		battleCount++;
		PlayerPrefs.SetInt(prefKey, battleCount);
	}

	/// <summary>
	/// The run ends while a boss is out: the boss is taken away without a reward.
	/// </summary>
	public static void StopBossBattle()
	{
		BossAI boss = BossDatabase.activeBoss;
		if (boss != null)
		{
			boss.StopAllCoroutines();
			boss.Despawn();
		}
		BossDatabase.EndBossBattle();
	}
}
