/*
 * Builds a side-scrolling run ahead of the player and clears what falls behind. Each FixedUpdate
 * lays a new pattern segment at rightBounds once the character passes nextRetrivePosition, spawns
 * one queued pattern object, and checks one old object in prePattern for despawning. Segments come
 * from the P/K/R/A PatternInfo lists that PreloadStage fills, or from a CSV asset loaded by name
 * when the list is empty. ChangeWorld and EndlessChangePattern reset the position trackers, pools,
 * bridges, sky and per-world character tweaks; in endless mode they also rebuild the pattern
 * sequence and monster pool. Static gap and height fields are read through the gap helpers,
 * NextSafeSpawnPoint and GetLandHeight, and bridge visibility follows _bridgeToken.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class LandsGenerator : MonoBehaviour 
{
	/// <summary>
	/// Name of the child transform whose renderer or collider bounds give a land piece's edges; the
	/// boundary helpers and CreateRoad look it up.
	/// </summary>
	private const string FLOOR_MESH           = "Floor";
	private const string ROAD_NAME            = "floorWIthBG";

	public static bool endlessMode            = false;
	/// <summary>
	/// ChangeWorld and Reset move every position tracker back here, so the first segment after a
	/// world change starts at x = -500.
	/// </summary>
	public static Vector3 startPosition       = Vector3.left * 500;
	public int endlessCounter                 = 0;
	public float spawnDistance                = 300.0f;
	public int endlessDifficulty              = 1;
	public bool endlessSafeLand               = false;
	/// <summary>
	/// Index into patterns; FixedUpdate advances it once per segment and wraps it with a modulo, so
	/// the keys repeat in order.
	/// </summary>
	private int pattern                       = 0;
	/// <summary>
	/// Zero means normal patterns. FlatStart raises it and FlatEnd lowers it, clamped at zero, so
	/// nested flat stretches stack. Any non-zero value makes FixedUpdate pick random entries from
	/// flatPattern.
	/// </summary>
	public int flatMode                       = 0;
	public Vector3 nextPosition;
	public Vector3 prePosition;

	public GameObject start;
	public GameObject end;
	public GameObject body;
	/// <summary>
	/// rightBounds is the x where the next segment starts; each built segment adds its length to
	/// it.
	/// </summary>
	public Vector3 rightBounds;
	public Vector3 nextRightBounds;
	public float retrivePosition;
	/// <summary>
	/// Threshold the character must pass to trigger the next segment; it is set to 100 past the
	/// start of the segment just built. Example: a 600-long segment at x 0 moves rightBounds to 600
	/// and this to 100, so passing 100 builds at 600 and moves it to 700.
	/// </summary>
	public float nextRetrivePosition;

	public int minRoadSize;
	public int roadSize;

	public string[] patterns; 
	public List<string> flatPattern           = new List<string>();
	/// <summary>
	/// Spawned objects with their pool names, oldest first; FixedUpdate examines one entry per step
	/// once it holds more than 50.
	/// </summary>
	public Queue<DespawnTarget> prePattern    = new Queue<DespawnTarget>();

	/// <summary>
	/// Order matters: a world's index plus one is the level compared against maxLevel, and
	/// ChangeWorldData steps through this list when no world is named.
	/// </summary>
	public readonly static List<string> worlds = new List<string>{ "city", "ship", "park", "sea", "moon", "treadmill", "stadium", "desert", "graveyard", "hell", "heaven", "lab", "dragoncity"};
	/// <summary>
	/// Pool that EndlessChangePattern draws from when it gets no list of its own.
	/// </summary>
	public readonly static List<string> valid_worlds = new List<string> { "city", "ship", "park", "desert", "graveyard" };

	private static string _curWorld           = "city";
	public  static string curWorld 
	{
		// Outside endless mode, whenever a StageManager exists, the current stage's world is
		// returned and whatever the setter stored is ignored until endless mode is on or no
		// StageManager is present.
		get { return endlessMode == false && StageManager.instance != null ? StageManager.currentStage.world : _curWorld;  }
		set { _curWorld = value; }
	}

	/// <summary>
	/// Cap on landsList in CreateRoad; older pieces beyond it are despawned. World changes set it
	/// to 5 for one-mesh worlds, and EndlessChangePattern sets 20 otherwise.
	/// </summary>
	public int landsSize                      = 20;
	public Queue<GameObject> landsList        = new Queue<GameObject>();
	protected GameObject lands;
	public bool isOneMesh                     = false;
	protected GameObject prevLand             = null;
	protected GameObject curLand              = null;
	protected GameObject nextLand             = null;
	protected GameObject lastLand             = null;
	private bool isFirstLand                  = true;

	private readonly List<string> WORLDS_NO_GAP           = new List<string> { "ship", "sea", "moon", "dragoncity", "graveyard", "lab", "desert", "heaven", "hell", "stadium"};
	private readonly List<string> WORLDS_NO_HEIGHTSHIFT   = new List<string> { "city", "sea", "moon", "dragoncity", "desert", "stadium", "ship", "graveyard", "lab", "heaven", "hell"};
	private readonly List<string> ONE_MESH_LAND           = new List<string> { "desert", "ship", "sea", "lab", "graveyard", "stadium", "dragoncity", "heaven", "hell", "moon"};

	/// <summary>
	/// Each gap is stored as (start x, end x); (-1, -1) gives a zero width through the distance
	/// properties below.
	/// </summary>
	public static Vector2 prevGapPos                      = new Vector2(-1, -1);
	public static Vector2 nextGapPos                      = new Vector2(-1, -1);
	public static Vector2 lastGapPos                      = new Vector2(-1, -1);
	public static bool hasGap                             = true;
	public static bool isCurWorldNoGap                    = false;
	public static bool isCurWorldNoHeightShift            = false;

	/// <summary>
	/// Four ground heights split by the gap starts: x before the previous gap, y before the next, z
	/// before the last, w after it.
	/// </summary>
	public static Vector4 landsHeights                    = Vector4.zero;

	public float gapChance                    = 0;
	public float heighShiftChance             = 0;

	public static bool nextWorld              = false;
	public int currLevel;
	/// <summary>
	/// Zero makes newly created bridges start hidden; one makes them start visible. ToggleBridge
	/// sets it so later bridges match the ones already shown.
	/// </summary>
	[HideInInspector]
	public int _bridgeToken                   = 0;
	/// <summary>
	/// ID under which the bridge toggle coroutine runs, so ResetBridge can break it by name.
	/// </summary>
	[HideInInspector]
	public string bridgeCoroutinID            = "bridge";
	protected GameObject bridge               = null;
	protected Vector3 bridgeSize              = Vector3.zero;
	protected List<Transform> bridgeList      = new List<Transform>();
	protected List<GameObject> nonPoolObjects = new List<GameObject>();
	protected GameObject mainCharacter        = null;
	/// <summary>
	/// X of the last placed life bottle, used for spacing in CreatePatternObject; -1 until the
	/// first bottle is placed.
	/// </summary>
	private float prevLifeBottlePosX          = -1;

	protected Transform envSkyTransform       = null;
	protected Transform currentBG             = null;
	protected Transform currentFG             = null;
	protected Transform currentSky            = null;
	private bool isShowFG                     = false;

	protected float beyondPosX                = 0;
	protected float nextEnvPosX               = 0;

	protected bool isBlackhole                = false;
	public bool inited                        = false;
	protected int landsGenerated              = 0;
	private static LandsGenerator _instance   = null;

	protected static int _maxLevel            = -1;

	public static LandsGenerator instance
	{
		get {
			// The stage-mode generator, when one exists, takes priority over the last generator
			// that ran Awake.
			if(LandsGeneratorStageMode.instance != null)
			{
				return LandsGeneratorStageMode.instance;
			}
			else
			{
				return _instance;
			}
		}
	}

	public static int maxLevel
	{
		get {
			// -1 marks the value as not yet read; the first access loads it from PlayerPrefs with
			// a default of 1, and the setter writes through at once.
			if(_maxLevel == -1)
			{
				_maxLevel = PlayerPrefs.GetInt("MaxLevel", 1);
			}
			return _maxLevel;
		}

		set {
			_maxLevel = value;
			PlayerPrefs.SetInt("MaxLevel", value);
		}
	}

	public static string lastUnlockedWorld
	{
		// Expects maxLevel between 1 and worlds.Count; maxLevel 1 gives "city", the first entry.
		get { return worlds[ maxLevel - 1 ]; }
	}

	public static float prevGapDist
	{
		// Width of the gap, clamped at zero. Example: (100, 160) gives 60, and the empty (-1, -1)
		// gives 0.
		get { return Mathf.Max(0, prevGapPos.y - prevGapPos.x); }
	}

	public static float nextGapDist
	{
		get { return Mathf.Max(0, nextGapPos.y - nextGapPos.x); }
	}

	public static float lastGapDist
	{
		get { return Mathf.Max(0, lastGapPos.y - lastGapPos.x); }
	}

	public static bool hasGapOnFront
	{
		get { return hasGap && !isCurWorldNoGap; }
	}

	/// <summary>
	/// A non-negative gapThreshold treats gaps no wider than it as absent; pass a negative value to
	/// skip that check. Example: gap (100, 160) with offset 10 contains any x in (90, 170), but a
	/// threshold of 60 makes it report false.
	/// </summary>
	public static bool IsInPrevGap(float xPos, float offset = 0, float gapThreshold = 0)
	{
		if(gapThreshold >= 0 && prevGapPos.y - prevGapPos.x <= gapThreshold)
		{
			return false;
		}

		return xPos > prevGapPos.x - offset && xPos < prevGapPos.y + offset;
	}

	public static bool IsInNextGap(float xPos, float offset = 0, float gapThreshold = 0)
	{
		if(gapThreshold >= 0 && nextGapPos.y - nextGapPos.x <= gapThreshold)
		{
			return false;
		}

		return xPos > nextGapPos.x - offset && xPos < nextGapPos.y + offset;
	}

	public static bool IsInLastGap(float xPos, float offset = 0, float gapThreshold = 0)
	{
		if(gapThreshold >= 0 && lastGapPos.y - lastGapPos.x <= gapThreshold)
		{
			return false;
		}

		return xPos > lastGapPos.x - offset && xPos < lastGapPos.y + offset;
	}

	/// <summary>
	/// Checks the three gaps in order and returns the end of the first one that strictly contains
	/// xPos; a point on a gap edge or outside every gap comes back unchanged. Example: 130 inside
	/// (100, 160) returns 160.
	/// </summary>
	public static float NextSafeSpawnPoint(float xPos)
	{
		if(xPos > prevGapPos.x && xPos < prevGapPos.y)
		{
			return prevGapPos.y;
		}

		if(xPos > nextGapPos.x && xPos < nextGapPos.y)
		{
			return nextGapPos.y;
		}

		if(xPos > lastGapPos.x && xPos < lastGapPos.y)
		{
			return lastGapPos.y;
		}

		return xPos;
	}

	/// <summary>
	/// Compares only against gap starts, so it expects prev, next and last gaps in increasing x.
	/// Example: prev start 100 and next start 500 make x 300 return landsHeights.y; with every gap
	/// at -1, any x of -1 or more returns w.
	/// </summary>
	public static float GetLandHeight(float xPos)
	{
		if(xPos < prevGapPos.x) return landsHeights.x;
		if(xPos < nextGapPos.x) return landsHeights.y;
		if(xPos < lastGapPos.x) return landsHeights.z;
		return landsHeights.w;
	}

	protected virtual void Awake()
	{
		// Whichever generator wakes last becomes the fallback instance.
		_instance = this;
	}

	public void Initialize()
	{
		// FixedUpdate calls this every step, so the flag keeps the setup to one run. ChangeWorld
		// with an empty name moves currLevel one step through worlds and resets rightBounds, which
		// is why beyondPosX is copied only afterwards.
		if(!inited)
		{
			mainCharacter = MainCharacter.go;
			isOneMesh     = ONE_MESH_LAND.Contains(curWorld);
			lands         = GameObject.Find("Lands");
			envSkyTransform = Camera.main.transform.Find("Sky");

			ChangeWorld(string.Empty);
			beyondPosX = rightBounds.x;
			inited = true;
		}
	}

	void FixedUpdate()
	{
		Initialize();

		// When pattern doesn't exist
		if(patterns == null || patterns.Length <= 1)
		{
			// A sequence with a single entry is handled like a missing one, so generation needs at
			// least two keys in patterns.
			Debug.LogError("@Landsgenerator--> FixedUpdate() --> patten sequence is null!");
			return;
		}

		// Generation pauses inside the blackhole and on the treadmill world, which DoTreadmill
		// handles on its own.
		if(mainCharacter && !isBlackhole && curWorld != "treadmill")
		{
			float mainCharacterPosX = mainCharacter.transform.position.x;

			if(flatMode == 0)
			{
				if(mainCharacterPosX > nextRetrivePosition)
				{
					// The first segment always uses the key "S". It matches no category letter, so
					// CreatePartenRandom loads the asset named "S" directly.
					if(isFirstLand)
					{
						// Start
						float length7 = CreatePartenRandom("S", rightBounds.x, true);
						if (length7 != 0){
							prePosition = rightBounds;
							rightBounds.x += length7;	
							retrivePosition = nextRetrivePosition;
							nextRetrivePosition = prePosition.x + 100;
						}

						// Cleared even when the start segment returned zero length, so a missing
						// start asset is not retried and the cycle through patterns begins next.
						isFirstLand = false;
						nextRightBounds = rightBounds;
					}
					else 
					{
						// The first character of each key picks the category list. A zero length
						// leaves bounds and threshold untouched, so the next step retries with the
						// following key.
						float length = CreatePartenRandom(patterns[pattern++ % patterns.Length], rightBounds.x, true);
						if (length != 0) {
							prePosition = rightBounds;
							rightBounds.x += length;
							retrivePosition = nextRetrivePosition;
							nextRetrivePosition = prePosition.x + 100;
							nextRightBounds = rightBounds;
						}
					}
				}
			}

			else
			{
				// Unlike normal mode, the first flat segment is built right away without waiting
				// for the threshold. flatPattern must hold at least one name here, and FlatStart
				// fills it only for the worlds it lists.
				if(isFirstLand)
				{
					// Start
					float length6 = CreatePartenRandom(flatPattern[UnityEngine.Random.Range(0, flatPattern.Count)],rightBounds.x, false);
					if (length6 != 0){
						prePosition = rightBounds;
						rightBounds.x += length6;
						retrivePosition = nextRetrivePosition;
						nextRetrivePosition = prePosition.x + 100;
					}

					isFirstLand = false;
					nextRightBounds = rightBounds;
				}
				if(mainCharacterPosX > nextRetrivePosition)
				{
					//Flat Mode
					float length2 = CreatePartenRandom(flatPattern[UnityEngine.Random.Range(0, flatPattern.Count)],rightBounds.x, false);
					if (length2 != 0)
					{
						prePosition = rightBounds;
						rightBounds.x += length2;
						retrivePosition = nextRetrivePosition;
						nextRetrivePosition = prePosition.x + 100;
						nextRightBounds = rightBounds;
					}
					// In endless mode one flat segment is the safe landing: FlatEnd then lowers
					// flatMode so normal patterns resume, unless a portal is open.
					if(endlessSafeLand)
					{
						FlatEnd();
						endlessSafeLand = false;
					}
				}
			}

			// Spawning one queued object per physics step spreads a segment's instantiation over
			// many frames; createPatternCoroutines fills this queue in sorted order.
			if(patternObjectsQueue.Count > 0)
			{
				PatternObject po = patternObjectsQueue.Dequeue();
				CreatePatternObject(po.position, po.bundleName, po.prefabName, po.angle, po.scale, po.poolName);
			}
			// Checks only the oldest entry per step. It is removed when the character is more than
			// 1300 units past it, otherwise re-queued at the back, so the queue rotates; null
			// transforms are dropped. Monsters go through MonsterLiteAI.DestroySelf only when
			// active, and entries with an empty pool name leave the queue without a despawn call.
			if(prePattern.Count > 50)
			{
				DespawnTarget tempDespawn = prePattern.Dequeue();
				Transform tf = tempDespawn.myTransform;
				if(tf != null)
				{
					if(MainCharacter.tf.position.x - tempDespawn.myTransform.position.x > 1300)
					{
						if(tempDespawn.poolName != "Monsters")
						{
							if(!string.IsNullOrEmpty(tempDespawn.poolName))
							{
								ObjectsGenerator.Despawn(tempDespawn.myTransform, tempDespawn.poolName);
							}
						}
						else if(tf.gameObject.activeSelf && tf.gameObject.GetComponent<MonsterLiteAI>() != null)
						{
							tf.gameObject.GetComponent<MonsterLiteAI>().DestroySelf();
						}
					}
					else
					{
						prePattern.Enqueue(tempDespawn);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns -1 for a name not in worlds.
	/// </summary>
	public static int GetWorldID(string world)
	{
		return worlds.IndexOf(world);
	}

	/// <summary>
	/// Example: "park" sits at index 2, so it counts as unlocked once maxLevel is 3 or more.
	/// </summary>
	public static bool IsUnlockedWorld(string world)
	{
		if(string.IsNullOrEmpty(world)) return false;
		int worldID = worlds.IndexOf(world);
		if(worldID >= 0)
		{
			return maxLevel >= worldID + 1;
		}
		return false;
	}

	/// <summary>
	/// True only for the most recently unlocked world, where maxLevel equals index plus one.
	/// </summary>
	public static bool IsNewUnlockedWorld(string world)
	{
		if(string.IsNullOrEmpty(world)) return false;
		int worldID = worlds.IndexOf(world);
		if(worldID >= 0)
		{
			return maxLevel == worldID + 1;
		}
		return false;
	}

	/// <summary>
	/// Ignores tf and returns the tracked right bound of the latest segment.
	/// </summary>
	protected Vector3 FindRightBoundary(Transform tf)
	{
		return nextRightBounds;
	}

	/// <summary>
	/// Top-right corner of the Floor child's renderer bounds with z zeroed; Vector3.zero when the
	/// child is absent.
	/// </summary>
	private Vector3 FindRightBoundaryPos(Transform tf)
	{
		Transform floor = tf.Find(FLOOR_MESH);
		if(floor != null)
		{
			Vector3 fpos = new Vector3(floor.renderer.bounds.max.x, floor.renderer.bounds.max.y, 0);
			return fpos;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Left edge of the Floor child's renderer bounds, or 0 when the child is absent.
	/// </summary>
	protected float FindLeftBoundary(Transform tf)
	{
		Transform floor = tf.Find(FLOOR_MESH);
		if(floor != null)
		{
			return floor.renderer.bounds.min.x;
		}
		return 0;
	}

	/// <summary>
	/// Left edge at the floor's top height, z zeroed; Vector3.zero when the child is absent.
	/// </summary>
	protected Vector3 FindLeftBoundaryPos(Transform tf)
	{
		Transform floor = tf.Find(FLOOR_MESH);
		if(floor != null)
		{
			Vector3 fpos = new Vector3(floor.renderer.bounds.min.x, floor.renderer.bounds.max.y, 0);
			return fpos;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Places a new road piece at the tracked right bound, at y 0.
	/// </summary>
	protected GameObject CreateNextLand(Transform landTrans, string landName)
	{
		float nextBoundX = FindRightBoundary(landTrans).x;
		GameObject nextLand = InstantiateLand(Vector3.right * nextBoundX);
		nextLand.name = landName;

		return nextLand;
	}

	protected GameObject InstantiateLand(Vector3 pos)
	{
		// The road prefab is loaded from the bundle named after the current world.
		return Instantiate(AssetBundleManager.LoadPrefab(curWorld, ROAD_NAME), pos, Quaternion.Euler(0, 0, 0)) as GameObject;
	}

	/// <summary>
	/// Order matters: DoPreChangeWorld runs before ChangeWorldData and so sees the outgoing world,
	/// while DoPostChangeWorld runs later and sees the incoming one. Lands, monsters, bridges,
	/// non-pooled objects and the despawn queue are cleared in between, so the next FixedUpdate
	/// starts fresh from startPosition.
	/// </summary>
	public string ChangeWorld(string selectedWorld = "", bool flash = true)
	{
		ObjectsGenerator.monsterLayerIndex = 0;
		patternObjectsQueue.Clear();
		preLoad.Clear();
		isBlackhole = false;

		// Emptying the category lists makes CreatePartenRandom fall back to loading pattern files
		// by name for the rest of endless play.
		if(endlessMode)
		{
			powerupPatternInfos.Clear(); 
			killPatternInfos.Clear();
			relaxPatternInfos.Clear();
			actionPatternInfos.Clear();
			MainCharacter.ss.UpdateFriendList();
		}
		flatMode          = 0;
		endlessDifficulty = 1;
		// Putting all bounds and thresholds at startPosition, with isFirstLand set, makes the next
		// FixedUpdate build the start segment at once wherever the character is.
		nextPosition      = startPosition;
		prePosition       = startPosition;
		rightBounds       = startPosition;
		nextRightBounds   = startPosition;
		retrivePosition   = startPosition.x;
		nextRetrivePosition = startPosition.x;
		pattern           = 0;
		isFirstLand       = true;

		if(TimeManager.instance != null)
		{
			TimeManager.instance.ResetTimeScale();
		}

		DoPreChangeWorld();
		landsHeights = Vector4.zero;
		DespawnEverythingPreChangeWorld();		
		ChangeWorldData(selectedWorld);
		isOneMesh = ONE_MESH_LAND.Contains(curWorld);
		if(landsList.Count > 0)
		{
			landsList.Clear();
			ObjectsGenerator.DespawnAll("Lands");
		}
		
		GameObject lands = GameObject.Find("Lands");
		if(lands != null)
		{
			Transform parentTransform = lands.transform;
			foreach(Transform t in parentTransform)
			{
				ObjectsGenerator.Despawn(t, "Lands");
			}
		}

		GameObject monstersPool = GameObject.Find("MonstersPool");
		if(monstersPool != null)
		{
			Transform parentTransform = monstersPool.transform;
			foreach(Transform t in parentTransform)
			{
				// Springboard generates on "Monsters" pool.
				if(t.name.Contains("Springboard"))
				{
					ObjectsGenerator.RemoveSpawned(t, "Monsters");
				}
				else
				{
					ObjectsGenerator.Despawn(t, "Monsters");
				}
			}
		}

		if(isOneMesh)
		{
			// Only one-mesh worlds change the cap here; other worlds keep whatever landsSize
			// already was.
			landsSize = 5;
		}

		if(flash)
		{
			DoFlash();
		}

		MainCharacter.bc.DoBoostJump(10, 0);
		if(curWorld != "treadmill")
		{
			GameCamera.instance.ResetGameCamera();
			GameCamera.instance.ResetGameCamera(false);
			PetAI.RepositionHeight();
		}
		else
		{
			StartCoroutine(DoTreadmill());
			PetAI.ToggleAllFollowTarget(true);
		}

		MissionManager.DoMission(MissionExcuteKeyword.VisitedLocation, curWorld);
		DoPostChangeWorld();
		
		ResetBridge();
		ClearNonPoolObj();

		// The queue is emptied without despawning, so anything still listed is no longer checked
		// by FixedUpdate.
		while(prePattern.Count > 0)
		{
			prePattern.Dequeue();
		}

		// Endless play picks the sky from the world name; stage play uses the stage's own sky
		// name.
		if(GameManager.isEndlessMode)
		{
			ChangeSkyByWorld();
		}
		else
		{
			ChangeSky();
		}

		// In endless mode this continues into EndlessChangePattern, which draws a world again from
		// ship, desert and graveyard and repeats most of the resets above.
		if (endlessMode)
		{
			List<string> selectWorld = new List<string>{ "ship", "desert", "graveyard"};
			EndlessChangePattern(selectWorld);
		}


		return curWorld;
	}

	/// <summary>
	/// Picks a random world other than the current one, moves the start 150 units behind the
	/// character, clears pools and rebuilds the endless pattern sequence and monster pool. Because
	/// _curWorld is set before DoPreChangeWorld, both world hooks here see the new world. The
	/// chosen list must hold at least one world other than _curWorld, or the draw loop cannot end.
	/// </summary>
	public string EndlessChangePattern(List<string> selectWorld = null) {
		ObjectsGenerator.monsterLayerIndex = 0;
		endlessMode = true;
		endlessCounter = 0;
		if(selectWorld == null || selectWorld.Count < 1)
		{
			int index = UnityEngine.Random.Range (0, valid_worlds.Count);
			while (_curWorld == valid_worlds[index]) {
				index = UnityEngine.Random.Range (0, valid_worlds.Count);
			}
			_curWorld = valid_worlds[index];

		}

		else
		{
			int index = UnityEngine.Random.Range (0, selectWorld.Count);
			while (_curWorld == selectWorld[index]) {
				index = UnityEngine.Random.Range (0, selectWorld.Count);
			}
			_curWorld = selectWorld[index];
		}

		DoPreChangeWorld();
		
		landsHeights = Vector4.zero;
		
		// The new start is 150 units behind the character and the threshold sits at the same x, so
		// the very next FixedUpdate lays a segment.
		nextPosition      = new Vector3(MainCharacter.tf.position.x - 150.0f, 0, 0);
		prePosition       = nextPosition;
		rightBounds       = nextPosition;
		nextRightBounds   = nextPosition;
		nextRetrivePosition  = nextPosition.x;
		pattern                 = 0;

		DespawnEverythingPreChangeWorld();
		ObjectsGenerator.DespawnAll("Loots");
		ChangeWorldData(curWorld);
		isOneMesh = ONE_MESH_LAND.Contains(curWorld);
		if(landsList.Count > 0)
		{
			landsList.Clear();
			ObjectsGenerator.DespawnAll("Lands");
		}
		GameObject lands = GameObject.Find("Lands");
		if(lands != null)
		{
			Transform parentTransform = lands.transform;
			foreach(Transform t in parentTransform)
			{
				ObjectsGenerator.RemoveSpawned(t, "Lands");
			}
		}
		VehicleAI.KillAllVehicles();
		if (!isOneMesh) {
			landsSize = 20;
		} else {
			landsSize = 5;
		}
		DoFlash();
		MainCharacter.bc.DoBoostJump(10, 0);

		if(curWorld != "treadmill")
		{
			GameCamera.instance.ResetGameCamera();
			GameCamera.instance.ResetGameCamera(false);
			PetAI.RepositionHeight();
		}
		else
		{
			StartCoroutine(DoTreadmill());
			PetAI.ToggleAllFollowTarget(true);
		}

		ChangeSkyByWorld();

		MissionManager.DoMission(MissionExcuteKeyword.VisitedLocation, curWorld);
		DoPostChangeWorld();

		ResetBridge();

		// Each listed world gets endlessCount keys: even slots pick a pattern or powerup file at
		// 50/50, odd slots an action or kill file. Example: with a count of 4 the result
		// alternates pattern-or-powerup, action-or-kill twice. Worlds outside these cases keep the
		// previous patterns.
		switch (curWorld) {
		
		case "city":
			string[] cityPatterns = new string [EndlessModeDatabase.endlessCount];
			for (int i = 0; i < EndlessModeDatabase.endlessCount; i++) {
				if (i%2==0)
				{
					if(UnityEngine.Random.value<0.5)
					{
						cityPatterns[i] = EndlessModeDatabase.cityPattern[UnityEngine.Random.Range(0,EndlessModeDatabase.cityPattern.Length)];
					}else{
						cityPatterns[i] = EndlessModeDatabase.cityPowerup[UnityEngine.Random.Range(0,EndlessModeDatabase.cityPowerup.Length)];
					}
				}
				else
				{
					if(UnityEngine.Random.value<0.5)
					{
						cityPatterns[i] = EndlessModeDatabase.cityAction[UnityEngine.Random.Range(0,EndlessModeDatabase.cityAction.Length)];
					}
					else
					{
						cityPatterns[i] = EndlessModeDatabase.cityKill[UnityEngine.Random.Range(0,EndlessModeDatabase.cityKill.Length)];
					}
				}
			}
			patterns = cityPatterns;
			break;
		case "park":
			string[] parkPatterns = new string [EndlessModeDatabase.endlessCount];
			for (int i = 0; i < EndlessModeDatabase.endlessCount; i++) {
				if (i%2==0)
				{
					if(UnityEngine.Random.value<0.5)
					{
						parkPatterns[i] = EndlessModeDatabase.parkPattern[UnityEngine.Random.Range(0,EndlessModeDatabase.parkPattern.Length)];
					}else{
						parkPatterns[i] = EndlessModeDatabase.parkPowerup[UnityEngine.Random.Range(0,EndlessModeDatabase.parkPowerup.Length)];
					}
				}
				else
				{
					if(UnityEngine.Random.value<0.5)
					{
						parkPatterns[i] = EndlessModeDatabase.parkAction[UnityEngine.Random.Range(0,EndlessModeDatabase.parkAction.Length)];
					}
					else
					{
						parkPatterns[i] = EndlessModeDatabase.parkKill[UnityEngine.Random.Range(0,EndlessModeDatabase.parkKill.Length)];
					}
				}
			}
			patterns = parkPatterns;
			break;
		case "desert":
			string[] desertPattens = new string [EndlessModeDatabase.endlessCount];
			for (int i = 0; i < EndlessModeDatabase.endlessCount; i++) {
				if (i%2==0)
				{
					if(UnityEngine.Random.value<0.5)
					{
						desertPattens[i] = EndlessModeDatabase.desertPattern[UnityEngine.Random.Range(0,EndlessModeDatabase.desertPattern.Length)];
					}else{
						desertPattens[i] = EndlessModeDatabase.desertPowerup[UnityEngine.Random.Range(0,EndlessModeDatabase.desertPowerup.Length)];
					}
				}
				else
				{
					if(UnityEngine.Random.value<0.5)
					{
						desertPattens[i] = EndlessModeDatabase.desertAction[UnityEngine.Random.Range(0,EndlessModeDatabase.desertAction.Length)];
					}
					else
					{
						desertPattens[i] = EndlessModeDatabase.desertKill[UnityEngine.Random.Range(0,EndlessModeDatabase.desertKill.Length)];
					}
				}
			}
			patterns = desertPattens;
			break;
		case "ship":
			string[] shipPatterns = new string [EndlessModeDatabase.endlessCount];
			for (int i = 0; i < EndlessModeDatabase.endlessCount; i++) {
				if (i%2==0)
				{
					if(UnityEngine.Random.value<0.5)
					{
						shipPatterns[i] = EndlessModeDatabase.shipPattern[UnityEngine.Random.Range(0,EndlessModeDatabase.shipPattern.Length)];
					}else{
						shipPatterns[i] = EndlessModeDatabase.shipPowerup[UnityEngine.Random.Range(0,EndlessModeDatabase.shipPowerup.Length)];
					}
				}
				else
				{
					if(UnityEngine.Random.value<0.5)
					{
						shipPatterns[i] = EndlessModeDatabase.shipAction[UnityEngine.Random.Range(0,EndlessModeDatabase.shipAction.Length)];
					}
					else
					{
						shipPatterns[i] = EndlessModeDatabase.shipKill[UnityEngine.Random.Range(0,EndlessModeDatabase.shipKill.Length)];
					}
				}
			}
			patterns = shipPatterns;
			break;
		case "graveyard":
			string[] graveyardPatterns = new string [EndlessModeDatabase.endlessCount];
			for (int i = 0; i < EndlessModeDatabase.endlessCount; i++) {
				if (i%2==0)
				{
					if(UnityEngine.Random.value<0.5)
					{
						graveyardPatterns[i] = EndlessModeDatabase.graveyardPattern[UnityEngine.Random.Range(0,EndlessModeDatabase.graveyardPattern.Length)];
					}else{
						graveyardPatterns[i] = EndlessModeDatabase.graveyardPowerup[UnityEngine.Random.Range(0,EndlessModeDatabase.graveyardPowerup.Length)];
					}
				}
				else
				{
					if(UnityEngine.Random.value<0.5)
					{
						graveyardPatterns[i] = EndlessModeDatabase.graveyardAction[UnityEngine.Random.Range(0,EndlessModeDatabase.graveyardAction.Length)];
					}
					else
					{
						graveyardPatterns[i] = EndlessModeDatabase.graveyardKill[UnityEngine.Random.Range(0,EndlessModeDatabase.graveyardKill.Length)];
					}
				}
			}
			patterns = graveyardPatterns;
			break;
		case "lab":
			string[] labPatterns = new string [EndlessModeDatabase.endlessCount];
			for (int i = 0; i < EndlessModeDatabase.endlessCount; i++) {
				if (i%2==0)
				{
					if(UnityEngine.Random.value<0.5)
					{
						labPatterns[i] = EndlessModeDatabase.labPattern[UnityEngine.Random.Range(0,EndlessModeDatabase.labPattern.Length)];
					}else{
						labPatterns[i] = EndlessModeDatabase.labPowerup[UnityEngine.Random.Range(0,EndlessModeDatabase.labPowerup.Length)];
					}
				}
				else
				{
					if(UnityEngine.Random.value<0.5)
					{
						labPatterns[i] = EndlessModeDatabase.labAction[UnityEngine.Random.Range(0,EndlessModeDatabase.labAction.Length)];
					}
					else
					{
						labPatterns[i] = EndlessModeDatabase.labKill[UnityEngine.Random.Range(0,EndlessModeDatabase.labKill.Length)];
					}
				}
			}
			patterns = labPatterns;
			break;

		default:
			break;
		}
		// Starts a flat stretch; FixedUpdate ends it after one flat segment because
		// endlessSafeLand is set.
		EndlessSafe();
		// ChangeWorld resets this to 1 before arriving here, so a fresh change yields 2; calls
		// from DoTreadmill keep raising it from its current value.
		endlessDifficulty = endlessDifficulty + 1;
		List<string> MonsterPool = new List<string>();
		List<string> MonsterPoolA = new List<string>();

		foreach (KeyValuePair<string,MonsterStats> kv in MonsterDatabase.monsters)
		{
			// Integer division picks the monster level. Example: monsterLevelInc 2 and difficulty
			// 5 select level-2 monsters; monsters already in the current pool are skipped.
			if(kv.Value.level == endlessDifficulty/EndlessModeDatabase.monsterLevelInc && !EndlessModeDatabase.endlessMonsterPool.Exists( element => element == kv.Key))
			{ 
				MonsterPool.Add(kv.Key);
			}
		}

		// Picks up to monsterKinds candidates; fewer candidates give a smaller pool.
		for(int i = 0; i < EndlessModeDatabase.monsterKinds && MonsterPool.Count > 0; i++)
		{
			int r = UnityEngine.Random.Range(0,MonsterPool.Count);
			MonsterPoolA.Add(MonsterPool[r]);
			MonsterPool.RemoveAt(r);

		}
		// With no candidates the previous pool stays in place.
		if (MonsterPoolA != null && MonsterPoolA.Count>0)
			EndlessModeDatabase.endlessMonsterPool = MonsterPoolA;
		
		CharacterManager.DoChangeWorldSkill(3);
		// From difficulty 3 on, a random event is fired 8 seconds later.
		if(endlessDifficulty > 2) StartCoroutine(CreateEndlessEvent());

		if (MainCharacter.bc.walkSpeed < 300)
		{
			MainCharacter.ss.SpeedUp();
		}
		return curWorld;
	}

	protected void DoPreChangeWorld()
	{
		// The moon and sea cases here are the exact inverse of those in DoPostChangeWorld (gravity
		// +500 and jumpHeight -20 for moon; gravity 750, jumpHeight +14 and jumpCountBuff -999999
		// for sea). The night mask is shown only while curWorld is graveyard.
		switch(curWorld)
		{
			case "moon":
				MainCharacter.bc.gravity  += 500;
				MainCharacter.bc.jumpHeight -= 20;
				break;
			case "sea":
				ObjectsGenerator.instance.propsChance = 0.3f;
				MainCharacter.bc.gravity = 750.0f;
				BuffManager.jumpCountBuff -= 999999;
				MainCharacter.bc.jumpHeight += 14;
				break;
			case "graveyard":
				UIGamePlay.instance.transform.Find("Camera/NightMask").gameObject.SetActive(true);
				break;
			default:
				UIGamePlay.instance.transform.Find("Camera/NightMask").gameObject.SetActive(false);
				break;
		}
	}

	public void DoPostChangeWorld()
	{
		switch(curWorld)
		{
			case "moon":
				MainCharacter.bc.gravity  -= 500;
				MainCharacter.bc.jumpHeight += 20;
				break;
			case "sea":
				MainCharacter.bc.jumpHeight -= 14;
				MainCharacter.bc.gravity = 250.0f;
			// Sea also lifts the character to y 15.
			MainCharacter.tf.position = new Vector3(MainCharacter.tf.position.x, 15, 0);
				BuffManager.jumpCountBuff += 999999;
				break;
		}
	}

	public void CreateSeaLand()
	{
		// Spawns a large wave prop 50 units ahead of the character at y 0.
		ObjectsGenerator.instance.GenerateProp ((Vector3.right * (MainCharacter.tf.position.x + 50)), "Sea Wave Large");
	}

	/// <summary>
	/// Moves the character to the origin on a temporary treadmill road with speed buff zeroed,
	/// keeping its old x for later. It polls the world every 0.5 s for 25 rounds, about 12.5 s; if
	/// the world changes meanwhile it only resets the speed buff. Otherwise it restores the
	/// position, destroys the road and switches to a random endless world.
	/// </summary>
	protected IEnumerator DoTreadmill()
	{
		GameCamera.instance.CameraCenterPlayer();
		GameObject treadmillLand = ObjectsGenerator.InstantiateObject(Vector3.zero, "treadmill", ROAD_NAME, Vector3.zero, Vector3.zero);
		BuffManager.speedBuff = 0.0f;
		Vector3 pos = MainCharacter.tf.position;
		MainCharacter.tf.position = Vector3.zero;
		pos.y = 0;
		if(curWorld != "treadmill")
		{
			BuffManager.ResetSpeedBuff();
			yield break;
		}
		for(int i = 0; i < 25; i++)
		{
			if(curWorld != "treadmill")
			{
				BuffManager.ResetSpeedBuff();
				yield break;
			}
			yield return new WaitForSeconds(0.5f);
		}
		MainCharacter.tf.position = pos;
		GameObject.Destroy(treadmillLand);
		EndlessChangePattern();
		BuffManager.ResetSpeedBuff();
	}

	public void ChangeBlackHoleSky()
	{
		ChangeSkyByName("Blackhole");
	}

	public void ChangeSkyByWorld()
	{
		// Lowercased world names map to sky prefab names; names not listed, such as city, park and
		// ship, fall to MorningSky.
		string skyName = curWorld.ToLower();
		switch(skyName)
		{
			case "hell":
				skyName = "RedSky";
				break;
			case "treadmill":
				skyName = "TreadmillBG";
				break;
			case "blackhole":
				skyName = "Blackhole";
				break;
			case "ended":
				skyName = "EndingBG";
				break;
			case "stadium":
				skyName = "Stadium";
				break;
			case "graveyard":
				skyName = "NightSky";
				break;
			case "moon":
				skyName = "Galaxy";
				break;
			case "sea":
				skyName = "SeaSky";
				break;
			case "lab":
				skyName = "Lab";
				break;
			case "desert":
				skyName = "DuskSky";
				break;
			case "boss":
				skyName = "BossSky";
				break;
			default:
				skyName = "MorningSky";
				break;
		}
		ChangeSkyByName(skyName);
	}

	public void ChangeSky()
	{
		ChangeSkyByName(StageManager.currentStage.skyName);
	}

	/// <summary>
	/// Unknown sky names fall back to MorningSky. Existing children of the sky transform are
	/// destroyed before the new sky is placed at local z 500. When no sky transform is known yet,
	/// it takes the camera's skyTF and retries once through this method, so that transform must be
	/// set.
	/// </summary>
	public void ChangeSkyByName(string skyName, bool forMenu = false)
	{
		string name = "MorningSky";
		if(StageDatabase.IsSkyNameExist(skyName))
		{
			name = skyName;
		}

		if(envSkyTransform != null)
		{
			foreach(Transform t in envSkyTransform)
			{
				GameObject.Destroy(t.gameObject);
			}
			GameObject prefab = AssetBundleManager.LoadSky(name);
			if(prefab != null)
			{
				GameObject sky = Instantiate(prefab, new Vector3(0, 0, 500), Quaternion.identity) as GameObject;
				sky.transform.parent = envSkyTransform;
				currentSky = sky.transform;
				if(forMenu) sky.transform.localRotation = Quaternion.identity;
				sky.transform.localPosition = new Vector3(0, 0, 500);
				sky.transform.localEulerAngles = Vector3.zero;
			}
		}
		else
		{
			envSkyTransform = GameCamera.instance.skyTF;
			ChangeSkyByName(name);
		}
	}
	
	/// <summary>
	/// 1 gives MorningSky, 2 DuskSky and any other value NightSky. It does nothing without a sky
	/// transform, and unlike ChangeSkyByName it sets the world position before parenting and leaves
	/// the local transform as parenting makes it.
	/// </summary>
	public void ChangeSky(int l)
	{
		if(envSkyTransform != null)
		{
			foreach(Transform t in envSkyTransform)
			{
				GameObject.Destroy(t.gameObject);
			}

			string name;
			if(l==1){name = "MorningSky";}
			else if (l == 2){name = "DuskSky";}else{name = "NightSky";}

			GameObject prefab = AssetBundleManager.LoadSky(name);
			if(prefab != null)
			{
				GameObject sky = Instantiate(prefab, new Vector3(0, 0, 500), Quaternion.identity) as GameObject;
				sky.transform.parent = envSkyTransform;
				currentSky = sky.transform;
			}
		}
	}

	public void ResetEnvironment()
	{
		if(currentBG != null)
		{
			currentBG.gameObject.SetActive(false);
		}
		if(currentFG != null)
		{
			currentFG.gameObject.SetActive(false);
		}
	}

	public virtual void ToBlackhole()
	{
		// Setting this stops FixedUpdate from laying segments. Random.Range(1, 4) on ints picks
		// one of the loot files 1 to 3, built at x -8000, far from the normal track.
		isBlackhole = true;
		DoFlash();
		ChangeSkyByName("NightSky");
		CreateParten("blackholeLoots" + UnityEngine.Random.Range(1, 4), -8000);
	}

	public virtual void LeaveBlackhole()
	{
		DoFlash();
		isBlackhole = false;
		// ChangeSky restores the current stage's sky; bridges then show for 5 seconds before
		// flashing out.
		ChangeSky();
		ToggleBridgeCoroutinTwo(5.0f);
		ObjectsGenerator.instance.coinsOnly = false;
	}

	protected virtual void ChangeWorldData(string selectedWorld = "")
	{
		// An empty name steps currLevel forward and wraps from the last index, 12, back to 0. A
		// named world sets currLevel to its index, which is -1 for a name not in worlds.
		if(selectedWorld == string.Empty)
		{
			if(worlds.Count - 1 == currLevel)
			{
				currLevel = 0;
			}
			else
			{
				currLevel ++;
			}
			curWorld  = worlds[currLevel];
		}
		else
		{
			currLevel = worlds.IndexOf(selectedWorld);
			curWorld  = selectedWorld;
		}

		isCurWorldNoGap       = WORLDS_NO_GAP.Contains(curWorld);
		isCurWorldNoHeightShift = WORLDS_NO_HEIGHTSHIFT.Contains(curWorld);
	}
	
	public void DoFlash()
	{
		// The overlay snaps to full opacity, holds 0.5 s, then fades out over 0.3 s.
		UIGamePlay.worldChangeFlashGO.GetComponent<UISprite>().alpha = 1;
		UITweener tween = TweenColor.Begin(UIGamePlay.worldChangeFlashGO, 0.3f, new Color(1, 1, 1, 0));
		tween.delay = 0.5f;
	}

	public void FadeToBlack()
	{
		// Same as DoFlash but holds for 3 s; the overlay's collider stays on for 3.3 s, covering
		// the hold and the fade.
		UIGamePlay.worldChangeFlashGO.GetComponent<UISprite>().alpha = 1;
		StartCoroutine(ToggleFlashCollider(3.3f));
		UITweener tween = TweenColor.Begin(UIGamePlay.worldChangeFlashGO, 0.3f, new Color(1, 1, 1, 0));
		tween.delay = 3f;
	}

	private IEnumerator ToggleFlashCollider(float time)
	{
		UIGamePlay.worldChangeFlashGO.collider.enabled = true;
		yield return new WaitForSeconds(time);
		UIGamePlay.worldChangeFlashGO.collider.enabled = false;
	}

	public void ChangeToPreviousWorld()
	{
		currLevel--;
		// Clamped at the first world; the change is made without a flash.
		currLevel = currLevel < 0 ? 0 : currLevel;
		curWorld = worlds[currLevel];
		ChangeWorld(curWorld, false);
	}

	/// <summary>
	/// Reuses the oldest bridge only when it is more than 300 units behind the character, after
	/// dropping destroyed entries from the front; otherwise it instantiates a new one. Width is
	/// scale times 5 with height 20, and each call lowers the collider centre by another 2, so the
	/// shift adds up on reused bridges.
	/// </summary>
	private void CreateBridge(Vector3 start, Vector3 end)
	{
		Vector3 position   = Vector3.zero;
		float   angle      = 0.0f;
		float   scale      = 1;
		Transform bridgeTransform = null;
		while(bridgeList.Count > 0 && bridgeList[0] == null)
		{
			bridgeList.RemoveAt(0);
		}
		if(bridgeList.Count > 0)
		{
			if(bridgeList[0].position.x + 300 < MainCharacter.tf.position.x)
			{
				bridgeTransform = bridgeList[0];
				bridgeList.RemoveAt(0);
			}
			else
			{
				bridge          = Instantiate(AssetBundleManager.LoadPrefab("Bridge"), position, Quaternion.Euler(0, 0, 0)) as GameObject;
				bridgeTransform = bridge.transform;
			}
		}
		else
		{
			bridge          = Instantiate(AssetBundleManager.LoadPrefab("Bridge"), position, Quaternion.Euler(0, 0, 0)) as GameObject;
			bridgeTransform = bridge.transform;
		}
		
		if(bridgeTransform == null)
		{
			Debug.LogError("=> Bridge error: Can't create new bridge object.");
			return;
		}
		
		// When GetLadderTransform returns early, position, angle and scale keep their defaults of
		// origin, 0 and 1.
		GetLadderTransform(ref position, ref angle, ref scale, bridgeTransform.gameObject, start, end);
		bridgeTransform.position = position;
		bridgeTransform.eulerAngles = new Vector3(0, 0, angle);

		bridgeTransform.GetComponent<tk2dTiledSprite>().dimensions = new Vector2(scale * 5, 20);

		bridgeTransform.GetComponent<BoxCollider>().center += Vector3.down * 2;

		if(!bridgeList.Contains(bridgeTransform))
		{
			bridgeList.Add(bridgeTransform);
		}

		if(_bridgeToken == 0)
		{
			bridgeTransform.gameObject.SetActive(false);
		}
		else
		{
			bridgeTransform.gameObject.SetActive(true);
		}
	}

	private void EnableBridge()
	{
		foreach(Transform t in bridgeList)
		{
			if(t != null)
			{
				t.gameObject.SetActive(true);
			}
		}
	}

	private IEnumerator DelayActiveBridge(float waitTimes, Transform t)
	{
		yield return new WaitForSeconds(waitTimes);
		t.gameObject.SetActive(true);
	}

	public void DisableBridge()
	{
		if(bridgeList.Count > 0)
		{
			foreach(Transform bridge in bridgeList)
			{
				if(bridge == null)
				{
					continue;
				}

				// A bridge stays visible while the character is between 400 units before and 200
				// units after its x.
				if(bridge.gameObject.activeSelf && !IsBoyOnBridge(bridge))
				{
					bridge.gameObject.SetActive(false);
				}
			}
		}
	}

	public void ResetBridge()
	{
		// Breaks the running toggle coroutine by its ID and destroys every bridge, so none survive
		// into the next world.
		TTMonoBehaviour.instance.BreakAll(bridgeCoroutinID);
		_bridgeToken = 0;
		DisableBridge_Enforce();
	}

	public void AddNonPoolObj(GameObject thisObj)
	{
		nonPoolObjects.Add(thisObj);
	}

	public void ClearNonPoolObj()
	{
		// Objects spawned outside any pool are destroyed here because pool despawning never
		// reaches them.
		foreach(GameObject thisObj in nonPoolObjects)
		{
			GameObject.Destroy(thisObj);
		}
		nonPoolObjects.Clear();
	}

	public void DisableBridge_Enforce()
	{
		if(bridgeList.Count > 0)
		{
			foreach(Transform bridge in bridgeList)
			{
				if(bridge != null)
				{
					GameObject.Destroy(bridge.gameObject);
				}
			}
		}
		bridgeList.Clear();
	}

	private bool IsBoyOnBridge(Transform bridge)
	{
		Vector3 playerPos = MainCharacter.tf.position;
		float bridgePos   = bridge.position.x;
		// Example: a bridge at x 1000 counts as occupied for character x strictly between 600 and
		// 1200.
		if(playerPos.x > bridgePos - 400 && playerPos.x < bridgePos + 200)
		{
			return true;
		}
		return false;
	}

	private bool IsBoyOnBridge(Transform bridge, float offset)
	{
		// Symmetric window. Example: offset 100 around x 1000 covers 900 to 1100, exclusive.
		Vector3 playerPos = MainCharacter.tf.position;
		float bridgePos   = bridge.position.x;
		if(playerPos.x > bridgePos - offset && playerPos.x < bridgePos + offset)
		{
			return true;
		}
		return false;
	}

	public void ToggleBridge(bool isToggle)
	{
		if(isToggle)
		{
			// The token is set first so bridges created while the toggle lasts match the visible
			// ones.
			_bridgeToken = 1;
			foreach(Transform t in bridgeList)
			{
				t.gameObject.SetActive(true);
			}
			return;
		}

		_bridgeToken = 0;
		foreach(Transform t in bridgeList)
		{
			t.gameObject.SetActive(false);
		}
	}

	public IEnumerator ToggleBridgeIEnumerator(float duration)
	{
		// Bridges show for the given duration, flash for 2 seconds, then hide 2.05 s later, just
		// after the 1.8 s of flashing has ended.
		ToggleBridge(true);
		yield return new WaitForSeconds(duration);
		
		foreach(Transform bridge in bridgeList)
		{
			if(bridge != null && bridge.gameObject.activeSelf)
			{
				StartCoroutine(Flashing(2, bridge.gameObject));
			}
		}
		yield return new WaitForSeconds(2.05f);
		ToggleBridge(false);

	}

	public IEnumerator Flashing(float t, GameObject ob)
	{
		if(ob == null || !ob.activeSelf) yield break;
		// Example: t = 2 gives 6 flashes of 0.3 s each (0.15 s dim at alpha 0.2, 0.15 s white),
		// 1.8 s in total.
		int flashes = (int)(t / 0.3f);
		var srs = ob.GetComponentsInChildren<tk2dTiledSprite>();
		for(int i = 0; i < flashes; i++)
		{
			foreach (var sr in srs) {
				sr.color = new Color(1, 1, 1, 0.2f);
			}
			yield return new WaitForSeconds(0.15f);
			foreach (var sr in srs) {
				sr.color = Color.white;
			}
			yield return new WaitForSeconds(0.15f);
		}
	}

	public void ToggleBridgeCoroutinTwo(float duration)
	{
		// Runs through TTMonoBehaviour under bridgeCoroutinID so ResetBridge can break it.
		TTMonoBehaviour.instance.StartCoroutine(ToggleBridgeIEnumerator(duration), bridgeCoroutinID, duration, true);
	}

	public void ResetBridgeToken()
	{
		_bridgeToken = 0;
	}

	/// <summary>
	/// Extends the span so the bridge overlaps both ends, then returns the midpoint, a signed angle
	/// and the length. Level ends get 5 extra units on each side, and a level span whose end is not
	/// right of the start returns without writing. A rising span starts 40 units further left, a
	/// falling one ends 40 further right, and both ends drop 1 unit.
	/// </summary>
	private void GetLadderTransform(ref Vector3 position, ref float angle, ref float scale, GameObject bridgeGo, Vector3 start, Vector3 end)
	{
		Vector3 tempStart = start;
		Vector3 tempEnd   = end; 

		if(tempEnd.y == tempStart.y)
		{
			if(tempEnd.x > tempStart.x)
			{
				tempStart = tempStart - Vector3.right * 5;
				tempEnd   = tempEnd + Vector3.right * 5;
			}
			else
			{
				return;
			}
		}
		else if(tempEnd.y > tempStart.y)
		{
			if(tempEnd.x < tempStart.x)
			{
				tempStart = new Vector3(tempEnd.x - 40, tempStart.y, tempStart.z);
			}
			else
			{
				tempStart = tempStart - Vector3.right * 40;
			}
		}
		else
		{
			if(tempEnd.x < tempStart.x)
			{
				tempEnd = new Vector3(tempStart.x + 40, tempEnd.y, tempEnd.z);
			}
			else
			{
				tempEnd   = tempEnd + Vector3.right * 40;
			}
		}
		tempEnd   = tempEnd - Vector3.up * 1;
		tempStart = tempStart - Vector3.up * 1;

		// Example: start (0,0), end (100,50) rises, so start becomes (-40,-1) and end (100,49);
		// the midpoint is (30,24), the angle about 19.65 degrees and the scale about 148.66.
		Vector3 middlePoint = (tempEnd + tempStart) * 0.5f;
		angle               = Vector3.Angle(Vector3.right, (tempEnd - tempStart).normalized);
		// Vector3.Angle is unsigned, so descending spans are negated here.
		if(tempEnd.y < tempStart.y)
		{
			angle = -angle;
		}

		position = middlePoint;
		scale    = (tempEnd - tempStart).magnitude;
	}
	
	protected virtual void DespawnEverythingPreChangeWorld()
	{
		ObjectsGenerator.DespawnAll("Miniboss");
		ObjectsGenerator.DespawnAll("Objects");
		MonsterAI.KillAllMonsters(true, true);
	}

	public virtual void ResetToCity()
	{
		currLevel = 0;
		curWorld = "city";
		ChangeWorld("city", false);
	}

	public void Reset()
	{
		// Only these fields are reset; thresholds, the pattern index and isFirstLand keep their
		// values.
		nextWorld = false;
		landsGenerated     = 0;
		nextPosition       = startPosition;
		rightBounds        = startPosition;
		nextRightBounds    = startPosition;
		prevLifeBottlePosX = -1;
	}

	/// <summary>
	/// The maxLevel setter saves the new value to PlayerPrefs at once.
	/// </summary>
	[ContextMenu("UnlockNextWorld")]
	public void UnlockNextWorld()
	{
		maxLevel ++;
		PrintUnlockedWorlds();
	}

	[ContextMenu("PrintUnlockedWorlds")]
	public void PrintUnlockedWorlds()
	{
		string s = "Unlocked worlds: ";
		// Lists the first maxLevel worlds.
		for(int i=0; i<worlds.Count; i++)
		{
			if(i + 1 > maxLevel)
				break;
			s += worlds[i] + "|";
		}
		Debug.Log(s);
	}

	[ContextMenu("PrintPrevGapPos")]
	public void PrintPrevGapPos()
	{
		Debug.Log(prevGapPos);
	}

	[ContextMenu("PrintNextGapPos")]
	public void PrintNextGapPos()
	{
		Debug.Log(nextGapPos);
	}

	[ContextMenu("PrintLastGapPos")]
	public void PrintLastGapPos()
	{
		Debug.Log(lastGapPos);
	}

	[ContextMenu("PrintLandsHeights")]
	public void PrintLandsHeights()
	{
		Debug.Log(landsHeights);
	}

	[ContextMenu("PrintLandsGenerated")]
	public void PrintLandsGenerated()
	{
		Debug.Log(landsGenerated);
	}

	[ContextMenu("PrintHasGapOnFront")]
	public void PrintHasGapOnFront()
	{
		Debug.Log("hasGap: " + hasGap + " | isCurWorldNoGap: " + isCurWorldNoGap);
	}

	[ContextMenu("IncreaseLandsGapStep")]
	public void IncreaseLandsGapStep()
	{
		// Adds 10 to the landsGenerated counter.
		landsGenerated += 10;
	}

	/// <summary>
	/// With one mesh, a single piece is spawned and the cursor moves by the floor collider's right
	/// edge minus the piece's x. Otherwise a start piece and length body pieces are laid each size
	/// apart. The end piece then goes at the last body position, and its collider's right edge is
	/// returned with the input y and z. Either way the oldest pieces are despawned down to
	/// landsSize.
	/// </summary>
	public Vector3 CreateRoad(int length, Vector3 startPosition, Queue<GameObject> list, bool isOne) {
		Vector3 st = startPosition;
		if (isOne)
		{
			GameObject g = ObjectsGenerator.GenerateObject (st, LandsGenerator.curWorld, "floorWIthBG_Lands", new Vector3 (), new Vector3 (), "Lands");
			list.Enqueue (g);
			st.x += g.transform.Find (FLOOR_MESH).collider.bounds.max.x- g.transform.position.x; 
			if (list.Count > landsSize) {
				while (list.Count > landsSize) {
					ObjectsGenerator.Despawn (list.Dequeue ().transform, "Lands");
				}
			}
			return st;
		}

		Transform go = body.transform.Find("polySurface1_RoadKillOut");
		list.Enqueue(ObjectsGenerator.GenerateObject(st, start.transform, new Vector3(), new Vector3(), "Lands"));
		// Size is the width of the body template's road mesh.
		float size = go.renderer.bounds.max.x- go.renderer.bounds.min.x;
		
		for(; length > 0; length--)
		{
			// Props appear with an 80% chance per body piece, only past x 1700, 60 to 99 units
			// ahead and 10 up.
			if (UnityEngine.Random.value > 0.2f && st.x > 1700) {
				Vector3 temp1 = st;
				temp1.x += UnityEngine.Random.Range(60, 100);
				temp1.y += 10;
				ObjectsGenerator.instance.GenerateProps(temp1);
			}
			
			list.Enqueue(ObjectsGenerator.GenerateObject(st, body.transform, new Vector3(), new Vector3(), "Lands"));
			st.x += size;
		}
		// Stepping back one width puts the end piece on the last body piece. Example: width 50,
		// length 3 from 0 lays bodies at 0, 50 and 100, and the end at 100.
		st.x -= size;
		GameObject e = ObjectsGenerator.GenerateObject (st,end.transform, new Vector3(), new Vector3(), "Lands");
		list.Enqueue(e);
		Vector3 result = new Vector3(e.transform.Find("polySurface2_RoadKillOut").collider.bounds.max.x, startPosition.y, startPosition.z);
		if (list.Count > landsSize) {
			while (list.Count > landsSize) {
				ObjectsGenerator.Despawn (list.Dequeue().transform, "Lands");
			}
		}
		
		return result;
	}

	public void CreatePatternPre(string csvFile)
	{
		// The segment is built at prePosition.x, yet the bounds then advance from rightBounds, so
		// both trackers move forward by the same length.
		float length = CreatePartenRandom(csvFile, prePosition.x);
		if (length != 0) {
			prePosition = rightBounds;
			rightBounds.x += length;	
			retrivePosition = nextRetrivePosition;
			nextRetrivePosition = prePosition.x + 100;
		}
		nextRightBounds = rightBounds;
	}

	/// <summary>
	/// Spawns a pattern at once, without the queue. Row 0 is a header, rows 1 to Length-3 are
	/// objects, row Length-2 holds the length in column 1, and the last row is never read. Columns:
	/// 0 name, 1-3 position, 4-6 angles, 7-9 scale, 10 bundle, 11 pool.
	/// </summary>
	public float CreateParten(string csvFile, float startPosition) {
		TextAsset textAsset = AssetBundleManager.LoadPatternTextAsset(csvFile);
		string[] rows = CSVHelper.SplitCsvToRows(textAsset);

		for(int i = 1; i < rows.Length - 2; i++)
		{
			string[] parts = CSVHelper.SplitCsvRow(rows[i]);
			GameObject obj = null;
			
			if(null != parts)
			{
				string name         = parts[0];
				Vector3 position    = new Vector3(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
				position.x += startPosition;
				Vector3 angle       = new Vector3(float.Parse(parts[4], CultureInfo.InvariantCulture), float.Parse(parts[5], CultureInfo.InvariantCulture), float.Parse(parts[6], CultureInfo.InvariantCulture));
				Vector3 scale       = new Vector3(float.Parse(parts[7], CultureInfo.InvariantCulture), float.Parse(parts[8], CultureInfo.InvariantCulture), float.Parse(parts[9], CultureInfo.InvariantCulture));
				string poolName     = parts[11];
				string bundleName   = parts[10];

				poolName            = poolName.Trim();
				// Monster names are split on '_' and the third part is used; the letters L, A, F,
				// B and R pick a random entry from the stage's matching list, and anything else is
				// spawned as a monster by that name.
				if(poolName == "Monsters")
				{
					string[] monsterName = name.Split(new char[]{'_'});
					name = monsterName[2];
					string[] condition   = null;
					
					switch(name)
					{
						case "L":
							condition = StageManager.currentStage.monsters;
							break;
						case "A":
							condition = StageManager.currentStage.monstersAir;
							break;
						case "F":
							condition = StageManager.currentStage.monstersFloat;
							break;
						case "B":
							condition = StageManager.currentStage.monstersBig;
							break;
						case "R":
							condition = StageManager.currentStage.monstersRun;
							break;
						default:
							condition = null;
							obj = ObjectsGenerator.GenerateMonster(position, name);
							break;
					}
					if(condition != null)
					{
						obj = ObjectsGenerator.GenerateMonster(position, condition[UnityEngine.Random.Range(0, condition.Length)]);
					}
				}
				else
				{
					obj = ObjectsGenerator.GenerateObject(position, bundleName, name, angle, scale, poolName);
				}

				if(obj != null)
				{
					prePattern.Enqueue(new DespawnTarget(obj.transform, poolName));
				}
			}
		}

		string[] temp        = CSVHelper.SplitCsvRow (rows [rows.Length - 2]);
		float length = float.Parse (temp [1], CultureInfo.InvariantCulture);

		return length;
	}

	/// <summary>
	/// Returns the length the caller adds to rightBounds; 0 means nothing was built. With random
	/// set, the key's first letter picks a category and its stage file list. Keys with no category,
	/// an empty category list or random off load the CSV named csvPath directly instead.
	/// </summary>
	public float CreatePartenRandom(string csvPath, float startPosition, bool random=true)
	{
		if (csvPath == null || csvPath.Length == 0) {
			return 0;
		}
		
		List<PatternInfo> patterns = null;
		string csvFile;

		if (random) {
			switch(csvPath[0]){
				case 'P':
					csvFile = StageManager.currentStage.P;
					patterns = powerupPatternInfos;
					break;
				case 'K':
					csvFile = StageManager.currentStage.K;
					patterns = killPatternInfos;
					break;
				case 'R':
					csvFile = StageManager.currentStage.R;
					patterns = relaxPatternInfos;
					break;
				case 'A':
					csvFile = StageManager.currentStage.A;
					patterns = actionPatternInfos;
					break;
				default:
					patterns = null;
					csvFile = null;
					break;
			}
		} else {
			csvFile = csvPath;
			patterns = null;
		}
		
		if (patterns == null) {
			csvFile = csvPath;
		}

		if (patterns != null && patterns.Count > 0) {
			PatternInfo p = null;
			string patternName = string.Empty;

			// The file name at the chosen index is used only in the log message.
			string[] pList = csvFile.Split(new char[]{'|'});
			int r = UnityEngine.Random.Range(0, patterns.Count);
			p = patterns[r];
			patternName = pList[r];
			if(p == null) {
				Debug.Log("Pattern " + patternName + " not found");
				return 0;
			}
			if(random)
			{
				createPatternCoroutines(p, startPosition);
				// In endless mode every endlessCount-th segment gets a blackhole 45 units up at
				// its end. Example: a count of 6 places one after segments 6, 12 and 18.
				if(endlessMode)
				{
					endlessCounter++;
					if(endlessCounter % EndlessModeDatabase.endlessCount == 0)
					{
						Vector3 firePosition = new Vector3(0, 0, 0);
						firePosition.x = startPosition + p.patternLength;
						firePosition.y += 45;
						ObjectsGenerator.GenerateObject(firePosition, "events", "blackhole", new Vector3(), new Vector3(), "Objects");
					}
				}
				return p.patternLength;
			}
		}
		else
		{
			// A missing asset returns 0; the log is skipped for the quick-start empty stage.
			TextAsset textAsset = AssetBundleManager.LoadPatternTextAsset(csvFile);
			if(textAsset == null) 
			{
				if(QuickStartManager.instance != null && !QuickStartManager.instance.isQuickStartEmptyStage)
				{
					Debug.Log("Pattern " + csvFile + " not found");
				}
				return 0;
			}
			string[] rows = CSVHelper.SplitCsvToRows(textAsset);

			createPatternCoroutines(CreatePatternInfo(rows), startPosition);

			string[] temp        = CSVHelper.SplitCsvRow(rows[rows.Length - 2]);
			float length = float.Parse (temp [1], CultureInfo.InvariantCulture);
			if(endlessMode)
			{
				endlessCounter++;
				if(endlessCounter % EndlessModeDatabase.endlessCount == 0)
				{
					Vector3 firePosition = new Vector3(0, 0, 0);
					firePosition.x = startPosition + length;
					firePosition.y += 45;
					ObjectsGenerator.GenerateObject(firePosition, "events", "blackhole", new Vector3(), new Vector3(), "Objects");
				}
			}
			return length;
		}
		return 0;
	}

	public void EnableEndlessMode()
	{
		endlessMode    = true;
		endlessCounter = 0;
	}

	public void DisableEndlessMode()
	{
		_curWorld = "city";
		endlessMode    = false;
	}

	private void createPatternCoroutines(PatternInfo patternName, float startPosition)
	{
		List<PatternObject> temp = new List<PatternObject> ();
		// Lands pieces are spawned at once so ground exists before the character arrives; every
		// other object is offset, ordered by PatternObject's own comparison and queued for
		// FixedUpdate.
		for (int i = 0; i < patternName.patternObjects.Count; i++) {
			if(patternName.patternObjects[i].poolName == "Lands") {
				Vector3 position = patternName.patternObjects[i].position;
				position.x += startPosition;
				GameObject o = ObjectsGenerator.GenerateObject(position, patternName.patternObjects[i].bundleName, patternName.patternObjects[i].prefabName, patternName.patternObjects[i].angle, patternName.patternObjects[i].scale, patternName.patternObjects[i].poolName);
				prePattern.Enqueue(new DespawnTarget(o.transform, patternName.patternObjects[i].poolName));
			} else {
				// The offset is applied to the new PatternObject, leaving the entry in the
				// PatternInfo list unchanged for later reuse.
				PatternObject p = new PatternObject(patternName.patternObjects[i]);
				p.position.x += startPosition;
				temp.Add(p);
			}
		}
		temp.Sort();
		for(int i = 0; i < temp.Count; i++)
		{
			PatternObject patternObject = temp[i];
			if(patternObject != null)
			{
				patternObjectsQueue.Enqueue(patternObject);
			}
		}
	}

	/// <summary>
	/// Fills flatPattern with three flat files for city or park on multi-mesh land, or for the
	/// listed one-mesh worlds; other worlds leave it empty. flatMode rises either way, so nested
	/// calls stack.
	/// </summary>
	public void FlatStart(){
		flatPattern.Clear();
			if (!isOneMesh)
		{
			if(curWorld == "city")
			{
				flatPattern.Add("flatMode");
				flatPattern.Add("flatMode1");
				flatPattern.Add("flatMode2");
			}
			else if(curWorld == "park")
			{
				flatPattern.Add("flatParkMode");
				flatPattern.Add("flatParkMode1");
				flatPattern.Add("flatParkMode2");
			}
		}
		else
		{
			switch(curWorld)
			{
				case "stadium":
					flatPattern.Add("flatModeStadium");
					flatPattern.Add("flatModeStadium1");
					flatPattern.Add("flatModeStadium2");
					break;
				case "sea":
					flatPattern.Add("flatModeSea");
					flatPattern.Add("flatModeSea1");
					flatPattern.Add("flatModeSea2");
					break;
				case "moon":
					flatPattern.Add("flatModeMoon");
					flatPattern.Add("flatModeMoon1");
					flatPattern.Add("flatModeMoon2");
					break;
				case "hell":
					flatPattern.Add("flatModeHell");
					flatPattern.Add("flatModeHell1");
					flatPattern.Add("flatModeHell2");
					break;
				case "heaven":
					flatPattern.Add("flatModeHeaven");
					flatPattern.Add("flatModeHeaven1");
					flatPattern.Add("flatModeHeaven2");
					break;
				case "dragoncity":
					flatPattern.Add("flatModeDragon");
					flatPattern.Add("flatModeDragon1");
					flatPattern.Add("flatModeDragon2");
					break;
				case "desert":
					flatPattern.Add("flatModeDesert");
					flatPattern.Add("flatModeDesert1");
					flatPattern.Add("flatModeDesert2");
					break;
				case "graveyard":
					flatPattern.Add("flatModeGraveyard");
					flatPattern.Add("flatModeGraveyard1");
					flatPattern.Add("flatModeGraveyard2");
					break;
				case "lab":
					flatPattern.Add("flatModeLab");
					flatPattern.Add("flatModeLab1");
					flatPattern.Add("flatModeLab2");
					break;
				case "ship":
					flatPattern.Add("flatModeShip");
					flatPattern.Add("flatModeShip1");
					flatPattern.Add("flatModeShip2");
					break;

				default:
				break;
			}
		}

		flatMode +=1;
	}

	public void FlatEnd(){
		if (!ObjectsGeneratorStageMode.instance.IsPortalOpened()) {	// When f_portal is generated, no need to finish flatmode.

			flatMode -=1;
			if (flatMode < 0) {
				flatMode = 0;
			}
		}
	}

	/// <summary>
	/// Starts one flat stretch and marks it so FixedUpdate ends it after one flat segment.
	/// </summary>
	public void EndlessSafe(){
		FlatStart();
		endlessSafeLand = true;
	}

	public void TreadmillLoot()
	{
		Vector3 playerPos              = MainCharacter.tf.position;
		// Integer Range gives an x offset from -80 to 79 and a y offset from 0 to 39; the loot
		// homes in on the character.
		GameObject item                = ObjectsGenerator.GenerateObject(playerPos + new Vector3(UnityEngine.Random.Range(-80, 80), UnityEngine.Random.Range(0, 40), 0), "collectables", "Loot", Vector3.zero, Vector3.one, "Loots");
		homingScript itemScript        = item.GetComponent<homingScript>();
		
		if(itemScript != null)
		{
			itemScript.target = MainCharacter.tf;
		}
	}

	private void DebugPattern()
	{
		Debug.Log(string.Join("|", patterns));
	}

	private void CreatePatternObject(Vector3 position, string bundleName, string prefabName, Vector3 angle, Vector3 scale, string poolName)
	{
		GameObject o = null;
		// Example: with the last bottle at 1000, one at 1600 is large if hp is below 70; one at
		// 1300 is small; one at 1150 is skipped and the spacing mark stays. The mark starts at -1,
		// so a first bottle at x 100 is skipped unless the stage is a tutorial.
		if(prefabName == "LifeBottle_Loots")			// Special
		{
			float distance = position.x - prevLifeBottlePosX;
			if((distance > 500 && MainCharacter.bc.hp < 70) || StageManager.instance.isTutorialStageLevel)
			{
				o = ObjectsGenerator.GenerateLifeBottleLarge(position);
			}
			else if(distance > 200)
			{
				o = ObjectsGenerator.GenerateLifeBottleSmall(position);
			}
			else
			{
				return;
			}
			prevLifeBottlePosX = position.x;
		}
		else if(prefabName == "CardCapsule")		// thrown in by its generator (none while one is opening)
		{
			// Card capsules return early, so they are never added to the despawn queue.
			ObjectsGenerator.GenerateCardCapsule(position, false);
			return;
		}
		else if(poolName == "Monsters")
		{
			if (!endlessMode) {
				string[] monsterName = prefabName.Split(new char[]{'_'});
				if(monsterName.Length < 3)
				{
					Debug.LogError("Un-expect monster prefab name: \"" + prefabName + "\"");
					return;
				}
				prefabName = monsterName[2];
				string[] condition   = null;
				switch(prefabName)
				{
					// In stage play 'P' shares the ground list with 'L'.
					case "P":
					case "L":
						condition = StageManager.currentStage.monsters;
						break;
					case "A":
						condition = StageManager.currentStage.monstersAir;
						break;
					case "F":
						condition = StageManager.currentStage.monstersFloat;
						break;
					case "B":
						condition = StageManager.currentStage.monstersBig;
						break;
					case "R":
						condition = StageManager.currentStage.monstersRun;
						break;
					default:
						condition = null;
						o = ObjectsGenerator.GenerateMonster(position, prefabName);
						if(o == null)
						{
							Debug.LogError("@Landsgenerator--> CreatePatternObject() --> Generate specific monster'" + prefabName + "' failed.");
						}
						break;
				}
				if(condition != null)
				{
					int index = UnityEngine.Random.Range(0, condition.Length);
					o = ObjectsGenerator.GenerateMonster(position, condition[index]);
					if(o == null)
					{
						Debug.LogError("@Landsgenerator--> CreatePatternObject() --> Generate monster'" + condition[index] + "' failed.");
					}
				}
			} else {
				string[] monsterName = prefabName.Split(new char[]{'_'});
				if(monsterName.Length < 3)
				{
					Debug.LogError("Un-expect monster prefab name: \"" + prefabName + "\"");
					return;
				}
				prefabName = monsterName[2];
				// In endless play any category letter keeps this array non-null, which leads to
				// the endless pool below instead of the stage lists.
				string[] condition   = monsterName;
				switch(prefabName)
				{
					case "P":
					case "L":
					case "A":
					case "F":
					case "B":
					case "R":
						break;
					default:
						condition = null;
						o = ObjectsGenerator.GenerateMonster(position, prefabName);
						if(o == null)
						{
							Debug.LogError("@Landsgenerator--> CreatePatternObject() --> Generate specific monster'" + prefabName + "' failed.");
						}
						break;
				}
				if(condition != null)
				{
					string cond = EndlessModeDatabase.endlessMonsterPool[UnityEngine.Random.Range(0, EndlessModeDatabase.endlessMonsterPool.Count)];
					float k = UnityEngine.Random.value;
					// Category monsters are Chicka 70% of the time, otherwise a random entry from
					// the endless monster pool.
					if (k < 0.7f) {
						o   = ObjectsGenerator.GenerateMonster(position, "Chicka");
					} else {
						o   = ObjectsGenerator.GenerateMonster(position, cond);
					}
					if(o == null)
					{
						Debug.LogError("@Landsgenerator--> CreatePatternObject() --> Generate monster'" + cond + "' failed.");
					}
				}
			}
		}
		else if(poolName == "Lands")
		{
			o = ObjectsGenerator.GenerateObject(position, bundleName, prefabName, angle, scale, poolName);
		}
		else
		{
			if(prefabName == "blackhole_Objects")
			{
				// Pattern blackholes are skipped; CreatePartenRandom places blackholes by its
				// endless counter instead.
				return;
			}
			else if(prefabName.Contains("Bridge"))
			{
				// Bridges are instantiated outside the pools, take their visibility from
				// _bridgeToken and join bridgeList so the toggles reach them.
				o = ObjectsGenerator.InstantiateObject(position, bundleName, prefabName, angle, scale);
				if(_bridgeToken == 0)
				{
					o.SetActive(false);
				}
				else
				{
					o.SetActive(true);
				}

				bridgeList.Add(o.transform);
			}
		        else if(poolName == null || poolName.Length < 1)
			{
				// Objects with no pool name are kept in nonPoolObjects so ClearNonPoolObj can
				// destroy them.
				o = ObjectsGenerator.InstantiateObject(position, bundleName, prefabName, angle, scale);
				nonPoolObjects.Add(o);
			}
			else{
				o = ObjectsGenerator.GenerateObject(position, bundleName, prefabName, angle, scale, poolName);
			}
		}

		if(o != null)
		{
			prePattern.Enqueue(new DespawnTarget(o.transform, poolName));
		}
	}

	/// <summary>
	/// Uses the same row layout as CreateParten and needs at least two rows, because the length is
	/// read from row Length-2.
	/// </summary>
	public PatternInfo CreatePatternInfo(string[] rows)
	{
		// First row is header
		if(null == rows) return null;
		List<PatternObject> list = new List<PatternObject>();
		for(int i = 1; i < rows.Length - 2; i++)
		{
			string[] parts = CSVHelper.SplitCsvRow(rows[i]);
			if(null != parts)
			{
				PatternObject obj = new PatternObject(parts);
				list.Add(obj);
			}
		}

		string[] temp        = CSVHelper.SplitCsvRow(rows[rows.Length - 2]);
		float length = float.Parse(temp[1], CultureInfo.InvariantCulture);
		return new PatternInfo(list, length);
	}

	public void PreloadPrefab(List<PatternInfo> info)
	{
		for(int i = 0; i < info.Count; i++)
		{
			for(int j = 0; j < info[i].patternObjects.Count; j++)
			{
				// Objects without a pool are not preloaded. Caps per pool: Lands 10 with one mesh
				// and 50 otherwise, Objects 15, Monsters 30, anything else 5.
				if(string.IsNullOrEmpty(info[i].patternObjects[j].poolName)) continue;
				int poolLength;
				switch(info[i].patternObjects[j].poolName)
				{
					case "Lands":
						if(isOneMesh)
						{
							poolLength = 10;
						}
						else
						{
							poolLength = 50;
						}
						break;
					case "Objects":
						poolLength = 15;
						break;
					case "Monsters":
						poolLength = 30;
						break;
					default:
						poolLength = 5;
						break;
				}
				string poolKey = string.Empty;
				if(info[i].patternObjects[j].poolName == "Monsters")
				{
					string[] monsterName = info[i].patternObjects[j].prefabName.Split(new char[]{'_'});
					string[] condition   = null;
					if(monsterName.Length != 3)
					{
						Debug.LogError("Un-expected monster prefab name: " + info[i].patternObjects[j].prefabName);
					}
					else
					{
						switch(monsterName[2])
						{
							case "L":
								condition = StageManager.currentStage.monsters;
								break;
							case "A":
								condition = StageManager.currentStage.monstersAir;
								break;
							case "F":
								condition = StageManager.currentStage.monstersFloat;
								break;
							case "B":
								condition = StageManager.currentStage.monstersBig;
								break;
							case "R":
								condition = StageManager.currentStage.monstersRun;
								break;
							default:
								condition = null;
								break;
						}
					}
					// A non-category letter is looked up as a monster ID through MonsterDatabase.
					if(condition == null)
					{
						// Special monster defined in pattern file.
						string name = null;
						if(monsterName.Length >= 3)
						{
							name = MonsterDatabase.GetMonster(monsterName[2]).prefabName;
						}
						else
						{
							name = "Chicka_Monsters";
						}
						condition = new string[]{name};
					}
					else if(condition.Length < 1)
					{
						// Stage defined no monsters in this difficulty
						break;
					}
					else
					{
						// Stage monster IDs are turned into prefab names so the keys match the
						// pooled prefabs.
						string[] prefabNames = new string[condition.Length];
						for(int k = 0; k < condition.Length; k++)
						{
							prefabNames[k] = MonsterDatabase.GetMonster(condition[k]).prefabName;
						}
						condition = prefabNames;
					}
					for(int k = 0; k < condition.Length; k++)
					{
						string bundleName = info[i].patternObjects[j].bundleName;
						if(bundleName == "LandscapeGeneric")	// Old sign for monsters
						{
							bundleName    = "enemies";
						}
						// Keys have the form bundle|prefab|pool, which PreloadToPool splits back
						// apart.
						poolKey  = bundleName + "|" +
									condition[k] + "|" +
									info[i].patternObjects[j].poolName;
						AddPreload(poolKey, poolLength);
					}
				}
				else
				{
					poolKey = info[i].patternObjects[j].bundleName + "|" +
					          info[i].patternObjects[j].prefabName + "|" +
					          info[i].patternObjects[j].poolName;
					AddPreload(poolKey, poolLength);

					string prefabName = info[i].patternObjects[j].prefabName;
					// Life bottles may spawn as the small variant, so it is preloaded as well.
					if(prefabName == "LifeBottle_Loots")
					{
						poolKey = info[i].patternObjects[j].bundleName + "|" +
						          "LifeBottleSmall_Loots" + "|" +
						          info[i].patternObjects[j].poolName;
						AddPreload(poolKey, poolLength);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A new key starts at 1, and each repeat adds 3 while the count is below the cap, so it can
	/// overshoot by up to 2. Example: cap 5 runs 1, 4, 7 and stops at 7.
	/// </summary>
	private void AddPreload(string temp, int poolLength)
	{
		if(preLoad.ContainsKey(temp))
		{
			if(preLoad[temp] < poolLength)
			{
				preLoad[temp] += 3;
			}
		}
		
		else
		{
			preLoad.Add(temp, 1);
		}
	}

	public void PreloadToPool()
	{
		foreach(string key in preLoad.Keys)
		{
			string[] sp = key.Split(new char[]{'|'});
			// Keys that do not split into exactly three parts are skipped.
			if(sp.Length == 3)
			{
				ObjectsGenerator.PreloadPrefab (AssetBundleManager.LoadPrefab(sp[0], sp[1]), preLoad[key], sp[2]);
			}
		}
	}

	/// <summary>
	/// Filled by PreloadStage in the order of each stage list, skipping missing files;
	/// CreatePartenRandom picks an index at random.
	/// </summary>
	private List<PatternInfo> powerupPatternInfos      = new List<PatternInfo>();
	private List<PatternInfo> killPatternInfos         = new List<PatternInfo>();
	private List<PatternInfo> relaxPatternInfos        = new List<PatternInfo>();
	private List<PatternInfo> actionPatternInfos       = new List<PatternInfo>();
	
	private Dictionary<string, int> preLoad            = new Dictionary<string, int>();
    private Queue<PatternObject> patternObjectsQueue   = new Queue<PatternObject>();
	/// <summary>
	/// Clears the category lists, preloads the stage's special events, and parses each
	/// '|'-separated file name per category, skipping empty names and missing assets. It then
	/// collects preload counts for all four lists and fills the pools in one pass.
	/// </summary>
	public void PreloadStage()
	{
		 powerupPatternInfos.Clear(); 
		 killPatternInfos.Clear();
		 relaxPatternInfos.Clear();
		 actionPatternInfos.Clear();
		Stage currentStage   = StageManager.currentStage;
		for(int i = 0; i < currentStage.eventNames.Count; i++)
		{
			 ObjectsGeneratorStageMode.instance.PreloadSpecialEvent(currentStage.eventNames[i]);
		}
		if(currentStage != null)
		{
			if(currentStage.P != null)
			{
				string[] powerup = currentStage.P.Split(new char[]{'|'});
				foreach(string temp in (powerup))
				{
					if(temp != null && temp.Length > 0)
					{
						TextAsset patternAsset = AssetBundleManager.LoadPatternTextAsset(temp);
						if(patternAsset == null)
						{
							Debug.Log("Pattern " + temp + " not found");
							continue;
						}
						string[] patternRows = CSVHelper.SplitCsvToRows(patternAsset);
						if(null != patternRows)
						{
							powerupPatternInfos.Add(CreatePatternInfo(patternRows));
						}
					}
				}
			}
			if(currentStage.K != null)
			{
				string[] kill = currentStage.K.Split(new char[]{'|'});
				foreach(string temp in kill)
				{
					if(temp != null && temp.Length > 0)
					{
						TextAsset patternAsset = AssetBundleManager.LoadPatternTextAsset(temp);
						if(patternAsset == null)
						{
							Debug.Log("Pattern " + temp + " not found");
							continue;
						}
						string[] patternRows = CSVHelper.SplitCsvToRows(patternAsset);
						if(null != patternRows)
						{
							killPatternInfos.Add(CreatePatternInfo(patternRows));
						}
					}
				}
			}
			if(currentStage.R != null)
			{
				string[] relax = currentStage.R.Split(new char[]{'|'});
				foreach(string temp in relax)
				{
					if(temp != null && temp.Length > 0)
					{
						TextAsset patternAsset = AssetBundleManager.LoadPatternTextAsset(temp);
						if(patternAsset == null)
						{
							Debug.Log("Pattern " + temp + " not found");
							continue;
						}
						string[] patternRows = CSVHelper.SplitCsvToRows(patternAsset);
						if(null != patternRows)
						{
							relaxPatternInfos.Add(CreatePatternInfo(patternRows));
						}
					}
				}
			}
			if(currentStage.A != null)
			{
				string[] action = currentStage.A.Split(new char[]{'|'});
				foreach(string temp in action)
				{
					if(temp != null && temp.Length > 0)
					{
						TextAsset patternAsset = AssetBundleManager.LoadPatternTextAsset(temp);
						if(patternAsset == null)
						{
							Debug.Log("Pattern " + temp + " not found");
							continue;
						}
						string[] patternRows = CSVHelper.SplitCsvToRows(patternAsset);
						if(null != patternRows)
						{
							actionPatternInfos.Add(CreatePatternInfo(patternRows));
						}
					}
				}
			}

			if(powerupPatternInfos != null || powerupPatternInfos.Count > 0){
				PreloadPrefab (powerupPatternInfos);
			}
			if(killPatternInfos != null || killPatternInfos.Count > 0){
				PreloadPrefab (killPatternInfos);
			}
			if(relaxPatternInfos != null || relaxPatternInfos.Count > 0){
				PreloadPrefab (relaxPatternInfos);
			}
			if(actionPatternInfos != null || actionPatternInfos.Count > 0){
				PreloadPrefab (actionPatternInfos);
			}
		}
		PreloadToPool();
	}

	/// <summary>
	/// Drains the whole queue regardless of distance, using the same per-pool rules as the
	/// step-by-step check in FixedUpdate.
	/// </summary>
	public void DespawnAll()
	{
		while(prePattern.Count > 0)
		{
			DespawnTarget temp = prePattern.Dequeue();
			Transform tf = temp.myTransform;
			if(tf != null)
			{
				if(temp.poolName != "Monsters")
				{
					if(!string.IsNullOrEmpty(temp.poolName))
					{
						ObjectsGenerator.Despawn(temp.myTransform, temp.poolName);
					}
				}
				else if(tf.gameObject.activeSelf)
				{
					MonsterLiteAI ai = tf.gameObject.GetComponent<MonsterLiteAI>();
					if(ai != null)
					{
						ai.DestroySelf();
					}
				}
			}
		}
	}

	public IEnumerator CreateEndlessEvent()
	{
		// The event fires 150 units ahead of the character after 8 seconds, unless it is dead or
		// dying by then.
		yield return new WaitForSeconds(8);
		if(MainCharacter.bc._characterState != CharacterState.Dead && MainCharacter.bc._characterState != CharacterState.Dying)
		{
			ObjectsGeneratorStageMode.instance.FireRandomEvent(MainCharacter.tf.position + new Vector3(150, 0, 0));
		}
	}
}
