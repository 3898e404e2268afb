/*
 * Drives a truck boss that moves forward in x until it is a set distance ahead of the player,
 * parks there and cycles through monster-spawning attacks until it is destroyed or its battle
 * timer runs out. Update moves the truck according to currentState (Intro, Attack, Leave) and
 * calls ActionSequencer, which starts ActionSequencerCoroutine whenever _allowAttack is set. That
 * coroutine runs the attack at attackIndex, advances the index and sets _allowAttack again. Damage
 * enters through ReceiveDamage, which can switch to a faster pace below 40% of maxHP and, at zero
 * hp, moves the truck into Leave through GotHurt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigTruckAI : BossAI {

	private const string PREF_BATTLE_COUNTER = "BossTruckBattleCounter";
	
	/// <summary>
	/// Chance, rolled once per leave timer, that hp is cut to 1 before the countdown starts.
	/// </summary>
	private const float HP_TO_ONE_CHANCE = 0.2f;
	/// <summary>
	/// Subtracted from _closingOffset once per frame in Leave, not scaled by deltaTime, so the
	/// retreat speed follows the frame rate.
	/// </summary>
	private const float CLOSING_RATE = 2.0f;
	/// <summary>
	/// Distance behind the player past which a leaving truck despawns.
	/// </summary>
	private const float SELF_DESPAWN_DISTANCE = 100.0f;
	/// <summary>
	/// Passed to the player's DoHit when a hit is flagged as an interrupt.
	/// </summary>
	private const int COLLISION_DAMAGE = -200;

    static public BigTruckAI instance;

    public Vector3 spawnPositionOffset;
    public VehicleState currentState;
    public int attackIndex;
	private Transform _hatchTF;
	private tk2dTextMesh _counterLabel;
	private GameObject _counterGO;
	private GameObject _weakPointGO;
	private ParticleSystem _vehicleSmoke;
	private float _closingOffset;
	private float _monsterSpawnerChance;
	private Vector3 _movePos;
	private Animation _myAnim;
	private string _spawnPattern;

	/// <summary>
	/// Z offset sent to GameCamera.SetZOffset on every enable.
	/// </summary>
	public float cameraOffset = -180.0f;
	/// <summary>
	/// How far ahead of the player, in x, the truck holds while attacking; a player at x=1000 puts
	/// the truck at 1150.
	/// </summary>
	public float minXDistanceToPlayer = 150.0f;
	/// <summary>
	/// Set once hp falls below 40% of maxHP; it halves the delays between attacks and changes when
	/// milk particle bursts appear.
	/// </summary>
	private bool _fasterPace;
	/// <summary>
	/// Set while the player is dying, so the attack chain is restarted on the first frame after the
	/// player recovers.
	/// </summary>
	private bool _dyingSequence;

    private readonly Vector3 EXPLOSION_SCALE = new Vector3( 5, 5, 5 );

	/// <summary>
	/// Gate for ActionSequencer: cleared when an attack starts and set again at the end of
	/// ActionSequencerCoroutine.
	/// </summary>
	public bool _allowAttack = false;

	private static Dictionary<string, int> vd;
	
	public float getOffSetDistance { get { return _boyTrans.position.x + minXDistanceToPlayer; } }
	
    protected override void Awake()
    {
        base.Awake();
        instance = this;
        _myTrans = transform;

		// Find returns null for a missing child, and the GetComponent or gameObject call that
		// follows would then throw.
		_hatchTF = _myTrans.Find( "Front/Back/Shipment/HatchBoss" );
        _myAnim = GetComponent<Animation>();
		_counterLabel = _myTrans.Find( "Front/Back/CounterLabel" ).GetComponent<tk2dTextMesh>();
		_counterGO = _counterLabel.gameObject;
		_weakPointGO = _myTrans.Find( "Front/Back/BossWeakpoint" ).gameObject;
		_vehicleSmoke = _myTrans.Find( "VehicleSmoke" ).GetComponent<ParticleSystem>();

		// Read under the same key that Despawn writes back.
		LoadBattleCount( PREF_BATTLE_COUNTER );

        // Sets the attack rotation; ActionSequencerCoroutine switches on these exact strings, so a
        // name missing from its switch runs no attack but still advances the index.
        attackList = new List<string>() { "SpawnMonsterA", "SpawnMonsterB", "SpawnMonsterC" };
        
    }
	
	protected override void OnEnable ()
	{
		base.OnEnable ();
        LandsGenerator.hasGap = false;

        StartCoroutine(GameCamera.SetZOffset(cameraOffset, 1000, true));
        
        // Clears any leave timer from an earlier activation. Only a BossEvent leaves on a
        // timer; other types stay until destroyed.
        StopCoroutine("LeaveCoroutine");

        if (bossData.bossType == BossType.BossEvent) {
            StartCoroutine("LeaveCoroutine");
		}

		// Runs on every enable, so a re-enabled truck starts again from Intro with full hp.
		Initialize();
	}

	public void Initialize()
	{
        Vector3 newPos = _boyTrans.position + spawnPositionOffset;
        // Y is forced to 0, whatever the player's height.
        newPos.y = 0;
        _myTrans.position = newPos;

		_vehicleSmoke.enableEmission = false;

		_weakPointGO.SetActive( false );

		_fasterPace = false;
		_dyingSequence = false;

	    _closingOffset = 0;

		hp = maxHP;

        attackIndex = 0;
		// The countdown label is reset and hidden here; LeaveCoroutine shows it.
		_counterLabel.text = "5";
		_counterLabel.Commit();
		_counterLabel.gameObject.SetActive(false);

		// Stops any spawn chain left running from an earlier activation.
		StopActionCoroutines();

        currentState = VehicleState.Intro;

	}

	IEnumerator LeaveCoroutine(){
		// Waits five seconds less than the battle time, so the five-second countdown ends at
		// bossBattleTime; 60 gives a 55 s wait, then Leave at 60 s.
		float battleTime = bossData.bossBattleTime-5;
		yield return new WaitForSeconds(battleTime);

		StopActionCoroutines();

		_myAnim.Play("ShipmentHatchClosed");
		FxAnimation.CreateAttackThisArrow(_myTrans, new Vector3(-95, 70, -30) );

		if (Random.value <= HP_TO_ONE_CHANCE) {
			hp = 1;
		}

		_counterGO.SetActive( true );
		// Counts from 5 down to 1, one second each; the label is hidden after each second and
		// shown again at the next step, so it ends hidden.
		for (int i=5; i>0; i--) {
			if(!_counterGO.activeSelf){ _counterGO.SetActive( true ); }
			_counterLabel.text = i+ string.Empty;
			_counterLabel.Commit();
			yield return new WaitForSeconds(1);
			_counterGO.SetActive( false );
		}
		
		currentState = VehicleState.Leave;
	}

	private void StopActionCoroutines(){
		StopCoroutine("DoSpawnMonsterA");
		StopCoroutine("DoSpawnMonsterB");
        StopCoroutine("DoSpawnMonsterC");
		StopCoroutine("ActionSequencerCoroutine");
	}
	
	private void Update()
	{	
		// While the player is dying, attacks are stopped every frame and the flag records that the
		// chain must restart.
		if( MainCharacter.bc.isDying ){
			StopActionCoroutines();
			_dyingSequence = true;
			return;
		}

		if(_dyingSequence){
			_dyingSequence = false;
			// A stopped coroutine never reaches the line that sets _allowAttack, so the chain is
			// restarted directly rather than through ActionSequencer.
			StartCoroutine("ActionSequencerCoroutine");
		}

		if (currentState == VehicleState.Intro) { DoIntro(); }
		else if (currentState == VehicleState.Attack) { DoMove(); }
		else if (currentState == VehicleState.Leave) { DoLeave(); }

		float xDist = _myTrans.position.x - _boyTrans.position.x;
		// Despawns only while leaving and once the truck is more than 100 units behind the player,
		// i.e. xDist below -100.
		if ( Mathf.Abs(xDist) > SELF_DESPAWN_DISTANCE && currentState == VehicleState.Leave && xDist <= 0) {
			Despawn();
			return;
		}

		// Called every frame but does nothing until _allowAttack is set.
		ActionSequencer();
	}
	
	
	private void DoIntro()
	{		
		_movePos = _myTrans.position;
		// 400 units per second in +x, scaled by frame time.
		_movePos.x += 400 * Time.deltaTime;
		_myTrans.position = _movePos;
		
		if (_myTrans.position.x > getOffSetDistance) {
			StartAttacking();
			return;
		}
	}

	/// <summary>
	/// Plays Halt then the hatch opening, starts the first attack and shows the weak point 0.25 s
	/// after both clips end.
	/// </summary>
	private void StartAttacking()
	{
		_myAnim.Play( "Halt" );
		_myAnim.PlayQueued( "ShipmentHatchOpen" );

        currentState = VehicleState.Attack;
		FxAnimation.CreateAttackThisArrow(_myTrans, new Vector3(-95, 70, -30) );

		StartCoroutine("ActionSequencerCoroutine");
		// A 1.0 s Halt and a 0.5 s hatch clip show the weak point at 1.75 s.
		float time = _myAnim["Halt"].length + _myAnim["ShipmentHatchOpen"].length;
		StartCoroutine("EnableWeakpointCoroutine", time+0.25f );
	}

	private IEnumerator EnableWeakpointCoroutine( float del ){
		yield return new WaitForSeconds(del);
		_weakPointGO.SetActive(true);
	}

	private void DoMove()
	{
	    // X is locked to the player offset; y and z stay as DoIntro last set them from the
	    // transform.
	    _movePos = new Vector3(getOffSetDistance, _movePos.y, _movePos.z);
	    _myTrans.position = _movePos;
	}

    private void DoLeave()
    {
		// The offset grows more negative each frame; after 60 frames it is -120, so with the
		// default 150 the truck sits 30 units ahead of the player.
		_closingOffset -= CLOSING_RATE;
        _movePos = new Vector3(getOffSetDistance + _closingOffset, _movePos.y, _movePos.z);
        _myTrans.position = _movePos;
    }
	
	public void ActionSequencer(){
		if (isDead || !_allowAttack) {
			return;
		}
		
		_allowAttack = false;

		StartCoroutine("ActionSequencerCoroutine");
	}

	private IEnumerator ActionSequencerCoroutine(){
		// attackIndex must stay inside attackList; Initialize resets it to 0 and the wrap below
		// keeps it there.
		switch (attackList[attackIndex]) {
			case "SpawnMonsterA":		yield return StartCoroutine("DoSpawnMonsterA");		break;
            case "SpawnMonsterB":		yield return StartCoroutine("DoSpawnMonsterB");		break;
            case "SpawnMonsterC":		yield return StartCoroutine("DoSpawnMonsterC");		break;
		}

		// 0.25 s normally, 0.125 s at the faster pace; used for both waits below.
		float delay = 0.25f;

		if(_fasterPace){ delay *= 0.5f; }
		yield return new WaitForSeconds(delay);
		attackIndex++;
		// At normal pace a milk burst follows every attack but the last of the rotation, at faster
		// pace only the last; with three attacks that is two bursts per cycle against one.
		if (attackIndex >= attackList.Count) {
			attackIndex = 0;
			if( _fasterPace ){
				CoinsParticleGenerator.GenerateCircularParticleGroupWithMilk( _myTrans.position, 50.0f);
			}
		}else{
			if( !_fasterPace ){ CoinsParticleGenerator.GenerateCircularParticleGroupWithMilk( _myTrans.position, 50.0f);	}
		}
		yield return new WaitForSeconds(delay);
		// Also shows the weak point at the end of any attack if it is hidden at that moment.
		if(!_weakPointGO.activeSelf){ _weakPointGO.SetActive(true); }
		_allowAttack = true;
	}

	/// <summary>
	/// Drops three loot groups in a rising line ahead of the truck, then after 2 s spawns two
	/// runners and four flyers at heights 35 and 50; the hatch position is read again before each
	/// spawn.
	/// </summary>
	private IEnumerator DoSpawnMonsterA()
	{
		Vector3 particlePos = _myTrans.position;
		particlePos.x += 40;
        particlePos.y = 30;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 5, 2 ,10 ,10 , particlePos);	
		particlePos.x += 50;
		particlePos.y = 50;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 5, 2 ,10 ,10 , particlePos);	
		particlePos.x += 50;
		particlePos.y = 70;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 5, 2 ,10 ,10 , particlePos);	
		yield return new WaitForSeconds(2);
		
		Vector3 summonPos = _hatchTF.position;
		ObjectsGenerator.GenerateMonster(summonPos, "Chicka Runner", true);
		
		yield return new WaitForSeconds(0.25f);
		summonPos = _hatchTF.position;
		ObjectsGenerator.GenerateMonster(summonPos, "Chicka Runner", true);	

		yield return new WaitForSeconds(0.5f);
		summonPos = _hatchTF.position;
        summonPos.y = 35.0f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);	

		yield return new WaitForSeconds(0.15f);
		summonPos = _hatchTF.position;
        summonPos.y = 35.0f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);

		yield return new WaitForSeconds(0.25f);
		summonPos = _hatchTF.position;
		summonPos.y = 50f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);	

		yield return new WaitForSeconds(0.15f);
		summonPos = _hatchTF.position;
        summonPos.y = 50f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);
	}

	/// <summary>
	/// Like DoSpawnMonsterA but with loot spaced 100 apart and flyers at height 70 then 35, with
	/// one-second pauses.
	/// </summary>
	private IEnumerator DoSpawnMonsterB()
	{
		Vector3 particlePos = _myTrans.position;
		particlePos.x += 40;
		particlePos.y = 30;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 5, 2 ,10 ,10 , particlePos);	
		particlePos.x += 100;
		particlePos.y = 10;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 5, 2 ,10 ,10 , particlePos);	
		particlePos.x += 100;
		particlePos.y = 60;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 5, 2 ,10 ,10 , particlePos);	
		yield return new WaitForSeconds(2);
		
		Vector3 summonPos = _hatchTF.position;
		ObjectsGenerator.GenerateMonster(summonPos, "Chicka Runner", true);
		
		yield return new WaitForSeconds(0.25f);
		summonPos = _hatchTF.position;
		ObjectsGenerator.GenerateMonster(summonPos, "Chicka Runner", true);	

		yield return new WaitForSeconds(1);
		summonPos = _hatchTF.position;
		summonPos.y = 70f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);	

		yield return new WaitForSeconds(0.15f);
		summonPos = _hatchTF.position;
		summonPos.y = 70f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);

		yield return new WaitForSeconds(1);
		summonPos = _hatchTF.position;
		summonPos.y = 35.0f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);	

		yield return new WaitForSeconds(0.15f);
		summonPos = _hatchTF.position;
		summonPos.y = 35.0f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);
	}
	
	/// <summary>
	/// Loot groups all at height 30 and all four flyers at height 70.
	/// </summary>
	private IEnumerator DoSpawnMonsterC()
	{
        Vector3 particlePos = _myTrans.position;
		particlePos.x += 40;
		particlePos.y = 30;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 5, 2 ,10 ,10 , particlePos);	
		particlePos.x += 50;
        particlePos.y = 30;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 5, 2 ,10 ,10 , particlePos);	
		particlePos.x += 50;
        particlePos.y = 30;
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 5, 2 ,10 ,10 , particlePos);	
		yield return new WaitForSeconds(2);
		
		Vector3 summonPos = _hatchTF.position;
		ObjectsGenerator.GenerateMonster(summonPos, "Chicka Runner", true);
		
		yield return new WaitForSeconds(0.25f);
		summonPos = _hatchTF.position;
		ObjectsGenerator.GenerateMonster(summonPos, "Chicka Runner", true);	

		yield return new WaitForSeconds(0.5f);
		summonPos = _hatchTF.position;
		summonPos.y = 70f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);	

		yield return new WaitForSeconds(0.15f);
		summonPos = _hatchTF.position;
		summonPos.y = 70f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);

		yield return new WaitForSeconds(0.25f);
		summonPos = _hatchTF.position;
		summonPos.y = 70f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);	

		yield return new WaitForSeconds(0.15f);
		summonPos = _hatchTF.position;
		summonPos.y = 70f;
		ObjectsGenerator.GenerateMonster(summonPos, "FlyChicka", true);
	}

	public override void ReceiveDamage(int dmg, bool interrupt ){
		if (isDead) {
			return;
		}

		if (interrupt) {
			// An interrupting hit also damages the player.
			MainCharacter.bc.DoHit(5.0f, COLLISION_DAMAGE, true, false);
		}

		// Computed before hp changes so the bar shows the value after this hit.
		int tempHP = hp - dmg;
		
		UIGamePlay.instance.uiBossHP.UpdateHPBar(tempHP, maxHP);
		
		if (tempHP <= 0) {
			// Any overkill is clamped to 0 hp.
			hp = 0;
			isDead = true;
			GotHurt();
		}else{
			// Hit is skipped while the hatch-closing clip plays so that clip is not cut off.
			if( !_myAnim.IsPlaying("ShipmentHatchClosed") ){	_myAnim.Play( "Hit" );	}
			SetMonsterSpawner();
			// Compares hp before this hit; with maxHP 1000, hp 450 hit for 100 does not trigger,
			// but the next hit from 350 does.
			if( maxHP*0.4f > hp && !_fasterPace){
				_vehicleSmoke.enableEmission = true;
				_fasterPace = true;
			}
			hp = tempHP;
		}
	}

	public void EndOfHitAnim()
    {

	}

	/// <summary>
	/// Acts only once isDead is set; ReceiveDamage sets it before calling.
	/// </summary>
	public override void GotHurt(){
		if ( isDead ) {
			_myAnim.Play("Death");
			FxAnimation.PutExplosion(_myTrans.position, "mExplosion2Anim", EXPLOSION_SCALE);
            FxAnimation.PutPropExplosion(_myTrans.position, Vector3.one * 20);
			
            currentState = VehicleState.Leave;
			
			ReturnToNormal();
		}
	}

	private void EndOfDeathAnim()
    {
		Despawn ();
	}

	public override void Despawn(){
		base.Despawn();
		
		// Persists the battle count under the key read in Awake.
		WriteBattleCount( PREF_BATTLE_COUNTER );

		if (isDead) {
			// Credits the kill mission only when the truck was destroyed, not when it left.
			MissionManager.DoMission(MissionExcuteKeyword.KillTarget, CollideType.Enemy,"Chicka Truck");
		}

		//cryonDoor animation
		AnimationState iAnimState = animation["ShipmentHatchOpen"];
		// Samples the first frame of the hatch-open clip once and then disables the state,
		// resetting the hatch pose without playing the clip.
		iAnimState.enabled = true;
		iAnimState.weight = 1.0f;
		iAnimState.normalizedTime = 0.0f;
		animation.Sample();
		iAnimState.enabled = false;

		_dyingSequence = false;
		ObjectsGenerator.Despawn( _myTrans, "Monsters", false );
	}

	/// <summary>
	/// Editor context-menu action that clears the stored battle count.
	/// </summary>
	[ContextMenu("Delete Battle Count")]
	private void ResetBattleCount() {
		PlayerPrefs.DeleteKey( PREF_BATTLE_COUNTER );
	}
}
