/// <summary>
/// Game-wide tuning values for movement, health, revival, unlock thresholds, lottery, registration,
/// timeouts and vehicles, read as constants by gameplay and UI code. const fields are compiled into
/// their callers. The two readonly arrays are shared mutable instances, so writing into them
/// changes the values for every reader. Units follow from use: TIMEOUT_REGISTER_ACCOUNT is compared
/// against Time.unscaledTime in seconds by TutorialEnded, and the swipe limits are fractions below
/// 1.
/// </summary>
public class SettingConstants
{
	public static readonly int[,] ENTER_NEW_STAGE_REQUEST_STARS = new int[,] {
		{ 15, 40 },
		{ 100, 1 },
	};

	/// <summary>
	/// Read-only applies only to the field, so element writes still change the ids for every
	/// reader.
	/// </summary>
	public static readonly int[] MUST_EXIST_CONSUMABLE_ITEM_IDS = new int[] { 1, 2};

	public const float INIT_WALK_SPEED = 90f;
	public const float INIT_SPEED_UP_DISTANCE = 400f;
	public const float SPEED_UP_DISTANCE = 400f;
	public const float SPEED_UP_SPEED = 10f;
	/// <summary>
	/// Caps how many speed-up steps can accumulate.
	/// </summary>
	public const int MAX_SPEEDUP_TIMES = 2;
	public const int BERSERK_SPEED = 300;
	public const int CANDY_TO_RAINBOW = 15;
	public const float RAINBOW_SIZE = 3.3f;
	public const int HP_BASE = 100;
	public const int JUMP_ABILITY = 2;
	public const int NEXT_JUMP_HEIGHT = 30;
	public const int JUMP_DMG_ON_PROP = 50;
	public const int HP_LIFE_BOTTLE_LARGE = 50;
	public const int HP_LIFE_BOTTLE_SMALL = 20;
	public const int HP_THRESHOLD_LIFE_BOTTLE_SMALL = 70;
	public const int DIST_LIFE_BOTTLE_LARGE = 500;
	public const int DIST_LIFE_BOTTLE_SMALL = 200;
	/// <summary>
	/// A fraction of HP, so 0.3 means 30 percent.
	/// </summary>
	public const float PERCENT_HP_BOY_PANIC = .3f;
	
	//Log
	public const float LOG_ARGUMENT = 2f;
	public const float LOG_BASE_DIVIDER = 10f;
	
	public const float TIMEOUT_ASK_REVIVE = 5f; // 5 Seconds
	public const int NUM_GEMS_REVIVE = 20;
	public const int NUM_REVIVE_ENDLESS = 2;
	
	public const float JUMP_REPEAT_TIME = 0.05f;
	public const float HAPPILON_DURATION = 10f;
	public const float REBOUNCE_DISTANCE = 30f;
	public const float INVULUNERABLE_TIME = 1f;
	public const float START_ACTION_DISTANCE = -250f;
	public const float START_ACTION_DISTANCE_TORPEDO = -350f;
	public const float MONSTER_GRAVITY = 6f;
	public const float MONSTER_HP_MULTIPLIER = 0.1f;
	public const float PORTAL_DISTANCE_THRESHOLD = 250f;
	public const float ENEMY_DEFAULT_WALKSPEED = 25f;
	/// <summary>
	/// Stored as a negative number, so it can be added directly to hit points.
	/// </summary>
	public const int BULLET_DMG_ON_CHARACTER = -15;
	public const int COST_COINS_SKIP_DAD_SPEECH = 50;
	
	public const string PARTICLE_NAME = "Cryon_Loots";
	public const string CANDY1_NAME = "Candy1_Loots";
	public const string CANDY2_NAME = "Candy2_Loots";
	public const string CANDY3_NAME = "Candy3_Loots";
	public const string COIN_NAME = "Coin_Loots";
	
	public const int MINUTES_GAME_PAUSED_RESTART_OFF_GAME = 5;
	/// <summary>
	/// In minutes, with separate limits for being out of a game and in a game.
	/// </summary>
	public const int MINUTES_GAME_PAUSED_RESTART_IN_GAME = 20;
	
	/// <summary>
	/// Starting bag capacity; GEMS_EXTEND_BAG below gives the gem cost of an extension.
	/// </summary>
	public const int INIT_BAG_SIZE = 15;
	
	// Ask for FB
	public const int NUM_GAMES_PLAYED_ASK_FB = 10;

	/// <summary>
	/// Thresholds are stage ids, not counts; the NUM_STAGES_ values are counts of stages.
	/// </summary>
	public const int UNLOCK_ENDLESS_MODE_AFTER_STAGE_ID = 6;
	public const int UNLOCK_DECK_AFTER_STAGE_ID = 4;
	public const int UNLOCK_SHOP_AFTER_STAGE_ID = 5;
	public const int NUM_STAGES_UNLOCK_FRIEND_CARD = 1;
	public const int NUM_STAGES_UNLOCK_CONSUMABLE_ITEMS = 2;

