/*
 * Runs the standalone Panda event: the panda trails the player, waits out a short opening delay,
 * then, while its BossHP is alive, picks attacks at random after a few seconds of idle time.
 * Attacks are drawn without repeats until all have been used, with an Approach after every two. It
 * triggers Exit by itself about 30 seconds after enabling. On death or any Despawn call it turns
 * land gaps back on, clears the special event, stops its sounds and destroys itself two seconds
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PandaEvent : MonoBehaviour
{
	public static PandaEvent instance;
	private Transform myTransform;
	private Animator myAnimator;
	public Vector3 spawnPositionOffset;
	public float cameraOffset = -180f;
	public float actionInterval = 2f;
	public float firstAttackTimer = 2f;
	/// <summary>
	/// Counts down in TickSelfDespawnTimer; once below zero, the Exit trigger is set once.
	/// </summary>
	private float selfDespawnTimer = 30f;

	private float nextActionTimer;
	private AnimatorStateInfo stateInformation;
	private BossHP hp;
	private bool isPandaDead;

	//The attack list we have. We choose one at random and do not repeat until we have used
	//all of them
	public List<string> currAttackList;
	/// <summary>
	/// Attacks already drawn in this round; they are poured back into currAttackList when that list
	/// runs empty.
	/// </summary>
	private List<string> usedAttackList;
	/// <summary>
	/// Attacks since the last Approach; at 2 the next action is Approach instead.
	/// </summary>
	private int attackCounter;
	private bool isExiting;

	void Start(){
		instance = this;
		myTransform = transform;
		spawnPositionOffset = new Vector3(70f, 60f, 85f);
		myAnimator = GetComponent<Animator>();
		hp = GetComponent<BossHP>();
		currAttackList = new List<string>(new string[]{"LaserTop","LaserBot","Smash"});
		usedAttackList = new List<string>();
	}

	void OnEnable(){
		if (myAnimator)
			myAnimator.SetTrigger("Enter");
		// Random.value is in [0,1], so with actionInterval 2 the first action waits 2 to 3 seconds
		// of idle time.
		nextActionTimer = Random.value + actionInterval;
		isPandaDead = false;
		attackCounter = 0;
		// Reset on every enable, so each appearance gets the opening grace period.
		firstAttackTimer = 2f;
		LandsGenerator.hasGap = false;
		StartCoroutine(GameCamera.SetZOffset(cameraOffset, 1000f));
		selfDespawnTimer = 30f;
		isExiting = false;
	}

	void Update(){
		if(MainCharacter.tf)
			myTransform.position = new Vector3(MainCharacter.tf.position.x, 0f, 0f) + spawnPositionOffset;

		TickSelfDespawnTimer();
		firstAttackTimer -= Time.deltaTime;
		//Do not do any attack during the first two seconds
		//Avoid player getting attacked from top by magma stone at beginning
		if (firstAttackTimer > 0f){
			return;
		}
		
		if (!isPandaDead){
			if (!hp.isDead){
				//Play hurt animation once
				if (hp.isPlayHurt){
					myAnimator.SetTrigger("Hurt");
					hp.isPlayHurt = false;
				}
				RandomAttack();
			}else{
				//Panda dies
				myAnimator.SetTrigger("Die1");
				// isPandaDead keeps this branch from running again, so Die1 and Despawn happen
				// once.
				isPandaDead = true;
				Despawn();
			}
		}
	}
	
	public void Despawn(){
		// Land gaps are switched off in OnEnable while the panda is present and switched back on
		// here.
		LandsGenerator.hasGap = true;
		ObjectsGenerator.instance.specialEvents = string.Empty;
		StartCoroutine(WaitAndDespawn());
		// The static reference is cleared at once, although the object lives two more seconds.
		instance = null;
	}

	IEnumerator WaitAndDespawn(){
		StopAllAudios();

		// Runs only when Despawn came from elsewhere: the panda is set to its idle state and
		// parked off screen at x -100 instead of dying.
		if (!isPandaDead){
			//calling Despawn from other place, this should run when Panda leave
			if (hp.isDead){
				isPandaDead = true;
			}

			myAnimator.SetTrigger("PandaIdle");

			myTransform.position = new Vector3(-100f, 0f, 0f);
		}
		yield return new WaitForSeconds(2f);

		// Mission credit uses the object's name and is given only if BossHP reports death.
		if (hp.isDead){
			MissionManager.DoMission(MissionExcuteKeyword.KillTarget, CollideType.Enemy, myTransform.name);
		}

		Destroy(myTransform.gameObject);
	}

	void RandomAttack(){
		//We can only do another action when we are in pandaIdle state
		AnimatorStateInfo stateInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
		// Idle time counts down only in idle or laugh states, so attack animations don't shorten
		// the gap between actions.
		if (stateInfo.IsName("PandaIdle") || stateInfo.IsName("PandaLaugh") || stateInfo.IsName("PandaLaugh1"))
		{
			nextActionTimer -= Time.deltaTime;
			// Clamped to exactly zero so the equality test below fires; it stays zero until an
			// action resets it.
			nextActionTimer = nextActionTimer < 0f ? 0f : nextActionTimer;
		}

		if (nextActionTimer == 0f){
			//Refresh the available attack list, e.g. currAttackList
			if (currAttackList.Count == 0){
				if (usedAttackList.Count != 0){
					currAttackList = new List<string>(usedAttackList);
					usedAttackList.Clear();
				}else{
					Debug.LogError("Logical issue, usedAttackList is supposed not to be empty!");
				}
			}

			//Randomly select one attack from the list
			//add it to used list, remove it from available list
			if (currAttackList.Count > 0 && attackCounter < 2){
				int randomIndex = Random.Range(0, currAttackList.Count);
				string attack = currAttackList[randomIndex];
				myAnimator.SetTrigger(attack);
				usedAttackList.Add(attack);
				currAttackList.Remove(attack);

				attackCounter ++;
			}else if (attackCounter >= 2){
				//do approach after 2 attack
				myAnimator.SetTrigger("Approach");
				attackCounter = 0;
			}
			// Each action clears the hurt tally on BossHP.
			hp.currHurtDmgTaken = 0;
			nextActionTimer = Random.value + actionInterval;
		}
	}

	void DoFloorShake(){
		Bounds b = MainCharacter.bc.GetComponent<CharacterController>().bounds;
		// A downward ray over half the controller's height plus one unit; a hit means the player
		// is on ground and gets a boost jump.
		bool hitAboveMe = Physics.Raycast(b.center, -Vector3.up, b.extents.y + 1f);
		
		if (hitAboveMe){
			MainCharacter.bc.DoBoostJump(30f, 0f);
		}
	}

	private void TickSelfDespawnTimer(){
		// Counts down while non-negative; the first frame below zero sets Exit, and isExiting
		// keeps it from being set again.
		if (selfDespawnTimer >= 0f){
			selfDespawnTimer -= Time.deltaTime;
		}else if (!isExiting){
			myAnimator.SetTrigger("Exit");
			isExiting = true;
		}
	}

	private void PlayLaserTopAudio(){
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaLaserTop, false);
	}
	
	private void PlayLaserBotAudio(){
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaLaserBottom, false);
	}
	
	private void PlayLaserLoopAudio(){
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaLaserLoop, false);
	}
	
	private void StopLaserLoopAudio(){
		AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaLaserLoop);
	}
	
	
	private void PlaySmashAudio(){
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaSmash, false);
	}
	
	private void PlayStompAudio(){
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaStomp, false);
	}
	
	private void PlayApearAudio(){
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaAppear, false);
	}

	/// <summary>
	/// Called when despawning, so no panda sound keeps playing after the panda is gone.
	/// </summary>
	private void StopAllAudios(){
		AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaAppear);
		AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaLaserBottom);
		AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaLaserLoop);
		AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaLaserTop);
		AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaSmash);
		AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.LaserPandaStomp);
	}
}
