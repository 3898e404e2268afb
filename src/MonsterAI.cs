/*
 * Base behaviour for pooled land monsters: grounding, despawning by distance, damage, loot, death
 * and reset, plus static helpers over a shared monsters list. Initialize starts a 0.1 s
 * DownRayCast. FixedUpdate restarts that cast if it was cancelled, drops falling normal monsters
 * and measures distance to the player. It calls DoPhysics only within 250 ahead of the player,
 * then DoPostFixedUpdate, and subclasses override both hooks. DealtDamage applies element, random
 * bonus and buff; at zero hp it runs missions, scoring and loot. DestroySelf returns the monster
 * to the "Monsters" pool, and OnDespawned clears its state and stats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MonsterAI : MonsterLiteAI
{
	public float fallSpeed	= 10f;
	
	public string	lootItem	= "LifeBottleRain";
	
	public const float	RAYCAST_FRENQUENCY	= 0.1f;	
		
	/// <summary>
	/// The static helpers walk this list. KillAllMonsters and StepUpMonsters skip null entries.
	/// </summary>
	public static List<MonsterLiteAI> monsters = new List<MonsterLiteAI>();
	
	protected bool sweat;
	
	protected bool isFalling;
	
	[HideInInspector]
	public bool retreating;
	
	[HideInInspector]
	public bool displayOnly;
	
	protected bool isDying;
	
	/// <summary>
	/// On death it is set from numLoots just before DoLoot.
	/// </summary>
	protected int numLootsLeft;
	
	protected bool startAction;
	
	protected bool wasGrounded;
	
	protected bool autoGrounded;
	
	[HideInInspector]
	public int level = 1;
	
	[HideInInspector]
	public int numLoots = 1;
	
	[HideInInspector]
	public GameObject lootHolder;
	
	/// <summary>
	/// When true, a kill also generates lootItem at the monster's position with a value of 200.
	/// </summary>
	private bool isLootItemHolder;
	
	[HideInInspector]
	public int[] lootItemIDs = new int[0];

    [HideInInspector]
	protected float mass = 1f;
	
	protected Vector3 pushBackForce = Vector3.zero;
	
	[HideInInspector]
	public MonsterEmotion currentEmotion
	{
		// Reads stats, so stats must be set.
		get
		{
			return this.stats.emotion;
		}
	}

	protected bool isRangeAttack
	{
		get
		{
			// True only when the stats name a bullet prefab.
			return !string.IsNullOrEmpty(this.stats.bulletPrefab);
		}
	}

	protected virtual void DoPhysics()
	{
	}

	protected virtual void DoPostFixedUpdate()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		this.Initialize();
	}

	protected virtual void Initialize()
	{
		this.myTransform = base.transform;
		// lootHolder is assigned only when a child named "LootHolder" exists.
		if (this.myTransform.Find("LootHolder"))
		{
			this.lootHolder = this.myTransform.Find("LootHolder").gameObject;
		}
		InvokeRepeating("DownRayCast", MonsterAI.RAYCAST_FRENQUENCY, MonsterAI.RAYCAST_FRENQUENCY);
	}

	protected override void FixedUpdate()
	{
		// Nothing runs while dying, dead, display-only, or while stats is null. Stats is null
		// between despawn and the next SetMonsterStats.
		if (this.isDying || this.hp <= 0 || this.stats == null || this.displayOnly)
		{
			return;
		}
		// Positive when the player has passed the monster. Past ENEMY_DESPAWN_DISTANCE the monster
		// despawns.
		this.distance = MainCharacter.tf.position.x - this.myTransform.position.x;
		if (this.distance > SettingConstants.ENEMY_DESPAWN_DISTANCE)
		{
			this.DestroySelf();
			return;
		}
		// DestroySelf cancels every invoke. A pooled monster that is active again gets its ground
		// cast back here.
		if (!base.IsInvoking("DownRayCast"))
		{
			InvokeRepeating("DownRayCast", MonsterAI.RAYCAST_FRENQUENCY, MonsterAI.RAYCAST_FRENQUENCY);
		}
		if (this.stats.monsterType == LandMonsterType.normal && this.isFalling)
		{
			RaycastHit raycastHit;
			if (Physics.Raycast(this.myTransform.position + Vector3.up * 2f, Vector3.down, out raycastHit, 15f, LayerCacher.autoGround))
			{
				if (raycastHit.distance > 0.2f)
				{
					this.myTransform.position = raycastHit.point;
				}
				this.isFalling = false;
			}
			else
			{
				this.myTransform.localPosition -= Vector3.up * 6f;
			}
		}
		// Physics starts only once the monster is less than 250 ahead of the player, and
		// startAction stays set until despawn.
		if (this.distance > -250f)
		{
			this.startAction = true;
			this.DoPhysics();
		}
		this.DoPostFixedUpdate();
	}

	public static void KillAllMonsters(bool instantKill = false, bool ignoreExceptions = false, bool ignoreDistanceLimit = false)
	{
		foreach (MonsterLiteAI monsterLiteAI in MonsterAI.monsters)
		{
			if (monsterLiteAI != null && monsterLiteAI.gameObject.activeSelf && !monsterLiteAI.name.Contains("Fatty"))
			{
				// Monsters past the -80 distance limit are skipped; the sweep goes on with the
				// rest of the list.
				if (!ignoreDistanceLimit && monsterLiteAI.distance < MonsterAI.KILL_ALL_MONSTER_DISTANCE)
				{
					continue;
				}
				if (!ignoreExceptions && MonsterAI.KILL_ALL_MONSTERS_EXCEPTIONS.Contains(monsterLiteAI.stats.name))
				{
					continue;
				}
				monsterLiteAI.DestroySelf();
			}
		}
	}

	public static void StepUpMonsters()
	{
		foreach (MonsterLiteAI monsterLiteAI in MonsterAI.monsters)
		{
			if (monsterLiteAI != null && monsterLiteAI.stats != null && monsterLiteAI.stats.monsterType == LandMonsterType.normal)
			{
				monsterLiteAI.animation.Play("jump");
			}
		}
	}

	public virtual void DoHit(float pushBack)
	{
		// Slides the monster right by pushBack×15 over 0.5 s. Monsters named Fatty and
		// non-positive pushes are skipped.
		if (!base.name.Contains("Fatty") && pushBack > 0f)
		{
			FxAnimation.AnimateTo(base.gameObject, this.myTransform.position + Vector3.right * pushBack * 15f, 0.5f, iTween.EaseType.easeOutExpo, 0f, null, string.Empty);
		}
	}

	protected virtual void DoLoseCloth(float pushBack)
	{
		UnityEngine.Debug.Log("MonsterAI >> DoLoseCloth(" + pushBack + ") not implemented.");
	}

	private void DoJump(float val)
	{
		UnityEngine.Debug.LogWarning("Enemy jump needs to redo");
	}

	public void StepUp(float forceMin = 2.5F, float forceMax = 3)
	{
		if (base.gameObject != null && base.gameObject.activeSelf && this.stats.monsterType == LandMonsterType.normal)
		{
			this.DoJump(UnityEngine.Random.Range(forceMax, forceMax));
		}
	}

	public override void DealtDamage(int dmg, Element attackAttri = Element.NoElement, float pushBack = 3f)
	{
		if (this.hp <= 0)
		{
			return;
		}
		if (this.stats == null)
		{
			return;
		}
		// Starts from the element-adjusted damage for this attack against the monster's attribute.
		int elementDmg = ElementDamageDatabase.GetElementDmg(dmg, attackAttri, this.stats.monsterAttr);
		if (SkillManager.instance.debugMode)
		{
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				base.name,
				":",
				base.GetType(),
				":DealtDamage - HP: ",
				this.hp,
				" | get ori dmg: ",
				dmg,
				" | added element dmg: ",
				elementDmg,
				" | dmg element: ",
				attackAttri
			}));
		}
		// Adds a random bonus of up to a fifth, using integer maths, then multiplies by the damage
		// buff. For example, 50 gains 0–9; with a buff of 2 the result is 100–118.
		elementDmg += UnityEngine.Random.Range(0, elementDmg / 5);
		elementDmg *= BuffManager.dmgBuff;
		if (SkillManager.instance.debugMode)
		{
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				base.name,
				":",
				base.GetType(),
				":DealtDamage - Damage: ",
				elementDmg
			}));
		}
		MainCharacter.ss.HandleCriticalHit(dmg, elementDmg, this.myTransform.position + Vector3.up * 10f, Vector3.one);
		this.hp -= elementDmg;
		if (SkillManager.instance.debugMode)
		{
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				base.name,
				":",
				base.GetType(),
				":DealtDamage - New HP: ",
				this.hp
			}));
		}
		this.ShowDamageText(elementDmg, dmg);
		if (attackAttri != Element.NoElement && this.hp > 0)
		{
			base.StartCoroutine(this.DoFlash());
		}
		this.PlayMonsterHittedSound();
		MainCharacter.ss.AddHit();
		if (this.myTransform.name.ToUpper().Contains("CHICKA"))
		{
			FxAnimation.PutComboAnimation_5x(this.myTransform.position + Vector3.up * 10f, new Vector3(2f, 2f, 2f), true);
		}
		else
		{
			FxAnimation.PutComboAnimation_5x(this.myTransform.position + Vector3.up * 10f, new Vector3(2f, 2f, 2f), false);
		}
		// Every seventh combo hit (7, 14, …) shows the critical animation.
		if (MainCharacter.ss.hits > 1 && MainCharacter.ss.hits % 7 == 0)
		{
			FxAnimation.PutCriticalAnimation(this.myTransform.position + Vector3.up * 10f, new Vector3(2f, 2f, 2f), FxAnimation.NOMAL_CRITICAL_5x);
		}
		// Monsters marked hitTop get no camera nudge and no push.
		if (!this.hitTop)
		{
			GameCamera.instance.CameraNudge(0.25f);
			this.DoHit(pushBack);
		}
		if (this.hp <= 0)
		{
			if (this.myTransform.name.ToUpper().Contains("CHICKA"))
			{
				FxAnimation.PutDust(this.myTransform.position, "mFeatherExplodeSmall", default(Vector3));
			}
			if (attackAttri != Element.NoElement)
			{
				MissionManager.DoMission(MissionExcuteKeyword.KillTargetByCard, this.collideType, this.stats.name);
			}
			MissionManager.DoMission(MissionExcuteKeyword.KillTarget, this.collideType, this.stats.name);
			MainCharacter.ss.KillMonster(this.myTransform, attackAttri);
			this.numLootsLeft = this.numLoots;
			this.DoLoot();
			if (this.isLootItemHolder)
			{
				ObjectsGenerator.instance.GenerateRandomLootItem(this.lootItem, this.myTransform.position, 200f);
			}
			// Turns the collider off so the dead monster stops colliding while it dies.
			base.collider.enabled = false;
		}
		else
		{
			// Monsters that lose clothes do so below a tenth of base hp, for example under 20 of
			// 200. This path then skips the hit emotion.
			if (this.stats != null && this.stats.loseClothesOnHit && this.hp < this.stats.hp / 10)
			{
				this.DoLoseCloth(pushBack);
				return;
			}
			this.SetEmotionBeHitted(elementDmg);
		}
	}

	public override void DoLoot()
	{
		base.DoLoot();
		// The loop runs stats.hp/20 + 1 times. For example, base hp 45 gives 3 loots and hp 10
		// gives 1.
		for (int i = 0; i <= this.stats.hp / 20; i++)
		{
			this.DoNormalLoot();
		}
	}

	public void DoNormalLoot()
	{
		// Nothing drops when the stage drop rate is zero or the stage lists no loots.
		if (StageManager.currentStage.dropRate == 0f || StageManager.currentStage.loots.Length == 0)
		{
			return;
		}
		ObjectsGenerator.GenerateLoot(this.myTransform.localPosition + Vector3.up * 25f, false, true);
	}

	public override void SetMonsterStats(MonsterStats ms)
	{
		this.stats = ms;
		base.transform.localScale = ms.scale;
		base.name = ms.name;
		if (StageManager.instance != null && !LandsGenerator.endlessMode)
		{
			// Outside endless mode hp is scaled by the stage multiplier and floored; for example,
			// 90×1.5 gives 135. In endless mode, or without a StageManager, the base hp is used.
			this.hp = Mathf.FloorToInt(ms.hp * StageManager.currentStage.monsterHpMultiplier);
		}
		else
		{
			this.hp = ms.hp;
		}
		// The override applies only to a non-zero vector: xyz set the sphere centre and w sets its
		// radius.
		if (ms.colliderVector != Vector4.zero)
		{
			SphereCollider sphereCollider = base.GetComponent<SphereCollider>();
			if (sphereCollider != null)
			{
				sphereCollider.center = new Vector3(ms.colliderVector.x, ms.colliderVector.y, ms.colliderVector.z);
				sphereCollider.radius = ms.colliderVector.w;
			}
		}
		if (this.stats.name == "Torpedo")
		{
			this.collideType = CollideType.Bullet;
		}
		else
		{
			this.collideType = CollideType.Enemy;
		}
		if (!this.stats.name.Contains("Fatty"))
		{
			base.gameObject.layer = LayerCacher.enemyLayer;
		}
		// anticipation2 is parsed as an invariant-culture chance of fear. For example, "0.25"
		// makes about a quarter of spawns fearful; text that is not a number makes the parse
		// throw.
		float fearChance = float.Parse(this.stats.anticipation2, CultureInfo.InvariantCulture);
		if (UnityEngine.Random.value < fearChance && this.stats.name != "Fatty")
		{
			this.fear = true;
		}
		else
		{
			this.fear = false;
		}
	}

	protected override void DoDying()
	{
		base.StartCoroutine(DoDyingCoroutine());
	}

	protected virtual IEnumerator DoDyingCoroutine()
	{
		// The flag blocks FixedUpdate during the call, and DestroySelf clears it again.
		this.isDying = true;
		this.DestroySelf();
		yield break;
	}

	public override void DestroySelf()
	{
		if (this.stats.name.Contains("Fatty"))
		{
			UnityEngine.Debug.LogError(this.myTransform.position);
		}
		// Active monsters are despawned; every monster resets its flags and stops the
		// raycast.
		if (base.gameObject.activeSelf)
		{
			// Moves the monster out of view before the pool takes it.
			this.myTransform.localPosition = Vector3.left * 100f;
			ObjectsGenerator.Despawn(this.myTransform, "Monsters", true);
		}
		this.isDying = false;
		this.hitTop = false;
		base.CancelInvoke();
	}

	public void OnDespawned()
	{
		this.isDying = false;
		this.retreating = false;
		this.startAction = false;
		this.wasGrounded = false;
		this.hitTop = false;
		this.distance = 0f;
		// Restores scale and name from stats before stats is cleared, so stats must still be set
		// here.
		this.myTransform.localScale = this.stats.scale;
		base.name = this.stats.name;
		// Stops any running tween, such as a push from DoHit, so it cannot move the pooled object.
		iTween.Stop(base.gameObject);
		this.BodyFlashToNormal();
		this.DoPostDespawn();
		this.stats = null;
	}

	protected virtual void DoPostDespawn()
	{
	}

	public void DisplayOnly()
	{
		this.displayOnly = true;
	}

	protected void DownRayCast()
	{
		RaycastHit raycastHit;
		// Uses the same grounding rule as FixedUpdate: the ray starts 2 up and reaches 15 down,
		// and hits closer than 0.2 do not snap.
		if (Physics.Raycast(this.myTransform.position + Vector3.up * 2f, Vector3.down, out raycastHit, 15f, LayerCacher.autoGround))
		{
			if (raycastHit.distance > 0.2f)
			{
				this.myTransform.position = raycastHit.point;
			}
		}
		else
		{
			this.isFalling = true;
		}
	}

	public virtual void SetEmotion(MonsterEmotion emotion)
	{
	}

	public virtual void SetTauntEmotion()
	{
	}

	public virtual void SetEmotionBeHitted()
	{
	}

	public virtual void SetShockEmotion()
	{
	}

	public virtual void SetAngryEmotion()
	{
	}

	public virtual void SetEmotionBeHitted(int dmg)
	{
	}

	public static void SetShockEmotionForAllMonsters()
	{
		foreach (MonsterAI current in MonsterAI.monsters)
		{
			if (current.stats != null)
			{
				current.SetShockEmotion();
			}
		}
	}

	public static void SetAngryEmotionForAllMonsters()
	{
		foreach (MonsterAI current in MonsterAI.monsters)
		{
			if (current.stats != null)
			{
				current.SetAngryEmotion();
			}
		}
	}

	public static void SetTauntEmotionForAllMonsters()
	{
		foreach (MonsterAI current in MonsterAI.monsters)
		{
			if (current.stats != null)
			{
				current.SetTauntEmotion();
			}
		}
	}

	public static void ResetDefaultEmotionForAllMonsters()
	{
		foreach (MonsterAI current in MonsterAI.monsters)
		{
			if (current.stats != null)
			{
				current.SetEmotion(MonsterEmotion.NoEmotion);
				// Monsters that idle by default stop walking when their emotion is reset.
				if (current.stats.isIdelInDefault)
				{
					current.stats.walkSpeed = 0f;
				}
			}
		}
	}

	public static int rendererLayer = 0;
	
	/// <summary>
	/// Names that KillAllMonsters leaves alive unless ignoreExceptions is set.
	/// </summary>
	private static readonly List<string>	KILL_ALL_MONSTERS_EXCEPTIONS	= new List<string>
	{
		"Chicka Burglar",
		"Chicka LuckyStar",
		"Chicka Pirate",
		"Train Head",
		"Train Carriage"
	};
	
	/// <summary>
	/// Checked against each monster's distance, so a monster more than 80 ahead of the player
	/// counts as out of range.
	/// </summary>
	private static readonly int	KILL_ALL_MONSTER_DISTANCE	= -80;
}
