/*
 * Drives a truck boss carrying a king that drives in from behind, then holds a fixed distance
 * ahead of the player. Update moves it according to its state and, when _allowAttack is set, runs
 * ActionSequencer. ActionSequencer performs the next entry of attackList and schedules the
 * following one with a delay coroutine. Stage server ids 10 and 30 set specific spawner monsters
 * and rates. At zero HP the king is hidden and the truck drives off. It despawns past 450 units
 * and saves its battle count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KingChickaTruckAI : BossAI
{
    private const string PREF_BATTLE_COUNTER = "KingTruckBattleCounter";

    private const string JUMP = "jump";
    private const string SUMMON = "PKingSummon";
	private const string STAFF_SMASH = "PKingSmashAttack";
	private const string IDLE = "idle";
	
    private readonly Vector3 EXPLOSION_SCALE = new Vector3(5f, 5f, 5f);
    private readonly string[] TROOPS = { "Chicka Noble" };

    private const float LEAVE_SPEED = 250f;
    private const float SELF_DESPAWN_DISTANCE = 450f;
    private const int HAPPLION_APPEAR_COUNTER = 5;

    //The instance of this game object
    public static KingChickaTruckAI instance;

    // Properties
	public Animation myAnim;
    /// <summary>
    /// The GameObject's own Animation, used for the truck's "Halt" clip, while myAnim plays the
    /// king's clips.
    /// </summary>
    private Animation _truckAnim;
    public Vector3 spawnPositionOffset;
    public float cameraOffset = -180f;

    /// <summary>
    /// Target x of the truck: the player's x plus 150 by default.
    /// </summary>
    public float getOffSetDistance
    {
        get { return _boyTrans.position.x + minXDistanceToPlayer; }
    }

    public int attackIndex = 0;
    public VehicleState currentState = VehicleState.None;

    //Public Properties
    public float minXDistanceToPlayer = 150f;

	/// <summary>
	/// Shown in Initialize and hidden on death.
	/// </summary>
	public GameObject kingChickaGO;

    // Private Properties
    private Vector3 _movePos;
	private int _maxActionCount = 1;
    private int _actionCounter = 0;
    private int _happlionCounter = 0;
    private bool _allowAttack = false;

#region Mono Behaviour

    protected override void Awake()
    {
        base.Awake();
        instance = this;
        // Expects at least one damage script and one attack damage value.
        enemyDamageScripts[0].damage = bossData.attackDamages[0];
        _myTrans = transform;
        _truckAnim = animation;
        attackList = new List<string>()
        {
            "StaffSmash", "CastSpell", "SummonTroops"
        };

        LoadBattleCount(PREF_BATTLE_COUNTER);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        LandsGenerator.hasGap = false;
        StartCoroutine(GameCamera.SetZOffset(cameraOffset, 1000f, true));
        // Stops any running LeaveCoroutine before restarting it, so a re-enabled boss never runs
        // two.
        StopCoroutine("LeaveCoroutine");
        if (bossData.bossType == BossType.BossEvent)
        {
            StartCoroutine("LeaveCoroutine");
        }
        _allowAttack = false;
        Initialize();
    }


#endregion

    public void Initialize()
    {
        Vector3 pos = _boyTrans.position + spawnPositionOffset;
        pos.y = 0f;
        _myTrans.position = pos;
        kingChickaGO.SetActive(true);
        hp = maxHP;

        _happlionCounter = 0;
        attackIndex = 0;

        MonsterSpawner ms = _spawnerGO.GetComponent<MonsterSpawner>();


        // Only stages 10 and 30 override the spawner's monsters and rate; other stages keep its
        // existing settings. The spawner starts inactive either way.
        if (StageManager.currentStage.serverId == 10)
        {
            ms.monsterName = new string[] { "Chicka Runner", "Torpedo"};
            ms.spawnRate = 2f;
        }
        else if (StageManager.currentStage.serverId == 30)
        {
            ms.monsterName = new string[] {"Private Bazooka", "Chicka RocketFireHoming"};
            ms.spawnRate = 5f;
        }

        _spawnerGO.SetActive(false);

        currentState = VehicleState.Intro;
    }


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
        _movePos.x = _movePos.x + 400f * Time.deltaTime;
        _myTrans.position = _movePos;

        // Moves right at 400 units/s in Intro until it passes the target x.
        if (_myTrans.position.x > getOffSetDistance)
        {
            StartAttacking();
        }
    }

    private void StartAttacking()
    {
        // Halts the truck, shows the attack arrow and allows the first action after 2 s.
        _truckAnim.Play("Halt");
        currentState = VehicleState.Attack;
        FxAnimation.CreateAttackThisArrow(_myTrans, new Vector3(-60f, 40f, -30f));
        StartCoroutine("ActionSequencerCoroutine", 2);
    }
	

    private void DoMove()
    {
        // Pins x to the player's x plus the offset. y and z come from the last position DoIntro
        // set.
        _movePos = new Vector3(getOffSetDistance, _movePos.y, _movePos.z);
        _myTrans.position = _movePos;
    }


    private void DoLeave()
    {
        _movePos = _myTrans.position;
        _movePos.x += LEAVE_SPEED * Time.deltaTime;
        _myTrans.position = _movePos;
    }


    /// <summary>
    /// Runs StaffSmash (2 s), CastSpell (8 s) and SummonTroops (4 s), then repeats, so a full cycle
    /// takes about 14 s. The default case leaves the delay at 0.
    /// </summary>
    public void ActionSequencer()
    {
        if (isDead)
        {
            return;
        }

        _allowAttack = false;
        float delay = 0f;

        switch (attackList[attackIndex])
        {
            case "CastSpell" :
                CastRandomSpell();
				myAnim.Play(JUMP);
				// Queuing the jump after playing it makes the king jump twice before idling.
				myAnim.PlayQueued(JUMP);
				myAnim.PlayQueued(IDLE);
                CreateParticleForMissle();
                delay = 8f;
                break;
            case "StaffSmash" :
                Vector3 tr = _myTrans.position;
				// Loot rectangle 50 ahead of the truck at height 50.
				tr = new Vector3(tr.x + 50f, 50f, tr.z);
                CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 4, 4, 15f, 10f, tr);
				myAnim.Play(STAFF_SMASH);
				myAnim.PlayQueued(IDLE);
                delay = 2f;
				break;
            case "SummonTroops" :
				myAnim.Play(JUMP);
				myAnim.PlayQueued(JUMP);
				myAnim.PlayQueued(IDLE);
                SpawnMonsterGroup();
                delay = 4f;
                break;
            default:
				myAnim.Play(JUMP);
				myAnim.PlayQueued(IDLE);
                break;
        }
        attackIndex++;

        if (attackIndex >= attackList.Count)
        {
            attackIndex = 0;
        }

        // With three attacks the happlion falls on a different one each time: calls 5, 10 and 15
        // are CastSpell, StaffSmash and SummonTroops.
        _happlionCounter++;
        if (_happlionCounter >= HAPPLION_APPEAR_COUNTER)
        {
            _happlionCounter = 0;
            ObjectsGenerator.GenerateHapplion(_myTrans.position);
        }
        else
        {
            CoinsParticleGenerator.GenerateCircularParticleGroupWithMilk(_myTrans.position, 50f);
        }
        
        StartCoroutine("ActionSequencerCoroutine", delay);
    }

    private IEnumerator ActionSequencerCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        _allowAttack = true;
    }

    public void CastRandomSpell()
    {
        int r = Random.Range(0, bossSpells.Count);
        bossSpells[r].CastSpell();
    }

    public void CreateParticleForMissle()
    {
		StartCoroutine(DropParticlesLowCoroutine());
    }

	/// <summary>
	/// Drops four loot rows relative to the main character, not the boss, 0.05 s apart. They sit at
	/// x +170, +260, +440 (80*2.25 = 180 past the second row) and +530, alternating y 50 and 10.
	/// </summary>
	private IEnumerator DropParticlesLowCoroutine()
	{
		Vector3 dropPos = MainCharacter.tf.position;
		dropPos.x += 170f;
		dropPos.y = 50f;
		
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 6, 2, 15f, 10f, dropPos);
		yield return new WaitForSeconds(0.05f);
		dropPos.x += 90f;
		dropPos.y = 10f;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 12, 2, 15f, 10f, dropPos);
		yield return new WaitForSeconds(0.05f);
		dropPos.x += 80f * 2.25f;
		dropPos.y = 50f;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 6, 2, 15f, 10f, dropPos);
		yield return new WaitForSeconds(0.05f);
		dropPos.x += 90f;
		dropPos.y = 10f;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 12, 2, 15f, 10f, dropPos);
		yield return new WaitForSeconds(0.05f);
	}

    private void SpawnMonsterGroup()
    {
        StartCoroutine(SpawnMonsterGroupCoroutine());
    }

    private IEnumerator SpawnMonsterGroupCoroutine()
    {
        Vector3 dropPos = _myTrans.position;
        dropPos.x += 50f;

        // Ten 30-unit steps from 50 ahead of the truck give x offsets +80 to +350. Only even steps
        // spawn a monster, so five appear at +80, +140, +200, +260 and +320 (y 10), and every step
        // drops loot at y 40.
        for (int i = 0; i < 10; i++)
        {
            bool allowSpwn = true;
            dropPos.x += 30f;
            Vector3 particleStartPos = dropPos;
            particleStartPos.y = 40f;

            if (i % 2 != 0)
            {
                allowSpwn = false;
            }

            if (allowSpwn)
            {
                dropPos.y = 10f;
                SpawnRandomMonsterAt(dropPos);
            }
            
            CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 2, 2, 15f, 10f, particleStartPos);
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void SpawnRandomMonsterAt(Vector3 pos)
    {
        // TROOPS has one entry, so this always spawns a Chicka Noble, with fear turned off.
        int r = Random.Range(0, TROOPS.Length);
        GameObject go = ObjectsGenerator.GenerateMonster(pos, TROOPS[r], false);
        go.GetComponent<MonsterLiteAI>().fear = false;
    }


	
    /// <summary>
    /// The bar is updated before the death check. On death hp is set to 0 and GotHurt is called.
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
            hp = 0;
            isDead = true;
            GotHurt();
            return;
        }
        SetMonsterSpawner();
        
        // The hit clip does not interrupt a jump or a staff smash.
        if(!myAnim.IsPlaying(JUMP) && !myAnim.IsPlaying(STAFF_SMASH))
        {
            myAnim.Play("hit");
            myAnim.PlayQueued(IDLE);
        }
        
        hp = currentHP;
    }


	public void EndOfHitFromTop()
	{
	}

    /// <summary>
    /// Acts only on death: it explodes, hides the king and switches to Leave. Update then despawns
    /// the truck beyond 450 units.
    /// </summary>
    public override void GotHurt()
    {
        if (!isDead)
        {
            return;
        }

        FxAnimation.PutExplosion(_myTrans.position, "mExplosion2Anim", EXPLOSION_SCALE);
        kingChickaGO.SetActive(false);
        currentState = VehicleState.Leave;
        ReturnToNormal();
    }


    /// <summary>
    /// Saves the battle count on every despawn, and reports the kill mission only if the boss died.
    /// </summary>
    public override void Despawn()
    {
        base.Despawn();
        WriteBattleCount(PREF_BATTLE_COUNTER);

        if (isDead)
        {
            MissionManager.DoMission(MissionExcuteKeyword.KillTarget, CollideType.Enemy, "King");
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
