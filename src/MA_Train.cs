/*
 * Runs a train boss that slows time once while it approaches, hurts the player on contact and is
 * pushed back by every hit. On death it plays a chain of explosions and then despawns. A tutorial
 * trigger object is active only on the stage whose serverId is 2. The train is pooled, so OnEnable
 * and OnDespawned re-arm the slow-motion flag and restore the shadow, scale and name. DealtDamage
 * is overridden, so damage, loot and death run here rather than in the shared monster path.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(FrontFollowerAI))]
public class MA_Train : MA_Frontal
{
	private const float BOUNCE_BACK_FORCE	= 300f;	
		
	public GameObject tutorialStage2TriggerGO;
	
	private GameObject _shadow;
	
	private bool _isDying;
	
	private bool _allowTimescale = true;

	protected override void Awake()
	{
		base.Awake();
		// Needs a child named "Shadow". The explosion sequence hides it and OnDespawned shows it
		// again.
		this._shadow = this.myTransform.Find("Shadow").gameObject;
		this._shadow.SetActive(true);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (StageManager.currentStage.serverId == 2 && this.tutorialStage2TriggerGO != null)
		{
			this.tutorialStage2TriggerGO.SetActive(true);
		}
		else if (this.tutorialStage2TriggerGO != null)
		{
			this.tutorialStage2TriggerGO.SetActive(false);
		}
		this._allowTimescale = true;
	}

	public override void PlayerOnSight()
	{
		FxAnimation.CreateAttackThisArrow(this.myTransform, new Vector3(-30f, 40f, -30f));
	}

	public override bool DoEncounter()
	{
		if (this.isDead)
		{
			return true;
		}
		// Contact always costs at least 1. A collision damage of 0 or below becomes 1, and it is
		// passed negated.
		int damage = this.stats.collisionDamage;
		if (this.stats.collisionDamage <= 0)
		{
			damage = 1;
		}
		MainCharacter.bc.DoHit(this.stats.rebounce, -damage, true, false);
		this._myAI.BounceBack(150f);
		// Contact ends any slow motion started in FixedUpdate.
		TimeManager.instance.ResetTimeScale();
		return true;
	}

	public override void DealtDamage(int dmg, Element attackAttri = Element.NoElement, float pushBack = 0f)
	{
		// A hit on a train already at zero hp only marks it dead.
		if (this.hp <= 0)
		{
			this.isDead = true;
			return;
		}
		if (this.stats == null)
		{
			return;
		}
		int damage = base.DamageCalculation(dmg, attackAttri);
		this.hp -= damage;
		this._myAI.BounceBack(MA_Train.BOUNCE_BACK_FORCE);
		MainCharacter.ss.AddHit();
		// Damage above 100 gets larger text. For example, 80 is shown at scale 1.8 and 150 at
		// scale 2.5.
		Vector3 textScale = (damage <= 100) ? (Vector3.one * 1.8f) : (Vector3.one * 2.5f);
		FxAnimation.PutText(this.myTransform.position, "-" + damage, 1, textScale);
		base.StartCoroutine(DoFlash());
		PlayMonsterHittedSound();
		if (this.hp <= 0)
		{
			FxAnimation.DoLoots(12, this.myTransform.position);
			this.WhenHpToZero(attackAttri);
			if (this.tutorialStage2TriggerGO != null)
			{
				this.tutorialStage2TriggerGO.SetActive(false);
			}
		}
		else if (this._ctrHPLoot <= 0)
		{
			FxAnimation.DoLoots(2, this.myTransform.position);
			this._ctrHPLoot = 250;
		}
	}

	protected override void DoDying()
	{
		base.StartCoroutine(DoDyingCoroutine());
	}

	protected IEnumerator DoDyingCoroutine()
	{
		// Normal time is restored before the explosions play.
		TimeManager.instance.ResetTimeScale();
		// Waits for the whole explosion chain, six blasts 0.1 s apart or about 0.6 s, before
		// despawning.
		yield return base.StartCoroutine(DoExplosion());
		this._isDying = true;
		DestroySelf();
	}

	public override void DestroySelf()
	{
		this.myTransform.localPosition = Vector3.left * 100f;
		ObjectsGenerator.Despawn(this.myTransform, "Monsters", false);
		this._isDying = false;
	}

	private IEnumerator DoExplosion()
	{
		this._myAI.BounceUp(80f);
		this._shadow.SetActive(false);
		int i = 0;
		while (i < 6)
		{
			// Each blast is placed 20 units further right, at x offsets 0, 20 … 100, and 15 units
			// up.
			FxAnimation.PutExplosion(this.myTransform.position + new Vector3(20 * i, 15f, -1f), "mPropExplosionAnim", Vector3.one * 3f);
			yield return new WaitForSeconds(0.1f);
			i++;
		}
		FxAnimation.PutExplosion(this.myTransform.position + new Vector3(150f, 0f, 0f), "mSkillCritical", Vector3.one * 2f);
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		// When distance passes through the window between -150 and -130, time slows to 0.3 once.
		// _allowTimescale blocks repeats until OnEnable or OnDespawned sets it again.
		if (this.distance > -150f && this.distance < -130f && this._allowTimescale)
		{
			TimeManager.instance.SetTimeScale(0.3f, 0.3f);
			this._allowTimescale = false;
		}
	}

	public void OnDespawned()
	{
		if (this.tutorialStage2TriggerGO != null)
		{
			this.tutorialStage2TriggerGO.SetActive(false);
		}
		this._allowTimescale = true;
		this._shadow.SetActive(true);
		this.distance = 0f;
		// Scale and name are read from stats before stats is cleared, so stats must still be set
		// when this runs.
		this.myTransform.localScale = this.stats.scale;
		base.name = this.stats.name;
		this.isDead = false;
		this.stats = null;
	}
}
