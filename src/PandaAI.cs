/*
 * Drives the Panda boss on top of BossAI: it follows the player at a fixed offset, steps through a
 * fixed attack cycle on each ActionSequencer call, and turns damage into hurt, berserk and death
 * animation triggers. Awake copies attack damages from bossData and sets the spawner's monster
 * names by stage server id. OnEnable resets per-fight state and, for event bosses, starts a timer
 * after which the next ActionSequencer call plays Exit instead of attacking. Despawn saves the
 * battle count and reports a Panda kill mission when dead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PandaAI : BossAI
{
	private const string PREF_BATTLE_COUNTER = "PandaBattleCounter";

	private readonly Vector3 MILKBOTTLE_OFFSET_POS = new Vector3(100f,0f,0f);
	public static PandaAI instance;
	public Vector3 spawnPositionOffset;
	public float cameraOffset = -180f;
	public int attackIndex;
	private const float REWIND_AMOUNT = 0.05f;

	private AnimatorStateInfo _stateInformation;
	private bool _allowBottleDrop = true;

	private Transform _handTF;
	private bool lastAttack;

	protected override void Awake(){
		base.Awake();
		instance = this;

		// The third damage script reuses the second attack damage, so two hit areas share
		// attackDamages[1].
		enemyDamageScripts[0].damage = bossData.attackDamages[0];
		enemyDamageScripts[1].damage = bossData.attackDamages[1];
		enemyDamageScripts[2].damage = bossData.attackDamages[1];

		_myTrans = transform;
		spawnPositionOffset = new Vector3(70f, 60f, 85f);
		_myAnimator = GetComponent<Animator>();

		// Order matters: ActionSequencer walks this list by attackIndex and sets each entry's name
		// as an animator trigger.
		attackList = new List<string>(new string[] { "LaserBot", "LaserTop", "Smash", "CastSpell" });
		_handTF = _myTrans.Find("body/hand_L/Trigger_LHand");
		
		MonsterSpawner ms = _spawnerGO.GetComponent<MonsterSpawner>();
		// Stages with server id 15 and 25 swap the spawner's monster names; other stages keep the
		// spawner's own names.
		if (StageManager.currentStage.serverId == 15){
			ms.monsterName = new string[]{"Chicka Baby", "Chicka Runner"};
		}else if (StageManager.currentStage.serverId == 25){
			ms.monsterName = new string[]{"Chicka BabyZombie", "Chicka Zombie Runner"};
		}
		LoadBattleCount(PREF_BATTLE_COUNTER);
	}

	protected override void OnEnable(){
		attackIndex = 0;
		_allowBottleDrop = true;
		lastAttack = false;
		base.OnEnable();

		if (_myAnimator)
			_myAnimator.SetTrigger("Enter");

		LandsGenerator.hasGap = false;
		StartCoroutine(GameCamera.SetZOffset(cameraOffset, 1000f));
		// Stopping by name only affects coroutines started by name, which is why LeaveCoroutine is
		// started with a string; each enable restarts its timer.
		StopCoroutine("LeaveCoroutine");
		if (bossData.bossType == BossType.BossEvent){
			StartCoroutine("LeaveCoroutine");
		}
	}

	private IEnumerator LeaveCoroutine(){
		yield return new WaitForSeconds(bossData.bossBattleTime);
		_isLeaving = true;
	}

	public override void ReceiveDamage(int dmg, bool interrupt = false){
		if (isDead || interrupt)
			return;

		// hp itself is only lowered at the end, so the checks below see the HP from before this
		// hit.
		int hpAfterDMG = hp - dmg;

		//Update boss HP bar
		UIGamePlay.instance.uiBossHP.UpdateHPBar(hpAfterDMG, maxHP);

		currHurtDmgTaken += dmg;

		if (!_isBerserk){
			// Uses hp from before this hit: with maxHP 1000 and threshold 0.5, berserk starts on
			// the first hit taken while hp is already 500 or less, then speeds up the animator.
			float triggerHPValue = maxHP * _berserkThreshold;
			if (hp <= triggerHPValue){
				_isBerserk = true;
				_myAnimator.speed = _berserkSpeed;
			}
		}

		// One-time fighter plane wave once pre-hit hp is under 20% of maxHP; lastAttack is reset
		// only in OnEnable.
		if (!lastAttack && hp < maxHP*0.2f){
			StartCoroutine(ObjectsGenerator.instance.CreateMultipleVehicles(MainCharacter.tf.localPosition, "FighterPlane", "FighterPlane"));
			lastAttack = true;
		}

		// On a lethal hit, hp is clamped to 0 and GotHurt plays the death trigger; the HP write
		// and spawner update below are skipped.
		if (hpAfterDMG <= 0){
			hp = 0;
			isDead = true;
			GotHurt();
			return;
		}

		// Below the hurt threshold, the current state is replayed slightly earlier as a stagger,
		// e.g. normalizedTime 0.50 becomes 0.45; reaching the threshold resets the tally and plays
		// Hurt.
		if (currHurtDmgTaken < hurtHP){
			_stateInformation = _myAnimator.GetCurrentAnimatorStateInfo(0);
			_myAnimator.Play(_stateInformation.nameHash,-1, _stateInformation.normalizedTime - REWIND_AMOUNT);
		}else{
			currHurtDmgTaken = 0;
			GotHurt();
		}

		hp = hpAfterDMG;
		SetMonsterSpawner();
	}

	public void CastRandomSpell(){
		int spellIndex = Random.Range(0, bossSpells.Count);
		bossSpells[spellIndex].CastSpell();
	}

	public override void DropBottle(){
		// Bottles drop only while the player is alive, below 80 HP, and at least 2 seconds after
		// the last drop.
		if (MainCharacter.bc.isDying || MainCharacter.bc.hp >= 80 || !_allowBottleDrop)
			return;

		// The drop point is 100 units ahead of the player in x, placed at ground height y 0.
		Vector3 position = _boyTrans.position + MILKBOTTLE_OFFSET_POS;
		position.y = 0f;
		CoinsParticleGenerator.GenerateCircularParticleGroupWithMilk(position, 50f);
		_allowBottleDrop = false;

		StartCoroutine(AllowBottleDropCoroutine());
	}

	private IEnumerator AllowBottleDropCoroutine(){
		yield return new WaitForSeconds(2f);
		_allowBottleDrop = true;
	}

	private void DoFloorShake(){
		FxAnimation.CreateAttackThisArrow(_handTF, new Vector3(-30f,20f,-30f));

		Bounds b = MainCharacter.bc.GetComponent<CharacterController>().bounds;
		// A downward ray from the controller's center over its half height plus one unit; a hit
		// means the player is on ground and gets a boost jump.
		bool hitAboveMe = Physics.Raycast(b.center, -Vector3.up, b.extents.y + 1f);
		
		if (hitAboveMe){
			MainCharacter.bc.DoBoostJump(30f, 0f);
		}
	}

	public override void EndSpell(){
		_myAnimator.SetTrigger("IdleChange");
	}

	/// <summary>
	/// Advances the fight one step: maybe drop a bottle, go idle if the player is dying, clear the
	/// hurt tally after a Smash, play Exit if leaving, else trigger the next attack.
	/// </summary>
	public void ActionSequencer(){
		DropBottle();

		if (MainCharacter.bc.isDying){
			_myAnimator.SetTrigger("IdleChange");
			return;
		}

		// This checks the attack that just finished, since attackIndex is advanced only
		// afterwards.
		if (attackList[attackIndex] == "Smash"){
			ResetHurtDamageThreshold();
		}

		if (_isLeaving){
			_myAnimator.SetTrigger ("Exit");
			return;
		}

		// Wraps around: with four attacks, index 3 goes to 4 and back to 0, so LaserBot follows
		// CastSpell.
		attackIndex++;
		if (attackIndex >= attackList.Count)
			attackIndex = 0;

		_myAnimator.SetTrigger(attackList[attackIndex]);
	}

	private void ResetHurtDamageThreshold(){
		currHurtDmgTaken = 0;
	}
	
	private  void Update(){
		if(_boyTrans) {
			// The boss keeps a fixed offset from the player's x, with y and z taken from the
			// offset alone.
			_myTrans.position = new Vector3(_boyTrans.position.x, 0f, 0f) + spawnPositionOffset;
		}	
	}
	
	public override void GotHurt(){
		if (isDead){
			_myAnimator.SetTrigger("Die2");
		}else{
			_myAnimator.SetTrigger("Hurt");
		}
	}

	public override void Despawn(){
		base.Despawn();
		WriteBattleCount(PREF_BATTLE_COUNTER);

		if (isDead){
			MissionManager.DoMission(MissionExcuteKeyword.KillTarget, CollideType.Enemy, "Panda");
		}
		Destroy(_myGO);
	}

	[ContextMenu ("Delete Battle Count")]
	private void ResetBattleCount(){
		PlayerPrefs.DeleteKey(PREF_BATTLE_COUNTER);
	}
}
