/*
 * Tracks one run's progress and drives the HUD. FixedUpdate regenerates power points, derives
 * distance from the character's x position, triggers speed-ups, ends stale combos and feeds medal
 * checks. KillMonster, AddHit and DoScoreCollision raise the score, combo and collectables, and
 * every score gain passes through AddScore's multipliers. StopScoreProgress and
 * ContinueScoreProgress pause and resume distance tracking around sections. Reset restores the
 * per-run state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ScoreSystem : MonoBehaviour
{	
	public GameObject hudText;
	/// <summary>
	/// Per-run score factor, applied together with the score buff in AddScore.
	/// </summary>
	public int multiplier = 1;
	
	public int distance = 0;
	public int coins;	
	public int gems;
	public int score = 0;	
	public int particlesCollected = 50;
	public int particlesCapacity = 100;
	public int loveLetter = 0;
	
	/// <summary>
	/// speedupIndex counts speed-ups; FixedUpdate allows at most two, and ResetToIndexedSpeed turns
	/// it into 90 + 10 per step.
	/// </summary>
	public int 	numPortalPassed = 0,
					particleMultipiler = 0,
					speedupIndex;
	
	[System.NonSerialized]
	public int hits = 0, criticalHit;
	
	public List<CardGameItem> lootedCards = new List<CardGameItem>();
	
	/// <summary>
	/// AddHit indexes both arrays by hits / 10 and clamps the index. feedback has 15 entries but
	/// feedbackColors only 12, so ranks from 12 upward reuse the last color.
	/// </summary>
	string[] feedback = new string[] {"Good", "Very Good", "Great!", "Wow!", "Sweat!", "Amazing!", "O.M.G!", "Unbelievable!!", "Legen~", "Wait for it...","DARY!!","INSANE!","MASSACRE!", "MICHAEL BAY!", "CHAIR!"};
	string[] feedbackColors = new string[] {"FFFFFF","EDE275","FDD017","EAC117","F87431","E66C2C","E56717","C35617","C35817","8A4117","7E3517","7E2217"};
	
	Transform comboHolder;
	Animation hitScaleAnimation;
	
	UISprite particleBar;
	UILabel particleText;
	UILabel noticeBoard;
	
	List<PlayerStats> friendList = new List<PlayerStats>();
	
	/// <summary>
	/// Distance that triggers the next speed-up, raised by 400 each time the threshold is passed.
	/// </summary>
	float next_speed_up_distance = 400f;
	/// <summary>
	/// Each is compared against a 1.8 second window: one for continuing a killing spree, one for
	/// keeping the combo display.
	/// </summary>
	private float lastKillTime = 0f, lastHitTime = 0f;
	
	/// <summary>
	/// Subtracted from the travelled x span so a skipped section does not count as distance.
	/// </summary>
	float _deductableDistance;
	/// <summary>
	/// Pause counter: StopScoreProgress decrements it, ContinueScoreProgress increments it, and
	/// FixedUpdate skips distance and medal work while it is negative.
	/// </summary>
	public int _enableScore = 0;
	float _xStartOffset = 0;

	int killingSpree;
	int comboRank = 0;
	
	int kills;
	
	/// <summary>
	/// Trophy thresholds that advance like a Fibonacci series in CheckTrophy: 30000, then 50000,
	/// then 80000, 130000 and so on.
	/// </summary>
	int lastScore = 30000;
	int curScore = 50000;
	
	float _lastPPGained = 0;
	
	int maxHit = 0;	
	
	/// <summary>
	/// Time of the last GamingTime medal tick, advanced once per server second.
	/// </summary>
	DateTime lastRecordTime = ServerManager.serverTime;
	TimeSpan oneSec = new TimeSpan(0, 0, 1);
	
	bool dontDisplayHUD = false;	
	
	/// <summary>
	/// Regain rate in points per second; _nextRegainPPTime holds its reciprocal as the interval.
	/// </summary>
	float _ppRegainRate = 1f;
	float _nextRegainPPTime = 1f;

	void Awake () 
	{
		particlesCollected = 50;
		particleBar = GameObject.Find("manaBar").GetComponent<UISprite>();
		particleText = GameObject.Find ("manaText").GetComponent<UILabel>();
		particleMultipiler = 1;
	}
	
	void Start()
	{
		// Runs in Start rather than Awake because it reads another object's static UI label.
		comboHolder = UIGamePlay.comboNumLabel.transform.parent;
		hitScaleAnimation = comboHolder.animation;
		
		_deductableDistance = 0;
		
		UpdatePPRegainRate();
	}

	public void InitDistanceTraveled()
	{
		// Distance is measured from the x position the character has at this call.
		_xStartOffset = MainCharacter.tf.position.x;
		_enableScore = 0;
	}
	
	public void StopScoreProgress()
	{
		_enableScore--;
		_deductableDistance = 0;
	}
	
	public void ContinueScoreProgress(float s)
	{
		_deductableDistance = s;
		_enableScore++;
	}
	
	public void ResetToIndexedSpeed()
	{
		// Restores the walk speed matching the current speed-up count: 90, 100 or 110.
		MainCharacter.bc.SetWalkSpeed(90 + speedupIndex * 10);
	}
	
	public void SpeedUp()
	{
		if (ObjectsGenerator.instance.IsPortalOpened())
			return;

		// Adds 10 to the current walk speed directly, so it stacks on top of whatever speed the
		// character already had.
		speedupIndex++;

		MainCharacter.bc.walkSpeed += 10;
		
		CenteredText.instance.DoCenterTextAnim("SPEED", "UP!", "CenteredText", 2);
	}

	public void DoTrophy()
	{
		// Places the trophy ahead of the character by its walk speed plus 50 on x, and 80 above
		// it.
		var trophy = ObjectsGenerator.GenerateObject(MainCharacter.tf.localPosition + 
															new Vector3(MainCharacter.bc.walkSpeed + 50f, 80f, 0),
														"collectables", 
														"Trophy", 
														new Vector3(0,0,325f),
														Vector3.one);
		
		var distanceText = trophy.transform.Find("Distance").GetComponent<tk2dTextMesh>();
		distanceText.text = lastScore + "m";		
	}

	void CheckTrophy()
	{
		// Example: score 30001 passes 30000, and a trophy labelled 30000 is spawned. curScore
		// becomes 80000 and lastScore 50000, so the next trophy is labelled 50000.
		if(score > lastScore)
		{
			DoTrophy();
			var tempCurScore = curScore;
			curScore = lastScore + tempCurScore;
			lastScore = tempCurScore;
		}
	}
	
	void CheckTreasureBox()
	{
		if(!LandsGenerator.endlessMode)
			return;
		
		// After the increment in KillMonster this fires at 25, 50, 75 kills and so on; kills > 10
		// keeps zero from matching.
		if(kills % 25 == 0 && kills > 10)
		{	
			var treasureBox = ObjectsGenerator.GenerateMonster(MainCharacter.tf.localPosition + 
																new Vector3(MainCharacter.bc.walkSpeed + 100f, 30f, 0),
															"Treasure Box", true);
			var killText = treasureBox.transform.Find("Box/Text").GetComponent<tk2dTextMesh>();
			killText.text = kills + "";
		}
		
	}

	void FixedUpdate()
	{	
		UIProgress.UpdateScore(score);
		
		// Power points regenerate even while scoring is paused; the return below only stops
		// distance and medal tracking, also once the run is over (the boy is put back at the start,
		// and the distance the run reached stays for the ending).
		if (Time.time - _lastPPGained > _nextRegainPPTime)
		{
			// One point per interval, for example every second at rate 1; UpdateParticlesCollected
			// clamps it to capacity.
			particlesCollected++;
			UpdateParticlesCollected();

			_lastPPGained = Time.time;
		}
		
		if (_enableScore < 0 || MainCharacter.bc._characterState == CharacterState.Dead)
		{
			return;
		}
		
		var lastDistance = distance;
		
		// The float is cast to int before the integer division. For example, start 0, x 535 and no
		// deduction give (535 - 30) / 10 = 50.
		distance = (int)(MainCharacter.tf.position.x - _xStartOffset - _deductableDistance - 30) / 10;

		// Clamped at zero so a backward move never feeds negative values to the medal checks.
		var distanceGained = Mathf.Max(0, (distance - lastDistance));

		//Check portal appearance, if it exist, tratsition should not be interrupted by speed up label
		var isPortalShowing = true;
		if (CameraZoomOutByPortal.instance != null)
		{
			var portalCamPos = CameraZoomOutByPortal.instance.transform.position;
			var portalDis = portalCamPos.x - MainCharacter.tf.position.x;

			portalCamPos = new Vector3(portalCamPos.x, portalCamPos.y + 5, portalCamPos.z);

			if (portalDis <= 250)
			{
				isPortalShowing = false;
			}
		}
	

		// Once distance passes the threshold, it advances even in fat head mode, where no speed-up
		// happens. SpeedUp itself also returns early while a portal is open.
		if (distance > next_speed_up_distance && !StageManager.instance.isTutorialStageLevel 
			&& isPortalShowing && speedupIndex < 2)
		{
			next_speed_up_distance += 400; //add next speed up distance			
			if (!MainCharacter.bc.fatHeadMode)
				SpeedUp();
		}

		// Clears the combo once 1.8 seconds pass without a hit.
		if((Time.time - lastHitTime) > 1.8f && hits != 0)
		{	
			ToggleComboHolder(false);
			hits = 0;
		}
		
		// Dead already returned above; this extra check skips medals while the character is dying.
		if (MainCharacter.bc._characterState != CharacterState.Dead && 
			MainCharacter.bc._characterState != CharacterState.Dying)
		{
			if(distanceGained > 0)
			{
				MedalManager.CheckRank(MedalID.Run_Total, distanceGained);		
				MedalManager.CheckRank(MedalID.Run_OneRound, distanceGained);
			}

			if(ServerManager.serverTime.Subtract(lastRecordTime) >= oneSec)
			{
				MedalManager.CheckRank(MedalID.GamingTime, 1);			
				lastRecordTime = ServerManager.serverTime;				
			}			
		}
				
		if(LandsGenerator.endlessMode)
			CheckFriendBody();
	}
	
	public void UpdatePPRegainRate()
	{
		// Example: a powerup MP of 5 gives rate 3, so one point every third of a second.
		_ppRegainRate = 1f + CharacterManager.activeCharacterPowerupMP * 0.4f;
		_nextRegainPPTime = 1f / _ppRegainRate;	
	}
	
	public void UpdateParticleCapacity(int extraParticle)
	{
		// Extra capacity from this call is not stored, so a later UpdateParticlesCapactiy drops it
		// again.
		particlesCapacity = 100 + BuffManager.particlesCapacityBuff + extraParticle;
		UpdateParticlesCollected();
	}
	
	public void UpdateParticlesCapactiy()
	{
		particlesCapacity = 100 + BuffManager.particlesCapacityBuff;
		UpdateParticlesCollected();
	}
	
	public void UpdateParticlesCollected()
	{	
		particlesCollected = Mathf.Min (particlesCollected, particlesCapacity);
		// The bar is 180 wide when full; multiplying before dividing keeps integer precision, so
		// 50 of 100 gives 90.
		particleBar.SetDimensions(particlesCollected * 180 / particlesCapacity, 29);
		particleText.text = particlesCollected + "/" + particlesCapacity;
		SkillManager.CheckPPAllSkillCost();
	}

	public void KillMonster(Transform t, Element dmgElement)
	{
		// A kill within 1.8 seconds of the previous one extends the spree; otherwise ResetSpree
		// also clears hits and the combo rank.
		if (Time.time - lastKillTime < 1.8f)
			killingSpree ++;
		else
			ResetSpree();
		
		kills ++;
		
		CheckTreasureBox();
		
		MissionManager.DoMission(MissionExcuteKeyword.KillTarget, killingSpree);
		
		MonsterLiteAI ai = t.GetComponent<MonsterLiteAI>();
		
		lastKillTime = Time.time;

		// The base is 40 when the monster has no stats. With a base of 40 and a spree of 2, the
		// call below adds 40 + 10 × 4 = 80 before multipliers.
		var pointAdded = 40; // If failed to override, score will be 40 as defauls.
		if (ai  != null)
		{
			if (ai.stats != null)
			{
				pointAdded = ai.stats.score;
			}
			else
			{
				Debug.LogWarning(ai.name+" doesn't have stats");
			}
			
			MedalManager.CheckMonsterKillingRank(ai);
		}
	
		// Score formula = 
		//      - Base Score (y) + 
		//      - Killing Spree ((2the value of spree) experienced by player.
		var scoreAdded = AddScore( pointAdded + (10 * (int)Mathf.Pow(2, killingSpree)));
	}
	
	public int AddScore(int point)
	{
		// Example: 80 points with multiplier 2 and a score buff of 1.5 gives 240.
		var totalobtainedPoint = Mathf.RoundToInt(point * multiplier * BuffManager.scoreMultiBuff);
		score += totalobtainedPoint;
		
		UIProgress.PlayScoreAnim();
		
		MedalManager.CheckRank(MedalID.GamePoints, totalobtainedPoint);
		
		return totalobtainedPoint;
	}

	public void DoScoreCollision(CollidableObjects collectedItem)
	{	
		var amount = collectedItem.collectedValue;
		
		if (collectedItem.gameObject.layer == LayerCacher.lootsLayer)
		{
			switch(collectedItem.collideType)
			{	
				case(CollideType.Particle):			
					// Forces the multiplier to at least 1 before it scales both the particle count
					// and the medal amount.
					particleMultipiler = particleMultipiler <= 0 ? 1 : particleMultipiler;				
					particlesCollected += 1 * particleMultipiler;
					amount *= particleMultipiler;
				
					// Reports one extra CollectItems mission for each multiplier step beyond the
					// first.
					for(var i = 0; i < particleMultipiler - 1; i++)
					{
						MissionManager.DoMission(MissionExcuteKeyword.CollectItems, CollideType.Particle);
					}
				
					if (particlesCollected >= particlesCapacity)
					{
						particlesCollected = particlesCapacity;
					}
				
					AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.Particles);
				
					UpdateParticlesCollected();				
					AddScore (10);
					break;
					
				case(CollideType.Coin):
					coins += amount;
					UIGamePlay.SetCoinCounter(coins); 			
					
					AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.Coins);
					
					break;
					
				case(CollideType.Gem):		
					gems ++;
					UIGamePlay.SetGemCounter(gems);
					AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.Coins);
					break;
				case(CollideType.Candy):
					MainCharacter.bc.AteCandy(amount);
					break;
				case(CollideType.Happilon):
					UIGamePlay.milkusAlarm.Play ("MilkusAlarmAnim");
					SkillManager.instance.ToggleThereIsNoSpoon(true, 10);
					UIGamePlay.milkusText.text = StringHelper.Localize("INFINITE POWER!");					
					break;
				default:
					return;//return because no memory & no mission counter need.
			}		
			
			// Only the cases that did not return reach this point; amount is the collected value,
			// scaled by the multiplier for particles.
			if (collectedItem.collideType != CollideType.Undefine && amount != 0)
			{
				MedalManager.CheckCollectionRank(collectedItem.collideType, amount);		
			}
			
			LootDisappearAnimation(collectedItem.collider);
		}
	}
	
	void LootDisappearAnimation(Collider other)
	{	
		var anim = other.GetComponent<tk2dSpriteAnimator>();		
		// Disabling the collider first keeps the loot from being collected again while its
		// animation plays.
		other.enabled = false;	
		
		if (anim != null)
		{
			anim.Play();			
			// When the sprite animation finishes, the loot is despawned through the overload
			// below.
			anim.AnimationCompleted = DespawnLoot;
		}
		else
		{
			DespawnLoot (other);
		}		
	}
	
	void DespawnLoot(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
	{
		DespawnLoot(sprite.collider);
	}
	
	void DespawnLoot(Collider other)
	{
		ObjectsGenerator.Despawn(other.transform, "Loots");
		// Re-enabled so the pooled loot can be collected again when reused.
		other.enabled = true;
	}
	
	/// <summary>
	/// Slides the MissionMode panel in, holds it for 2.5 seconds, then slides it out to y 1500.
	/// </summary>
	IEnumerator ShowEnding(float duration = 0)
	{
		var missionMode = GameObject.Find("MissionMode");
		missionMode.GetComponentInChildren<UISprite>().color = new Color(0.5f,1,0.95f,0.95f);
		FxAnimation.AnimateTo(missionMode, 
								new Vector3(0,0,0), 
								0.5f, 
								iTween.EaseType.easeOutBack);
		yield return new WaitForSeconds(2.5f);
		FxAnimation.AnimateTo(missionMode, 
								new Vector3(0,1500,0), 
								0.5f, 
								iTween.EaseType.easeOutBack);
	}	
	
	public void AddHit()
	{	
		hits ++;	
		if(hits > 1)
		{
			// The combo display appears only from the second consecutive hit.
			ToggleComboHolder();
		}
		
		if(hits > maxHit)
		{
			maxHit = hits;
		}
		
		//combos counter
		UIGamePlay.comboNumLabel.text = hits.ToString();
		
		// Rewinding restarts the scale pulse when hits arrive faster than the animation.
		if(hitScaleAnimation.isPlaying)
			hitScaleAnimation.Rewind();
		
		hitScaleAnimation.Play();
		
		lastHitTime = Time.time;  
						
		//killing spree message
		if(!dontDisplayHUD && killingSpree > 0)
		{
			//calculate messages
			int messageIndex = hits/10;
			if(messageIndex > comboRank)
			{
				messageIndex = Mathf.Clamp(messageIndex, 0, feedback.Length-1);
				int colorIndex = Mathf.Clamp(messageIndex, 0, feedbackColors.Length-1);
				UIGamePlay.comboComment.text =  "^C" + feedbackColors[colorIndex]+ "FF" + StringHelper.Localize(feedback[messageIndex]);
				comboRank ++;			
			}		
		}
		else
		{
			// The flag set by Damaged suppresses exactly one message, and any hit outside a spree
			// also clears it.
			dontDisplayHUD = false;
		}
	}
	
	void ToggleComboHolder(bool toggle = true)
	{
		// Moves the combo holder on screen at y -200, or off screen at y 500.
		comboHolder.localPosition = toggle ? new Vector3(-100,-200,0) : new Vector3(-100,500,0);
	}
	
	public void HandleCriticalHit(int oriDmg, int newDmg, Vector3 pos, Vector3 scale)
	{
		// Needs at least double damage, so 10 to 25 passes and 10 to 19 returns. When oriDmg is 0
		// the check is skipped, which avoids dividing by zero.
		if(oriDmg != 0 && newDmg/oriDmg < 2) return;

		// Cycles the critical animation variant through 1 to 5: from 0 it goes 1, 2, 3, 4, 5, then
		// back to 1.
		criticalHit = criticalHit + 1 == 6 ? criticalHit = 1 : criticalHit + 1;

		FxAnimation.PutCriticalAnimation(pos, scale, criticalHit);
	}

	public void ResetSpree()
	{
		killingSpree = 0;
		hits = 0;
		ToggleComboHolder(false);
		UIGamePlay.comboComment.text = string.Empty;
		comboRank = 0;
	}
	
	public void Damaged()
	{
		dontDisplayHUD = true;
	}
	
	public void ProcessCoinsGems()
	{
		// Applies the coin buff, adds the pet's extra coins and rounds up, for example 10 × 1.25 +
		// 0 = 12.5, which becomes 13.
		coins = Mathf.CeilToInt((coins * BuffManager.coinMultiBuff) + (PetManager.instance.extraCoins));
	}
	
	public void ProcessScore()
	{
		MissionManager.DoMission(MissionExcuteKeyword.ScoreLastNumber, score);
		// The stored highscore changes only in endless mode.
		if (GameManager.isEndlessMode && score > MyInfo.highscore)
		{	
			MyInfo.highscore = score;
			MyInfo.UpdateMyStats();
		}
	}
	
	public void ProcessUseTicket()
	{
		// Posts a used ticket once, then clears it so a repeated call sends nothing.
		if(TicketTrigger.instance.ticketUsed != string.Empty)
		{
			StartCoroutine(ServerManager.instance.PostUseTicket(TicketTrigger.instance.ticketUsed));
			TicketTrigger.instance.ticketUsed = string.Empty;
		}
	}
	
	public enum AchievementRecord
	{
		_RunMileage 			= 0,
		_DoubleJumpTimes 	= 1,
		_GamePoints 			= 2,
		_GamingTime 			= 3,
		_PlayQuantity 		= 4,
		_MakeFrinds 			= 5
	}	
	
	public void UpdateFriendList()
	{
		friendList.Clear();
		friendList = PlayerStats.CloneList(MyInfo.friendStatsList);	
		
		// Pads the list to three entries with robot stats, taking robot names in the dictionary's
		// key enumeration order.
		int numbersNeededToAdd = 3 - friendList.Count;
		
		if(numbersNeededToAdd > 0)
		{
			var robotStatsNames = new List<string>(PlayerStats.ROBOTS_ITEMS_DICT.Keys);
			for(var i = 0; i < numbersNeededToAdd; i++)
			{
				friendList.Add(PlayerStats.GetRobotStats(robotStatsNames[i]));
			}
		}
			
		friendList = PlayerStats.SortByHighscore(friendList);
	}
	
	public void CheckFriendBody()
	{
		if(friendList == null || friendList.Count <= 0)
			return;

		// Only the front entry is checked. It is removed once the score comes within 350 of its
		// highscore, so each friend body spawns once.
		if(friendList[0].highscore - 350 < score)
		{
			var friend = friendList[0];
			friendList.RemoveAt(0);
			var friendBody = ObjectsGenerator.GenerateObject(Vector3.zero,"enemies", "FriendBody");
			friendBody.GetComponent<UIFriendBody>().UpdateInfo(friend);
		}
	}

	public void Reset()
	{
		next_speed_up_distance = 400f;
		// ResetSpree also clears hits, the combo rank and the combo text.
		ResetSpree();
		
		coins = 0;
		gems = 0;
		score = 0;
		lastScore = 30000;
		curScore = 50000;
		kills = 0;
		loveLetter = 0;
		multiplier = 1;
		distance = 0;		
		
		this.particlesCollected = 50;
		
		numPortalPassed = 0;
		
		speedupIndex = 0;
		
		MedalDatabase.ResetRoundBasedData();

		_enableScore = 0;
		_deductableDistance = 0;
		_xStartOffset = 0;

		UIGamePlay.SetCoinCounter(0);
		
		friendList.Clear();
	}
}
