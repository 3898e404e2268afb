/*
 * Spawns the gameplay content of a run as the main character moves right. Each time the character
 * has covered generateGap units since the last step, FixedUpdate sets a spawn point distanceAppear
 * units ahead, advances the progress bar, may start a timed special event and moves any running
 * continuous event on by one step. Events record their name in specialEvents and a step limit in
 * eventStopCounter, which GenerateContinuousEvent counts up to before StopEvent clears them;
 * coroutine events flatten the land first and then spawn bosses, vehicles or chasers. When
 * progress reaches one, CreatePortal ends the stage, and all objects are spawned from named
 * PathologicalGames pools with prefabs cached by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectsGenerator : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Only the length of this sequence is read. Minefield sets eventStopCounter to it, and
    /// CreateMinefield stops placing mines once eventCounter reaches that length.
    /// </summary>
    private static readonly char[] SEQ_MINE = "L LpLL L P LLLpL LL  LLL L  L ".ToCharArray();
    /// <summary>
    /// CreateMissileField reads one character per continuous step, indexed by eventCounter. The
    /// characters 'l', 'm' and 't' spawn a Torpedo 15, 40 or 55 units above the spawn point. The 32
    /// characters cover eventCounter 0 through 31, which matches the eventStopCounter of Length - 1
    /// that Missile Field sets.
    /// </summary>
    private static readonly char[] SEQ_MISSILE = "ltlmtltmmmttltlmtlmmttlmtlmtttlm".ToCharArray();
    /// <summary>
    /// FireRandomEvent draws from this pool with equal odds and passes the name to DoSpecialEvent.
    /// A name with no matching case there reaches the default branch, which only logs an error.
    /// </summary>
    public readonly string[] ARRAY_EVENTS = new string[]
    {
        "Bunch Enemy",
        "Train",
        "Love Letter",
        "Little Girl",
        "Big Daddy",
        "Chicka Parade",
        "Chicka Army",
        "FloatingCow",
        "Tornado",
        "Money Rain",
        "Meteor",
        "Minefield",
        "Missile Field",
        "Missile Fest",
        "Armageddon",
        "Chicka Truck",
        "Chicka Helicopter",
        "Rocket Helicopter",
        "Fighter Plane",
        "Fighter Plane Homing"
    };

    /// <summary>
    /// Static, so every generator instance shares it. While it is true, GenerateEvent draws from
    /// its own harsh list, but only after the Money Rain band and the 0.4 band of the roll have
    /// failed.
    /// </summary>
    public static bool insaneMode = false;

    /// <summary>
    /// Seconds that SetNextBoosterTime adds to Time.time.
    /// </summary>
    private const int BOOSTER_CARD_TIME = 5;
    /// <summary>
    /// Generation steps per block in the progress denominator; also the size of currSeq.
    /// </summary>
    private const int SAMPLE_SIZE = 6;

    #region CONSTANT VALUES
    /// <summary>
    /// Margin passed to the gap tests in FixedUpdate so that nothing is placed near a gap.
    /// CreateArmageddon also uses it as the smallest forward offset for its meteors.
    /// </summary>
    private const int SAFE_DISTANCE_FROM_GAP = 100;
    /// <summary>
    /// Starting value of nextCoinPos, and the generateGap that DoBunchEnemy restores in place of
    /// the 70-unit gap set by Bunch Enemy.
    /// </summary>
    private const int COIN_GAP_DISTANCE = 140;
    /// <summary>
    /// Number of generation steps currentStats counts before block advances by one.
    /// </summary>
    private const int MISSION_PER_LEVEL = 6;
    /// <summary>
    /// Seconds waited after FlatStart before a boss appears; also the pause between vehicles in
    /// CreateMultipleVehicles.
    /// </summary>
    private const float FLATMODE_DELAY = 2f;
    /// <summary>
    /// Growth of monster hit points per level of endless difficulty; GenerateMonster shows how it
    /// is applied.
    /// </summary>
    private const float ENDLESS_DIFFICULTY_INC = 0.5f;
    #endregion

    /// <summary>
    /// Set in Awake. The instance property returns it only when no stage-mode generator exists.
    /// </summary>
    private static ObjectsGenerator _instance;

    /// <summary>
    /// Because we can't disable monobehaviours in game that need Update() eg. MonsterAI, SeamlessScroll, ObjectsGenerator
    /// </summary>
    public bool noUpdate;
    /// <summary>
    /// When true, each step still updates progress and playTime. It then only moves prevPos
    /// forward: no gap checks, events or score.
    /// </summary>
    public bool coinsOnly;

    private string currentMaxWorld;

    /// <summary>
    /// World units the character must travel between generation steps. Bunch Enemy lowers it to 70,
    /// and Reset restores the value captured in Init.
    /// </summary>
    public int generateGap = 60;
    /// <summary>
    /// Distance along x ahead of the character at which targetPos places each spawn point.
    /// </summary>
    public int distanceAppear = 350;
    public int numMonsters = 1;

    #region SPECIAL EVENTS VARIABLES
    /// <summary>
    /// Name of the event in progress; empty means none. FixedUpdate runs the continuous part while
    /// it is non-empty, and FireEvent reads it before starting another event.
    /// </summary>
    public string specialEvents = string.Empty;

    [System.NonSerialized]
    public bool isBoosterCardFriend;

    [System.NonSerialized]
    public float playTime;

    [System.NonSerialized]
    public float startTime;

    [HideInInspector]
    public bool isRainingLoot;

    /// <summary>
    /// StopEvent stores the finished event's name here; Reset clears it.
    /// </summary>
    private string lastSpecialEvent = string.Empty;
    #endregion

    private UILabel missionToUnlockText;

    #region COIN VARIABLES
    public bool useCurve = true;

    private int nextCoinPos = COIN_GAP_DISTANCE;
    #endregion

    #region PROP VARIABLES
    /// <summary>
    /// Score multiplier that MultiplierUp copies to the score system, capped at 20. It also
    /// lengthens the level through numBlocksPerLevel.
    /// </summary>
    public int multiplier = 1;

    public float propsChance = 1f;
    private string lastProp = string.Empty;
    #endregion

    private int eventStartPos = -1;
    /// <summary>
    /// Per-world lists of prop prefab names used by GenerateProps. A world seen for the first time
    /// gets a single entry made of "Default_" plus the world name.
    /// </summary>
    private Dictionary<string, List<string>> worldPropDict = new Dictionary<string, List<string>>();

    #region COIN, LIFEBOTTLE, & MONSTER LISTS
    private List<MonsterStats> enemyMasterList = new List<MonsterStats>();

    private List<MonsterStats> miniBossList = new List<MonsterStats>();

    protected List<MonsterStats> botEnemyArray = new List<MonsterStats>();
    protected List<MonsterStats> midEnemyArray = new List<MonsterStats>();
    protected List<MonsterStats> topEnemyArray = new List<MonsterStats>();
    protected List<MonsterStats> giantEnemyArray = new List<MonsterStats>();
    protected List<MonsterStats> superGiantEnemyArray = new List<MonsterStats>();

    protected int nextLifeBottlePosX = -1;
    #endregion

    /// <summary>
    /// Time.time after which FireEvent may start a new event. SetNextEventTime sets it 15 to 19
    /// seconds ahead, and FireEvent sets it 125 to 234 seconds ahead after each event it fires.
    /// </summary>
    private float nextEventTime;
    private float nextBoosterTime;
    /// <summary>
    /// Captured in Init so that Reset can restore generateGap and distanceAppear after events have
    /// changed them.
    /// </summary>
    private int generateGapInit;
    private int distanceAppearInit;
    /// <summary>
    /// The main character's transform, taken in Init. targetPos and FixedUpdate measure distances
    /// from it.
    /// </summary>
    private Transform target;
    /// <summary>
    /// Set by CreatePortal once the character has run past the start of the final flat stretch.
    /// </summary>
    protected bool reachEndFlat;

    /// <summary>
    /// Character x at the last completed generation step; FixedUpdate measures the distance
    /// travelled from here.
    /// </summary>
    private float prevPos;
    private float nextPropPos;
    /// <summary>
    /// Guards the body of CreatePortal so the end sequence runs only once per run, until Reset
    /// clears it.
    /// </summary>
    protected bool portalOpened;
    /// <summary>
    /// Set by StartGame; FixedUpdate does nothing until then.
    /// </summary>
    protected bool started;
    /// <summary>
    /// Completed blocks of MISSION_PER_LEVEL steps. Together with currentStats it forms the
    /// numerator of the progress fraction.
    /// </summary>
    private int block;
    /// <summary>
    /// Continuous steps the current event has taken. GenerateEvent and StopEvent set it back to
    /// zero.
    /// </summary>
    private int eventCounter;
    /// <summary>
    /// Step count at which GenerateContinuousEvent ends the current event. Each event sets its own
    /// value, and StopEvent leaves it unchanged.
    /// </summary>
    private int eventStopCounter;
    /// <summary>
    /// Tells Reset that a fast-forward changed Time.timeScale. Reset needs this because
    /// StopAllCoroutines cuts CreateFastForward short before it can reset the scale.
    /// </summary>
    private bool fastForwardActive;

    /// <summary>
    /// Steps taken in the current block. After the first step it runs from 1 to MISSION_PER_LEVEL.
    /// </summary>
    private int currentStats = 0;
    private int[] currSeq = new int[SAMPLE_SIZE];

    /// <summary>
    /// Static prefab cache shared by all instances and filled by LoadPrefab. It is keyed by object
    /// name only, so the bundle name plays no part in a lookup.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, Transform> prefabDict = new System.Collections.Generic.Dictionary<string, Transform>();
    private static bool coinsGenerated = false;
    /// <summary>
    /// Cycles from 0 to 4. GenerateMonster raises each new monster's sorting orders by fifty times
    /// this value, so consecutive monsters draw on different bands.
    /// </summary>
    public static int monsterLayerIndex = 0;
    private static Transform nextGeneratedProp = null;
    private static Transform nextGeneratedMonster = null;
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Returns the stage-mode generator when one is present (by Unity's object truth test),
    /// otherwise the instance registered in Awake.
    /// </summary>
    public static ObjectsGenerator instance
    {
        get
        {
            if (ObjectsGeneratorStageMode.instance)
                return ObjectsGeneratorStageMode.instance;
            else
                return _instance;
        }
    }
    /// <summary>
    /// Blocks needed to fill the progress bar: 7 at multiplier 1, 11 at multiplier 3 and 45 at the
    /// cap of 20.
    /// </summary>
    private int numBlocksPerLevel { get { return multiplier * 2 + 5; } }

    /// <summary>
    /// Spawn point distanceAppear units ahead of the character, at y 0 and z 0, or zero when there
    /// is no target. FixedUpdate raises y to the floor itself.
    /// </summary>
    protected Vector3 targetPos
    {
        get
        {
            if (target != null)
                return Vector3.right * (target.position.x + distanceAppear);
            return Vector3.zero;
        }
    }
    #endregion

    /// <summary>
    /// Registers this object as the fallback singleton, then captures the starting values.
    /// </summary>
    protected virtual void Awake()
    {
        _instance = this;
        Init();
    }

    /// <summary>
    /// Needs MainCharacter.tf to be assigned already. Reset depends on the values saved here.
    /// </summary>
    protected void Init()
    {
        this.generateGapInit = generateGap;
        this.distanceAppearInit = distanceAppear;
        target = MainCharacter.tf;
    }

    /// <summary>
    /// Starts measuring from the character's spawn x, so the first step comes only after a full
    /// generateGap.
    /// </summary>
    void Start()
    {
        prevPos = target.transform.position.x;

        LoadLootItemIcon();
    }


    /// <summary>
    /// Creates pools for effects, the beam bullet, the missile crosshair and loot prefabs so that
    /// later spawns reuse instances. PreloadPrefab leaves alone any prefab already pooled under its
    /// name, so a repeated entry has no further effect.
    /// </summary>
    public static void StartPreloadPool()
    {
        ///Effect|Bullet
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("SparkCircle", true), 30, "Objects");
		ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("SparkStar", true), 30, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("mFeatherExplodeSmall", true), 10, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("mFeatherExplodeCritical", true), 3, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("ExplosionSmall", true), 10, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.PROP_EXPLOSION, true), 2, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("JumpSmoke", true), 3, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("DmgText", true), 10, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("PlayerDmg", true), 10, "Objects");
		ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("TextUp", true), 15, "Objects");
		ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("TextUpCrit", true), 10, "Objects");
		ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("mCombo5xAnim", true), 1, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("mJumpSlash", true), 1, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx("mPropExplosionAnimMedium", true), 1, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.SKILL_CRITICAL, true), 1, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.NOMAL_CRITICAL_1x, true), 1, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.NOMAL_CRITICAL_5x, true), 1, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.EXPLOSION1, true), 10, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.MAGIC_HIT_BLUE, true), 5, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.MAGIC_HIT_WHITE, true), 5, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.MAGIC_HIT_BLUE, true), 5, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.MAGIC_HIT_GREEN, true), 5, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadFx(FxAnimation.MAGIC_HIT_RED, true), 5, "Objects");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadBullet("Beam", true), 10, "Objects");

        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadEnemy("MissileCrosshairPrefab", true), 3, "Monsters");

        ///Loots
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadCollectables("Loot", true), 10, "Loots");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadCollectables("Coin_Loots", true), 100, "Loots");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadCollectables("Cryon_Loots", true), 100 + 100, "Loots");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadCollectables("Candy1_Loots", true), 10, "Loots");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadCollectables("Candy2_Loots", true), 10, "Loots");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadCollectables("Candy3_Loots", true), 10, "Loots");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadCollectables("LifeBottle_Loots", true), 3, "Loots");
        ObjectsGenerator.PreloadPrefab(AssetBundleManager.LoadCollectables("LootRain", true), 10, "Loots");

    }

    /// <summary>
    /// Creates the shared loot icon only once, parks it off-screen at x -100 and deactivates it.
    /// Later calls find the static field set and do nothing.
    /// </summary>
    void LoadLootItemIcon()
    {
        if (lootItemIcon == null)
        {
            lootItemIcon = Instantiate(AssetBundleManager.LoadCollectables("LootItemIcon", true)) as GameObject;
            lootItemIcon.transform.position = new Vector3(-100, 0, 0);
			lootItemIcon.name = "LootItemIcon";
            if (lootItemIcon.activeSelf == true)
            {
                lootItemIcon.SetActive(false);
            }
        }
    }
   
    /// <summary>
    /// Schedules the first event 15 to 19 seconds ahead, records the run's start time and lets
    /// FixedUpdate begin generating.
    /// </summary>
    public virtual void StartGame()
    {
        SetNextEventTime();
        startTime = Time.time;
        started = true;        
    }

    /// <summary>
    /// Fills the progress bar from the finished steps plus the current step's share. shift is
    /// capped at generateGap, so an overshoot counts as at most one step. Example: at multiplier 1
    /// the denominator is 7 × 6 = 42, so with block 2, currentStats 3 and a full step, progress is
    /// (12 + 3 + 1) / 42 ≈ 0.38. At 1 or more it starts CreatePortal and sets block to zero.
    /// CreatePortal ignores repeat calls while the portal is open.
    /// </summary>
    protected virtual void UpdateProgress(float shift)
    {
        float progress = 0;

        shift = Mathf.Min(generateGap, shift);

        progress = (block * MISSION_PER_LEVEL + currentStats + shift / generateGap) / (numBlocksPerLevel * SAMPLE_SIZE);
        progress = progress < 0 ? 0 : progress;
        if (progress >= 1)
        {
            StartCoroutine(CreatePortal());
            block = 0;
        }

        UIProgress.UpdateProgress(progress);
    }

    public bool isReachEndFlat { get { return reachEndFlat; } }
    public bool IsPortalOpened()
    {
        return portalOpened;
    }

    /// <summary>
    /// Runs generation on the physics tick. A step needs land patterns, noUpdate false, a living
    /// character and a prior StartGame call. It fires once the character is at least generateGap
    /// past prevPos, for example prevPos 1000 and x 1062 with a gap of 60.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (LandsGenerator.instance.patterns == null || LandsGenerator.instance.patterns.Length <= 1)
        {
            Debug.LogError("No Pattern found in " + StageManager.currentStage);
            return;
        }

        if (noUpdate)
        {
            return;
        }

        if (MainCharacter.bc._characterState == CharacterState.Dead)
        {
            return;
        }

        if (!started)
        {
            return;
        }

        float xDistant = target.position.x - prevPos;

        if (xDistant >= generateGap)
        {   
            // Progress and playTime are updated even on a step that the gap test below then
            // abandons.
            UpdateProgress(xDistant);            
            playTime = Time.time - startTime;
            coinsGenerated = false;

            Vector3 pos = targetPos;
            RaycastHit hit;

            // Lifts the spawn point onto the floor when one lies within 50 units above or below
            // it; otherwise it stays at y 0.
            if (GetFloorRayCast(pos, out hit))
            {
                pos.y = hit.point.y;
            }

            if (!coinsOnly)
            {
                // Make sure object don't generate in any gap
                if (LandsGenerator.hasGapOnFront)
                {
                    // Returning before SetPrevPos keeps the old prevPos. The step is then retried
                    // on the next tick from further along, until the spawn point clears the gap.
                    if (LandsGenerator.IsInLastGap(pos.x, SAFE_DISTANCE_FROM_GAP, 0f) || LandsGenerator.IsInNextGap(pos.x, SAFE_DISTANCE_FROM_GAP, 0f))
                    {
                        return;
                    }
                }
                // Worlds with height shifts repeat the gap test with -1 as the third argument.
                if (!LandsGenerator.isCurWorldNoHeightShift)
                {
                    if (LandsGenerator.IsInLastGap(pos.x, SAFE_DISTANCE_FROM_GAP, -1f) || LandsGenerator.IsInNextGap(pos.x, SAFE_DISTANCE_FROM_GAP, -1f))
                    {
                        return;
                    }
                }
                // prevPos jumps to the character's current x, not to prevPos + generateGap, so any
                // distance beyond the gap is dropped.
                SetPrevPos();

                FireEvent(pos);

                // A continuous event also advances on the same step that FireEvent started it.
                if (!string.IsNullOrEmpty(specialEvents))
                {
                    GenerateContinuousEvent(pos);
                }

                // When currentStats reaches MISSION_PER_LEVEL it wraps to 0 and block advances;
                // the increment below then makes it 1, so its range is 1 to 6.
                if (currentStats == MISSION_PER_LEVEL)
                {
                    currentStats = 0;
                    block++;
                }
                currentStats++;

                // Each completed step adds 10 points.
                MainCharacter.ss.AddScore(10);     
            }
            else
            {
                SetPrevPos();
            }
        }
    }

    /// <summary>
    /// Starts an event only after nextEventTime has passed and while fatHeadMode is off. The timer
    /// is rescheduled first, so an event that the list below holds back still waits a full new
    /// interval.
    /// </summary>
    protected virtual void FireEvent(Vector3 objPos)
    {
        if (nextEventTime - Time.time < 0 && !MainCharacter.bc.fatHeadMode)
        {
            nextEventTime = Time.time + Random.Range(125,235);
            if (!string.IsNullOrEmpty(specialEvents))
            {
                // While one of these events is current, no new event starts. Any other current
                // event, such as a minefield, is replaced by a fresh GenerateEvent when the timer
                // fires.
                List<string> list = new List<string>()
                {
                    "Boss Panda",
                    "Shark Attack",
					"Tornado",
                    "Armageddon",
                    "Burglar",
                    "Lucky Star",
                    "Pirate"
                };

                if (!list.Contains(specialEvents))
                {
                    GenerateEvent(objPos);
                }
            }
            else
            {
                GenerateEvent(objPos);
            }
        }
    }

    /// <summary>
    /// Reads MainCharacter.tf directly, the same transform that Init stores in target.
    /// </summary>
    void SetPrevPos()
    {
        prevPos = MainCharacter.tf.transform.position.x;
    }

    #region STATIC FUNCTIONS
    /// <summary>
    /// Spawns a Higg collectable at pos from the Loots pool.
    /// </summary>
    public static void GenerateHiggs(Vector3 pos)
    {
        GenerateObject(pos, "collectables", "Higg", default(Vector3), default(Vector3), "Loots");
    }

    /// <summary>
    /// Ends the stage once: it opens the portal flag, flattens the land and polls every half second
    /// until the character is 5 units past the right edge of the land that existed at the start. It
    /// then hides skills, disables pause and completes the stage. If every mission is done, it
    /// waits out any rainbow run and plays the stage's tutorial lines. Last, it spawns the portal.
    /// </summary>
    public virtual IEnumerator CreatePortal()
    {
        if (!portalOpened)
        {            
            Vector3 pos = LandsGenerator.instance.nextRightBounds;
            portalOpened = true;
            LandsGenerator.instance.FlatStart();

            while (true)
            {
                if (MainCharacter.tf.position.x < pos.x + 5f)
                    yield return new WaitForSeconds(0.5f);
                else
                    break;
            }
            reachEndFlat = true;
            SkillManager.HideAllButtons();
            UIGamePlay.instance.transform.Find("Camera/NightMask").gameObject.SetActive(false);
            UIMissionController.allowPause = false;
            StageManager.currentStage.isPassedThisGameRound = true;
            MainCharacter.bc.DoStageComplete();

            StartCoroutine(VehicleAI.MakeAllVehicleLeave());

            if (MissionManager.hasAllCompleted)
            {
                UIGamePlay.ToggleEventHolder(true);

                while (MainCharacter.bc.isInRainbowRun == true)
                {
                    yield return null;
                }

                // The tutorial lines are copied so that the speaker prefix can be removed from the
                // first line without changing the stage data.
                string[] speechText = new string[StageManager.currentStage.tutorial.Length];
                MainCharacter.bc.isInvulerable = true;

                System.Array.Copy(StageManager.currentStage.tutorial, 0, speechText, 0, speechText.Length);

                SpeechSpeaker speaker = SpeechSpeaker.Dad;

                // A first line of the form "digit-text" picks the speaker for every line: "0" and
                // "1" give Dad, "2" Girl and "3" King, and the prefix is removed. A line that
                // splits into any number of parts other than two keeps its text and the Dad
                // default; for example, "3-Hi-there" has three parts.
                if (speechText != null && speechText.Length >= 1)
                {
                    var speakerGeter = speechText[0].Split('-');
                    
                    if (speakerGeter.Length == 2)
                    {
                        switch (speakerGeter[0])
                        {
                            case "0":
                                speaker = SpeechSpeaker.Dad;
                                break;
                            case "1":
                                speaker = SpeechSpeaker.Dad;
                                break;
                            case "2":
                                speaker = SpeechSpeaker.Girl;
                                break;
                            case "3":
                                speaker = SpeechSpeaker.King;
                                break;
                        }
                        speechText[0] = speakerGeter[1];
                    }
                }

                // Each non-empty line is shown for 2.5 seconds before the next; empty lines are
                // skipped with no pause.
                for (int i = 0; i < speechText.Length; i++)
                {
                    if (!string.IsNullOrEmpty(speechText[i]))
                    {
                        StartCoroutine(DadSpeech.instance.ShowText(speechText[i], 2.5f, false, speaker));
                        yield return new WaitForSeconds(2.5f);
                    }
                }
                
                UIGamePlay.ToggleEventHolder(false);
            }
            pos = MainCharacter.tf.position;
            // The portal sits 400 units ahead of the character at y 0. currentStats is cleared so
            // any later progress starts a fresh block.
            GameObject go = GenerateObject(new Vector3(pos.x + 400, 0, 0), "events", "portal");
            MainCharacter.ss.numPortalPassed++;
            currentStats = 0;

            // Stops any shark chaser that is still running.
            if (SharkChaser.instance != null)
            {
                SharkChaser.instance.Stop();
            }
        }        
    }
    #endregion

    #region SPECIAL EVENTS FUNCTIONS
    /// <summary>
    /// Raises the multiplier by one, up to 20, and copies it to the score system. Because
    /// numBlocksPerLevel depends on it, each raise also adds two blocks to the level.
    /// </summary>
    public void MultiplierUp()
    {
        int max = 20;
        if (multiplier < max)
        {
            MainCharacter.ss.multiplier = ++multiplier;
        }
    }

    /// <summary>
    /// Picks one event and starts it; a non-empty targetEvent always wins. Otherwise a single roll
    /// picks the band: below 0.1 (0.2 when hp is under 30) gives Money Rain; below 0.4 gives a list
    /// chosen by the world's height-shift and gap flags; anything else gives the insane list or the
    /// current world's list. Example: with hp 50, a roll of 0.25 falls in the 0.4 band. The choice
    /// goes into specialEvents and DoSpecialEvent runs it.
    /// </summary>
    protected void GenerateEvent(Vector3 objPos, string targetEvent = "")
    {
        eventCounter = 0;
        string[] eventArray = new string[] { string.Empty };
        float randomChance = Random.value;

        if (!string.IsNullOrEmpty(targetEvent))
        {
            eventArray = new string[] { targetEvent };
        }
        else if (randomChance < (MainCharacter.bc.hp < 30 ? 0.2f : 0.1f))
        {
            eventArray = new string[] { "Money Rain" };
        }
        else if (randomChance < 0.4f)
        {
            // Worlds with no height shift and no gaps get the ground events. Every other world
            // draws Blackhole, Money Rain or Love Letter, in one of two orders.
            if (LandsGenerator.isCurWorldNoHeightShift)
            {
                if (LandsGenerator.isCurWorldNoGap)
                    eventArray = new string[] { "Burglar", "Pirate", "Lucky Star", "Little Girl", "Train" };
                else
                    eventArray = new string[] { "Blackhole", "Money Rain", "Love Letter" };
            }
            else
            {
                eventArray = new string[] { "Blackhole", "Love Letter", "Money Rain" };
            }
        }
        // Insane mode has the harshest events
        else if (insaneMode)
        {
            eventArray = new string[] { "Chicka Parade", "Minefield", "Chicka Truck", "Laser Cow Helicopter", 
                "Mine Field", "Missile Field", "Chicka Army", "Laser Cow Truck", "Rocket Helicopter", "Super Helicopter", 
				"Fighter Plane Homing", "Big Daddy", "Chicka Helicopter", "Big Daddy", 
				"Tornado", "Missile Field", "Missile Fest" };
        }
        else
        {
            // Each stage has pre-defined array of events
            switch (LandsGenerator.curWorld)
            {
                case "city":
                    eventArray = new string[] { "FloatingCow", "Chicka Parade", "Minefield", "Chicka Truck" };
                    break;
                case "park":
                    eventArray = new string[] { "Minefield", "FloatingCow", "Missile Field", "Tornado", "Chicka Helicopter" };
                    break;
                case "desert":
                    eventArray = new string[] { "Missile Field", "Minefield", "Chicka Army", "Laser Cow Truck", "Rocket Helicopter", "Super Helicopter" };
                    break;
                case "ship":
                    eventArray = new string[] { "Shark Attack", "Tornado", "Big Daddy", "FloatingCow", "Chicka Helicopter", "Fighter Plane" };
                    break;
                case "heaven":
                    eventArray = new string[] { "Tornado", "Missile Field", "Missile Fest", "Chicka Helicopter" };
                    break;
                case "hell":
                    eventArray = new string[] { "Meteor", "Armageddon", "Boss Panda", "Minefield", "Chicka Helicopter" };
                    break;
                case "graveyard":
                    eventArray = new string[] { "Meteor", "Armageddon", "Minefield", "Minefield" };
                    break;
                case "tech":
                    eventArray = new string[] { "Time Lapse", "Minefield", "Chicka Truck", "Chicka Helicopter" };
                    break;
                case "stadium":
                    eventArray = new string[] { "Chicka Army", "Tornado" };
                    break;
                case "lab":
                    eventArray = new string[] { "Laser Cow Truck", "Rocket Helicopter", "Super Helicopter" };
                    break;
                case "moon":
                    eventArray = new string[] { "Armageddon", "Meteor", "Missile Field", "Big Daddy" };
                    break;
                case "sea":                    
                    eventArray = new string[] { "Sea Mines", "Missile Field", "Missile Fest", "Chicka Truck" };
                    break;
                default:
                    eventArray = new string[] { "Love Letter", "Chicka Parade" };
                    break;
            }
        }

        // A name listed twice doubles its chance; in graveyard, for example, Minefield comes up
        // half the time.
        specialEvents = eventArray[Random.Range(0, eventArray.Length)];

        DoSpecialEvent(objPos);
    }

    /// <summary>
    /// Carries out specialEvents. One-shot events spawn at once and call StopEvent. Continuous
    /// events only set eventStopCounter and leave the spawning to GenerateContinuousEvent.
    /// Coroutine events flatten the land or wait before they spawn.
    /// </summary>
    protected void DoSpecialEvent(Vector3 objPos)
    {
        switch (specialEvents)
        {
            case "Bunch Enemy":
                {
                    DoNotice("A BUNCH OF ENEMY COMING!");
                    // The gap of 70 makes steps come more often for the 30 steps of this event.
                    // DoBunchEnemy widens the gap again near the end.
                    eventStopCounter = 30;
                    generateGap = 70;
                }
                break;
            case "Train":
                {
                    StartCoroutine("CreateTrain");
                }
                break;
            case "Burglar":
                {
                    DoNotice("For Justice!");
                    GenerateMonster(objPos, "Chicka Burglar", true);
                }
                break;
            case "Lucky Star":
                {
                    DoNotice("Feeling Luck~");
                    GenerateMonster(objPos, "Chicka LuckyStar", true);
                }
                break;
            case "Pirate":
                {
                    DoNotice("Pirate!");
                    GenerateMonster(objPos, "Chicka Pirate", true);
                }
                break;
            // "Boss Panda" and "BossPanda Event" both load Panda as a BossEvent. The Battle cases
            // load BossBattle data under their own boss names.
            case "Boss Panda":
            case "BossPanda Event":
                {
                    BossDatabase.SetActiveBossData("Panda", BossType.BossEvent);
                    StartCoroutine(DoBossPandaBattle());
                }
                break;
            case "BossPanda Battle":
                {
                    BossDatabase.SetActiveBossData("Panda", BossType.BossBattle);
                    StartCoroutine(DoBossPandaBattle());
                }
                break;
            case "BossPanda Battle2":
                {
                    BossDatabase.SetActiveBossData("Panda2", BossType.BossBattle);
                    StartCoroutine(DoBossPandaBattle());
                }
                break;
            case "BossKingChickaTruck Battle":
                {
                    BossDatabase.SetActiveBossData("King Dylan", BossType.BossBattle);
                    StartCoroutine(DoKingChickaTruck());
                }
                break;
            case "BossKingChickaTruck Battle2":
                {
                    BossDatabase.SetActiveBossData("King Dylan2", BossType.BossBattle);
                    StartCoroutine(DoKingChickaTruck());
                }
                break;
            case "BossIceChicka Battle":
                {
                    BossDatabase.SetActiveBossData("Giant Ice Chicka", BossType.BossBattle);
                    StartCoroutine(DoGiantChicka());
                }
                break;
            case "BossChickaTruck Event":
                {
                    BossDatabase.SetActiveBossData("BigChicka Truck", BossType.BossEvent);
                    StartCoroutine(DoChickaTruckBattle());
                }
                break;
            case "Tornado":
                {
                    StartCoroutine(DoTornado());
                }
                break;
            case "Love Letter":
                {
                    // The letter appears 5 units above the spawn point, and the event ends on the
                    // same step.
                    GenerateObject(objPos + new Vector3(0, 5, 0), "events", "love_letter", default(Vector3), default(Vector3), "Loots");
                    StopEvent();
                }
                break;
            case "Little Girl":
                {
                    DoNotice("The Girl Next Door!");
                    // The girl is placed 135 units ahead at a fixed height of 11, regardless of
                    // the floor.
                    Vector3 girlPos = new Vector3(objPos.x + 135, 11, 0);
                    GenerateObject(girlPos, "events", "little_girl", default(Vector3), default(Vector3), "Loots");
                    StopEvent();
                }
                break;
            case "Leap of Faith":
                {
                    DoNotice("Leap of Faith!");
                    LandsGenerator.nextWorld = true;
                }
                break;
            case "Zombies":
                {
                    DoNotice("ZOOOMMMBIES!");
                }
                break;

            // Big Daddy event is nasty! spawn a lot of monsters
            case "Big Daddy":
                {
                    DoNotice("Bow to the King!");
                    CreateKing(objPos);
                    StopEvent();
                }
                break;
            case "Chicka Parade":
                {
                    DoNotice("Chickas Pararde!");
                    // Four columns 15 units apart. Each has a runner at height 5, a Chicka at 20
                    // and a hipster at 50, set 60, 65 and 75 units ahead.
                    for (int i = 0; i < 4; i++)
                    {
                        GenerateMonster(objPos + new Vector3(60 + i * 15, 5, 0), "Chicka Runner", true);
                        GenerateMonster(objPos + new Vector3(65 + (i * 15), 20, 0), "Chicka", true);
                        GenerateMonster(objPos + new Vector3(75 + i * 15, 50, 0), "Chicka Hipster", true);
                    }
                    StopEvent();
                }
                break;
            case "Chicka Army":
                {
                    DoNotice("Invasion!");
                    eventStopCounter = 20;
                }
                break;
            case "Sea Mines":
                {
                    DoNotice("Watch out! SEAMINES!");
                    GenerateObject(objPos, "events", "sea_mines");
                    StopEvent();
                }
                break;
            case "FloatingCow":
                {
                    DoNotice("Floating Cows!");
                    eventStopCounter = 3;
                }
                break;
            case "Shark Attack":                
                {
                    StartCoroutine(CreateShark());
                }
                break;
            case "Famicom Chaser":
                {
                    DoNotice("Let's Play Game!");
                    StartCoroutine(CreateFamicomChaser());
                }                
                break;
            case "Money Rain":
                {
                    DoNotice("Money Artillery!");
                    eventStopCounter = 3;
                    // Hands off to the MoneyRain component on the character and counts toward the
                    // gold rain medal. GenerateContinuousEvent has no case for Money Rain, so
                    // specialEvents keeps the name until StopEvent or a new event replaces it.
                    CreateCoin();
                    MedalManager.CheckRank(MedalID.GoldRain_Total, 1, true, true);
                }
                break;
            case "Meteor":
                {
                    DoNotice("Meteor Strike!");
                    eventStopCounter = 15;
                }
                break;
            case "Minefield":
                {
                    DoNotice("Military Landmines!!");
                    // The minefield lasts one step for each character of SEQ_MINE.
                    eventStopCounter = SEQ_MINE.Length;
                }
                break;
            case "Missile Field":
                {
                    DoNotice("Missiles Testing!!");
                    // Length - 1 keeps the last running step, eventCounter 31, within the bounds
                    // of SEQ_MISSILE.
                    eventStopCounter = SEQ_MISSILE.Length - 1;
                }
                break;
            case "Missile Fest":
                {
                    DoNotice("Missile Formation!!");
                    // Zooms the camera out while twenty torpedoes spawn along a sine curve. i from
                    // -5 to 14 places them 70 to 260 units ahead, at heights of 20 + 20·sin(i/6).
                    StartCoroutine(GameCamera.SetZOffset(-200, 7f, true));
                    for (int i = -5; i < 15; i++)
                    {
                        GenerateMonster(objPos + new Vector3((i * 10) + 120, Mathf.Sin((float)i / 6f) * 20 + 20, 0), "Torpedo", true);
                    }
                    StopEvent();
                }
                break;
            case "Armageddon":
                {
                    DoNotice("ARMAGEDDON!");
                    // CreateArmageddon drops meteors on steps 0 to 11 and ends the event on step
                    // 12.
                    eventStopCounter = 13;
                }
                break;
            case "Time Lapse":
                {
                    DoNotice("Fast Forward!");
                    StartCoroutine(CreateFastForward());
                }
                break;
            case "Blackhole":
                {
                    DoNotice("A Blackhole!");
                    eventStopCounter = 4;
                }
                break;
            case "HappilonTutorial":
                {
                    DoNotice("Look! a Giant Happilon!");
                    GenerateHapplionTutorial(objPos);
                }
                break;
            case "Higgs Boson":
                {
                    DoNotice("Son, go catch that HiggsBoson!");
                }
                break;
            case "Chicka Truck":
                {
                    // A vehicle event is skipped while another vehicle is active. Returning here
                    // leaves specialEvents set, because only CreateVehicle calls StopEvent.
                    if (VehicleAI.activeVehicle != null && VehicleAI.activeVehicle.gameObject.activeSelf)
                    {
                        return;
                    }
                    Debug.Log("Regular Truck");
                    DoNotice("Chickas delivery EXPRESS!");
                    CreateVehicle(objPos, "truck", "Chicka Truck", AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE);
                }
                break;
            case "Laser Cow Truck":
                {
                    if (VehicleAI.activeVehicle != null && VehicleAI.activeVehicle.gameObject.activeSelf)
                    {
                        return;
                    }
                    StartCoroutine(DoLaserCowTruck());
                }
                break;
            case "Chicka Helicopter":
                {
                    if (VehicleAI.activeVehicle != null && VehicleAI.activeVehicle.gameObject.activeSelf)
                    {
                        return;
                    }
                    DoNotice("Chickas delivery EXPRESS!");
                    CreateVehicle(objPos, "ChickaHelicopter", "ChickaHelicopter", AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE);
                }
                break;
            case "Rocket Helicopter":
                {
                    if (VehicleAI.activeVehicle != null && VehicleAI.activeVehicle.gameObject.activeSelf)
                    {
                        return;
                    }
                    DoNotice("Rocket chickas in helicopter!");
                    CreateVehicle(objPos, "RocketHelicopter", "RocketHelicopter", AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE);
                }
                break;
            case "Laser Cow Helicopter":
                {
                    if (VehicleAI.activeVehicle != null && VehicleAI.activeVehicle.gameObject.activeSelf)
                    {
                        return;
                    }
                    DoNotice("Laser cow in helicopter!");                   
                    CreateVehicle(objPos, "LaserCowHelicopter", "LaserCowHelicopter", AudioManager.GamingSoundEffect.CowHeliHover, AudioManager.GamingSoundEffect.CowHelilaser, AudioManager.GamingSoundEffect.CowHeliexplode);
                }
                break;
            case "Super Helicopter":
                {
                    if (VehicleAI.activeVehicle != null && VehicleAI.activeVehicle.gameObject.activeSelf)
                    {
                        return;
                    }
                    DoNotice("LOL! Super helicopter!");
                    CreateVehicle(objPos, "SuperHelicopter", "SuperHelicopter", AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE);
                }
                break;
            case "Fighter Plane":
                {
                    DoNotice("Oh no! Fighter plane!");
                    StartCoroutine(CreateMultipleVehicles(objPos, "FighterPlane", "FighterPlane"));
                    // Fighter plane events move the next event 5 seconds earlier.
                    nextEventTime -= 5;
                }
                break;
            case "Fighter Plane Homing":
                {
                    DoNotice("Oh no! Fighter plane traced!");                   
                    CreateVehicle(objPos, "FighterPlaneHoming", "FighterPlaneHoming", AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE);
                    nextEventTime -= 5;
                }
                break;
            case "FlyBirds":
                {
                    DoNotice("Birds Air Force!");
                    // Five rows of six birds, 15 units apart, starting 300 units ahead at height
                    // 10. Each new row starts 15 units further left and 15 units higher.
                    Vector3 pos = MainCharacter.tf.position;
                    pos.y = 10;
                    pos.x += 300;
                    Vector3 birdPos = pos;
                    for (int c = 0; c < 5; c++)
                    {
                        for (int r = 0; r < 6; r++)
                        {
                            GameObject go = GenerateMonster(birdPos, "FlyChicka", true);
                            birdPos.x += 15f;
                        }
                        pos.x -= 15f;
                        birdPos.x = pos.x;
                        birdPos.y += 15f;
                    }
                }
                break;
            case "Rainbow Run":
                {
                    MainCharacter.bc.DoRainbow();
                }
                break;
            case "DragonBoss":
                {
                    DoNotice("Watch out for the Dragon!");
                    // StartBoss flattens the land where needed. The dragon spawns 100 units ahead
                    // and the famicom boss 160 units ahead.
                    StartBoss("DragonBoss", new Vector3(MainCharacter.tf.position.x + 100, 0, 0), new Vector3(0, 90, 0), new Vector3(2.4f, 2.4f, 2.4f));
                }
                break;
            case "FamicomBoss":
                {
                    DoNotice("Famicom Boss!");
                    StartBoss("FamicomBoss", new Vector3(MainCharacter.tf.position.x + 160, 0, 0), new Vector3(270, 270, 0), new Vector3(110, 110, 110));
                }
                break;
			case "TornadoChaserRear":
				{
					DoNotice("Tornado Chaser!");
                    StartCoroutine(CreateTornadoChaserRear());
                }
				break;
            default:
                // An unknown name is only logged. specialEvents keeps it, and
                // GenerateContinuousEvent ignores it.
                Debug.LogError("Cannot find event \"" + specialEvents + "\"");
                break;
        }
    }

    /// <summary>
    /// Loads and pools the prefabs an event will spawn, so its first use does not load from a
    /// bundle during play. Many names need nothing and simply break.
    /// </summary>
    public void PreloadSpecialEvent(string thisEventName)
    {
        switch (thisEventName)
        {
            case "Bunch Enemy": 
            case "Train":
            case "Burglar":
            case "Lucky Star":
            case "Pirate":
            case "BossPanda Battle":
            case "BossPanda Battle2":
            case "BossPanda Event": 
            case "BossKingChickaTruck Battle":
            case "BossKingChickaTruck Battle2":
            case "BossIceChicka Battle":
            case "BossChickaTruck Event": { } break;
            case "Love Letter":
                        // Love Letter and Little Girl are pooled in Loots, the pool DoSpecialEvent
                        // spawns them from.
                        Transform t = LoadPrefab("events", "love_letter");
                        PreloadPrefab(t.gameObject, 1, "Loots");
                    break;
            case "Little Girl":
                        t = LoadPrefab("events", "little_girl");
                        PreloadPrefab(t.gameObject, 1, "Loots");
                    break;
            case "Leap of Faith":
                break;
            case "Zombies":
                break;
            case "Big Daddy":
                        // The king prefab goes into the Monsters pool, which GenerateMonster uses
                        // for non-miniboss spawns.
                        t = LoadPrefab("enemies", "ChickaKing_Monsters");
                        PreloadPrefab(t.gameObject, 1, "Monsters");
                    break;
            case "Chicka Parade":
                        t = LoadPrefab("enemies", "ChickaHipster_Monsters");
                        ObjectsGenerator.PreloadPrefab(t.gameObject, 4, "Monsters");
                    break;
            case "Chicka Army":
                    break;
            case "Sea Mines":
                    t = LoadPrefab("events", "sea_mines");
                    ObjectsGenerator.PreloadPrefab(t.gameObject);
                    break;
            case "FloatingCow":
                    break;
            case "Tornado":
                // Tornado pools both the event tornado and the tornado chaser.
                t = LoadPrefab("enemies", "Tornado_Monsters");
                ObjectsGenerator.PreloadPrefab(t.gameObject);
                t = LoadPrefab("enemies", "TornadoChaser");
				ObjectsGenerator.PreloadPrefab(t.gameObject);
                break;
            case "Shark Attack":
                t = LoadPrefab("enemies", "SharkChaser");
                ObjectsGenerator.PreloadPrefab(t.gameObject, 1, "Miniboss");
                break;
            case "Money Rain":
                    break;
            case "Meteor":
                break;
            case "Minefield":
                break;
            case "Missile Field":
                    break;
            case "Missile Fest":
                    break;
            case "Armageddon":
                break;
            case "Time Lapse": break;
                case "Blackhole":
                    break;
                case "Happilon": break;
                case "HappilonTutorial":
                    break;
                case "Higgs Boson": break;
                // Vehicles are pooled in Monsters, the pool CreateVehicle spawns from.
                case "Chicka Truck":
                        Transform temp = LoadPrefab("events", "truck");
                        PreloadPrefab(temp.gameObject, 1, "Monsters");
                    break;
                case "Chicka Helicopter":
                        temp = LoadPrefab("events", "ChickaHelicopter");
                        PreloadPrefab(temp.gameObject, 1, "Monsters");
                    break;
                case "Rocket Helicopter":
                        temp = LoadPrefab("events", "RocketHelicopter");
                        PreloadPrefab(temp.gameObject, 1, "Monsters");
                    break;
                case "Laser Cow Helicopter":
                        temp = LoadPrefab("events", "LaserCowHelicopter");
                        PreloadPrefab(temp.gameObject, 1, "Monsters");
                    break;
                case "Super Helicopter":
                        temp = LoadPrefab("events", "SuperHelicopter");
                        PreloadPrefab(temp.gameObject, 1, "Monsters");
                    break;
                case "Fighter Plane":
                        temp = LoadPrefab("events", "FighterPlane");
                        PreloadPrefab(temp.gameObject, 1, "Monsters");
                    break;
                case "Fighter Plane Homing":
                        temp = LoadPrefab("events", "FighterPlaneHoming");
                        PreloadPrefab(temp.gameObject, 1, "Monsters");
                    break;
                case "FlyBirds":
                    break;
                case "Rainbow Run":
                    break;
                case "DragonBoss":
                    {
                        Transform prefab = LoadPrefab("enemies", "DragonBoss");
                        PreloadPrefab(prefab.gameObject);
                    }
                    break;
                case "FamicomBoss":
                    {
                        Transform prefab = LoadPrefab("enemies", "FamicomBoss");
                        PreloadPrefab(prefab.gameObject);
                    }
                    break;
                case "Famicom Chaser":
                    {
                        Transform prefab = LoadPrefab("enemies", "FamicomChaser");
                        PreloadPrefab(prefab.gameObject, 1, "Miniboss");
                    }
                    break;
                case "TornadoChaserRear":
                    {
                        Transform prefab = LoadPrefab("enemies", "TornadoChaserRear");
                        PreloadPrefab(prefab.gameObject, 1, "Miniboss");
                    }
                    break;
            default:
                Debug.LogError("Cannot find event \"" + thisEventName + "\"");
                break;
        }
    }

    /// <summary>
    /// Runs a uniformly chosen event from ARRAY_EVENTS at pos, bypassing both the event timer and
    /// the world tables.
    /// </summary>
    public void FireRandomEvent(Vector3 pos)
    {
        int randomEventIndex = Random.Range(0, ARRAY_EVENTS.Length);
        specialEvents = ARRAY_EVENTS[randomEventIndex];
        DoSpecialEvent(pos);
    }
    #endregion

    #region STATIC FUNCTIONS
    /// <summary>
    /// Spawns the bottle tilted 45 degrees about z and pushes it right at walk speed plus 70, and
    /// up by 20. The prefab must have a rigidbody.
    /// </summary>
    public static void GenerateMilkBottle(Vector3 pos)
    {
        GameObject go = GenerateObject(pos, "collectables", "LifeBottleRain", new Vector3(0, 0, 45f), default(Vector3), "Loots");
        go.rigidbody.AddForce(new Vector3(MainCharacter.bc.walkSpeed + 70, 20f, 0));
    }

    /// <summary>
    /// Nine times in ten this drops Cryon loot with gravity and force; otherwise it drops a milk
    /// bottle.
    /// </summary>
    public static void GenerateMilkOrLoots(Vector3 pos)
    {
        float val = Random.value;
        if (val > 0.1f)
        {
            GenerateLoot(pos, null, LootGenerator.LootType.Cryon, true, true);
        }
        else
        {
            GenerateMilkBottle(pos);
        }
    }

    /// <summary>
    /// Shorthand for a random loot type with no fixed item ids.
    /// </summary>
    public static GameObject GenerateLoot(Vector3 pos, bool isUseGravity, bool isAddForce)
    {
        return GenerateLoot(pos, null, LootGenerator.LootType._RANDOM, isUseGravity, isAddForce);
    }

    /// <summary>
    /// Spawns LootRain from the Loots pool, fills in its LootGenerator, makes the rigidbody
    /// non-kinematic and then calls Initialize.
    /// </summary>
    public static GameObject GenerateLoot(Vector3 pos, int[] lootItemIDs = null, LootGenerator.LootType lootType = LootGenerator.LootType._RANDOM, bool isUseGravity = false, bool isAddForce = false)
    {
        GameObject go = GenerateObject(pos, "collectables", "LootRain", default(Vector3), default(Vector3), "Loots");

        LootGenerator lootGen = go.GetComponent<LootGenerator>();
        // A null id array becomes an empty one, so the LootGenerator is never handed null.
        if (lootItemIDs == null) lootItemIDs = new int[0];
        lootGen.lootItemIDs = lootItemIDs;
        lootGen.lootType = lootType;        
        lootGen.isUseGravity = true;
        lootGen.isAddForce = isAddForce;

        go.rigidbody.isKinematic = false;

        lootGen.Initialize();        
        
        return go;
    }

    /// <summary>
    /// Same steps as GenerateLoot, except that isUseGravity here is taken from the parameter.
    /// </summary>
    public static GameObject GenerateRainingLoot(Vector3 pos, int[] lootItemIDs = null, LootGenerator.LootType lootType = LootGenerator.LootType._RANDOM, bool isUseGravity = false, bool isAddForce = false)
    {
        GameObject go = GenerateObject(pos, "collectables", "LootRain", default(Vector3), default(Vector3), "Loots");

        LootGenerator lootGen = go.GetComponent<LootGenerator>();
        if (lootItemIDs == null) lootItemIDs = new int[0];
        lootGen.lootItemIDs = lootItemIDs;
        lootGen.lootType = lootType;        
        lootGen.isUseGravity = isUseGravity;
        lootGen.isAddForce = isAddForce;

        go.rigidbody.isKinematic = false;

        lootGen.Initialize();

        return go;
    }

    public static void GenerateTreasure(Vector3 pos, TreasureType type)
    {
        var go = GenerateObject(pos, "collectables", "Treasure", default(Vector3), default(Vector3), "Loots");
        go.GetComponent<TreasureGenerator>().Initialize(type);
    }

    /// <summary>
    /// No capsule spawns while the CardCapsuleManager component is enabled.
    /// </summary>
    public static void GenerateCardCapsule(Vector3 pos, bool isGold)
    {
        if (CardCapsuleManager.instance.enabled == true)        
            return;

        var go = GenerateObject(pos, "collectables", "CardCapsule", default(Vector3), default(Vector3), "Loots");
        go.GetComponent<CardCapsuleGenerator>().Initialize(isGold);        
    }

    /// <summary>
    /// The spawned object is named after the item, and the item is passed to the QuestItemGenerator
    /// found in its children.
    /// </summary>
    public static void GenerateQuestItem(Vector3 pos, QuestItem item)
    {
        var go = GenerateObject(pos, "collectables", "QuestItem", default(Vector3), default(Vector3), "Loots");        
        if (go == null)
        {
            Debug.LogError("ObjectsGenerator:GenerateQuestItem - Can't generate gameobject from prefab: collectables/QuestItem");
            return;
        }


        go.name = item.name;
        var qigen = go.GetComponentInChildren<QuestItemGenerator>();
        qigen.Initialize(item);
    }

    /// <summary>
    /// Six Chicka Babies in a row, each 10 units left of the previous one.
    /// </summary>
    public static void CreateChickaBaby(Vector3 pos)
    {
        MonsterStats chickaBabyStats = MonsterDatabase.GetMonster("Chicka Baby");
        for (int i = 0; i < 6; i++)
        {
            GenerateMonster(pos, chickaBabyStats);
            pos += Vector3.left * 10f;
        }
    }

    /// <summary>
    /// The Happilon always spawns at height 30, whatever pos.y is.
    /// </summary>
    public static void GenerateHapplion(Vector3 pos)
    {
        GameObject go = ObjectsGenerator.GenerateObject(new Vector3(pos.x, 30f, 0), "collectables", "Happilon", default(Vector3), default(Vector3), "Loots");
        go.name = "Happilon";
    }

    /// <summary>
    /// Same spawn as GenerateHapplion, named HappilonTutorial and handed to the tutorial manager.
    /// </summary>
    public static void GenerateHapplionTutorial(Vector3 pos)
    {
        GameObject go = ObjectsGenerator.GenerateObject(new Vector3(pos.x, 30f, 0), "collectables", "Happilon", default(Vector3), default(Vector3), "Loots");
        go.name = "HappilonTutorial";
        TutorialManager.ShowHappilionTutorialAt(go);
    }

    /// <summary>
    /// Casts from 50 units above pos, 100 units down, against floor layers only, so it finds floors
    /// within 50 units of pos.y.
    /// </summary>
    static bool GetFloorRayCast(Vector3 pos, out RaycastHit hit)
    {
        return Physics.Raycast(pos + Vector3.up * 50f, Vector3.down, out hit, 100f, LayerCacher.floorLayers);
    }

    /// <summary>
    /// Spawns a named monster into the Miniboss pool; returns null and logs if the database lacks
    /// the name.
    /// </summary>
    GameObject GenerateMiniboss(Vector3 objPos, string bossName)
    {
        MonsterStats monsterStats = MonsterDatabase.GetMonster(bossName);
        if (monsterStats != null)
        {
            return GenerateMonster(objPos, monsterStats, true, false);
        }

        Debug.LogError("Couldn't find \"" + bossName + "\" in monster database.");
        return null;
    }

    public static GameObject GenerateTreasureBox(Vector3 spawnPos)
    {
        GameObject go = GenerateMonster(spawnPos, "Treasure Box");
        return go;
    }

    /// <summary>
    /// Sets audioType on the MonsterStats returned by the database before spawning. Null names and
    /// unknown names return null.
    /// </summary>
    public static GameObject GenerateMonster(Vector3 objPos, string monsterName, MonsterAudioType audioType, bool doNotSpawnOnGap = true)
    {
        if (monsterName == null)
            return null;
        MonsterStats monsterStats = MonsterDatabase.GetMonster(monsterName);
        if (monsterStats != null)
        {
            monsterStats.audioType = audioType;
            Debug.Log("ObjectsGenerator==> MonsterAudioTest:: generate spring board audio.");
            return GenerateMonster(objPos, monsterStats, doNotSpawnOnGap);
        }

        Debug.LogError("Couldn't find \"" + monsterName + "\" in monster database.");
        return null;
    }

    public static GameObject GenerateMonster(Vector3 objPos, string monsterName, bool doNotSpawnOnGap = true)
    {
        if (monsterName == null)
            return null;
        MonsterStats monsterStats = MonsterDatabase.GetMonster(monsterName);
        if (monsterStats != null)
        {
            return GenerateMonster(objPos, monsterStats, doNotSpawnOnGap);
        }

        Debug.LogError("Couldn't find \"" + monsterName + "\" in monster database.");
        return null;
    }

    /// <summary>
    /// Spawns from the Miniboss or Monsters pool, applies the stats, scales for endless mode and
    /// shifts sorting orders so that overlapping monsters layer in turn.
    /// </summary>
    public static GameObject GenerateMonster(Vector3 pos, MonsterStats monsterStats, bool doNotSpawnOnGap = true, bool miniBoss = false)
    {
        Vector3 objPos = pos;

        Transform monsterPrefab = LoadMonsterPrefab(monsterStats).transform;
        GameObject go;
        if (miniBoss)
        {
            go = GenerateObject(objPos, monsterPrefab, default(Vector3), default(Vector3), "Miniboss");
        }
        else
        {
            go = GenerateObject(objPos, monsterPrefab, default(Vector3), default(Vector3), "Monsters");
        }

        // Any monster whose name contains "Fatty" is moved to the loots layer.
        if (monsterStats.name.Contains("Fatty"))
        {
            go.layer = LayerCacher.lootsLayer;
        }

		MonsterLiteAI ai = go.GetComponent<MonsterLiteAI>();
        if (ai != null)
        {            
            ai.SetMonsterStats(monsterStats);
            // Example: endlessDifficulty 2 multiplies hp by RoundToInt(1 + 2 × 0.5) = 2 and scale
            // by 1.3.
            if (LandsGenerator.endlessMode)
            {
                ai.hp *= Mathf.RoundToInt(1 + LandsGenerator.instance.endlessDifficulty* ENDLESS_DIFFICULTY_INC);
                go.transform.localScale *= (1 + LandsGenerator.instance.endlessDifficulty * 0.15f);
            }
        }
        
        // Passing true includes inactive children, so hidden parts get the same offset.
        tk2dSprite[] sprites = go.GetComponentsInChildren<tk2dSprite>(true);        
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].SortingOrder += (monsterLayerIndex * 50);
        }

        SpriteRenderer[] srs = go.GetComponentsInChildren<SpriteRenderer>(true);        
        for (int i = 0; i < srs.Length; i++)
        {
            srs[i].sortingOrder += (monsterLayerIndex * 50);
        }
        // The offsets run 0, 50, 100, 150, 200 and then start again at 0 with the sixth monster.
        // Each offset is added to the instance's current sorting order.
        monsterLayerIndex++;
        monsterLayerIndex = monsterLayerIndex % 5;

        return go;
    }

    /// <summary>
    /// Large bottle, tilted 335 degrees about z.
    /// </summary>
    public static GameObject GenerateLifeBottleLarge(Vector3 pos)
    {
        GameObject go = GenerateObject(pos, "collectables", "LifeBottle_Loots", Vector3.forward * 335, default(Vector3), "Loots");
        return go;
    }

    public static GameObject GenerateLifeBottleSmall(Vector3 pos)
    {
        GameObject go = GenerateObject(pos, "collectables", "LifeBottleSmall_Loots", Vector3.forward * 45, default(Vector3), "Loots");
        return go;

    }

    /// <summary>
    /// hp below 70 gives the large bottle, so 69 gives large and 70 gives small.
    /// </summary>
    public static GameObject GenerateLifeBottle(Vector3 pos)
    {
        if (MainCharacter.bc.hp < 70)
        {
            return GenerateLifeBottleLarge(pos);
        }
        else
        {
            return GenerateLifeBottleSmall(pos);
        }
    }

    /// <summary>
    /// Every event notice also clears the screen: short invulnerability, all monsters killed, the
    /// phone animation, and the text, localized by default. It does nothing while the character is
    /// dying.
    /// </summary>
    public void DoNotice(string txt, bool doLocalize = true)
    {
        if (MainCharacter.bc._characterState == CharacterState.Dying)
        {
            return;
        }
        MainCharacter.bc.SetInvulerable(0.5f, true, false);
        MonsterAI.KillAllMonsters(false, false, false);

        StartCoroutine(MainCharacter.bc.PhoneNode());

        UIGamePlay.eventTextMesh.text = doLocalize ? StringHelper.Localize(txt) : txt;
        UIGamePlay.eventTextMesh.transform.parent.animation.Play();
    }

    /// <summary>
    /// Creates a copy outside any pool, so Despawn can only deactivate or destroy it. A zero angle
    /// or scale leaves that property unchanged, and a null prefab returns null.
    /// </summary>
    public static GameObject InstantiateObject(Vector3 pos, Transform trans, Vector3 angle = default(Vector3), Vector3 scale = default(Vector3))
    {
        if (trans == null)
            return null;

        GameObject go = Instantiate(trans.gameObject, pos, Quaternion.identity) as GameObject;

        Transform tf = go.transform;

        tf.localPosition = pos;

        if (angle != Vector3.zero)
        {
            tf.Rotate(angle);
        }
        if (scale != Vector3.zero)
        {
            tf.localScale = scale;
        }

        return tf.gameObject;
    }

    public static GameObject InstantiateObject(Vector3 pos, string bundleName, string objName, Vector3 angle = default(Vector3), Vector3 scale = default(Vector3))
    {
        Transform prefab = LoadPrefab(bundleName, objName);
        return InstantiateObject(pos, prefab, angle, scale);
    }

    /// <summary>
    /// Spawns the beam, finds its "Beam" child and rewinds before playing, so a reused pooled
    /// instance starts its animation from the first frame.
    /// </summary>
    public static void CreateBeam(Vector3 beamPos, Vector3 angle = default(Vector3))
    {

        GameObject go = GenerateObject(beamPos, "bullets", "Beam", angle).transform.Find("Beam").gameObject;
        go.animation.Rewind();
        go.animation.Play();
    }


    /// <summary>
    /// Resolves the prefab through the LoadPrefab cache, then spawns it from the named pool.
    /// </summary>
    public static GameObject GenerateObject(Vector3 pos, string bundleName, string objName, Vector3 angle = default(Vector3), Vector3 scale = default(Vector3), string poolname = "Objects")
    {
        Transform prefab = LoadPrefab(bundleName, objName);
        return GenerateObject(pos, prefab, angle, scale, poolname);
    }



    /// <summary>
    /// The named pool must already exist in PoolManager.Pools. The position is set as
    /// localPosition. Rotate turns relative to the instance's current orientation, and a zero angle
    /// or scale leaves it alone. Returns null, with a warning, when the pool yields nothing.
    /// </summary>
    public static GameObject GenerateObject(Vector3 pos, Transform trans, Vector3 angle = default(Vector3), Vector3 scale = default(Vector3), string poolname = "Objects")
    {
        if (trans == null)            
            return null;

        Transform tf = PathologicalGames.PoolManager.Pools[poolname].Spawn(trans);

        if (tf != null)
        {
            tf.localPosition = pos;

            if (angle != default(Vector3))
            {
                tf.Rotate(angle);
            }
            if (scale != default(Vector3))
            {
                tf.localScale = scale;
            }

            return tf.gameObject;
        }
        else
        {
            Debug.LogWarning(trans.name + " can not be spawnned");
        }

        return null;
    }


    /// <summary>
    /// Looks up the stats' prefabName in the enemies bundle through the shared cache.
    /// </summary>
    public static Transform LoadMonsterPrefab(MonsterStats m)
    {
        return LoadPrefab("enemies", m.prefabName);
    }

    /// <summary>
    /// Hits are served by object name alone. A failed load is not cached, so it is retried and
    /// warned about on every call.
    /// </summary>
    public static Transform LoadPrefab(string bundleName, string objName)
    {
        if (prefabDict.ContainsKey(objName))
        {
            return prefabDict[objName];
        }
        else
        {
            GameObject go = AssetBundleManager.LoadPrefab(bundleName, objName, true);
            if (go == null)
            {
                Debug.LogWarning("Objects Generator cannot find prefabs in " + bundleName + ":" + objName + ".");
                return null;
            }
            Transform t = go.transform;
            prefabDict[objName] = t;
            return t;
        }
    }

    #endregion

    
    /// <summary>
    /// Spawns a random prop for the current world. A world with no list registers "Default_" plus
    /// its name and uses that. Barrels start 50 to 149 units higher. Any exception, including from
    /// a spawn that returned null, is logged as a warning and the prop is skipped.
    /// </summary>
    public void GenerateProps(Vector3 objPos)
    {
        string propTest = string.Empty;

        if (worldPropDict.ContainsKey(LandsGenerator.curWorld) == true)
        {
            var worldProps = worldPropDict[LandsGenerator.curWorld];
            if (worldProps.Count > 0)
            {
                propTest = worldProps[Random.Range(0, worldProps.Count)];

                if (propTest == "Barrel")
                {
                    //Barrel seem to be lighter than other prop
                    objPos += Vector3.up * Random.Range(50, 150);
                }
            }
        }
        else
        {
            propTest = "Default_" + LandsGenerator.curWorld;
            worldPropDict[LandsGenerator.curWorld] = new List<string>(new string[] { propTest });
        }
        try
        {
            GameObject go = GenerateProp(objPos, propTest);
            
            if (go.animation != null)
            {
                go.animation.Play();
            }

            // A prop without a rigidbody is set on the floor found by the ray; a prop with one
            // stays where it spawned.
            if (go.rigidbody == null)
            {
                RaycastHit hit;
                if (GetFloorRayCast(objPos, out hit))
                {
                    objPos.y = hit.point.y;
                }
                go.transform.position = objPos;
            }

            PropObject prop = go.transform.GetComponent<PropObject>();
        }
        catch
        {
            Debug.LogWarning(propTest + " not good!");
        }
    }

    /// <summary>
    /// The bundle name is the current world's name, and the Objects pool is used.
    /// </summary>
    public GameObject GenerateProp(Vector3 pos, string objName)
    {
        return GenerateObject(pos, LandsGenerator.curWorld, objName, Vector3.zero, default(Vector3));
    }

    #region CONTINUE EVENT RELATE METHODS
    /// <summary>
    /// Runs one step of the current continuous event. The event ends once eventCounter exceeds
    /// eventStopCounter, so a limit of N runs steps 0 through N and the next step only stops it;
    /// FloatingCow's limit of 3 gives four waves of cows. A name with no case here returns before
    /// the counter moves.
    /// </summary>
    private void GenerateContinuousEvent(Vector3 pos)
    {
        if (eventCounter > eventStopCounter)
        {
            StopEvent();
            return;
        }

        switch (specialEvents)
        {
            case "Bunch Enemy":
                {
                    DoBunchEnemy();
                }
                break;
            case "Meteor":
                {
                    CreateMeteor(this.target.position);
                }
                break;
            case "Armageddon":
                {
                    CreateArmageddon(pos);
                }
                break;
            case "Minefield":
                {
                    CreateMinefield(pos);
                }
                break;
            case "Missile Field":
                {
                    CreateMissileField(pos);
                }
                break;
            case "Chicka Army":
                {
                    // Spawns on about 40 percent of steps. Three times in ten it is a 3×3 block at
                    // heights 5, 15 and 35, starting 55 units ahead; otherwise a single soldier 65
                    // units ahead at height 15.
                    float val = Random.value;
                    if (val > 0.6f)
                    {
                        string[] enemies = new string[] { "Captain Minigun", "Private Bazooka" };
                        string enemyName = enemies[Random.Range(0, enemies.Length)];
                        if (Random.value > 0.7f)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                GenerateMonster(pos + new Vector3(55 + i * 15, 15, 0), enemyName);
                                GenerateMonster(pos + new Vector3(55 + i * 15, 5, 0), enemyName);
                                GenerateMonster(pos + new Vector3(55 + i * 15, 35, 0), enemyName);
                            }
                        }
                        else
                        {
                            GenerateMonster(pos + new Vector3(55 + 10, 15, 0), enemyName);
                        }
                    }
                }
                break;
            case "Zombies":
                break;
            case "FloatingCow":
                {
                     CreateFloatingCow(pos);
                }
                break;
            case "Blackhole":
                {                     
                    CreateBlackhole(pos);                                  
                }
                break;
            default:
                return;
        }

        eventCounter++;
    }
    
    /// <summary>
    /// With eventStopCounter 30, step 29 restores generateGap to COIN_GAP_DISTANCE before the event
    /// ends.
    /// </summary>
    private void DoBunchEnemy()
    {
        if (eventCounter == (eventStopCounter - 1))
        {
            generateGap = COIN_GAP_DISTANCE;
        }
    }

    /// <summary>
    /// Records the finished event and clears the current one; eventStopCounter is left for the next
    /// event to set.
    /// </summary>
    public void StopEvent()
    {
        lastSpecialEvent = specialEvents;
        specialEvents = string.Empty;
        eventCounter = 0;
    }

    /// <summary>
    /// Five cows 20 units apart at heights of 35 to 49.
    /// </summary>
    private void CreateFloatingCow(Vector3 pos)
    {
        for (int i = 0; i < 5; i++)
        {
            GenerateMonster(pos + new Vector3(i * 20, 35 + Random.Range(0, 15)), "Cow");
        }
    }

    /// <summary>
    /// Virtual. The base version makes the blackhole on step 3, which also ends the event.
    /// </summary>
    protected virtual void CreateBlackhole(Vector3 pos)
    {
        if (eventCounter == 3)
        {
            CreateBlackholeObject(pos);
        }
    }

    /// <summary>
    /// The blackhole appears 45 units above the spawn point, and the event ends.
    /// </summary>
    protected void CreateBlackholeObject(Vector3 pos)
    {
        GenerateObject(pos + Vector3.up * 45f, "events", "blackhole");
        StopEvent();
    }
    
    /// <summary>
    /// Keeps the camera pulled back to z -290 on each step. On step eventStopCounter - 1 it resets
    /// the zoom and ends the event, unless the character is dead. The other steps each drop three
    /// meteors 100 to 199 units ahead plus 20 per index, at heights of 100, 120 and 140, with a
    /// leftward and downward force and a scale of 3 to 5.
    /// </summary>
    private void CreateArmageddon(Vector3 objPos)
    {
        GameCamera.zOffset = -290f;
        if(eventCounter == eventStopCounter - 1)
        {
            GameCamera.instance.ResetZOffset();
            if (MainCharacter.bc._characterState != CharacterState.Dead)            
            {
                StopEvent();
            }
            return;
        }

        for (int i = 0; i < 3; i++)
        {
            GameObject go = GenerateObject(objPos + new Vector3((Random.Range(SAFE_DISTANCE_FROM_GAP, 200) + (i * 20)), 100 + (i * 20), 0), "weathers", "Meteor");
            Vector3 force = new Vector3((float)Random.Range(-45, -55), -20, 0);
            go.constantForce.force = force;
            go.transform.localScale = Vector3.one * (3 + Random.value * 2);
        }
    }

    /// <summary>
    /// Each step places 0 or 1 mine. It probes up to ten points 5 units apart and puts the mine
    /// where a downward ray first hits a block.
    /// </summary>
    private void CreateMinefield(Vector3 pos)
    {
        if (eventCounter >= eventStopCounter)
        {
            return;
        }

        int randomNumMine = Random.Range(0, 2);
        for (int mineCount = 0; mineCount < randomNumMine; mineCount++)
        {
            Vector3 mp = Vector3.zero;

            int mineIncrement = 0;
            bool isFoundLand = false;
            do
            {
                isFoundLand = DetectLandSurface(pos + new Vector3((10 * mineCount) + mineIncrement, 0, 0), Vector3.up * 10, out mp);
                mineIncrement += 5;
            } while (!isFoundLand && mineIncrement < 50);

            if (isFoundLand)
            {
                GenerateObject(mp, "enemies", "Landmine_Objects");
            }

            mineIncrement = 0;
        }
    }

    /// <summary>
    /// Characters other than l, m or t spawn nothing.
    /// </summary>
    public void CreateMissileField(Vector3 pos)
    {
        switch (SEQ_MISSILE[eventCounter])
        {
            case 'l':
                GenerateMonster(pos + new Vector3(-10, 15), "Torpedo");
                break;
            case 'm':
                GenerateMonster(pos + new Vector3(-10, 40), "Torpedo");
                break;
            case 't':
                GenerateMonster(pos + new Vector3(-10, 55), "Torpedo");
                break;
        }
    }

    /// <summary>
    /// The king spawns at the safe spawn point found near 85 units ahead, at height 30, with a
    /// Fatty unless one is already near. Fifteen Chicka Babies and six Chickas follow in rising
    /// diagonals from 150 units up, each with up to 14 units of random extra height, and the camera
    /// zooms out.
    /// </summary>
    private void CreateKing(Vector3 objPos)
    {
        Vector3 pos = objPos + new Vector3(85, 30, 0);
        pos = new Vector3(LandsGenerator.NextSafeSpawnPoint(pos.x), pos.y, 0);
        GameObject glider = GenerateMonster(pos, "King", false);
        SummonSpringFatChicken(pos);
		for (int i = 0; i < 15; i++)
		{
			GenerateMonster(pos + new Vector3(-60 + i * 8, 150 + i * 10 + Random.Range(0, 15), 0), "Chicka Baby", false);
		}
		for (int i = 0; i < 6; i++)
		{
			GenerateMonster(pos + new Vector3(-50 + i * 12, 150 + i * 10 + Random.Range(0, 15), 0), "Chicka", false);
		}
        StartCoroutine(GameCamera.SetZOffset(-200f, 7f, true));
    }
		
    /// <summary>
    /// Sends twenty vehicles 300 units apart, one every FLATMODE_DELAY seconds, each scaled to 9,
    /// plus a Chicka Truck at index 5. The land stays flat for the whole run. The loop stops early
    /// when the character's run has ended.
    /// </summary>
    public IEnumerator CreateMultipleVehicles(Vector3 pos, string prefabName, string objName = "")
    {
        LandsGenerator.instance.FlatStart();
        for (int i = 0; i < 20; i++)
        {
            if (MainCharacter.bc.ended)
            {
                break;
            }

            if (i == 5)
            {
                CreateVehicle(pos + Vector3.right * i * 300f, "truck", "Chicka Truck", AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE);
            }

            GameObject vehicle = CreateVehicle(pos + Vector3.right * i * 300, prefabName, objName, AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE);
            vehicle.transform.localScale = Vector3.one * 9;
            yield return new WaitForSeconds(FLATMODE_DELAY);
        }
        LandsGenerator.instance.FlatEnd();
    }

    /// <summary>
    /// Spawns 80 units behind pos from the Monsters pool, names it objName or else prefabName,
    /// enables its VehicleAI and ends the current event.
    /// </summary>
    public GameObject CreateVehicle(Vector3 pos, string prefabName, string objName = "", AudioManager.GamingSoundEffect engineAudio = AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect attackAudio = AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect destructAudio = AudioManager.GamingSoundEffect.NONE)
    {
        GameObject go = GenerateObject(pos - Vector3.right * 80, "events", prefabName, default(Vector3), default(Vector3), "Monsters");
        if (objName != string.Empty)
        {
            go.name = objName;
        }
        else
        {
            go.name = prefabName;
        }
        VehicleAI goVehicle = go.GetComponent<VehicleAI>();
        goVehicle.enabled = true;
        StopEvent();
        return go;
    }

    /// <summary>
    /// The boss coroutines wait for InitiateBossFlatLandCoroutine, show a notice and then spawn the
    /// boss 300 units behind the character at y 0 from the Objects pool.
    /// </summary>
    public IEnumerator DoChickaTruckBattle()
    {
        yield return StartCoroutine(InitiateBossFlatLandCoroutine());
        DoNotice("Chicka Truck!");
        
        Vector3 spawnPos = MainCharacter.tf.position;
        spawnPos.x -= 300;
        spawnPos.y = 0f;
        GenerateObject(spawnPos, "enemies", "BigTruck", default(Vector3), default(Vector3), "Objects");        
    }

    /// <summary>
    /// Panda loads PandaScenes through SceneLoader instead of spawning from a pool.
    /// </summary>
    public IEnumerator DoBossPandaBattle()
    {
        yield return StartCoroutine(InitiateBossFlatLandCoroutine());
        DoNotice("Laser Eye\nPanda!");
        SceneLoader.singleton.Load("PandaScenes", null, default(Vector3));
    }
    
    public IEnumerator DoKingChickaTruck()
    {
        yield return StartCoroutine(InitiateBossFlatLandCoroutine());
        DoNotice("King Dylan hitch hiking!");

        Vector3 spawnPos = MainCharacter.tf.position;
        spawnPos.x -= 300;
        spawnPos.y = 0f;
        GenerateObject(spawnPos, "enemies", "KingChickaTruck", default(Vector3), default(Vector3), "Objects");        
    }

    /// <summary>
    /// The tornado appears 300 units ahead at ground level and is switched to event behaviour when
    /// it has an MA_Tornado component.
    /// </summary>
    public IEnumerator DoTornado()
    {
        yield return StartCoroutine(InitiateBossFlatLandCoroutine());
        DoNotice("A Tornado!");

        Vector3 tornadoPos = MainCharacter.tf.position + Vector3.right * 300;
        tornadoPos.y = 0;
        GameObject tornadoGO = GenerateMonster(tornadoPos, "Tornado");
        tornadoGO.name = "Tornado";
        MA_Tornado maTornado = tornadoGO.GetComponent<MA_Tornado>();
        if (maTornado != null)
        {
            maTornado.SetAsEvent();
        }
    }

    public IEnumerator DoGiantChicka()
    {
        yield return StartCoroutine(InitiateBossFlatLandCoroutine());
        DoNotice("Giant Ice Chicka!");

        Vector3 spawnPos = MainCharacter.tf.position;
        spawnPos.x -= 300;
        spawnPos.y = 0f;
        GenerateObject(spawnPos, "enemies", "IceChickenBoss_Monsters", default(Vector3), default(Vector3), "Objects");
    }

    public IEnumerator DoLaserCowTruck()
    {
        yield return StartCoroutine(InitiateBossFlatLandCoroutine());

        CreateVehicle(Vector3.zero, "LaserCowTruck", "LaserCowTruck", AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE, AudioManager.GamingSoundEffect.NONE);        
        DoNotice("Omega Laser COW Truck!");
    }

    /// <summary>
    /// Starts flat land and returns after FLATMODE_DELAY seconds; callers yield it to wait.
    /// </summary>
    private IEnumerator InitiateBossFlatLandCoroutine()
    {
        Vector3 flatStartPos = LandsGenerator.instance.nextRightBounds;
        LandsGenerator.instance.FlatStart();
        yield return new WaitForSeconds(FLATMODE_DELAY);
    }

	/// <summary>
	/// Flattens the land, waits until the character is within 50 units of where the flat land
	/// began, then places the train head 380 units past that point at y 5 and ends the flat land.
	/// </summary>
	public IEnumerator CreateTrain()
	{
        Vector3 flatStartPos = LandsGenerator.instance.nextRightBounds;
        Vector3 tempPos = flatStartPos;
        tempPos.x += 30f;
        LandsGenerator.instance.FlatStart();
        while (true)
        {
            if (MainCharacter.tf.position.x + 50 < flatStartPos.x)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                break;
            }
        }
        DoNotice("Long Train!!!");
        tempPos = new Vector3(tempPos.x + 350, 5, 0);
        GameObject go = GenerateMonster(tempPos, "Train Head");
        LandsGenerator.instance.FlatEnd();
	}

    /// <summary>
    /// Sets the static hasGap flag on LandsGenerator to true.
    /// </summary>
    public void ResetHasGap()
    {
        LandsGenerator.hasGap = true;
    }

    /// <summary>
    /// Spawns only when no active shark chaser exists. After 1.5 seconds it appears 150 units
    /// behind the character in the Miniboss pool.
    /// </summary>
    IEnumerator CreateShark()
    {
        if (SharkChaser.instance == null || !SharkChaser.instance.gameObject.activeSelf)
        {
            DoNotice("Look, a Fish!");
            yield return new WaitForSeconds(1.5f);
            GameObject go = GenerateObject(new Vector3(MainCharacter.tf.position.x - 150, -10f, -23f), "enemies", "SharkChaser", default(Vector3), default(Vector3), "Miniboss");
            go.name = "SharkChaser";
        }
    }

    /// <summary>
    /// Same pattern as CreateShark, at height 70 with a fixed rotation.
    /// </summary>
    IEnumerator CreateFamicomChaser()
    {
        if (FamicomChaser.instance == null || !FamicomChaser.instance.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(1.5f);
            GameObject go = GenerateObject(new Vector3(MainCharacter.tf.position.x - 150, 70f, -23f), "enemies", "FamicomChaser", new Vector3(270,90,0), default(Vector3), "Miniboss");
            go.name = "FamicomChaser";
        }
    }

    IEnumerator CreateTornadoChaserRear()
    {
        if (TornadoChaserRear.instance == null || !TornadoChaserRear.instance.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(1.5f);
            GameObject go = GenerateObject(new Vector3(MainCharacter.tf.position.x - 150, 0f, 0f), "enemies", "TornadoChaserRear", new Vector3(0, 0, 0), default(Vector3), "Miniboss");
            go.name = "TornadoChaserRear";
        }
    }

    IEnumerator CreateFastForward()
    {
        // Play runs 1.5 times faster for 30 seconds of scaled time; Reset restores timeScale
        // if it runs in between.
        fastForwardActive = true;
        Time.timeScale = 1.5f;
        // WaitForSeconds counts scaled time, so at 1.5× this lasts about 20 real seconds.
        yield return new WaitForSeconds(30f);
        Time.timeScale = 1f;
        fastForwardActive = false;
    }

    /// <summary>
    /// The meteor lands 420 or 470 units ahead of objPos and 50 units up, scaled 3 to 5. A beam is
    /// fired from its position, rotated 37 degrees about z.
    /// </summary>
    public void CreateMeteor(Vector3 objPos)
    {
        objPos += new Vector3(70f, 50f, 0f);
        if (Random.value > 0.5f)
        {
            objPos.x += 350;
        }
        else
        {
            objPos.x += 400;
        }
        GameObject go = GenerateObject(objPos, "weathers", "Meteor");
        go.transform.localScale = Vector3.one * (3f + 2f*Random.value);
        CreateBeam(go.transform.position, Vector3.forward * 37);
    }

    /// <summary>
    /// Needs a child named MoneyRain with a MoneyRainEvent on the character.
    /// </summary>
    void CreateCoin()
    {
        MoneyRainEvent moneyRain = MainCharacter.tf.Find("MoneyRain").GetComponent<MoneyRainEvent>();
        moneyRain.enabled = true;
        StartCoroutine(moneyRain.ToggleEvent());
    }
    #endregion
    #region PRIVATE METHODS
    /// <summary>
    /// Sets the next booster time BOOSTER_CARD_TIME seconds ahead.
    /// </summary>
    public void SetNextBoosterTime()
    {
        nextBoosterTime = Time.time + BOOSTER_CARD_TIME;
    }

    /// <summary>
    /// Random.Range with integers excludes the upper value, so the delay is 15 to 19 seconds.
    /// </summary>
    public void SetNextEventTime()
    {
        nextEventTime = Time.time + Random.Range(15, 20);
    }

    /// <summary>
    /// Forces Boss Panda through GenerateEvent at the usual spawn point, with insaneMode set only
    /// for the duration of the call.
    /// </summary>
    public void TestEvents()
    {
        insaneMode = true;
        string[] eventArray = new string[]
        {
            "Chicka Parade", "Minefield", "Chicka Truck", "Laser Cow Helicopter", 
            "Mine Field", "Missile Field", "Chicka Army", "Laser Cow Truck", "Rocket Helicopter", "Super Helicopter", 
            "Fighter PlaneHoming", "Big Daddy", "Chicka Helicopter", "Boss Panda", 
            "Tornado", "Missile Field", "Missile Fest"
        };

        Vector3 objPos = Vector3.right * (target.position.x + distanceAppear);

        GenerateEvent(objPos, "Boss Panda");
        insaneMode = false;
    }
    #endregion

    /// <summary>
    /// Adds a pool for the prefab under poolName. A null prefab, or one already pooled under its
    /// name, is skipped, and lookup errors such as a missing pool are logged. It preloads amount
    /// instances spread over amount frames after a one-second delay, with no instance limit.
    /// </summary>
    public static void PreloadPrefab(GameObject prefab, int amount = 1, string poolName = "Objects")
    {
        if (prefab == null)
            return;

        try
        {
            if (PathologicalGames.PoolManager.Pools[poolName].prefabPools.ContainsKey(prefab.name))
                return;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
            return;
        }

        PathologicalGames.PrefabPool prefabPool = new PathologicalGames.PrefabPool(prefab.transform);
        prefabPool.preloadTime = true;
        prefabPool.preloadDelay = 1f;
        prefabPool.preloadAmount = amount;
        prefabPool.preloadFrames = amount;
        prefabPool.limitInstances = false;
        prefabPool.limitAmount = 0;
        PathologicalGames.PoolManager.Pools[poolName].CreatePrefabPool(prefabPool);
    }

    public static bool IsSpawned(Transform tf, string poolName = "Objects")
    {
        return PathologicalGames.PoolManager.Pools[poolName].IsSpawned(tf);
    }

    public static Transform Spawn(Transform tf, string poolName = "Objects")
    {
        return PathologicalGames.PoolManager.Pools[poolName].Spawn(tf);
    }

    /// <summary>
    /// A null transform is ignored. Pool-owned instances are returned to the pool; anything else is
    /// destroyed when asked, or else deactivated.
    /// </summary>
    public static void Despawn(Transform tf, string poolName = "Objects", bool destroyOnNotPoolObject = false)
    {        
        if (tf == null)
        {            
            return;
        }

        if (PathologicalGames.PoolManager.Pools[poolName].IsSpawned(tf))
        {
            PathologicalGames.PoolManager.Pools[poolName].Despawn(tf);
        }
        else
        {
            if (destroyOnNotPoolObject)
            {
                Destroy(tf.gameObject);
            }
            else if (tf != null)
            {
                if (tf.gameObject.activeSelf)
                {
                    tf.gameObject.SetActive(false);
                }
            }
        }
    }

    public static void DespawnAll(string poolName = "Objects")
    {
        PathologicalGames.PoolManager.Pools[poolName].DespawnAll();
    }

    public static void RemoveSpawned(Transform tf, string poolName = "Objects")
    {
        PathologicalGames.PoolManager.Pools[poolName].Remove(tf);
    }
    
    /// <summary>
    /// Lets FireEvent fire on the next step and clears specialEvents directly, leaving
    /// lastSpecialEvent and eventCounter as they were.
    /// </summary>
    public void SetCurrentNextEventTime()
    {
        this.nextEventTime = Time.time;
        this.specialEvents = string.Empty;
    }

    /// <summary>
    /// Returns the generator to its starting state between runs. StopAllCoroutines ends the portal,
    /// boss, vehicle and fast-forward coroutines, so the time scale is restored afterwards. Only
    /// the Objects and Loots pools are emptied. nextEventTime and started are left unchanged. With
    /// block and currentStats at zero, the final UpdateProgress shows 0.
    /// </summary>
    public void Reset()
    {   
        generateGap = generateGapInit;
        distanceAppear = distanceAppearInit;
        lastSpecialEvent = string.Empty;
        numMonsters = 1;
        prevPos = 0;

        StopEvent();

        currentStats = 0;
        block = 0;
        multiplier = 1;
        isBoosterCardFriend = false;

        portalOpened = false;
        reachEndFlat = false;
        StopAllCoroutines();
        if (fastForwardActive)
        {
            Time.timeScale = 1f;
            fastForwardActive = false;
        }

        ObjectsGenerator.DespawnAll("Objects");
        ObjectsGenerator.DespawnAll("Loots");

        UpdateProgress(0);
    }


    #region GENERATE LOOTIEMS (INCLUDE PLASTIC BAG, QUEST ITEMS)
    /// <summary>
    /// Spawns the item 10 units out, up and forward, with its land collider ignoring the character,
    /// then kicks it with explosionForce in a random up-and-forward direction. An item landing more
    /// than 20 units away has its trigger turned off for a second.
    /// </summary>
    public void GenerateRandomLootItem(string prefabName, Vector3 position, float explosionForce = 0f)
    {
        var lootItem = ObjectsGenerator.GenerateObject(position + RandomOnUnitCircle_UpFrontHalf(10f), "collectables", prefabName, Vector3.forward * 45, default(Vector3), "Loots");
        Physics.IgnoreCollision(MainCharacter.tf.GetComponent<CharacterController>().collider, lootItem.transform.Find("ColliderWithLand").collider);
        lootItem.rigidbody.AddForce(RandomOnUnitCircle_UpFrontHalf(explosionForce), ForceMode.Impulse);

        if (Vector3.Distance(MainCharacter.tf.position, lootItem.transform.position) > 20f)
        {
            StartCoroutine(HackLootItemTrigger(lootItem.transform));
        }
    }

    /// <summary>
    /// Turns the root collider off for one second and then back on.
    /// </summary>
    IEnumerator HackLootItemTrigger(Transform t)
    {
        t.collider.enabled = false;
        yield return new WaitForSeconds(1f);
        t.collider.enabled = true;
    }
    
    /// <summary>
    /// Draws points in the unit circle until both x and y are positive, then normalizes the result,
    /// so the direction lies between 0 and 90 degrees and the length is exactly radius. Example: a
    /// draw of (0.3, 0.4) with radius 10 gives (6, 8, 0).
    /// </summary>
    public static Vector3 RandomOnUnitCircle_UpFrontHalf(float radius)
    {
        var randomPoint = Random.insideUnitCircle;
        while (randomPoint.y <= 0 || randomPoint.x <= 0)
        {
            randomPoint = Random.insideUnitCircle;            
        }
        randomPoint = randomPoint.normalized;
        randomPoint *= radius;
        return new Vector3(randomPoint.x, randomPoint.y, 0);        
    }


    /// <summary>
    /// Static icon shared by all instances and created once by LoadLootItemIcon.
    /// </summary>
    public static GameObject lootItemIcon = null;
    #endregion

    /// <summary>
    /// Skips the spawn when an active monster named Fatty stands within 300 units behind the king.
    /// Otherwise it spawns one 100 units behind and 30 units above.
    /// </summary>
    public void SummonSpringFatChicken(Vector3 kingPos)
    {
        foreach (MonsterLiteAI monster in MonsterLiteAI.monsters)
        {
            if(monster != null &&monster.gameObject.activeSelf && monster.name == "Fatty")
            {
                float dist = monster.transform.position.x - kingPos.x;
                if(dist > -300 && dist < 0)
                {
                    return;
                }
            }
        }

        Vector3 pos = kingPos ;

        GenerateMonster(pos + Vector3.right * -100 + Vector3.up *30, "Fatty", false);
    }
       
    /// <summary>
    /// Flattens the land unless the stage uses a single mesh, then spawns the boss from the Objects
    /// pool with the given rotation and scale.
    /// </summary>
    public void StartBoss(string bossName, Vector3 position, Vector3 rotation, Vector3 scale)
    {
        if (!LandsGeneratorStageMode.instance.isOneMesh)
        {
            LandsGeneratorStageMode.instance.FlatStart();
        }
        GenerateObject(position, "enemies", bossName, rotation, scale);
    }

    /// <summary>
    /// Casts 1000 units down from startPos + offPos against every layer. It succeeds only when the
    /// first hit is on the blocks layer; otherwise it returns false with a zero position.
    /// </summary>
    private bool DetectLandSurface(Vector3 startPos, Vector3 offPos, out Vector3 landSurfacePos)
    {
        startPos += offPos;
        RaycastHit hit;
        if (Physics.Raycast(startPos, Vector3.down, out hit, 1000))
        {
            if (hit.collider.gameObject.layer == LayerCacher.blocksLayer)
            {
                landSurfacePos = hit.point;
                return true;
            }
        }

        landSurfacePos = Vector3.zero;
        return false;
    }
}
