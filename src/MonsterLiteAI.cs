using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every monster in a run: stats from MonsterDatabase, hp, element damage, hit feedback,
/// the kill bookkeeping (missions, score, loot) and the return to the "Monsters" pool. Subclasses
/// move; this base stands still, counts its distance to the player and is removed once it is far
/// behind.
/// </summary>
public class MonsterLiteAI : CollidableObjects
{
	/// <summary>
	/// Damage of a stomp from above (HitFromTop).
	/// </summary>
	public const int STOMP_DAMAGE = 50;
	/// <summary>
	/// Length of the stomp reaction when no animation event ends it.
	/// </summary>
	private const float HIT_TOP_TIME = 0.5f;
	/// <summary>
	/// A walker turns round after this many units in one direction.
	/// </summary>
	private const float PATROL_RANGE = 60f;

	/// <summary>
	/// All monsters in the world. The list itself is MonsterAI.monsters, so MonsterAI's static
	/// helpers and these see the same monsters.
	/// </summary>
	public static List<MonsterLiteAI> monsters
	{
		get { return MonsterAI.monsters; }
	}

	public static List<MonsterLiteAI> fancows = new List<MonsterLiteAI>();

	[HideInInspector]
	public MonsterStats stats;
	[HideInInspector]
	public int hp;
	[HideInInspector]
	public bool isDead;
	[HideInInspector]
	public bool hitTop;
	[HideInInspector]
	public bool fear;
	/// <summary>
	/// Player x minus monster x: negative while the monster is ahead of the player.
	/// </summary>
	[HideInInspector]
	public float distance;
	[HideInInspector]
	public Transform myTransform;

	protected Vector3 moveDirection = Vector3.left;

	private float _changeDirPosX;
	private bool _hasChangeDirPos;
	private SpriteRenderer[] _renderers = new SpriteRenderer[0];
	private Color[] _rendererColors = new Color[0];

	protected virtual void Awake()
	{
		myTransform = transform;
		if (!monsters.Contains(this))
		{
			monsters.Add(this);
		}
		_renderers = GetComponentsInChildren<SpriteRenderer>(true);
		_rendererColors = new Color[_renderers.Length];
		for (int i = 0; i < _renderers.Length; i++)
		{
			_rendererColors[i] = _renderers[i].color;
		}
	}

	/// <summary>
	/// Runs on every spawn from the pool: a reused monster starts alive and touchable.
	/// </summary>
	protected virtual void OnEnable()
	{
		isDead = false;
		hitTop = false;
		_hasChangeDirPos = false;
		moveDirection = Vector3.left;
		if (collider != null)
		{
			collider.enabled = true;
		}
	}

	protected virtual void OnDestroy()
	{
		monsters.RemoveAll(m => ReferenceEquals(m, this));
		fancows.RemoveAll(m => ReferenceEquals(m, this));
	}

	protected virtual void FixedUpdate()
	{
		if (stats == null || isDead || MainCharacter.tf == null)
		{
			return;
		}
		distance = MainCharacter.tf.position.x - myTransform.position.x;
		if (distance > SettingConstants.ENEMY_DESPAWN_DISTANCE)
		{
			DestroySelf();
		}
	}

	public virtual void SetMonsterStats(MonsterStats ms)
	{
		if (myTransform == null)
		{
			myTransform = transform;
		}
		stats = ms;
		hp = ms.hp;
		isDead = false;
		name = ms.name;
		myTransform.localScale = ms.scale;
		collideType = ms.name == "Torpedo" ? CollideType.Bullet : CollideType.Enemy;
		if (!ms.name.Contains("Fatty"))
		{
			gameObject.layer = LayerCacher.enemyLayer;
		}
		fear = Random.value < CSVHelper.GetFloat(ms.anticipation2, 0f);
	}

	/// <summary>
	/// Called when the character touches this monster. True means the monster dealt with the touch
	/// itself, so the character skips its stomp and contact damage.
	/// </summary>
	public virtual bool DoEncounter()
	{
		return false;
	}