	public const float CAM_X_OFFSET = 140f;
	/// <summary>
	/// The draw-card angles run from 360 to 540, a 180-degree sweep in degrees.
	/// </summary>
	public const float DRAW_CARD_ANGLE_FROM = 360;
	public const float DRAW_CARD_ANGLE_TO = 540;
	public const float DRAW_CARD_ANGLE_BACK = 10;
	public const float DRAW_CARD_RADIUS = 30;
	public const int SKILL_DMG_BASIC_DMG = 50;
	public const int ENEMY_DESPAWN_DISTANCE = 150;
	public const int POWERUP_POINTS_PER_LEVEL = 2;

	//Exp
	public const int NUM_EXP_GAIN_STAGE = 10;
	public const int NUM_EXP_GAIN_ENDLESS = 20;
	public const int NUM_MAX_STAMINA = 10;
	public const int SECONDS_STAMINA_REFILL = 600; // Means 10 mins

	public const float VISION_BUFF_MULTIPLIER = 0.15f;

	// Pet
	public const int MAX_PET_UPGRADE = 5;
	public const int PET_POWER_MULTIPLIER = 3;
	/// <summary>
	/// A PlayerPrefs key, so changing it loses the saved pet selection.
	/// </summary>
	public const string PREFS_SELECTED_PET_INDEX = "SELECTED_PET_INDEX";
	
	public const float PATTENCHANCE = 0.5f;
	
	// RandomClothing
	public const float RANDOM_CLOTHING_INTERVAL = 4f;
	public const float RANDOM_CLOTHING_DURATION = 5f;

	// Push notification, should sync with string value in Localize.cvs
	public const int NOTIFICATION_LOCAL_PUSH_HOUR_1 = 12;
	public const int NOTIFICATION_LOCAL_PUSH_HOUR_2 = 19;
	public const int NOTIFICATION_LOCAL_PUSH_DAYS = 7;
	
	// Extend Bag
	public const int GEMS_EXTEND_BAG = 50;
	
	// Lottery	
	public const int LOTTERY_FREE_DRAW_HOURS = 4;
	public const int LOTTERY_NUM_SHUFFLE_TIMES = 1;
	/// <summary>
	/// The lottery prize count, pre-draw count and refill threshold work together. With 15
	/// pre-drawn and a threshold of 5, a refill is presumably due when the pool gets low, though
	/// the consuming code decides.
	/// </summary>
	public const int LOTTERY_PRIZE_SIZE = 10;
	public const int LOTTERY_NUM_PRE_DRAW = 15;
	public const int LOTTERY_PRE_DRAWN_THRESHOLD = 5;
	public const int LOTTERY_COST_GEMS = 10;
	public const float DRAW_MACHINE_AUDIO_BASE = 25f;
	public const float SPECIAL_VOID_LOGO_AUDIO_RATE = 0.5f;
	public const int NORMAL_VOID_LOGO_AUDIO_COUNTER = 10;
	public const float SPECIAL_VOID_LOGO_AUDIO_PARA_VALUE = 0.9f;
	
	// GamePlayUi
	public const int GAME_PLAY_UI_CAMERA_DEPTH = 4;
	
	// Registration
	public const int NUM_CHR_PLAYER_NAME = 6;
	/// <summary>
	/// Anchored pattern matching a whole string of one or more characters in the range U+4E00 to
	/// U+9FA5; an empty string does not match.
	/// </summary>
	public const string EXCLUDE_REGEX_CHS_CHT = "^[\\u4e00-\\u9fa5]+$";
	/// <summary>
	/// Matches a whole non-empty string made only of ASCII letters and digits.
	/// </summary>
	public const string EXCLUDE_REGEX_EN_NUM = "^[a-zA-Z0-9]+$";
	public const int NUM_DIGIT_STUDENT_ID = 8;
	public const int NUM_CHR_REDEEM_CODE = 12;

	public const string BOSS_SKY = "BossSky";
	/// <summary>
	/// The three network timeouts are in seconds; TIMEOUT_FRIEND_LIST is used the same way.
	/// </summary>
	public const int TIMEOUT_PING = 5; // seconds
	public const int TIMEOUT_CHECK_INTERNET = 8; // seconds
	public const int TIMEOUT_REGISTER_ACCOUNT = 10; // seconds
	public const int TIMEOUT_FRIEND_LIST = 8;
	public const int PING_SAFE_PERIOD = 10; // seconds
	public const float PLANET_LOCAL_SIZE = 500f;
	public const string TRANSITION_ANIM = "TransitionWorldAnim";
	public const string PLANET_PREFS_INDEX = "PlanetIndex";
	/// <summary>
	/// Swipe limits are fractions, not pixels; vertical needs a longer movement than horizontal.
	/// </summary>
	public const float VERTICAL_SWIPE_LIMIT = .3f;
	public const float HORIZONTAL_SWIPE_LIMIT = .15f;
	public const int QUEST_PLANET_REACTIVE_HOURS = 1;
	public const int QUEST_PLANET_RELOAD_HOURS = 5;
	public const int NUM_STAGES_UNLOCK_STAGE_QUEST = 3;
	
	// Vehicle
	public const float HELICOPTER_SCALE = 15f;
	public const float FIGHTER_PLANE_SCALE = 10f;
}

/// <summary>
/// Vehicle-specific values kept apart from SettingConstants; PLANE_DISPLAY_TIME is a float for time
/// comparisons.
/// </summary>
public class VehicleConstants
{
	public const int KAMIKAZE_DAMAGE = 40;
	public const float PLANE_DISPLAY_TIME = 15;		
}
