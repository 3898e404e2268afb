/*
 * Drives an ice boss each frame through intro, attack and leave states. While attacking it runs
 * the entries of attackList in turn, and a delay coroutine sets _allowAttack again after each one.
 * When a full cycle ends with no charge running, the boss flips into a charge that closes in on
 * the player. The charge stops when the boss gets too close or is hurt enough; it then flips back
 * and returns to its resting distance. At zero HP it plays its death clip and leaves. Once far
 * enough away it despawns and saves its battle count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceChickaBossAI : BossAI
{
    /// <summary>
    /// PlayerPrefs key for the battle count: Awake loads it, Despawn writes it and the context-menu
    /// action deletes it.
    /// </summary>
    private const string PREF_BATTLE_COUNTER = "IceBossBattleCounter";

    private const string CAST_SPELL = "ICTopHit";
    private const string IDLE = "ICIdle";
    private const string FLIP = "ICVerticalFlip";
    private const string PRE_CHARGE = "ICPreCharge";
    private const string CHARGE = "ICHeadCharge";
    private readonly Vector3 EXPLOSION_SCALE = new Vector3(5f, 5f, 5f);
    private readonly string[] TROOPS = { "IceChicken", "Chicka Freeze", "Chicka Swimmer" };

    private const float LEAVE_SPEED = 250f;
    private const float SELF_DESPAWN_DISTANCE = 200f;
    private const float CLOSING_SPEED = 2f;
    private const float CHARGE_DELAY = 10f;
    private const float CHARGE_BACK_FORCE = 30f;
    private const float TOO_NEAR_DISTANCE = 50f;
    private const float BOUNCE_BACK_AMOUNT = 10f;
    /// <summary>
    /// On every fifth ActionSequencer call a happlion spawns in place of the milk particle ring.
    /// </summary>
    private const int HAPPLION_APPEAR_COUNTER = 5;

    //The instance of this game object
    public static IceChickaBossAI instance;
    /// <summary>
    /// Charge cycle: None, then PreCharging (FlipCoroutine), then Charging, then Returning (reverse
    /// flip), then None again once DoMove sees the boss back at the idle distance.
    /// </summary>
    public enum ChargeState { PreCharging, Charging, Returning, None }

    // Properties
    public Animation myAnim;
    public Vector3 spawnPositionOffset;
    public float cameraOffset = -180f;

    /// <summary>
    /// World x at which a charge stops: 50 units ahead of the player, e.g. player at x 1000 gives
    /// 1050.
    /// </summary>
    public float tooCloseDistance
    {
        get { return _boyTrans.position.x + TOO_NEAR_DISTANCE; }
    }

    /// <summary>
    /// Resting x of the boss: with the default 150 and the player at x 1000, it is 1150.
    /// </summary>
    public float idleDistanceToPlayer
    {
        get { return _boyTrans.position.x + minXDistanceToPlayer; }
    }

    public int attackIndex = 0;
    public VehicleState currentState = VehicleState.None;
    public ChargeState chickaState = ChargeState.None;

    //Public Properties
    public float minXDistanceToPlayer = 150f;

    // Private Properties
    private Vector3 _movePos;
    /// <summary>
    /// Offset that DoMove adds to the idle x. It goes negative while charging to pull the boss
    /// toward the player, and climbs back to 0 while returning.
    /// </summary>
    private float _deltaClosingDist;
    private int _happlionCounter = 0;
    /// <summary>
    /// Gates ActionSequencer in Update. Only the delay coroutine and the end of the reverse flip
    /// set it to true.
    /// </summary>
    private bool _allowAttack = false;

#region Mono Behaviour

    protected override void Awake()
    {
        base.Awake();
        instance = this;
        // Both lists are checked before indexing, so a boss with no damage scripts or damage
        // values keeps its defaults.
        if (enemyDamageScripts.Count > 0 && bossData.attackDamages.Count > 0)
        {
            enemyDamageScripts[0].damage = bossData.attackDamages[0];
        }
        _myTrans = transform;

        attackList = new List<string>()
        {
            "IceCubes", "HitSquad"
        };

        LoadBattleCount(PREF_BATTLE_COUNTER);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        LandsGenerator.hasGap = false;
        StartCoroutine(GameCamera.SetZOffset(cameraOffset, 1000f, true));
        if (bossData.bossType == BossType.BossEvent)
        {
            StartCoroutine("LeaveCoroutine");
        }
        // No attack runs until the intro finishes and StartAttacking's 2 s delay has passed.
        _allowAttack = false;
        Initialize();
    }


#endregion

    public void Initialize()
    {
        // Spawns at an offset from the player with y pinned to 0. DoMove later reuses this y and
        // z.
        _movePos = _boyTrans.position + spawnPositionOffset;
        _movePos.y = 0f;
        _myTrans.position = _movePos;
        currentState = VehicleState.Intro;
        hp = maxHP;

        attackIndex = 0;
        _happlionCounter = 0;
        _deltaClosingDist = 0f;

        chickaState = ChargeState.None;

        MonsterSpawner ms = _spawnerGO.GetComponent<MonsterSpawner>();
        ms.monsterName = new string[] {"IceChicken", "Chicka Freeze"};
    }


    /// <summary>
    /// Movement runs for the current state first. A dead boss returns before any attack logic.
    /// </summary>
    private void Update()
    {
		// station intro animation
		if( currentState == VehicleState.Intro )
        {
			DoIntro();
		}
        else if( currentState == VehicleState.Attack )
        {
            DoMove();
        }
        else if( currentState == VehicleState.Leave )
        {
            DoLeave();
        }

        // Once dead, the boss despawns as soon as it is more than 200 units from the player on x,
        // for example while DoLeave carries it off at 250 units/s.
        if( isDead)
        {
            float xDist = _myTrans.position.x - _boyTrans.position.x;
            
            if( Mathf.Abs(xDist) > SELF_DESPAWN_DISTANCE )
            {
                Despawn();
            }
            return;
        }

        if (!_allowAttack || MainCharacter.bc.isDying)
        {
            return;
        }
        ActionSequencer();
    }

    private void DoIntro()
    {
        _movePos = _myTrans.position;
        // Moves right at 400 units/s until it passes the idle x, then switches to the attack
        // state.
        _movePos.x = _movePos.x + 400f * Time.deltaTime;
        _myTrans.position = _movePos;
        if (_myTrans.position.x > idleDistanceToPlayer)
        {
            StartAttacking();
        }
    }

    private void StartAttacking()
    {
        currentState = VehicleState.Attack;
        // The first attack is allowed 2 s after arriving.
        StartCoroutine("ActionSequencerCoroutine", 2);
    }

	
    /// <summary>
    /// The x position is recomputed from the player's x every frame, so the boss keeps pace with
    /// the player. Example with the player at 1000: a charge lowers the offset by 2 per frame, the
    /// boss reaches 1050 after 50 frames and DoReverseFlip fires. While returning, the offset
    /// climbs by 2 per frame until the x is back at 1150.
    /// </summary>
    private void DoMove()
    {
        if (chickaState == ChargeState.Charging)
        {
            if (tooCloseDistance >= _myTrans.position.x)
            {
                DoReverseFlip();
            }
            else
            {
                // Stepped per frame, not scaled by Time.deltaTime, so the charge speed depends on
                // frame rate.
                _deltaClosingDist -= CLOSING_SPEED;
            }
        }
        else if (chickaState == ChargeState.Returning)
        {
            if (_myTrans.position.x >= idleDistanceToPlayer)
            {
                chickaState = ChargeState.None;
            }
            else if (_myTrans.position.x < idleDistanceToPlayer)
            {
                _deltaClosingDist += CLOSING_SPEED;
            }
        }
        else
        {
            // Outside a charge the boss sits exactly at the idle x.
            _deltaClosingDist = 0f;
        }
        _movePos.x = idleDistanceToPlayer + _deltaClosingDist;
        _myTrans.position = _movePos;
    }
	

    private void DoLeave()
    {
        _movePos = _myTrans.position;
        _movePos.x += LEAVE_SPEED * Time.deltaTime;
        _myTrans.position = _movePos;
    }
	

    public void ActionSequencer()
    {
        if (isDead || attackList.Count < 1)
        {
            return;
        }

        // Cleared so Update stops calling in. It is set again by ActionSequencerCoroutine after
        // the delay, or by ReverseFlipCoroutine after a charge.
        _allowAttack = false;
        float delay = 0f;


        // attackList holds "IceCubes" and "HitSquad" (set in Awake), so those cases run, each with
        // a 6 s delay. An unknown name leaves the delay at 0.
        switch (attackList[attackIndex])
        {
            case "CastSpell" :
                CastRandomSpell();
                delay = 8f;
                break;
            case "HitSquad":
                SummonHitSquad();
                delay = 6f;
                break;
            case "IceCubes" :
                SummonIceCubes();
                delay = 6f;
                break;
            default :
                break;
        }

        _happlionCounter++;
        if (_happlionCounter >= HAPPLION_APPEAR_COUNTER)
        {
            _happlionCounter = 0;
            ObjectsGenerator.GenerateHapplion(_myTrans.position);
        }
        else
        {
            CoinsParticleGenerator.GenerateCircularParticleGroupWithMilk(_myTrans.position, TOO_NEAR_DISTANCE);            
        }

        // After the last entry the index wraps to 0. If no charge is running, the charge begins
        // and the method returns without scheduling the next attack; the reverse flip re-enables
        // attacks later.
        attackIndex++;
        if (attackIndex >= attackList.Count)
        {
            attackIndex = 0;
            if (chickaState == ChargeState.None)
            {
                SetChargeMode();
                return;
            }
        }
        else if (chickaState == ChargeState.None)
        {
            // Mid-cycle attacks play the cast clip and then idle. During a charge no clip is
            // played, so the charge clip is not interrupted.
            myAnim.Play(CAST_SPELL);
            myAnim.PlayQueued(IDLE);
        }

        StartCoroutine("ActionSequencerCoroutine", delay);
    }

    private IEnumerator ActionSequencerCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        _allowAttack = true;
    }

    private void SetChargeMode()
    {
        // Stops a pending delay so it cannot set _allowAttack during the charge.
        StopCoroutine("ActionSequencerCoroutine");
        StartCoroutine("FlipCoroutine");
    }

    /// <summary>
    /// Charge timeline: play the flip forward, wait its length plus 0.1 s, reset the offset and
    /// show the arrow. Then wait the pre-charge clip length, start charging, summon ice cubes after
    /// 2 s and the hit squad after another 2 s.
    /// </summary>
    private IEnumerator FlipCoroutine()
    {
        myAnim.Stop();
        AnimationState anim = animation[FLIP];
        anim.time = 0f;
        // Speed is forced back to 1 because ReverseFlipCoroutine leaves it negated.
        anim.speed = 1f;
        myAnim.Play(FLIP);
        chickaState = ChargeState.PreCharging;
        yield return new WaitForSeconds(anim.length + 0.1f);

        _deltaClosingDist = 0f;

        FxAnimation.CreateAttackThisArrow(_myTrans, new Vector3(-30f, 40f, -30f));
        yield return new WaitForSeconds(myAnim[PRE_CHARGE].length + 0.1f);

        chickaState = ChargeState.Charging;
        myAnim.Play(CHARGE);

        yield return new WaitForSeconds(2f);
        SummonIceCubes();

        yield return new WaitForSeconds(2f);
        SummonHitSquad();
    }
	

    public override void DealtBossDamage()
    {
        DoReverseFlip();
    }



    private void DoReverseFlip()
    {
        // Ignores repeat calls while already returning, so the reverse flip starts only once per
        // charge.
        if (chickaState == ChargeState.Returning)
        {
            return;
        }
        currHurtDmgTaken = 0;
        // Cancels the charge timeline so its later summons do not fire.
        StopCoroutine("FlipCoroutine");
        StartCoroutine("ReverseFlipCoroutine");
    }

    private IEnumerator ReverseFlipCoroutine()
    {
        myAnim.Stop();

        // Rewinds the charge clips so the next charge starts from their first frame.
        ResetAnimName(PRE_CHARGE);
        ResetAnimName(CHARGE);

        AnimationState anim = animation[FLIP];
        float animLength = anim.length;
        // Plays the flip backwards by starting at its end with the speed negated (1 becomes -1).
        anim.time = animLength;
        anim.speed *= -1f;
        myAnim.Play(FLIP);
        currHurtDmgTaken = 0;
        // Returning makes DoMove walk the offset back to 0.
        chickaState = ChargeState.Returning;
        yield return new WaitForSeconds(animLength + 1f);

        myAnim.Play(IDLE);
        yield return new WaitForSeconds(myAnim[IDLE].length + 0.5f);

        // Attacks resume only after the flip and one idle loop plus 0.5 s.
        _allowAttack = true;
    }

    /// <summary>
    /// Enables the clip at full weight and time 0, samples that pose onto the model, then disables
    /// the clip again.
    /// </summary>
    private void ResetAnimName(string animName)
    {
        AnimationState anim = animation[animName];
        anim.enabled = true;
        anim.weight = 1f;
        anim.normalizedTime = 0f;
        animation.Sample();
        anim.enabled = false;
    }

    public void CastRandomSpell()
    {
        int r = Random.Range(0, bossSpells.Count);
        bossSpells[r].CastSpell();
    }

    /// <summary>
    /// Spawns three IceChickens. With the boss at x 1150 they appear at 1275 and 1365 (y 30), then
    /// 1455. Loot rectangles appear at 1265 and 1445 (y 50), and a milk ring at the second spawn.
    /// </summary>
    private void SummonIceCubes()
    {
        Vector3 iceSpawnPos = _myTrans.position;
        Vector3 particlePos = iceSpawnPos;
        particlePos.y = CHARGE_BACK_FORCE;
        iceSpawnPos.x += 125f;
        iceSpawnPos.y = CHARGE_BACK_FORCE;
        ObjectsGenerator.GenerateMonster(iceSpawnPos, "IceChicken", true).name = "IceChicken";
        particlePos.x = iceSpawnPos.x - 10f;
        particlePos.y = TOO_NEAR_DISTANCE;

        CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 2, 4, 10f, 10f, particlePos);

        iceSpawnPos.x += 90f;
        ObjectsGenerator.GenerateMonster(iceSpawnPos, "IceChicken", true).name = "IceChicken";
        // y drops to 10 here, so the milk ring and the third IceChicken both sit at y 10.
        iceSpawnPos.y = 10f;


        CoinsParticleGenerator.GenerateCircularParticleGroupWithMilk(iceSpawnPos, TOO_NEAR_DISTANCE);

        iceSpawnPos.x += 90f;
        ObjectsGenerator.GenerateMonster(iceSpawnPos, "IceChicken", true).name = "IceChicken";
        particlePos.x = iceSpawnPos.x - 10f;
        particlePos.y = TOO_NEAR_DISTANCE;
        CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 2, 4, 10f, 10f, particlePos);
    }

    private void SummonHitSquad()
    {
        // Always three troops, spawned 0.12 s apart.
        StartCoroutine("SpawnChickaFreeze", 3);
    }

    private IEnumerator SpawnChickaFreeze(int troopCount)
    {
        Vector3 spawnPos = _myTrans.position;
        spawnPos.x += SELF_DESPAWN_DISTANCE;
        Vector3 particlePos = new Vector3(_myTrans.position.x, 0f, 0f);

        for (int i = 0; i < troopCount; i++)
        {
            // The height accumulates i*50, so the three troops sit 0, 50 and 150 above the boss's
            // y.
            spawnPos.y += i * 50;
            MA2_LandShooter freezeShooter = ObjectsGenerator.GenerateMonster(spawnPos, "Chicka Freeze", true).GetComponent<MA2_LandShooter>();
            freezeShooter.name = "Chicka Freeze";
            freezeShooter.fear = false;
            // fear is turned off and the attack distance set to 1000 on each spawned shooter.
            freezeShooter.attackDist = 1000;
            // Loot moves 25 right and 25 up each step from the boss's x at y 0: (+25,25),
            // (+50,50), (+75,75).
            particlePos.x += 25f;
            particlePos.y += 25f;

            CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 4, 2, 10f, 10f, particlePos);
            yield return new WaitForSeconds(0.12f);
        }

    }
	
    /// <summary>
    /// A dead boss ignores hits. The HP bar is updated before anything else, and UIBossHP clamps a
    /// negative value to 0.
    /// </summary>
    public override void ReceiveDamage(int dmg, bool interrupt)
    {
        if (isDead)
        {
            return;
        }

        int currentHP = hp - dmg;
        UIGamePlay.instance.uiBossHP.UpdateHPBar(currentHP, maxHP);

        if (currentHP <= 0)
        {
            currentHP = 0;
            isDead = true;
            GotHurt();
            return;
        }
		
        // While charging, damage adds up. Example with hurtHP 30 and hits of 10: the first two
        // hits each bounce the boss back, and the third triggers GotHurt and the reverse flip.
        if (chickaState == ChargeState.Charging)
        {
            currHurtDmgTaken += dmg;
            if (currHurtDmgTaken >= hurtHP)
            {
                GotHurt();
            }
            else
            {
                BounceBack();
            }
        }
        else if (chickaState == ChargeState.None)
        {
            // In the resting state the hurt clip plays only over idle or over no clip, so a cast
            // clip is not cut off.
            if (myAnim.IsPlaying(IDLE) || !myAnim.isPlaying)
            {
                myAnim.Play("ICHurt");
                myAnim.PlayQueued(IDLE);
            }
        }

        hp = currentHP;
        SetMonsterSpawner();
    }

    /// <summary>
    /// Adds 10 to the offset, about 5 frames of charge progress, unless the boss is already at or
    /// past the idle x.
    /// </summary>
    private void BounceBack()
    {
        if (_myTrans.position.x >= idleDistanceToPlayer)
        {
            return;
        }
        _deltaClosingDist += BOUNCE_BACK_AMOUNT;
    }

    public void EndOfHitFromTopAnim()
    {
    }

    /// <summary>
    /// While alive, being hurt only starts the reverse flip. On death every coroutine is stopped,
    /// including pending summons and delays, before the explosion and death sequence.
    /// </summary>
    public override void GotHurt()
    {
        if (!isDead)
        {
            DoReverseFlip();
        }
        else
        {
            StopAllCoroutines();
            // Returning lets DoMove back off to the idle distance without starting the reverse flip.
            if (chickaState == ChargeState.Charging || chickaState == ChargeState.PreCharging)
            {
                chickaState = ChargeState.Returning;
            }
            FxAnimation.PutExplosion(_myTrans.position, "mExplosion2Anim", EXPLOSION_SCALE);
            StartCoroutine("DeathCoroutine");
        }
    }

    /// <summary>
    /// After the death clip plus 0.15 s the boss switches to Leave, and Update's distance check
    /// then despawns it.
    /// </summary>
    private IEnumerator DeathCoroutine()
    {
        myAnim.Play("ICDie");
        yield return new WaitForSeconds(myAnim["ICDie"].length + 0.15f);
        currentState = VehicleState.Leave;
        ReturnToNormal();
    }

    /// <summary>
    /// Saves the battle count on every despawn. A killed boss reports the kill mission and rewinds
    /// the death clip to its first frame before being handed to ObjectsGenerator.
    /// </summary>
    public override void Despawn()
    {
        base.Despawn();
        WriteBattleCount(PREF_BATTLE_COUNTER);

        if (isDead)
        {
            MissionManager.DoMission(MissionExcuteKeyword.KillTarget, CollideType.Enemy, "IceChickaBoss");
            AnimationState anim = animation["ICDie"];
            anim.enabled = true;
            anim.weight = 1f;
            anim.normalizedTime = 0f;
            animation.Sample();
            anim.enabled = false;
        }
        ObjectsGenerator.Despawn(_myTrans, "Monsters", false);
    }

    /// <summary>
    /// Adds an inspector context-menu item that clears the saved battle count.
    /// </summary>
    [ContextMenu("Delete Battle Count")]
    private void ResetBattleCount()
    {
        PlayerPrefs.DeleteKey(PREF_BATTLE_COUNTER);
    }
}