	/// <summary>
	/// The character landed on this monster.
	/// </summary>
	public virtual void HitFromTop()
	{
		if (isDead)
		{
			return;
		}
		hitTop = true;
		DealtDamage(STOMP_DAMAGE, Element.Normal, 0f);
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(EndHitFromTopAfter(HIT_TOP_TIME));
		}
	}

	private IEnumerator EndHitFromTopAfter(float time)
	{
		yield return new WaitForSeconds(time);
		EndOfHitFromTopAnim();
	}

	/// <summary>
	/// End of the stomp reaction (animation event through AnimationHelper, or the timer above).
	/// </summary>
	public virtual void EndOfHitFromTopAnim()
	{
		hitTop = false;
	}

	/// <summary>
	/// Card skills hit with their card color, which stands for an element.
	/// </summary>
	public void DealtDamage(int dmg, CardBaseItem.CardColor cardColor, float pushBack)
	{
		DealtDamage(dmg, ElementDamageDatabase.GetElement(cardColor), pushBack);
	}

	public virtual void DealtDamage(int dmg, Element attackAttri = Element.NoElement, float pushBack = 3f)
	{
		if (isDead || hp <= 0 || stats == null)
		{
			return;
		}
		int elementDmg = DamageCalculation(dmg, attackAttri);
		hp -= elementDmg;
		ShowDamageText(elementDmg, dmg);
		if (hp > 0 && gameObject.activeInHierarchy)
		{
			StartCoroutine(DoFlash());
		}
		PlayMonsterHittedSound();
		MainCharacter.ss.AddHit();
		if (hp <= 0)
		{
			WhenHpToZero(attackAttri);
		}
	}

	/// <summary>
	/// The damage a hit does after the element table and the damage buff.
	/// </summary>
	protected virtual int DamageCalculation(int dmg, Element attackAttri)
	{
		int elementDmg = ElementDamageDatabase.GetElementDmg(dmg, attackAttri, stats.monsterAttr);
		elementDmg *= BuffManager.dmgBuff;
		return elementDmg;
	}

	/// <summary>
	/// The kill: missions, score, loot, then the dying.
	/// </summary>
	protected virtual void WhenHpToZero(Element attackAttri)
	{
		isDead = true;
		if (attackAttri != Element.NoElement)
		{
			MissionManager.DoMission(MissionExcuteKeyword.KillTargetByCard, collideType, stats.name);
		}
		MissionManager.DoMission(MissionExcuteKeyword.KillTarget, collideType, stats.name);
		MainCharacter.ss.KillMonster(myTransform, attackAttri);
		DoLoot();
		if (collider != null)
		{
			collider.enabled = false;
		}
		DoDying();
	}

	/// <summary>
	/// A kill drops one power particle.
	/// </summary>
	public virtual void DoLoot()
	{
		ObjectsGenerator.GenerateLoot(myTransform.localPosition + Vector3.up * 15f, null, LootGenerator.LootType.Cryon, true, true);
	}

	protected virtual void DoDying()
	{
		DestroySelf();
	}

	/// <summary>
	/// Back to the "Monsters" pool.
	/// </summary>
	public virtual void DestroySelf()
	{
		CancelInvoke();
		BodyFlashToNormal();
		hitTop = false;
		ObjectsGenerator.Despawn(myTransform, "Monsters", false);
	}

	public void ShowDamageText(int elementDmg, int oriDmg)
	{
		// Element-boosted hits show in the critical text.
		FxAnimation.PutText(myTransform.position + Vector3.up * 10f, "-" + elementDmg, elementDmg > oriDmg ? 4 : 1);
	}

	public void PlayMonsterHittedSound()
	{
		if (stats != null)
		{
			AudioManager.instance.PlayMonsterHittedAudio(stats.audioType);
		}
	}

	/// <summary>
	/// Two short red flashes of the body's sprites.
	/// </summary>
	public IEnumerator DoFlash()
	{
		for (int n = 0; n < 2; n++)
		{
			for (int i = 0; i < _renderers.Length; i++)
			{
				if (_renderers[i] != null)
				{
					_renderers[i].color = Color.red;
				}
			}
			yield return new WaitForSeconds(0.05f);
			BodyFlashToNormal();
			yield return new WaitForSeconds(0.05f);
		}
	}

	public void BodyFlashToNormal()
	{
		for (int i = 0; i < _renderers.Length; i++)
		{
			if (_renderers[i] != null)
			{
				_renderers[i].color = _rendererColors[i];
			}
		}
	}

	/// <summary>
	/// A walker turns round once it has gone PATROL_RANGE units from where it last turned.
	/// </summary>
	protected void SetChangeDirPos()
	{
		if (!_hasChangeDirPos)
		{
			_changeDirPosX = myTransform.position.x;
			_hasChangeDirPos = true;
			return;
		}
		if (Mathf.Abs(myTransform.position.x - _changeDirPosX) >= PATROL_RANGE)
		{
			moveDirection = -moveDirection;
			_changeDirPosX = myTransform.position.x;
		}
	}

	/// <summary>
	/// A walker turns round when a block stands right in front of it.
	/// </summary>
	protected void ChangeDirectionOncollision()
	{
		if (Physics.Raycast(myTransform.position + Vector3.up * 3f, moveDirection, 5f, 1 << LayerCacher.blocksLayer))
		{
			moveDirection = -moveDirection;
			_changeDirPosX = myTransform.position.x;
		}
	}

	public static void KillAllMonsters(bool instantKill = false, bool ignoreExceptions = false, bool ignoreDistanceLimit = false)
	{
		MonsterAI.KillAllMonsters(instantKill, ignoreExceptions, ignoreDistanceLimit);
	}
}
