/*
 * Runs the player character each frame. Update reads touches into a queued jump request, then
 * ApplyGravity and ApplyJumping update verticalSpeed, and CalculateHorizontalSpeed turns both
 * speeds into one CharacterController.Move step. Collisions go through DoCollision to encounter
 * handlers that bounce the player with DoBoostJump or Rebounce, or damage or heal through DoHit
 * and CalculateHP, which update hp, the HP bar and the low-health audio. The handlers share state
 * through _characterState, the jump fields (jumpCounter, boostJump, jumpButtonClicked,
 * lastJumpTime) and an invulnerability counter used by SetInvulerable, DoForceShield and their
 * undo calls. Timed modes (rainbow, comet, blackhole, treadmill, revive and the endings) run as
 * coroutines that set flags and restore them later. Reset prepares a run: it restores HP, speeds
 * and flags and starts the repeating position sampler.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Awake looks up a CharacterController, a ScoreSystem and a CapsuleCollider on the same object.
/// Every frame Update runs from the caller-facing flags set here and by the coroutines below.
/// </summary>
public class BoyController : MonoBehaviour
{
	/// <summary>
	/// CalculateHP and SetHp keep hp in the range 0..hpMax. SetPlayerHP and Reset rebuild hpMax
	/// from the base value, five points per character HP powerup and the HP buff.
	/// </summary>
	public int hp = 0, hpMax = 100, hpMaxBeforePet, hpBeforePet;
	/// <summary>
	/// The hp value seen on the previous SetHp call. It lets SetHp start or stop the low-health
	/// audio only when hp crosses 20, and not on every change.
	/// </summary>
	int preHp = 0;

	/// <summary>
	/// When false, ApplyGravity returns at once, so verticalSpeed stays fixed. DoSunk and
	/// GoToBlackhole clear it; revive, LeaveBlackhole and Reset set it again.
	/// </summary>
	bool isControllable = true;

	/// <summary>
	/// Update drains 1 HP each time Time.time passes nextHpLoseTime, then moves the time 0.35 s
	/// ahead. DoHit ignores hits until nextHitTime, which CalculateHP pushes 1 s ahead after any
	/// loss larger than 10.
	/// </summary>
	float nextHpLoseTime, nextHitTime;
	/// <summary>
	/// Set by DoSunk. While it is set, DoImpact does no impact handling. DoReviveCoroutine clears
	/// it.
	/// </summary>
	bool isDoingSunk = false;

	const string babyReviveSpeechInTutorial = "Let me try again!";
	
	public Animation anim;
	
	public CharacterState _characterState;
	
	/// <summary>
	/// While set, CalculateHP rejects negative changes and DoHit returns at once. The
	/// invulerableBuff counter decides when it is cleared.
	/// </summary>
	public bool isInvulerable = false;
	
	public bool isInvisible = false;
	
	/// <summary>
	/// isInBlackhole and isFalling change how DoTilt and CheckShark behave. isDying is set by
	/// PlayDead and cleared by revive and Reset, and DoCollision ignores Warning objects while it
	/// is set.
	/// </summary>
	public bool isInBlackhole;
	public bool isFalling;
	public bool isDying;

	public bool isGrounded;
	
	public bool tiltControl;
	public bool isDoingCollision;

	// Boosting jump parameter
	float boostForward = 0f;
	float currentTimeScale;

	/// <summary>
	/// Counts overlapping invulnerability grants. UnsetInvulerable clears the flag only when this
	/// count is at most 1. Example: SetInvulerable(5) then SetInvulerable(3) gives a count of 2; at
	/// 3 s the count drops to 1 with the flag still set; at 5 s the flag is cleared and the count
	/// reaches 0.
	/// </summary>
	int invulerableBuff = 0; 
	
	/// <summary>
	/// The accelerometer y reading taken when the player enters the blackhole. DoTilt steers by how
	/// far the current reading is from it.
	/// </summary>
	float comfortablePositionY;
	
	// Jumping parameter
	public bool jumpingReachedApex;
	/// <summary>
	/// A queued jump request. Touch input and DoBoostJump set it; ApplyJumping clears it when a
	/// jump actually happens.
	/// </summary>
	public bool jumpButtonClicked;
	/// <summary>
	/// A value of -1 moves the earliest time canJumpAgain allows back by one second. DoBoostJump
	/// sets it to -1 so forced bounces skip the repeat delay.
	/// </summary>
	private float lastJumpTime = -1.0f;
	/// <summary>
	/// True only during the first 0.25 s of DoEtheralJump.
	/// </summary>
	private bool _isEtheralJumpStart = false;
	/// <summary>
	/// Offset added to a "Fatty" loot object's position. DoCollision places the player there before
	/// the ethereal jump.
	/// </summary>
	static readonly Vector3 FATTY_BOOST_POS = new Vector3(0f, 20f, 0f);
	/// <summary>
	/// The lowest height DoEtheralJump will use. Lower requests are replaced by this height with a
	/// forward speed of 200.
	/// </summary>
	const float ETHERAL_JUMP_HEIGHT = 200f;
	/// <summary>
	/// Speed at or above which CalculateHorizontalSpeed and GetBoySpeed turn on the UI speed lines.
	/// </summary>
	const float SPEED_LINE_THRESHOLD = 130f;
	
	/// <summary>
	/// Upward speed in units per second. CalculateHorizontalSpeed multiplies it by deltaTime to get
	/// the step for one frame.
	/// </summary>
	public float verticalSpeed;
	
	/// <summary>
	/// isGliding is set by a touch once gliding is enabled and enough jumps are used. It is cleared
	/// when a touch begins or ends and on landing. enableGliding is set only through ToggleGliding.
	/// </summary>
	bool isGliding = false, enableGliding = false;

	[HideInInspector]
	public bool isJumping;
	/// <summary>
	/// Normally 0 on the ground and increased once per jump. DoBoostJump sets it to -1;
	/// ApplyGravity leaves -1 unchanged on landing, and the boost jump raises it back to 0, so a
	/// bounce does not use up the air jumps.
	/// </summary>
	public int jumpCounter = 0;
	
	/// <summary>
	/// The height passed to CalculateJumpVerticalSpeed for the first jump. Reset sets it to 20 plus
	/// the jump-height buff.
	/// </summary>
	public float jumpHeight = 20f;

	/// <summary>
	/// Subtracted from verticalSpeed for each second spent in the air. ApplyGravity keeps it at
	/// zero or above, StopCharacter sets it to 0 and ResetGravity sets it back to 750.
	/// </summary>
	public float gravity = 750f;
	/// <summary>
	/// Gates touch jumps. CheckShark clears it below y = -20 and sets it above 0; the blackhole
	/// clears it for the whole visit.
	/// </summary>
	public bool canJump = true;

	public bool fatHeadMode = false; // allow upward bound collision magnet
	public bool isInRainbowRun;  //so that characters won't replay running anim when rainbow run ends.

	/// <summary>
	/// Counts candies eaten while rainbow is allowed and rainbow mode is off. DoRainbow fires once
	/// candyPower is greater than _candyForRainbow, so with the threshold at 15 the 16th candy
	/// starts it.
	/// </summary>
	public int candyPower = 0;
	/// <summary>
	/// Cleared when a rainbow starts. UnsetInvulerable sets it on every call, and so does Reset.
	/// </summary>
	public bool allowRainbow {get; private set;}
	/// <summary>
	/// The candy threshold, recomputed from the character's candy powerup in ResetRainbowRequired.
	/// </summary>
	private int _candyForRainbow = 15;

	/// <summary>
	/// When true, CalculateHorizontalSpeed and GetBoySpeed use a speed of 0.
	/// </summary>
	public bool isStopHorizontalMove = false;

	/// <summary>
	/// Set back to 0 whenever the player touches the blocks layer.
	/// </summary>
	public int airWalk = 0;
	private int maxAirWalk = 0;

	/// <summary>
	/// Height queued by DoBoostJump. When it is above 0, ApplyJumping ignores the jump-count limit;
	/// when it is 0.5 or more, it replaces the normal jump height. It is cleared at the jump apex,
	/// by a touch jump and by ResetSpeed.
	/// </summary>
	private float boostJump = 0f;
	
	/// <summary>
	/// Base forward speed. SetWalkSpeed also sets the Running clip speed to walkSpeed / 90.
	/// </summary>
	public float walkSpeed = 95;
	public bool debugDisable = false;
	
	// Animation parameter
	bool isMoving = false;
	
	/// <summary>
	/// Direction times speed gives the velocity. Update rebuilds it each frame as right × (1 −
	/// leftWindForce), and ApplySlow can scale it down. DoImpact changes its y part and DoDying its
	/// x part, and CalculateHorizontalSpeed uses all components.
	/// </summary>
	Vector3 moveDirection = Vector3.zero;
	
	/// <summary>
	/// Set once a run finishes, either through the death ending in CheckDeath or by arriving at
	/// school. It keeps those endings from running twice and stops the HP drain.
	/// </summary>
	public bool ended = false;
	
	/// <summary>
	/// previousLocationsX holds the last NO_MOVEMENT_TIME_COUNTER (5) x positions, oldest first.
	/// SetPreviousLocation fills it every 0.2 s once Reset starts it. IsMoving reports movement
	/// when any neighbouring pair differs by more than noMovementThreshold.
	/// </summary>
	float noMovementThreshold = 2f;
	float[] previousLocationsX = new float[NO_MOVEMENT_TIME_COUNTER];
	const int NO_MOVEMENT_TIME_COUNTER = 5;
	const float NO_MOVEMENT_CHECK_FRENQUENCY = 0.2f;
	
	/// <summary>
	/// Rainbow mode lasts RAINBOWDURATION plus the rainbow buff. DoRainbow grants invulnerability
	/// for RAINBOWDURATION + RAINBOWINVULNERABLETIME, which is 8 s.
	/// </summary>
	const float RAINBOWDURATION = 5f;
	const float RAINBOWINVULNERABLETIME = 3f;
	/// <summary>
	/// Used as the downward ray length, the player's y on entering the blackhole, the tolerance for
	/// monster bullets and the x offset of the boost text.
	/// </summary>
	const float R_LENGTH = 15f;

	/// <summary>
	/// The shield's own damage, read in Awake when the component exists (default 50).
	/// HideForceShield writes it back after InitShield has changed it.
	/// </summary>
	private int dashShieldBaseDMG = 50;

	/// <summary>
	/// While set, the HP drain stops and ApplyJumping is not called.
	/// </summary>
	public bool inTreadmill;
	
	/// <summary>
	/// Found in Start under UIGamePlay.offInGame; ShowDishonerCorotine plays it.
	/// </summary>
	Animation dadDishonorAnimation;
	/// <summary>
	/// True during the 2 s dishonor animation. If it is set, ShowEnding waits 2.2 s before showing
	/// the ending notification.
	/// </summary>
	bool isPlayEndingAnim = false;
	
	/// <summary>
	/// The child object that holds the visible model. Update and GroundTilt rotate it, rainbow mode
	/// scales it by 3.3, and ToggleInvisible moves it 200 units down.
	/// </summary>
	[HideInInspector]
	public GameObject boyHolderGO;  //for the fatHead easter egg
	
	[HideInInspector]
	public CharacterController controller;
	[HideInInspector]
	public CapsuleCollider capsuleCollider;
	
	CollisionFlags collisionFlags;
	
	Transform myTransform;
	
	ScoreSystem scoreSystem;
	
	/// <summary>
	/// A ground probe: a ray starting 10 units above the player, pointing down, with length
	/// R_LENGTH, that hits only layer 12.
	/// </summary>
	Ray _rayBlock;
	Vector3 _rayOffset = new Vector3(0f,10f,0f);
	RaycastHit _rayHit;
	LayerMask _blockOnly = 1<<12;
	
	/// <summary>
	/// Default capsule values. Start replaces them with the scene collider's values through
	/// SetCapsuleCollider, and ResizeCapsuleCollider restores them for pets that are neither Large
	/// nor Medium.
	/// </summary>
	Vector3 _colCenter = new Vector3(0f, 3.68f, 0f);
	float _colRadius = 1.19f, _colHeight = 7.13f;

	/// <summary>
	/// Copied from the active character in Reset. Update uses it to play or pause step sounds.
	/// </summary>
	bool _hasStepAudio;

	/// <summary>
	/// True once SettingConstants.JUMP_REPEAT_TIME has passed since lastJumpTime. ApplyJumping
	/// checks it first and does nothing while it is false.
	/// </summary>
	public virtual bool canJumpAgain
	{
		get
		{
			return lastJumpTime + SettingConstants.JUMP_REPEAT_TIME <= Time.time;
		}
	}

	/// <summary>
	/// Example: walkSpeed 90, speedBuff 2, sugar add-on 5 and character buff 3 give 90 × 2 + 5 + 3
	/// = 188.
	/// </summary>
	public float walkSpeedBuffed
	{
		get
		{
			return walkSpeed * BuffManager.speedBuff + BuffManager.speedBuffAddOn_Sugar + CharacterManager.activeCharacterSpeedBuff;
		}
	}
	
	void Awake()
	{
		// The "BoyHolder" child is required, because .gameObject on a null Find result throws.
		// RainbowMagnet and DashShield are optional and only logged when missing.
		controller = GetComponent<CharacterController>();
		scoreSystem = GetComponent<ScoreSystem>();

		myTransform = transform;
		// A starting value only; Update rebuilds moveDirection every frame.
		moveDirection = myTransform.TransformDirection(Vector3.forward);

		boyHolderGO = myTransform.Find("BoyHolder").gameObject;
		capsuleCollider = myTransform.GetComponent<CapsuleCollider>();

		_rayOffset = Vector3.up * 10;
		_blockOnly = 1 << 12;

		// Seeds the samples with 0, 10, 20, 30, 40. Neighbours differ by 10, which is more than
		// the threshold of 2, so IsMoving reports movement until real samples replace them.
		ResetPreviousLocation();
		
		Transform r = myTransform.Find("RainbowMagnet");
		if(r != null)
		{
			rainbowMagnetGO = r.gameObject;
		}
		else
		{
			Debug.Log("BoyController::Awake() >> Can't find rainbowMagnet object on object SchollBoy.");
		}

		Transform s = myTransform.Find("DashShield");
		if( s != null)
		{
			dashShieldGO = s.gameObject;

			// Keeps the shield component and its starting damage so HideForceShield can put the
			// damage back after a force shield ends.
			dashShieldSkillDmg = dashShieldGO.GetComponent<SkillDamageOnShield>();
			if( dashShieldSkillDmg != null){
				dashShieldBaseDMG = dashShieldSkillDmg.dmg;
			}
		}
		else
		{
			Debug.Log("BoyController::Awake() >> Can't find DashShield object on object SchollBoy.");
		}
	}

	/// <summary>
	/// In the legacy Animation system, clips on higher layers take weight before lower ones. Death
	/// and revive clips (7) and pet riding (8) therefore override hit (3), eat and drink (2) and
	/// running (0). Only JumpingDouble may be missing; every other named state must exist on the
	/// Animation.
	/// </summary>
	public void SetAnimationLayer(Animation charAnim)
	{
		charAnim["Running"].layer = 0;
		
		if(charAnim["JumpingDouble"] != null)
			charAnim["JumpingDouble"].layer = 0;
		
		charAnim["SmashAttack"].layer = 1;
		
		charAnim["Eat"].layer = 2;
		charAnim["Drink"].layer = 2;
		
		charAnim["HitMini"].layer = 3;
		charAnim["PanicHead"].layer = 3;
		
		charAnim["MilkVomit"].layer = 4;
		charAnim["BigHead"].layer = 5;
		
		charAnim["NoddingPhone"].layer = 6;
		charAnim["PhoneHolding"].layer = 6;
		
		charAnim["PropelDeath"].layer = 7;
		charAnim["Reviving"].layer = 7;
		charAnim["FinallyDead"].layer = 7;
		charAnim["Studying"].layer = 7;
		
		charAnim["PetRiding"].layer = 8;
	}

	void Start()
	{
		// SetCapsuleCollider runs before any ResizeCapsuleCollider call, so the saved defaults are
		// the scene collider's values. SetHp then refreshes the HP bar for the new hpMax.
		SetPlayerHP();
		SetCapsuleCollider();
		SetHp(hpMax);

		dadDishonorAnimation = UIGamePlay.offInGame.transform.Find ("AnchorCenter/DadDishonorNEW/DadDishonorAnim").GetComponent<Animation>();	
	}

	void SetPlayerHP()
	{
		// Example: with a character HP powerup of 4 and an HP buff of 10, hpMax = HP_BASE + 20 +
		// 10.
		hpMax = SettingConstants.HP_BASE + CharacterManager.activeCharacterPowerupHP * 5 + BuffManager.hpBuff;
		hp = hpMax;
	}
	
	/// <summary>
	/// Returns true when Update should stop for this frame. The state is checked only when no boost
	/// height is pending or the player is below y = -250. While Dying, each frame it is reached
	/// runs DoDying and resets skills, unless the revive prompt is showing. While Dead, it starts
	/// ShowEnding once, guarded by ended.
	/// </summary>
	bool CheckDeath(float yPos)
	{
		if(boostJump == 0 || yPos < -250)
		{
			switch (_characterState)
			{
			case CharacterState.Stunned:
				return true;
			case CharacterState.Dying:
				if( !UIRevive.askingRevive){
					DoDying();
					SkillManager.PublicResetAllSkills();
					AudioManager.instance.DyingAudio();
				}
				return true;
			case CharacterState.Dead:
				if( !ended)
				{
					ended = true;
					TimeManager.instance.ResetTimeScale();
					StartCoroutine(ShowEnding());

					// Medal
					MedalManager.CheckRank(MedalID.DieBetweenOnLand,  MainCharacter.ss.distance,true);
					GameAnalytics.FailStageEvent();
				}
				return true;
			default :
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Acts on bands of local y. Below -280 the player sinks. Between -280 and -50 the shark
	/// animation is prepared, and on first entry the camera x offset is set to 0 and Falling plays.
	/// Between -50 and -20 the shark decides and jumping is blocked. Between -20 and -5 the camera
	/// offset goes back to its default. Above 0, the shark decision and jumping are reset. Between
	/// -5 and 0 nothing changes.
	/// </summary>
	void CheckShark(float yPos)
	{
		if(yPos < -280){
			// Don't revive, play anim
			DoSunk();
		}
		else if (yPos < -50){
			SharkTrap.instance.PreparePlayAnimation();
			if(!isFalling){
				GameCamera.xOffset = 0;
				if(!isInvisible)
				{
					CheckAndPlayAnim("Falling");
				}
				isFalling = true;
			}
		}
		else if(yPos < -20){
			SharkTrap.instance.Decide();
			canJump = false;
		}
		else if (yPos < -5)
		{
			GameCamera.xOffset = GameCamera.instance.xOffsetDefault;
		}
		else if (yPos > 0)
		{
			SharkTrap.instance.decided = false;
			canJump = true;
		}

	}
	
	/// <summary>
	/// Kills the player outright. CalculateHP(-hp) takes hp to 0 unless invulnerability blocks the
	/// loss. It then moves the player to the origin and opens the revive prompt after 0.5 s. With
	/// isControllable false, gravity is frozen until revive.
	/// </summary>
	public void DoSunk()
	{
		ResetAnimationBeforeDying();
		isDoingSunk = true;
		_characterState = CharacterState.Dying;
		isControllable = false;
		jumpButtonClicked = false;
		GameCamera.instance.locked = true;
		GameCamera.instance.enabledDadPush = false;
		CalculateHP(-hp, true);
		myTransform.localPosition = Vector3.zero;
		UIRevive.AskRevive(0.5f);
	}

	/// <summary>
	/// The bar shows candyPower / _candyForRainbow; for example 9 / 15 = 0.6.
	/// </summary>
	void CheckRainbow ()
	{
		if(candyPower > _candyForRainbow)
		{
			DoRainbow();
		}
		
		UIGamePlay.rainbowBarSprite.fillAmount = (float)candyPower / (float)_candyForRainbow;
	}

	/// <summary>
	/// Drains the bar in 0.2 s steps. A 5 s duration takes 25 steps (fill 0.96, 0.92, … 0), after
	/// which candyPower is reset.
	/// </summary>
	private IEnumerator RainbowBarLostFill(float rainbowDuration)
	{
		float step = .2f;
		float timer = rainbowDuration;
		while(timer > 0){
			timer -= step;
			UIGamePlay.rainbowBarSprite.fillAmount = timer / rainbowDuration ;
			yield return new WaitForSeconds(step);
		}
		candyPower = 0;
	}

	/// <summary>
	/// allowRainbow keeps a second rainbow from starting while one runs. The invulnerability
	/// granted here is what turns allowRainbow back on when it expires.
	/// </summary>
	public void DoRainbow()
	{
		if( !allowRainbow) 
			return;

		anim.Play("BigHead");
		isInRainbowRun = true;
		allowRainbow = false;

		LandsGenerator.instance.ToggleBridgeCoroutinTwo(6f);

		UIGamePlay.milkusAlarm.Play("MilkusAlarmAnim");
		UIGamePlay.milkusText.text = StringHelper.Localize("RAINBOW\nOBESITY!");

		StartCoroutine(StartRainbowMode());

		SetInvulerable(RAINBOWDURATION + RAINBOWINVULNERABLETIME,false,false);

		MedalManager.CheckRank(MedalID.RainbowRun_Total,1,false);
		MedalManager.CheckRank(MedalID.RainbowRun_OneRound,1,false);
	}

	/// <summary>
	/// Attaches the comet object to MainCharacter.go and sets it to destroy itself after
	/// skillDuration. For the same time the player is invulnerable, moves at double speed and uses
	/// tilt steering. StopCometRun removes the comet early.
	/// </summary>
	public void DoCometRun(float skillDuration = 5f)
	{
		cometShieldGO = NGUITools.AddChild(MainCharacter.go, AssetBundleManager.LoadSkill("Comet",true));
		cometShieldGO.layer = LayerCacher.myBulletsLayer;
		Transform cometShieldGO_tf = cometShieldGO.transform;
		cometShieldGO_tf.localPosition = new Vector3(0f, 3.5f, -6.5f);
		cometShieldGO_tf.localRotation = Quaternion.Euler(0,90f,0f);
		cometShieldGO_tf.localScale = new Vector3(-6f, 6f, 1);

		LandsGenerator.instance.ToggleBridgeCoroutinTwo(skillDuration);

		cometShieldGO.GetComponent<CountDownSelfDestruct>().duration = skillDuration;
		
		MainCharacter.bc.SetInvulerable(skillDuration, false);
		StartCoroutine(BuffManager.DoSpeedBuffMultiple(2f, skillDuration));
		StartCoroutine(DoTiltControl(skillDuration));
	}

	/// <summary>
	/// Acts on MainCharacter.bc. While tiltControl is set, Update steers through DoTilt and skips
	/// impact, death checks, jumping and gravity.
	/// </summary>
	public IEnumerator DoTiltControl(float duration = 3)
	{
		MainCharacter.bc.tiltControl = true;
		yield return new WaitForSeconds(duration);
		MainCharacter.bc.tiltControl = false;
	}
	
	public void StopCometRun()
	{
		MainCharacter.bc.tiltControl = false;
		if (cometShieldGO != null)
			Destroy(cometShieldGO);
	}

	/// <summary>
	/// Example: walkSpeed 90 gives Running speed 1.0; 300 gives about 3.33; 65 gives about 0.72.
	/// </summary>
	public void SetWalkSpeed(float speed)
	{
		walkSpeed = speed;
		anim["Running"].speed = walkSpeed / 90;
	}
	
	/// <summary>
	/// Moves by accelerometer tilt relative to comfortablePositionY. Rising is blocked above y =
	/// 60. Sinking is blocked below -10 in the blackhole, or below the land height elsewhere.
	/// Example: a displacement of 0.2 with deltaTime 0.02 moves up 1.0; a displacement of -2 would
	/// give -10 and is capped at -5 per frame.
	/// </summary>
	private void DoTilt(float yPos)
	{
		float disp = Input.acceleration.y - comfortablePositionY;
		
		if(yPos > 60 && disp > 0){
			disp = 0;
		}
		else if (disp < 0){
			if(isInBlackhole && yPos < -10)
			{
				disp = 0;
			}
			else if(!isInBlackhole && yPos < LandsGenerator.landsHeights.y)
			{
				disp = 0;
			}
		}
		controller.Move(new Vector3(Mathf.Max(0, (walkSpeed * BuffManager.speedBuff + BuffManager.speedBuffAddOn_Sugar) * Time.deltaTime), Mathf.Max(-5, disp * 250f * Time.deltaTime), 0) );
		
	}

	/// <summary>
	/// Chooses the speed: the buffed walk speed, replaced by boostForward when a boost is active
	/// and the speed buff is not above 1, and 0 when horizontal movement is stopped. It returns the
	/// step for this frame. Example: direction (1,0,0), speed 90, verticalSpeed 40, deltaTime 0.02
	/// give (1.8, 0.8, 0).
	/// </summary>
	private Vector3 CalculateHorizontalSpeed()
	{
		float speed = walkSpeedBuffed;
		
		if (boostForward != 0 && BuffManager.speedBuff <= 1)
		{
			speed = boostForward;
		}
		if ( isStopHorizontalMove)
		{
			speed = 0;
		}
		UIGamePlay.SwitchSpeedLines(speed >= SPEED_LINE_THRESHOLD);
		
		Vector3 v = moveDirection * speed + Vector3.up * verticalSpeed;
		
		v *= Time.deltaTime; 
		
		return v;
	}

	/// <summary>
	/// Uses the same speed choice as CalculateHorizontalSpeed and also switches the speed lines. It
	/// returns the x velocity per second, without deltaTime.
	/// </summary>
	public float GetBoySpeed()
	{
		float speed = walkSpeedBuffed;
		
		if (boostForward != 0 && BuffManager.speedBuff <= 1)
		{
			speed = boostForward;
		}
		if ( isStopHorizontalMove)
		{
			speed = 0;
		}
		UIGamePlay.SwitchSpeedLines(speed >= SPEED_LINE_THRESHOLD);

		Vector3 v = moveDirection * speed + Vector3.up * verticalSpeed;
		
		return v.x;
	}

	/// <summary>
	/// Runs only in the Impact state with no boost pending and no sinking. It lowers
	/// moveDirection.y each frame (0.196 at deltaTime 0.02 and a buffed speed of 90) and moves. It
	/// returns true while the player is still in the air, so Update skips normal input. On landing
	/// it switches to Running or Dying by hp, unless a revive is in progress, and returns false.
	/// </summary>
	bool DoImpact()
	{
		if( _characterState == CharacterState.Impact && boostJump == 0 && !isDoingSunk)
		{
			moveDirection.y -= 9.8f * Time.deltaTime * 90 / walkSpeedBuffed;
			controller.Move(CalculateHorizontalSpeed());
			if((moveDirection.y <= 0) && (isGrounded))
			{
				if (hp > 0 && !UIRevive.isReviving)
				{
					_characterState = CharacterState.Running;
				}
				else if (hp <= 0 && !UIRevive.isReviving)
				{
					_characterState = CharacterState.Dying;
				}
			}
			else
				return true;
		}
		return false;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Reads isGrounded once at the top of the frame, before any Move call, so every check
		// below uses the result of the previous frame's movement.
		isGrounded = controller.isGrounded;

		float yPos = myTransform.localPosition.y;
		if(_characterState == CharacterState.Running && !GameState.isPause )
		{
			if( ! anim.IsPlaying("Running"))
				anim.Play("Running");
			if(_hasStepAudio)
				AudioManager.instance.PlayBoyStepsAudio();
		}
		else if (_hasStepAudio)
			AudioManager.instance.PauseBoyStepsAudio();
	
		// CheckShark runs before the tilt, impact and death early returns, so the sea bands are
		// checked every frame.
		CheckShark(yPos);
		
		// The timed drain does not run in the blackhole, the treadmill or rainbow mode, or after
		// the run has ended. Example: from 100 HP, the drain alone empties HP in 100 × 0.35 = 35
		// s.
		if(!ended && !isInBlackhole && !inTreadmill && !fatHeadMode)
		{
			if(Time.time > nextHpLoseTime && _characterState != CharacterState.Dead)
			{
				nextHpLoseTime = Time.time + 0.35f;
				CalculateHP(-1, false);
				if(hp <= 0)
				{
					hp = 0;
					PlayDead();
				}
				else
				if (hp <= (0.3f * hpMax) && hp > 0)
				{
					//				flashing low hp
					UIGamePlay.DoDamageFlash();
					
					if(!anim.IsPlaying("PanicHead") && !anim.IsPlaying("HitMini") && !isInvulerable)
					{
						StartCoroutine(PlayAndResetAnimation("PanicHead"));
						UIGamePlay.ToggleHPRecoveryConsumableItemAnim(true);
					}
				}
			}
		}
		// Tilt mode takes over movement completely. Otherwise any z drift is subtracted, so the
		// player stays on the z = 0 plane.
		if(tiltControl)
		{
			DoTilt(yPos);
			return;
		}
		else
		{
			myTransform.localPosition -= Vector3.forward * myTransform.localPosition.z;
		}
		// An airborne impact still gets gravity, but the death check and input are skipped for
		// this frame.
		if(DoImpact())
		{
			ApplyGravity();
			return;
		}	
		
		if (CheckDeath(yPos))
			return;
		
		// Touches over NGUI widgets are skipped so that UI buttons do not also trigger a jump. Any
		// Began or Ended phase cancels gliding.
		bool touch = false;
		int touchCount = Input.touchCount;
		if(touchCount > 0){
			for(int i =0; i < touchCount; i ++){
				UICamera.MouseOrTouch ta = UICamera.GetTouch(i);
				if (ta != null && ta.isOverUI) continue; // ignore ui touch(es)

				TouchPhase tp = Input.GetTouch(i).phase;
				
				switch(tp)
				{
				case TouchPhase.Began:
					touch = true;
					isGliding = false;
					break;
				case TouchPhase.Ended:
					isGliding = false;
					break;
				}
			}
		}
		if(touch && hp > 0) // did not use Input.GetMouseButton cuz android got problem with that
		{
			isDoingCollision = false;

			// Reading this as (count below the limit, or 0.35 s since the last jump) and not
			// gliding, or the ground probe in IsJumpReady hits: in any of those cases a jump is
			// queued if canJump allows it. A touch jump also clears any queued boost height.
			if(LandsGenerator.curWorld != "treadmill")
			{
				if((jumpCounter < SettingConstants.JUMP_ABILITY + BuffManager.jumpCountBuff || lastJumpTime + .35f < Time.time) && !isGliding || IsJumpReady() )
				{
					if( canJump)
					{
						boostJump = 0;
						jumpButtonClicked = true;
					}
				}
			}
			// Gliding starts once jumpCounter reaches 1 + jumpCountBuff, so with no buff it starts
			// after the first jump.
			if(enableGliding && jumpCounter >= (2 + BuffManager.jumpCountBuff -1))
			{
				isGliding = true;
			}

		}
		
		// reset direction first
		moveDirection = Vector3.right - BuffManager.leftWindForce * Vector3.right;

		// ApplySlow replaces the wind-adjusted direction built just above. Super-slow keeps 25% of
		// the speed and slow keeps 50%.
		if(BuffManager.isSuperSlow)
		{
			ApplySlow(.25f);
		}
		else if (BuffManager.isSlow)
		{
			ApplySlow(.5f);
		}
		
		// Calculate actual motion
		ApplyGravity();
		
		// Jump!
		if (jumpButtonClicked){
			// The jump runs after gravity, so the jump speed set here is the one used in this
			// frame's Move.
			if(!BuffManager.isCantJump && !inTreadmill)
			{
				ApplyJumping();
			}
		}

		collisionFlags = controller.Move( CalculateHorizontalSpeed() );
		
		
		
		// Rotation when boy is not on ground
		if(!isGrounded)
		{
			if (PetManager.instance.isMounted) {
				PetManager.instance.broughtPet.RotateTrans(0);
			} else {
				Transform t = boyHolderGO.transform;
				Vector3 a = t.eulerAngles;
				t.eulerAngles = new Vector3 (0,a.y,a.z);
			}
		}
	}
	
	/// <summary>
	/// Casts the ground probe and reads the hit block's z angle. Angles between 340 and 360 snap to
	/// 0, the sign flips when the block's y angle is positive, and values above 330 have 300 taken
	/// off. The result goes to the pet, or the holder's x angle is set to -z. Example: a block at z
	/// = 15 and y = 0 gives a holder x angle of -15.
	/// </summary>
	void GroundTilt()
	{
		Vector3 position1 = myTransform.localPosition + _rayOffset;
		_rayBlock = new Ray(position1, Vector3.down);
		if( Physics.Raycast(_rayBlock, out _rayHit, R_LENGTH, _blockOnly) )
		{
			Vector3 edul = _rayHit.transform.eulerAngles;
			float z = edul.z;
			if( z < 360f && z > 340f){
				z = 0;
			}
			if( edul.y > 0){
				z = - z;
			}
			if( z > 330){
				z -= 300;
			}
			if(PetManager.instance.isMounted){
				PetManager.instance.broughtPet.RotateTrans(z);
				return;
			}
			Vector3 t = boyHolderGO.transform.eulerAngles;
			t = new Vector3 (-z, t.y, t.z)	;
			boyHolderGO.transform.eulerAngles = t;
		}
	}

	/// <summary>
	/// Update uses the value as right × (1 − force), so a force of 0.3 leaves an x of 0.7.
	/// </summary>
	public void ApplyLeftWindForce(float amount, bool absolute = false)
	{
		if (absolute)
		{
			BuffManager.leftWindForce = amount;
		}
		else
		{
			BuffManager.leftWindForce += amount;
		}
	}
	
	/// <summary>
	/// Invulnerability cancels any slow. Otherwise the Running clip drops to 0.25 speed and the
	/// direction is scaled by amount.
	/// </summary>
	public void ApplySlow(float amount)
	{
		if(isInvulerable)
		{
			RemoveSlow();
			return;
		}
		anim["Running"].speed = .25f;
		moveDirection = Vector3.right * amount;
	}
	
	public void RemoveSlow()
	{
		anim["Running"].speed = 1f;
		moveDirection = Vector3.right;
	}

	/// <summary>
	/// An optional "DashShield" child. DoForceShield shows it, and HideForceShield hides it and
	/// restores its damage.
	/// </summary>
	GameObject dashShieldGO;
	SkillDamageOnShield dashShieldSkillDmg;

	/// <summary>
	/// The comet instance created by DoCometRun; StopCometRun destroys it.
	/// </summary>
	public GameObject cometShieldGO;
	
	/// <summary>
	/// An optional "RainbowMagnet" child, active only during rainbow mode.
	/// </summary>
	GameObject rainbowMagnetGO;

	// Rainbow Step 1: collect candies
	// Rainbow Step 2: rainbow mode activates
	private IEnumerator StartRainbowMode()
	{
		// Sets walkSpeed directly rather than through SetWalkSpeed, so the Running clip speed is
		// set on its own to 0.3. fatHeadMode stops the HP drain and candy counting until
		// EndRainbowMode. walkSpeed is not set back here; EndRainbowMode ends with
		// scoreSystem.ResetToIndexedSpeed.
		AudioManager.instance.RainbowIn();
		
		walkSpeed = 300;
		anim["Running"].speed = .3f;

		MissionManager.DoMission(MissionExcuteKeyword.GameEvent, "Rainbow");
		
		SharkTrap.instance.saveChance = 1f;
		
		if(rainbowMagnetGO != null)
		{
			rainbowMagnetGO.SetActive(true);
		}
		
		fatHeadMode = true;
		boyHolderGO.transform.localScale = Vector3.one * 3.3f;
		
		GameCamera.instance.SetEventCamera(-300, 0.5f);
		
		UIGamePlay.RainbowBarShake(RAINBOWDURATION + BuffManager.rainbowBuff);

		StartCoroutine(RainbowBarLostFill(RAINBOWDURATION + BuffManager.rainbowBuff));

		yield return new WaitForSeconds(RAINBOWDURATION + BuffManager.rainbowBuff);

		AudioManager.instance.RainbowOut();
		
		EndRainbowMode();
	}
	
	//	Ending Rainbow
	private void EndRainbowMode(bool isReset = false)
	{
		// With isReset true (from Reset), the 3 s invulnerability after a rainbow is skipped.
		// During play it is granted so the player cannot be hit straight away as rainbow mode
		// ends.
		boyHolderGO.transform.localScale = Vector3.one;
		
		MonsterAI.KillAllMonsters(false, false, false);
		SharkTrap.instance.Reset();
		
		if(rainbowMagnetGO != null)
		{
			rainbowMagnetGO.SetActive(false);
		}
		fatHeadMode = false;
		isInRainbowRun = false;
		
		//Set invulnerable in case player hits shark after rainbow run
		if(!isReset)
			SetInvulerable(RAINBOWINVULNERABLETIME,true,false);
		
		GameCamera.instance.ResetGameCamera(false, true);
		scoreSystem.ResetToIndexedSpeed();
	}
	
	/// <summary>
	/// Needs a "SpriteAnimHolder" child with an Animation and a SpriteRenderer under it. The holder
	/// is shown, its animation restarts, and it is hidden again after duration.
	/// </summary>
	public IEnumerator PlayOverheadSprite(string spriteName, float duration)
	{
		Transform animHolder = myTransform.Find("SpriteAnimHolder");
		animHolder.gameObject.SetActive(true);
		animHolder.GetComponentInChildren<SpriteRenderer>().sprite = AssetBundleManager.LoadLocalCardSprite(spriteName);
		animHolder.animation.Rewind();
		animHolder.animation.Play();
		yield return new WaitForSeconds(duration);
		animHolder.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Gliding fixes the fall speed at this value instead of letting gravity keep adding to it.
	/// </summary>
	public const float GLADING_SPEED = -30f;

	/// <summary>
	/// Called each frame while Dying. On the ground the player slides, with x multiplied by 0.97
	/// per frame: an x of 1.0 takes 53 frames to drop below 0.2 (NO_MOVEMENT_CHECK_FRENQUENCY). At
	/// that point FinallyDead plays, the revive prompt is asked for and the candy count resets.
	/// PropelDeath starts once |x| is under 2. In the air it keeps falling, through DoImpact or
	/// gravity.
	/// </summary>
	void DoDying()
	{
		gameObject.layer = LayerCacher.etheralLayer;
		GameCamera.instance.enabledDadPush = false;
		UIGamePlay.ToggleHPRecoveryConsumableItemAnim(false);
		ClothingChanger.instance.ToggleDust(false);
		if(isGrounded)
		{
			float speedAbs = Mathf.Abs(moveDirection.x);
			if( speedAbs < NO_MOVEMENT_CHECK_FRENQUENCY)
			{
				moveDirection.x = 0;
				
				_characterState = CharacterState.Dying;
				ResetAnimationBeforeDying();
				CheckAndPlayAnim("FinallyDead");
				
				UIRevive.AskRevive(1f);
				candyPower = 0;
			}
			else
			{
				if (speedAbs < 2f && !anim.IsPlaying("PropelDeath"))
				{
					ResetAnimationBeforeDying();
					CheckAndPlayAnim("PropelDeath");
				}
				
				moveDirection.x *= .97f;
				ApplyGravity();
				collisionFlags = controller.Move(CalculateHorizontalSpeed());
			}
		}
		else
		{
			if( !DoImpact())
			{
				ApplyGravity();
				collisionFlags = controller.Move(CalculateHorizontalSpeed());
			}
			_characterState = CharacterState.Dying;
		}
	}
	
	/// <summary>
	/// Skipped entirely when the player is not controllable.
	/// </summary>
	void ApplyGravity()
	{
		if (!isControllable)
			return;
		
		// When the head hits something flagged by DoCollision, the player is pushed 2 units down
		// (if above y = 2 and in the air) and starts falling at -10.
		if ((((controller.collisionFlags) & CollisionFlags.Above) != 0) && isDoingCollision)
		{   
			if (myTransform.localPosition.y > 2 && !isGrounded)
			{
				myTransform.localPosition += Vector3.down*2;
			}
			
			verticalSpeed = -10;
		}
		else if (isJumping && !jumpingReachedApex && verticalSpeed <= 0.0f)
		{
			jumpingReachedApex = true;
			boostJump = 0;
			PetManager.instance.EmitPetDustParticleWhenGrounded(false);
		}
		
		if (isGrounded)		// If the boy stands on the ground (Not jumping or falling)
		{
			// A small fixed downward speed keeps each Move pressing into the ground. Landing
			// resets jumps (except a pending boost at -1), ends gliding and returns a jump to
			// Running.
			verticalSpeed = -3;
			isGliding = false;
			if(boostJump == 0)
			{
				boostForward = 0;
			}
			if (jumpCounter != -1)			// If boy is not jumping into the air through the collison with vehicle
			{	
				// Reset jump counter back to zero
				jumpCounter = 0;
			}
			
			if (isJumping)
			{
				isJumping = false;
				_characterState = CharacterState.Running;
				if(PetManager.instance.broughtPet)
				{
					PetManager.instance.broughtPet.PlayRunAnim();
				}
			}
			PetManager.instance.EmitPetDustParticleWhenGrounded(true);
			isFalling = false;
		}
		// When boy is not in a jump, calculate 
		else
		{
			if(verticalSpeed <= 0.0f){
				// DoEtheralJump moves the player to the Water layer. Once the player is falling
				// and back at world y 0 or above, the player layer is restored here.
				if(MainCharacter.go.layer == LayerMask.NameToLayer("Water")){
					if(MainCharacter.tf.position.y >= 0)
						MainCharacter.go.layer = LayerCacher.playerLayer;
				}
			}
			
			// Gliding holds the fall at GLADING_SPEED. Otherwise gravity adds to the fall: with
			// gravity 750 and deltaTime 0.02, verticalSpeed drops by 15 per frame.
			if (isGliding && verticalSpeed <= GLADING_SPEED && _characterState != CharacterState.Dying && _characterState != CharacterState.Dead)
			{
				PetManager.instance.EmitPetDustParticleWhenGrounded(false);
				gravity = Mathf.Max(gravity, 0);
				verticalSpeed = GLADING_SPEED;
				if(verticalSpeed <= 0)
				{
					CheckAndPlayAnim ("Falling");
				}
			}
			else
			{
				PetManager.instance.EmitPetDustParticleWhenGrounded(false);
				gravity = Mathf.Max(gravity, 0);
				verticalSpeed -= gravity * Time.deltaTime;
				if(verticalSpeed <= -2 && GameState.state != CurrentGameState.GamePause)
				{
					CheckAndPlayAnim ("Falling");
				}
			}
		}
	}
	
	/// <summary>
	/// A jump is allowed when 0 ≤ jumpCounter &lt; 2 + jumpCountBuff, when a boost at -1 starts
	/// from the ground, or when a boost height above 0 is queued. The first jump uses jumpHeight
	/// and later ones use 30, unless the boost height is 0.5 or more. Example at gravity 750:
	/// height 20 gives about 196 and height 30 about 224. The last allowed jump triggers the
	/// character's skill.
	/// </summary>
	public void ApplyJumping()
	{
		if (!canJumpAgain) return;
		if (jumpCounter >= 0 && jumpCounter < (2 + BuffManager.jumpCountBuff) || (jumpCounter < 0 && isGrounded) || boostJump > 0)
		{
			AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.BabyJump);

			jumpCounter ++;

			if (jumpCounter > 1)
			{
				verticalSpeed = CalculateJumpVerticalSpeed(boostJump < 0.5f ? 30f : boostJump);
			}
			else
			{
				verticalSpeed = CalculateJumpVerticalSpeed(boostJump < 0.5f ? jumpHeight : boostJump);
			}
			
			if(!isInvisible)
			{
				if(jumpCounter < 2)
				{
					CheckAndPlayAnim("Jumping");
				}
				else
				{
					CheckAndPlayAnim("JumpingDouble");
				}
				
			}
			
			if (jumpCounter == 2)
			{
				MedalManager.CheckRank(MedalID.DoubleJump_Total,1,false);
				MedalManager.CheckRank(MedalID.DoubleJump_OneRound,1,false);
			}
			
			
			PetManager.instance.AnimatePet(PetAction.Jump);
			isJumping = true;
			
			jumpingReachedApex = false;
			jumpButtonClicked = false;
			
			lastJumpTime = Time.time;
			
			_characterState = CharacterState.Jumping;
			
			FxAnimation.PutDust(myTransform.localPosition, "JumpSmoke");
			
			if(jumpCounter >= 2 + BuffManager.jumpCountBuff)
			{
				CharacterManager.DoSkill();
			}
		}
	}

	public void ResetVerticalSpeed(){
		verticalSpeed = 0;
	}

	public void ResetSpeed(){
		verticalSpeed = 0;
		boostJump = 0;
		boostForward = 0;
	}
	
	/// <summary>
	/// The speed is the cube root of 500 × height × gravity, so 500 × 20 × 750 = 7,500,000 gives
	/// about 196. A negative product makes Pow return NaN, which is turned into -10; zero gravity
	/// gives 0.
	/// </summary>
	public float CalculateJumpVerticalSpeed(float targetJumpHeight)
	{
		float val = Mathf.Pow (500 * targetJumpHeight * gravity, 0.3333f);
		
		if(float.IsNaN(val))
		{
			return -10f;
		}
		
		return val;
	}
		
	public void ShowDishoner()
	{
		 StartCoroutine(ShowDishonerCorotine());
	}
	
	/// <summary>
	/// DoStageComplete starts the result post first. The UI is then swapped to the end screen, and
	/// after the 2 s dishonor clip the Dead state lets CheckDeath start ShowEnding.
	/// </summary>
	public IEnumerator ShowDishonerCorotine()
	{

		CardCapsuleManager.Reset();
		DoStageComplete();

		SkillManager.PublicResetAllSkills();
		UIConfirm.Hide();
		UIGamePlay.ToggleUI(false);
		UIGamePlay.offInGame.SetActive (true);
		AudioManager.instance.DeadAudio();

		dadDishonorAnimation.Play("DadDishonr");
		isPlayEndingAnim = true;
		yield return new WaitForSeconds (2f);
		isPlayEndingAnim = false;

		_characterState = CharacterState.Dead;
		if(PandaAI.instance != null)
			PandaAI.instance.Despawn();
	}

	/// <summary>
	/// Sets the Dead state without posting results, so CheckDeath starts ShowEnding on its next
	/// pass.
	/// </summary>
	public void DoEndGamePrepare(){
		SkillManager.PublicResetAllSkills();
		UIConfirm.Hide();
		UIGamePlay.offInGame.SetActive (true);
		
		_characterState = CharacterState.Dead;
		if(PandaAI.instance != null)
			PandaAI.instance.Despawn();
	}

	/// <summary>
	/// In server mode it waits behind a loading dialog until the stage-complete reply flag is set.
	/// DoStageComplete clears that flag before posting. It waits a further 2.2 s if the dishonor
	/// clip is still marked as playing.
	/// </summary>
	public IEnumerator ShowEnding()
	{
		if (ServerSettings.SERVER_MODE && !UIEnding.isObtainedReturnStageComplete){
			UILoadingDialogue.Show("BoyController:ShowEnding", -1, null);
			while(!UIEnding.isObtainedReturnStageComplete){
				yield return null;
			}
			UILoadingDialogue.Hide();
		}
		
		UIGamePlay.offInGame.SetActive(true);
		UIGamePlay.instance.transform.Find("Camera/NightMask").gameObject.SetActive(false);

		_characterState = CharacterState.Dead;
		MissionManager.instance.HidePanels();
		UIGamePlay.ToggleRainbowBar(false);
		SkillManager.HideAllButtons();
		DailyMissionManager.RecordMissionsStateToServer();

		if(isPlayEndingAnim)
			yield return new WaitForSeconds(2.2f);

		UIEnding.ShowEndingNotification();
		
		if(PandaAI.instance != null)
			PandaAI.instance.Despawn();
		GameCamera.instance.locked = true;
		ResetPosition();
		ClothingChanger.ResetRandomClothings();
	}

	/// <summary>
	/// Clearing the flag before starting the post makes ShowEnding wait for this post's reply
	/// rather than an earlier one.
	/// </summary>
	public void DoStageComplete(){
		MainCharacter.ss.ProcessCoinsGems();
		MainCharacter.ss.ProcessScore();
		UIEnding.isObtainedReturnStageComplete = false;
		StartCoroutine(ServerManager.instance.PostStageComplete());
	}
	
	/// <summary>
	/// Restores full HP and clears the monsters. A Shark Attack event also removes the chaser and
	/// puts the player at the origin. The player then gets a grace period, plus 3 s of flashing
	/// invulnerability. If the player is exactly at the origin, they are placed back on land before
	/// running resumes.
	/// </summary>
	public IEnumerator DoReviveCoroutine()
	{
		
		UIRevive.Toggle(false);
		UIRevive.isReviving = true;
		UIRevive.numRevived += 1;

		isControllable = true;
		isStopHorizontalMove = false;
		
		// Medal
		MedalManager.CheckRank(MedalID.ReviveTimes_Total,1,true);
		MedalManager.CheckRank(MedalID.ReviveTimes_OneRound,1,true);
		
		CardCapsuleManager.instance.Pause(false);
		if(ObjectsGenerator.instance.specialEvents == "Shark Attack")
		{
			GameCamera.instance.locked = true;

			ObjectsGenerator.Despawn(SharkChaser.instance.transform,"Monsters",false);

			myTransform.localPosition = Vector3.zero;
			ObjectsGenerator.instance.specialEvents = string.Empty;
		}
		ObjectsGenerator.instance.isBoosterCardFriend = false;
		ObjectsGenerator.instance.SetNextEventTime();
		MonsterAI.KillAllMonsters(false,false,false);
		// particlesCollected is raised to at least 50 and never lowered.
		MainCharacter.ss.particlesCollected = Mathf.Max(50,MainCharacter.ss.particlesCollected);
		
		SetHp(hpMax);
		// Example: after DoSunk the player is at (0,0,0), a magnitude of 0, so this branch resets
		// speeds and waits 1 s. A player who died in place on land gets 5 s of invulnerability and
		// the Reviving clip instead.
		if(myTransform.localPosition.magnitude < 50 || myTransform.localPosition.y < -5)
		{
			ResetSpeed();
			yield return new WaitForSeconds(1f);
			isControllable = true;
			LandsGenerator.instance.ToggleBridgeCoroutinTwo(6f);
		}
		else
		{
			SetInvulerable(5f,false,false);
			CheckAndPlayAnim("Reviving");
			yield return new WaitForSeconds(anim["Reviving"].length);
		}
		
		SetInvulerable(3f,true,false);
		
		CharacterReviveDialog ();
		
		if(isDoingSunk)
		{
			isDoingSunk = false;
		}
		
		AudioManager.instance.GamePlayBMG_DyingGraduallyOut();
		isDying = false;
		
		SkillManager.Initialize();
		MissionManager.instance.ShowPanels();
		
		// The ethereal layer stays while any invulnerability grant is active; UnsetInvulerable
		// restores the player layer when the last one ends.
		if(!isInvulerable)
			gameObject.layer = LayerCacher.playerLayer;
		
		_characterState = CharacterState.Running;
		if(!anim.IsPlaying("Running"))
			anim.Play("Running");
		
		ClothingChanger.instance.ToggleDust(true);
		
		if(myTransform.localPosition == Vector3.zero)
		{
			
			// With at most one land pattern, the player goes 150 units behind the shark at y = 50,
			// or to the origin in the treadmill world. Otherwise the player goes to the land
			// generator's retrieve position.
			if(LandsGenerator.instance.patterns == null || LandsGenerator.instance.patterns.Length <= 1){
				if (LandsGenerator.curWorld != "treadmill")
					myTransform.localPosition = new Vector3(SharkTrap.instance.transform.position.x - 150, 50, 0);
				else
					myTransform.localPosition = Vector3.zero;
			}
			else
			{
				myTransform.localPosition = new Vector3(LandsGenerator.instance.retrivePosition,50,0);
			}
			GameCamera.instance.ResetGameCamera(false,true);
			GameCamera.instance.locked = false;

			if(LandsGenerator.curWorld == "sea")
			{
				LandsGenerator.instance.CreateSeaLand();
			}
		}
		capsuleCollider.enabled = true;
		GameAnalytics.ReviveEvent();

		ResetToRunningAnimation();
		UIRevive.isReviving = false;
		UIRevive.askingRevive = false;
		UIRevive.Toggle(false);
		
		// Dad's push comes back only 3 s after control returns.
		yield return new WaitForSeconds(3);
		GameCamera.instance.enabledDadPush = true;
	}
	
	public void ShowHonor()
	{
		SkillManager.PublicResetAllSkills();
		
		_characterState = CharacterState.Dead;
		
		UIGamePlay.offInGame.SetActive(true);
		
		if(PandaAI.instance != null)
			PandaAI.instance.Despawn();
	}
	
	public void StartHolding()
	{
		_characterState = CharacterState.Hold;
	}
	
	public void StopHolding()
	{
		_characterState = CharacterState.Running;
	}
	
	/// <summary>
	/// The force is clamped to [-5, 0], so positive forces become 0. Example: a force of -3 gives
	/// DoBoostJump(-3, 90). That negative boost height uses the normal jump height, and only from
	/// the ground, with a forward speed of 90. A force of 3 gives DoBoostJump(0, 0). The state
	/// becomes Impact unless already Dying.
	/// </summary>
	public void Rebounce(float force = 2, bool bounceUpOnHit = true)
	{
		force = Mathf.Clamp(force,-5,0);
		
		if (_characterState != CharacterState.Dying)
			_characterState = CharacterState.Impact;
		if (bounceUpOnHit)
		{
			DoBoostJump(force, -force * 30);
		}
		else
		{
			DoBoostJump(0,-force * 30);
		}

		if (moveDirection.y > 5f || force <= -5f)
		{
			AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.BoyFlying);
		}
		// Rewinding first makes a repeat hit restart HitMini from the beginning instead of
		// continuing the running clip.
		if (anim.IsPlaying("HitMini"))
		{
			anim.Rewind();
			anim.Sample();
		}
		StartCoroutine(PlayAndResetAnimation("HitMini"));
	}
	
	/// <summary>
	/// Saves the collider's current values as the defaults used for small or no pets.
	/// </summary>
	public void SetCapsuleCollider()
	{
		_colCenter = capsuleCollider.center;
		_colRadius = capsuleCollider.radius;
		_colHeight = capsuleCollider.height;
	}
	
	/// <summary>
	/// Large and Medium pets get fixed, larger capsules; any other size restores the saved
	/// defaults.
	/// </summary>
	public void ResizeCapsuleCollider(PetSize size)
	{
		if(size == PetSize.Large)
		{
			capsuleCollider.center = new Vector3(0,10,0);
			capsuleCollider.radius = 7;
			capsuleCollider.height = 20;
		}
		else if ( size == PetSize.Medium)
		{
			capsuleCollider.center = new Vector3(0,8,2);
			capsuleCollider.radius = 7;
			capsuleCollider.height = 17;
		}
		else
		{
			capsuleCollider.center = _colCenter;
			capsuleCollider.radius = _colRadius;
			capsuleCollider.height = _colHeight;
		}
	}
	
	/// <summary>
	/// Runs once per run, guarded by ended. The collider is disabled so nothing more is hit. The
	/// message depends on whether all missions are complete. After 3 s the portal is removed, Reset
	/// runs, and StopCharacter then zeroes the speed and gravity that Reset had restored.
	/// </summary>
	IEnumerator DoArriveSchool(Transform other)
	{
		
		if(!ended)
		{
			ended = true;
			
			EndRainbowMode();
			
			capsuleCollider.enabled = false;
			
			GameCamera.zOffset = -300;
			
			yield return new WaitForSeconds(1f);
			
			CenteredText.instance.SetStars(StageManager.currentStage.GetStarsAtSchool());
			
			AudioManager.instance.WinAudio();
			
			if(!MissionManager.hasAllCompleted)
			{
				CenteredText.instance.DoStarAnim(StringHelper.Localize("Arrived!"));
			}
			else
			{
				CenteredText.instance.DoStarAnim(StringHelper.Localize("Mission Completed!"));
			}
			GameCamera.instance.locked = true;
			
			yield return new WaitForSeconds(3f);
			
			ObjectsGenerator.Despawn(other, "Loots", false);
			
			LandsGenerator.instance.DoFlash();

			Reset();
			StopCharacter();
			StageManager.DoStageSchoolArrival();
		}
	}
	
	/// <summary>
	/// Hides the two candy-collect effect children under the model when they exist and are active.
	/// </summary>
	public void DisablEatParticles()
	{
		Transform tf = anim.transform;
		
		Transform p =  tf.FindChild("mCandyCollectSub");
		Transform p2 =  tf.FindChild("mCandyCollectSub2");

		if(p != null)
		{
			GameObject go = p.gameObject;
			if (go.activeSelf)
				go.SetActive(false);
		}
		
		if(p2 != null)
		{
			GameObject go = p2.gameObject;
			if (go.activeSelf)
				go.SetActive(false);
		}
	}

	void OnCollisionEnter(Collision hit)
	{
		DoCollision(hit.collider.gameObject);
	}
	
	void OnTriggerEnter(Collider other)
	{
		DoCollision(other.gameObject);
	}

	/// <summary>
	/// Blocks play their pool root's animation and reset airWalk; props go to DoPropEncounter.
	/// Everything else is skipped in debug mode and is handled by its CollidableObjects type. At
	/// the end, a head hit on anything that is not loot sets isDoingCollision so ApplyGravity
	/// pushes the player down. The early returns skip that final check.
	/// </summary>
	public void DoCollision(GameObject other)
	{
		int layer = other.layer;
		if(layer == LayerCacher.blocksLayer)
		{
			Transform rootBlock = PoolHelper.FindPoolObjectParent(other.transform);
			if(rootBlock != null && rootBlock.animation != null)
				rootBlock.animation.Play();
			airWalk = 0;
		}
		else if(layer  == LayerCacher.propsLayer)
		{
			DoPropEncounter(other);
		}
		else
		{
			if(debugDisable)
			{
				return;
			}

			// A "Fatty" loot object moves the player 20 above itself and starts an ethereal jump,
			// with no further collision handling.
			if (layer == LayerCacher.lootsLayer && other.name.Contains("Fatty"))
			{
				Vector3 v = other.transform.position + FATTY_BOOST_POS;
				myTransform.position = v;
				StartCoroutine (DoEtheralJump(200, 200));
				return;
			}

			CollidableObjects co = other.GetComponent<CollidableObjects>();

			if (co == null)
			{
				return;
			}

			switch (co.collideType)
			{
			case CollideType.Vehicle:
				((VehicleAI)co).OnEncounter (myTransform.gameObject);
				break;
			case CollideType.EnemyDamage:
				((EnemyDamage)co).OnEncounter (myTransform.gameObject);
				break;
			case CollideType.Enemy : 
				DoEnemyEncounter ((MonsterLiteAI)co);
				break;// once done with a if(), always break at the end
			case CollideType.Boss : 
				DoBossEncounter (co);
				break;// once done with a if(), always break at the end
			case CollideType.Bullet : 
				DoBulletEncounter (other, co);
				break;
			case CollideType.LifeBottle : 
				// A collectedValue of 1 heals 50; any other value heals 20.
				DrinkMilk_CollectedMilkBottle(other.transform, co.collectedValue == 1 ? 50 : 20);
				break;
			case CollideType.Portal : 
				GameCamera.instance.enabledDadPush = false;
				StartCoroutine(DoArriveSchool(other.transform.parent));
				break;
			// The object becomes a trigger and is despawned, so it does not fire again. Stage mode
			// enters the blackhole; endless mode changes the land pattern instead.
			case CollideType.Blackhole : 
				if (!LandsGenerator.endlessMode)
				{
					other.collider.isTrigger = true;
					ObjectsGenerator.Despawn(other.transform, "Loots", false);
					StartCoroutine(GoToBlackhole());
				}
				else
				{
					other.collider.isTrigger = true;
					ObjectsGenerator.Despawn(other.transform, "Loots", false);
					LandsGeneratorStageMode.instance.EndlessChangePattern();
				}
				break;
			case CollideType.LoveLetter:
				MissionManager.DoMission(MissionExcuteKeyword.CollectItems, CollideType.LoveLetter);
				// The returned score, not the 500 requested, is what the floating text shows.
				int colScore = scoreSystem.AddScore(500);
				scoreSystem.loveLetter++;
				FxAnimation.PutText(other.transform.localPosition,"+"+colScore);
				FxAnimation.PutText(other.transform.localPosition + Vector3.up * 30,StringHelper.Localize("Love Letter Obtained!"),0, Vector3.one * 2);
				ObjectsGenerator.Despawn(other.transform.parent,"Objects",false);
				break; 
			case CollideType.Friend:
				FriendAI f = other.transform.GetComponent<FriendAI>();
				f.DoAction();
				break;
			case CollideType.Warning:
				if(isDying)
					return;
				StartCoroutine(UIGamePlay.instance.ShowWarning());
				break;
			case CollideType.Landmine:
				DoHit(-5,-50);
				FxAnimation.PutPropExplosion(transform.position);
				ObjectsGenerator.Despawn(other.transform,"Objects");
				break;
			default:
				MissionManager.DoMission(MissionExcuteKeyword.CollectItems, co.collideType);
				// scoreSystem
				scoreSystem.DoScoreCollision(co);
				break;
			}
		}
		
		// Checked for every layer except loot, so only solid head hits set the flag.
		if ((((controller.collisionFlags) & CollisionFlags.Above) != 0) && layer != LayerCacher.lootsLayer)
		{
			isDoingCollision = true;
		}
	}
	
	/// <summary>
	/// Reacts only when the player is less than 5 units above the prop, a roughly side-on hit. The
	/// penalty is ceil(hp × 0.1): a prop with 200 HP gives 20, so DoHit(3, -20); a prop with 50 HP
	/// gives 5, so a boost of (30, 150) plus DoHit(0, -5). Values from 10 to 14 and values of 0 or
	/// less match neither branch.
	/// </summary>
	private void DoPropEncounter(GameObject other)
	{
		if(other.animation != null)
		{
			other.animation.Play();
		}
		
		PropObject po = other.GetComponent<PropObject>();
		if(po != null && po.collideType != CollideType.Landmine)
		{
			if(myTransform.localPosition.y-other.transform.localPosition.y < 5){
				int val = Mathf.CeilToInt(po.hp * .1f);
				if(val >= 15)
				{
					DoHit(3,-val);
					po.DoEncounter(50);
				}
				else if (val > 0 && val < 10)
				{
					DoBoostJump(30,150);
					DoHit(0,-val);
					po.DoEncounter(50);
				}
			}
		}
	}
	
	/// <summary>
	/// Happens only at full HP, with chance (milkBuff + 1) / 25: 4% with no buff, 20% with a buff
	/// of 4.
	/// </summary>
	private void DoMilkOverdose()
	{
		if(hp == hpMax && Random.value < (BuffManager.milkBuff+1)/25f)
		{
			anim.Play("MilkVomit");
		}
	}
	
	
	/// <summary>
	/// A dead player hears only the sound. The heal is milkBuff plus hpAdded, capped by
	/// CalculateHP. Drink restarts from frame 0 if already playing. The hide coroutine is stopped
	/// and started by name because StopCoroutine with a string only stops coroutines started with a
	/// string.
	/// </summary>
	public void DrinkMilk_CollectedMilkBottle(Transform milkTf = null, int hpAdded = 50) 
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.DrinkMilk);
		
		if (hp > 0)
		{
			CalculateHP(hpAdded + BuffManager.milkBuff, true);
			DoMilkOverdose();
			if(anim.IsPlaying("Drink"))
			{
				anim["Drink"].time = 0f;
				anim.Sample();
			}
			anim.Blend("Drink");
			StopCoroutine("HideBottleCoroutine");
			StartCoroutine("HideBottleCoroutine");
			if(milkTf != null )
			{
				ObjectsGenerator.Despawn(milkTf,"Loots", false);
			}
			
			MissionManager.DoMission(MissionExcuteKeyword.CollectItems, CollideType.LifeBottle);
		}
	}
	
	private IEnumerator HideBottleCoroutine()
	{
		// Waits one Drink clip, then hides the milk and sweat props if they are still showing.
		yield return new WaitForSeconds(anim["Drink"].length);
		if(ClothingChanger.instance != null)
		{
			if(ClothingChanger.instance.milkGO != null && ClothingChanger.instance.milkGO.activeSelf)
			{
				ClothingChanger.instance.milkGO.SetActive(false);
			}
			if(ClothingChanger.instance.sweatGO != null && ClothingChanger.instance.sweatGO.activeSelf)
			{
				ClothingChanger.instance.sweatGO.SetActive(false);
			}
		}
	}
	
	
	/// <summary>
	/// Same as drinking a collected bottle, but with no pickup to despawn and no mission count.
	/// </summary>
	public void DrinkMilk_ConsumableItem(int hpAdded){
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.DrinkMilk);
		
		if (hp > 0){
			CalculateHP(hpAdded + BuffManager.milkBuff, true);
			DoMilkOverdose();
			if(anim.IsPlaying("Drink")){
				anim["Drink"].time = 0f;
				anim.Sample();
			}
			anim.Blend("Drink");
			StopCoroutine("HideBottleCoroutine");
			StartCoroutine("HideBottleCoroutine");
		}
	}
	
	/// <summary>
	/// Candy counts toward rainbow only outside rainbow mode and while allowRainbow is set. The Eat
	/// clip still blends in whenever the player is alive.
	/// </summary>
	public void AteCandy(int val)
	{
		
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.EatCandy);
		
		if (hp > 0)
		{
			if (!fatHeadMode && allowRainbow)
			{
				candyPower++;
				CheckRainbow();
			}
			
			if(anim.IsPlaying("Eat")){
				anim["Eat"].time = 0f;
				anim.Sample();
			}
			anim.Blend("Eat");
		}
	}
	
	/// <summary>
	/// Passes 50 damage to the weak point.
	/// </summary>
	private void DoBossEncounter(CollidableObjects collidable){
		BossWeakpoint bw = (BossWeakpoint)collidable;
		if(bw == null) return;
		
		bw.DoHit(50);
	}
	
	/// <summary>
	/// If the monster handles the encounter itself, only the curse check runs. A stomp needs the
	/// player's y above the monster's by more than 3, or more than -13 for air monsters. Example: a
	/// ground monster at 10 and the player at 14 gives 4 &gt; 3, a stomp; an air monster at 20 and
	/// the player at 10 gives -10 &gt; -13, also a stomp. Any other contact is a side hit.
	/// </summary>
	private void DoEnemyEncounter(MonsterLiteAI monsterAI)
	{
		if(_characterState == CharacterState.Dead)
		{
			return;
		}

		MonsterStats ms = monsterAI.stats;
		if(ms == null)
			return;

		int val = ms.monsterType == MonsterType.Air ? -13 : 3;

		if(monsterAI.DoEncounter())
		{
		}
		else if (myTransform.localPosition.y - monsterAI.myTransform.localPosition.y > val)
		{
			if(monsterAI != null)
			{	
				// Boostable monsters launch an ethereal jump; a "Chicka Baby" gives a small 1.5
				// bounce; all others give 5.
				if(ms.boostable){
					StartCoroutine(DoEtheralJump(200,200));
				}
				else if(ms.name.Contains("Chicka Baby"))
				{
					DoBoostJump (1.5f, 0);	
				}
				else{
					DoBoostJump (5, 0);
				}
				monsterAI.HitFromTop();
				
				// MissionManager:jumpcounter
				MissionManager.DoMission(MissionExcuteKeyword.JumpCounter, monsterAI.collideType, monsterAI.name);
			}
			else{
				DoBoostJump (5,0);
			}
		}
		else{
			// Invulnerable players take no side-hit damage, but boostable monsters still launch
			// them.
			if(isInvulerable)
			{
				if(ms.boostable){
					StartCoroutine(DoEtheralJump(200,200));
				}
				return;
			}
			
			if(monsterAI == null)
				return;
			
			if(monsterAI.hp <= 0)
				return;
			
			if(ms.boostable){
				StartCoroutine(DoEtheralJump(200,200));
			}
			// Side hits deal the monster's collision damage with its rebounce force. A
			// "Springboard" is handed to physics, and the monster takes 50 damage.
			if(monsterAI.stats.collisionDamage > 0)
			{
				DoHit(monsterAI.stats.rebounce, -monsterAI.stats.collisionDamage);
			}
			
			if(ms.name.Contains("Springboard"))
			{
				monsterAI.rigidbody.isKinematic = false;
				monsterAI.rigidbody.useGravity = true;
			}
			
			monsterAI.DealtDamage(50, Element.Normal, 2f);
		}
		
		// Reached on every path except the early returns, including when the monster handled the
		// encounter itself.
		Curse curse = monsterAI.GetComponent<Curse>();
		if(curse)
		{
			BuffManager.instance.ApplyCurse(curse.curseType, curse.curseDuration);
		}
	}
	
	/// <summary>
	/// Ignored while invulnerable, and during the 1 s hit cooldown unless forceDmg is set. The
	/// damage is scaled by CalculateDamage. A non-zero rebounce also nudges the camera, sets time
	/// to half speed for 0.1 s and knocks the player back before HP is applied.
	/// </summary>
	public void DoHit(float rebounceForce, int damage = -10, bool bounceUpOnHit = true, bool forceDmg = false)
	{
		//Already invulnerable, no damage
		if(isInvulerable)
			return;
		
		//Invulnerable for this period
		if(Time.time < nextHitTime && !forceDmg)
			return;
		
		//Calculate damage and apply knockback
		int hpdif = CalculateDamage(damage);
		
		if(rebounceForce != 0)
		{
			GameCamera.instance.CameraNudge(0.3f);
			TimeManager.instance.SetTimeScale(.5f, 0.1f); // slow down
            Rebounce(rebounceForce, bounceUpOnHit);
		}
		
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.BabyHurt);
		//Play damage animation
		
		CalculateHP(hpdif, true);
	}
	
	/// <summary>
	/// Scales the damage size and returns it as a negative number of at least 1. Example: endless
	/// mode with -15, a waiver of 0.8 and difficulty 6 gives 15 × 0.8 × 6 / 3 = 24, returned as
	/// -24. A result that rounds to 0 is clamped to 1. A non-negative input is logged, but its
	/// absolute value is still used.
	/// </summary>
	public int CalculateDamage(int damage = -10)
	{
		//Negative numbers only
		if(damage >= 0)
		{
			Debug.LogError ("BoyController:CalculateDamage - Damage should always be a negative value!");
		}

		int damageApplied = 0;
		if(LandsGenerator.endlessMode){
			damageApplied = Mathf.RoundToInt(Mathf.Abs(damage) * BuffManager.monsterDamageWaiver * LandsGenerator.instance.endlessDifficulty/3f);
		}
		else{
			damageApplied = Mathf.RoundToInt(Mathf.Abs(damage) * BuffManager.monsterDamageWaiver * StageManager.currentStage.monsterHpMultiplier);
		}
		//Damage cant be zero or less than zero
		damageApplied = Mathf.Clamp(damageApplied,1,damageApplied);
		return -damageApplied;
	}
	
	/// <summary>
	/// Each call adds one grant, sets the ethereal layer, optionally shows the required
	/// "DashShield" child, and schedules its own UnsetInvulerable after duration.
	/// </summary>
	public void SetInvulerable(float duration = 1.25f, bool flashing = true, bool shield = false)
	{
		invulerableBuff++;

		isInvulerable = true;

		gameObject.layer = LayerCacher.etheralLayer;

		if(shield)
		{
			myTransform.Find("DashShield").gameObject.SetActive(true);
		}

		if(flashing)
			StartCoroutine(BoyFlash.Flashing(duration));
		
		StartCoroutine(UnsetInvulerableCoroutine(duration));
	}
	
	private IEnumerator UnsetInvulerableCoroutine(float duration = 1.25f)
	{
		yield return new WaitForSeconds(duration);
		UnsetInvulerable();
	}

	/// <summary>
	/// Only the last grant to end, with the count at 1 or less, clears the flag, hides the shield
	/// and restores the player layer. Every call turns rainbow back on.
	/// </summary>
	public void UnsetInvulerable()
	{
		if(invulerableBuff <= 1)
		{
			myTransform.Find("DashShield").gameObject.SetActive(false);
			isInvulerable = false;
			
			gameObject.layer = LayerCacher.playerLayer;
		}
		
		if(invulerableBuff > 0)
		{
			invulerableBuff--;
		}
		
		allowRainbow = true;
	}
	
	/// <summary>
	/// Moves the visible model 200 units down instead of hiding it. A duration of 0 or less keeps
	/// the player invisible until ToggleInvisible(false) is called.
	/// </summary>
	public void ToggleInvisible(bool isEnabled, float duration = 1.25f)
	{
		isInvisible = isEnabled;
		boyHolderGO.transform.localPosition = Vector3.up * (isEnabled ? -200 : 0);
		
		if(isEnabled)
		{
			// off animation:
			if(duration > 0)
				StartCoroutine(DisableInvisibleCoroutine(duration));
		}
	}
	
	private IEnumerator DisableInvisibleCoroutine(float duration = 1.25f)
	{
		yield return new WaitForSeconds(duration);
		ToggleInvisible(false);
	}
	
	/// <summary>
	/// Adds a grant with no timer; the shield component ends it by calling HideForceShield through
	/// the delegate passed to InitShield.
	/// </summary>
	public void DoForceShield(int dmg)
	{
		invulerableBuff++;
		
		isInvulerable = true;
		
		gameObject.layer = LayerCacher.etheralLayer;

		if(dashShieldGO != null)
		{
			dashShieldGO.SetActive(true);
			if(dashShieldSkillDmg != null){
				dashShieldSkillDmg.InitShield(dmg,new EventDelegate(HideForceShield));
			}
		}
		
	}
	
	/// <summary>
	/// Puts the shield's damage back, gives up the force-shield grant, then adds a 1.5 s flashing
	/// grant so the player is not open to hits the moment the shield ends.
	/// </summary>
	void HideForceShield()
	{
		
		if(dashShieldGO != null)
		{
			dashShieldGO.SetActive(false);
			if(dashShieldSkillDmg != null){
				dashShieldSkillDmg.dmg =dashShieldBaseDMG;
			}
		}

		gameObject.layer = LayerCacher.playerLayer;
		
		if(invulerableBuff <= 1)
		{
			isInvulerable = false;
			
			gameObject.layer = LayerCacher.playerLayer;
		}

		if(invulerableBuff > 0)
		{
			invulerableBuff--;
		}
		
		SetInvulerable(1.5f, true, false);
	}
	
	
	/// <summary>
	/// Ignored when the player is dead or invulnerable. Monster bullets count as a stomp when the
	/// player is above the bullet's y minus 15; other bullets need it above the bullet's y minus 2.
	/// Example: a bullet at 20 and the player at 8 is a stomp for a monster bullet (8 &gt; 5) but a
	/// 15-damage hit otherwise (8 &lt; 18). The hurt sound plays on every path that gets past the
	/// guard.
	/// </summary>
	public void DoBulletEncounter(GameObject bulletGO, CollidableObjects co){
		if(_characterState == CharacterState.Dead ||
		   isInvulerable)
			return;

		if(co as MonsterLiteAI != null)
		{
			if(myTransform.localPosition.y >  bulletGO.transform.localPosition.y - R_LENGTH)
			{
				DoBoostJump( 7, 0);
				FxAnimation.PutText(myTransform.localPosition + Vector3.up * 10,StringHelper.Localize("Walk On Bullet!"));
				((MonsterLiteAI)co).HitFromTop();
				FxAnimation.PutExplosiveHit(myTransform.localPosition + Vector3.up*10, Vector3.one);
			}
			else
			{
				DoHit(0,-15);
				((MonsterLiteAI)co).DealtDamage(50, Element.Normal, 0f);
				FxAnimation.PutExplosion(myTransform.position,"mExplosion1Anim", Vector3.one * 2f);
			}
		}
		else
		{
			if(myTransform.localPosition.y >  bulletGO.transform.localPosition.y - 2)
			{
				DoBoostJump( 7, 0);
				FxAnimation.PutText(myTransform.localPosition + Vector3.up * 10,StringHelper.Localize("Walk On Bullet!"));
				FxAnimation.PutExplosiveHit(myTransform.localPosition + Vector3.up*10, Vector3.one);
			}
			else
			{
				DoHit(0,-15);
				FxAnimation.PutExplosion(myTransform.localPosition,"mExplosion1Anim");
			}
		}

		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.BabyHurt);
	}
	
	public void DoText(string str)
	{
		FxAnimation.PutText(myTransform.localPosition + Vector3.up * 10,str);
	}
	
	/// <summary>
	/// Example: a walkSpeed of 90 becomes 45 and a jumpHeight of 20 becomes 12 for 2 s, then both
	/// are restored by the inverse operations.
	/// </summary>
	public IEnumerator DoMiniSlow()
	{
		walkSpeed /= 2;
		jumpHeight *= .6f;
		yield return new WaitForSeconds(2f);
		walkSpeed *= 2;
		jumpHeight /= .6f;
	}

	/// <summary>
	/// The checks run in order: camera nudge for big losses, no change once dead, no losses while
	/// invulnerable, and gains capped at hpMax. It returns the change actually applied. Example: hp
	/// 90 of 100 with +50 applies +10. A loss of -15 from 40 leaves 25, plays the hit feedback,
	/// resets the spree and starts the 1 s hit cooldown.
	/// </summary>
	public int CalculateHP(int point, bool playAnim = true)
	{

			if( point < -10)
			{
				GameCamera.instance.CameraNudge(0.15f);
			}

			//Is dead, no point
			if(hp <= 0)
			{
				hp = 0;
				return 0;
			}

			if(isInvulerable && point < 0)
			{
				return 0;
			}

			if(hp + point > hpMax)
			{
				point = hpMax - hp;
			}
			
			int previousHp = hp;

			if(point < 0)
			{
				hp += point;
				
				if(playAnim)
				{
					UIGamePlay.DoDamageFlashOnce(Mathf.Abs (point));
					
					if(anim.IsPlaying("HitMini"))
					{
						anim.Rewind("HitMini");
						anim.Sample();
					}
					anim.Play("HitMini");
					
					scoreSystem.ResetSpree();
					scoreSystem.Damaged();
					MissionManager.ResetMissionInGame(MissionResetKeyword.GetHurt);
					
					FxAnimation.PutText(myTransform.localPosition + Vector3.up*10, "" + point,  3);
				}
				
				if(point < -10)
				{
					nextHitTime = Time.time + 1f; 
				}
			}
			else
			{
				hp += point;
				
				// Healing from 30% or below to above 30% (for example 25 to 45 of 100) hides the
				// recovery-item prompt.
				if(previousHp <= (0.3f * hpMax) && hp > (0.3f * hpMax))
				{
					UIGamePlay.ToggleHPRecoveryConsumableItemAnim(false);
				}
			}
			
			if(hp <= 0){
				hp = 0;
				PlayDead();
				GameAnalytics.DieEvent();
			}
			
			SetHp(hp);
			
			return point;

	}

	/// <summary>
	/// Clamps at 0, updates the bar, and switches the low-health audio when crossing 20. Example:
	/// going from 25 to 18 starts the heartbeat, and going from 18 to 40 stops it. Dropping to 0
	/// does not start it.
	/// </summary>
	public void SetHp (int point)
	{
		hp = point;
		if(hp<0)hp = 0;
		UpdateHPBar ();

		if (preHp > 20 && hp <= 20 && hp > 0)
		{
			AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.HeartBeat);
			AudioManager.instance.GamePlayBMG_LowhealthGradullyIn();
		}
		else if (preHp <= 20 && hp > 20)
		{
			AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.HeartBeat);
			AudioManager.instance.GamePlayBMG_LowhealthGradullyOut();
		}

		preHp = hp;
	}

	/// <summary>
	/// Uses integer arithmetic: hp 45 of 120 gives 45 × 180 / 120 = 67.
	/// </summary>
	void UpdateHPBar ()
	{
		UIhp.instance.SetHpBar(hp * 180 / hpMax, 29);
		UIGamePlay.playerHpText.text = hp + "/" + hpMax;
	}

	
	/// <summary>
	/// Does nothing if already Dying, so the explosion and death pose play once per death.
	/// </summary>
	public void PlayDead()
	{
		if(_characterState == CharacterState.Dying)
			return;
		
		FxAnimation.PutExplosion(myTransform.localPosition + new Vector3(3,3,0),Vector3.one*2);
		
		_characterState = CharacterState.Dying;
		
		if(anim.IsPlaying("Running"))
			anim.Stop("Running");
		
		if(!anim.IsPlaying("PropelDeath"))
		{
			ResetAnimationBeforeDying();
			CheckAndPlayAnim("PropelDeath");
		}
		
		isDying = true;
	}
	
	/// <summary>
	/// Queues a jump that ApplyJumping treats as a boost. lastJumpTime = -1 moves the repeat-delay
	/// window back, and jumpCounter = -1 keeps the bounce from using up air jumps. Heights of 200
	/// or more play the big-bounce sound.
	/// </summary>
	public void DoBoostJump(float height, float forward = 0)
	{
		boostJump = height;
		boostForward = forward;
		jumpButtonClicked = true;
		lastJumpTime = -1;
		jumpCounter = -1;
		if(height >= 200){
			AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.BigBounce);
		}
	}
	
	/// <summary>
	/// Moves the player to x = -8000 for 8 s under tilt steering at a walk speed of 300, with
	/// gravity and jumping off. It then returns the player to the saved x at y = 50. The walk speed
	/// goes back to 90 unless rainbow mode is on. The "BlackholeMagnet" child must exist.
	/// </summary>
	IEnumerator GoToBlackhole()
	{
		LandsGenerator.instance.ToBlackhole();

		GameCamera.instance.ResetGameCamera(false, false);
		PetAI.ToggleAllFollowTarget(true);
		
		myTransform.localPosition = new Vector3(myTransform.localPosition.x,R_LENGTH,0);
		canJump = false;

		SetWalkSpeed(300);
		verticalSpeed = 0;
		isControllable = false;
		isInBlackhole = true;
		tiltControl = true;
		
		comfortablePositionY = Input.acceleration.y;
		myTransform.Find("BlackholeMagnet").gameObject.SetActive(true);
		SkillManager.HideAllButtons();

		MedalManager.CheckRank(MedalID.BlackHoleEnter,0,true,true);
		
		float exitPosition = myTransform.localPosition.x;
		myTransform.localPosition = new Vector3(-8000, 50, 0);
		
		
		yield return new WaitForSeconds(8);
		
		if (!fatHeadMode)
			SetWalkSpeed(90);
		myTransform.localPosition = new Vector3(exitPosition, 50, 0);
		
		LandsGenerator.instance.LeaveBlackhole();
		
		LeaveBlackhole();
	}
	
	/// <summary>
	/// Lifts the player to at least y = 10 and starts a gentle fall at -10 before giving control
	/// back.
	/// </summary>
	void LeaveBlackhole()
	{
		GameCamera.instance.ResetGameCamera(false, true);
		
		PetAI.ToggleAllFollowTarget(false);
		
		if(myTransform.localPosition.y < 10)
		{
			myTransform.localPosition = new Vector3(myTransform.localPosition.x,10,0);
		}
		canJump = true;
		verticalSpeed = -10;
		isControllable = true;
		isInBlackhole = false;
		tiltControl = false;
		
		myTransform.Find("BlackholeMagnet").gameObject.SetActive(false);
		SkillManager.ShowAllButtons();
	}
	
	public void EnterTreadmill()
	{
		StartCoroutine(GoToTreadmill());
	}
	
	/// <summary>
	/// Waits 25 × 0.5 s = 12.5 s at x = -8000. During that time speedBuff is 0, so only the sugar
	/// and character add-ons move the player, and there is no HP drain or jumping. Afterwards the
	/// player returns to the saved x at y = 50.
	/// </summary>
	IEnumerator GoToTreadmill()
	{
		inTreadmill = true;
		SkillManager.HideAllButtons();
		
		LandsGenerator.instance.DoFlash();
		GameCamera.instance.SetEventCamera(-100,0);
		
		GameObject treadmillLand = ObjectsGenerator.GenerateObject(Vector3.zero,"treadmill","floorWIthBG", Vector3.zero, Vector3.zero, "Objects");
		BuffManager.speedBuff = 0f;

		float exitPosition = myTransform.localPosition.x;
		treadmillLand.transform.position = new Vector3(-8000,0,0);
		myTransform.localPosition = new Vector3(-8000,10,0);
				
		for( int i=0; i<25; i++)
			yield return new WaitForSeconds(0.5f);
		
		LandsGenerator.instance.DoFlash();
		GameCamera.instance.ResetGameCamera(false, true);
		
		myTransform.localPosition = new Vector3(exitPosition, 50, 0);
		ObjectsGenerator.Despawn(treadmillLand.transform, "Objects", false);
		BuffManager.ResetSpeedBuff();
		
		SkillManager.ShowAllButtons();
		inTreadmill = false;
	}
	
	/// <summary>
	/// Probes from 2 units up, straight down, for R_LENGTH, against the jump-surface layer. A hit
	/// lets Update queue a jump even when the normal count and timing checks fail.
	/// </summary>
	private bool IsJumpReady()
	{
		RaycastHit rayHit;
		if( Physics.Raycast(myTransform.localPosition + Vector3.up*2, Vector3.down, out rayHit, R_LENGTH, LayerCacher.boyJumpLayer) )
			return true;
		
		return false;
		
	}
	
	/// <summary>
	/// Gives up one invulnerability grant through UnsetInvulerable and restores gravity to 750.
	/// </summary>
	public void BackToNormalState()
	{
		anim.gameObject.SetActive(true);
		_characterState = CharacterState.Running;
		UnsetInvulerable();
		
		ResetGravity();
	}
	
	public void TutorialSpeed()
	{
		SetWalkSpeed(65);
	}
	
	public void ResetGravity()
	{
		gravity = 750;
	}
	
	public void ResetPosition()
	{
		myTransform.localPosition = Vector3.up * 70;
	}
	
	public void ResetJumpHeight()
	{
		jumpHeight = 20;
	}
	
	
	void SetMaxHpBG()
	{
	}

	public void StopAnimation(string name)
	{
		if(anim.IsPlaying(name)){
			anim[name].time = 0;
			anim.Sample();
			anim.Stop(name);
		}
	}

	public void StopPhoneHoldingAnimation()
	{
		StopAnimation("PhoneHolding");
	}

	public void ResetToRunningAnimation()
	{
		ResetAnimationBeforeDying();
		anim.Play("Running");
	}
	
	/// <summary>
	/// Samples every clip at time 0 with full weight, then disables it, so leftover poses are
	/// cleared. PetRiding is skipped so a mounted pose stays.
	/// </summary>
	public void ResetAnimationBeforeDying()
	{
		foreach (AnimationState state in anim)
		{
			if (state.clip.name == "PetRiding")
				continue;

			state.enabled = true;
			state.weight = 1f;
			state.normalizedTime = 0f;
			anim.Sample();
			state.enabled = false;
		}
	}
	
	public void ResetAnimationInRevive()
	{
		StopAnimation("PropelDeath");
		StopAnimation("PanicHead");
		StopAnimation("FinallyDead");
		StopAnimation("Eat");
	}
	
	private void CheckAndPlayAnim(string animStr)
	{
		if(!anim.IsPlaying(animStr))
			anim.Play(animStr);
	}
	
	private void CheckAndCrossFadeAnim(string animStr)
	{
		if(!anim.IsPlaying(animStr))
			anim.CrossFade(animStr,1.5f);
	}
	
	/// <summary>
	/// Heights below 200 are replaced by (200, 200). The Water layer lasts up to 1 s; ApplyGravity
	/// may switch back sooner once the player falls at y 0 or above.
	/// </summary>
	public IEnumerator DoEtheralJump(float height, float forward = 0)
	{
		if(height < ETHERAL_JUMP_HEIGHT)
		{
			DoBoostJump(ETHERAL_JUMP_HEIGHT,200);
		}
		else
		{
			DoBoostJump(height,forward);
		}
		
		FxAnimation.PutDust(myTransform.localPosition,"JumpSmoke");
		FxAnimation.PutCriticalAnimation(myTransform.localPosition + Vector3.up*10, Vector3.one*2, FxAnimation.SKILL_CRITICAL);
		FxAnimation.PutText(myTransform.localPosition + (Vector3.left * R_LENGTH), StringHelper.Localize("Boost Jump!!"),  0, Vector3.one*1.5f);
		
		MainCharacter.go.layer = LayerMask.NameToLayer("Water");
		_isEtheralJumpStart = true;
		yield return new WaitForSeconds(.25f);
		_isEtheralJumpStart = false;
		yield return new WaitForSeconds(.75f);
		MainCharacter.go.layer = LayerCacher.playerLayer;
	}
	
	
	public void ToggleGliding(bool isActivated = true)
	{
		enableGliding = isActivated;
	}
	
	/// <summary>
	/// Example: samples 100, 101, 101.5, 102, 103 all differ by 2 or less, so it returns false;
	/// 100, 101, 104 give a step of 3 and return true.
	/// </summary>
	public bool IsMoving()
	{
		for(int i=0;i<previousLocationsX.Length-1;i++)
		{
			if(Mathf.Abs(previousLocationsX[i+1] - previousLocationsX[i]) > noMovementThreshold)
			{
				isMoving = true;
				return isMoving;
			}
		}
		isMoving = false;
		return isMoving;
	}
	
	/// <summary>
	/// Shifts the samples one place toward the start and adds the current world x at the end.
	/// </summary>
	private void SetPreviousLocation()
	{
		if(debugDisable)
		{
			return;
		}

		// set previous to previousprevious
		for (int i = 0; i < previousLocationsX.Length - 1; i++)
		{
			previousLocationsX[i] = previousLocationsX[i+1];
		}
		previousLocationsX[previousLocationsX.Length-1] = myTransform.position.x;
	}
	
	public void ResetPreviousLocation()
	{
		for (int i = 0; i < previousLocationsX.Length; i++)
		{
			previousLocationsX[i] = i * 10;
		}
	}
	
	/// <summary>
	/// Zeroes walkSpeed and gravity; only SetWalkSpeed and ResetGravity bring them back.
	/// </summary>
	public void StopCharacter()
	{
		walkSpeed = 0;
		gravity = 0;
		verticalSpeed = 0;
	}
	
	/// <summary>
	/// The huge loss takes hp to 0 through CalculateHP unless the player is already dead or
	/// invulnerable; horizontal movement stops either way.
	/// </summary>
	public void InstantKill()
	{
		CalculateHP(-999999, true);
		isStopHorizontalMove = true;
	}
	
	/// <summary>
	/// After one full clip, returns to Running unless the player is dying or in rainbow mode.
	/// </summary>
	public IEnumerator PlayAndResetAnimation(string animationName = "Running")
	{
		anim.Play(animationName);
		yield return new WaitForSeconds(anim[animationName].length);
		if(_characterState != CharacterState.Dying && !isInRainbowRun)
			ResetToRunningAnimation();
	}
	
	public IEnumerator PhoneNode()
	{
		anim.Play("PhoneHolding");
		yield return new WaitForSeconds(2f);

		AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.Babyuhhuh);

		anim.Play("NoddingPhone");
	}
	
	void ResetRainbowRequired()
	{
		// Integer division truncates toward zero: a candy powerup of 0 gives 22, 25 gives 15 and
		// 50 gives 8.
		_candyForRainbow = 15 - ( (CharacterManager.activeCharacterPowerupCandy - 25) / 25 ) * 7 ;
		UIGamePlay.rainbowBarSprite.fillAmount = 0;	
	}
	
	
	void CharacterReviveDialog()
	{
		// The revive line is shown only while tutorial stages remain uncleared.
		if (StageManager.instance != null && StageManager.instance.hasNotClearedTutorialStages)
		{
			SpeechBubble.instance.DoBoySpeech(babyReviveSpeechInTutorial);
		}
	}
	
	/// <summary>
	/// Returns every run flag to its starting value. EndRainbowMode(true) skips the post-rainbow
	/// invulnerability. BackToNormalState gives up one grant, and isInvulerable is then forced
	/// false. jumpHeight is set to 20 before the jump buff is added. The HP drain waits 9 s.
	/// CancelInvoke runs before InvokeRepeating so repeated Resets leave only one position sampler.
	/// </summary>
	public void Reset()
	{
		GameCamera.instance.locked = true;
		ResetPreviousLocation();
		UIGamePlay.ToggleHPRecoveryConsumableItemAnim(false);
		ResetToRunningAnimation();
		isControllable = true;
		TimeManager.instance.ResetTimeScale();
		ended = false;
		
		controller.SimpleMove(Vector3.zero);
		
		gameObject.tag = "Player";
		
		hpMax = SettingConstants.HP_BASE + CharacterManager.activeCharacterPowerupHP * 5 + BuffManager.hpBuff;
		candyPower = 0;
		//Remove all current curse when neew gameplay start
		BuffManager.instance.RemoveAllCurse();
		
		SetPlayerHP();
		SetHp(hpMax);
		SetMaxHpBG();
		
		fatHeadMode = false;
		isInRainbowRun = false;
		ResetRainbowRequired();
		EndRainbowMode(true);
		allowRainbow = true;
		
		//Dyn Skill
		StopCometRun();
		
		ResetPosition();
		
		SetWalkSpeed(90);
		isStopHorizontalMove = false;
		
		isGliding = false;
		
		UIRevive.Reset();
		
		ResetJumpHeight();
		_isEtheralJumpStart = false;
		
		boostJump = 0;
		boostForward = 0;
		jumpButtonClicked = false;
		jumpHeight = 20;
		isFalling = false;
		
		BackToNormalState();
		
		anim.gameObject.SetActive(true);
		
		isDying = false;
		
		capsuleCollider.enabled = true;

		if(isInvisible)
		{
			ToggleInvisible(false);
		}
		
		isPlayEndingAnim = false;
		
		_hasStepAudio = CharacterManager.activeCharacterHasStepAudio;
		
		capsuleCollider.enabled = true;
		isInvulerable = false;
		
		enabled = true;
		
		jumpHeight += BuffManager.jumpHeightBuff;
		
		nextHpLoseTime = Time.time + 9;
		
		inTreadmill = false;
		
		isInBlackhole = false;
		myTransform.Find("BlackholeMagnet").gameObject.SetActive(false);
		
		CancelInvoke();
		// Samples position after 1 s, then every 0.2 s.
		InvokeRepeating("SetPreviousLocation", 1f, NO_MOVEMENT_CHECK_FRENQUENCY);
	}
	
	/// <summary>
	/// Logs the names of all playing clips joined with no separator.
	/// </summary>
	private void AnimationDebugDisplayTool()
	{
		string str = string.Empty;
		foreach (AnimationState state in anim) 
		{
			if (anim.IsPlaying(state.name))
				str += state.name;
		}
		Debugger.Log(str);
	}
}
