/// <summary>
/// Holds compile-time string keys shared across the game: platform app ids, object-pool tags, names
/// of CSV database resources, in-app purchase product ids, asset bundle names and PlayerPrefs keys.
/// Being const, each value is baked into every caller at compile time, so renaming a value silently
/// changes which pool, resource, bundle or saved key is used. Changing a KEY_ value also drops
/// access to what players saved under the old key. Callers shown elsewhere include
/// GiftPackDatabase, which loads FILENAME_GIFT_PACK_DB and FILENAME_GIFT_PACK_ITEM_DB.
/// TutorialEnded deletes KEY_FORCE_INTRO, and fxSelfDestruct despawns effects into POOL_OBJECTS.
/// </summary>
public class Constants
{
	// for iOS
	public const string IOS_APP_ID = "YOUR_IOS_APP_ID";
	
	// for android
	public const string ANDROID_APP_ID = "YOUR_ANDROID_APP_ID";
	
	//Pooled Item Tag

	public const string POOL_OBJECTS = "Objects";
	/// <summary>
	/// Pool tags must match the tag passed to ObjectsGenerator on spawn, since IsSpawned and
	/// Despawn look objects up by transform and tag together.
	/// </summary>
	public const string POOL_LANDS = "Lands";
	public const string POOL_MONSTERS = "Monsters";
	public const string POOL_LOOTS = "Loots";
	public const string POOL_MINIBOSS = "Miniboss";

    /// <summary>
    /// Each FILENAME_ value is a resource or database file name, and the value, not the constant's
    /// name, is what gets loaded.
    /// </summary>
    public const string FILENAME_CARD_DB = "CardDatabase";
	public const string FILENAME_CLOTHING_DB = "ClothingDatabase";
	public const string FILENAME_STAGE_DB = "StageDatabase";
	public const string FILENAME_CHARACTER_DB = "CharacterDatabase";
	public const string FILENAME_PLANET_DB = "PlanetDatabase";
	public const string FILENAME_CONSUMABLE_ITEM_DB = "ConsumableItemDatabase";
	public const string FILENAME_GIFT_PACK_DB = "GiftPackDatabase";
	/// <summary>
	/// Loaded directly with Resources.Load by GiftPackDatabase.Awake, so this file must exist as a
	/// TextAsset in a Resources folder.
	/// </summary>
	public const string FILENAME_GIFT_PACK_ITEM_DB = "GiftPackItemDatabase";
	public const string FILENAME_CHARACTER_SKILL_DB = "CharacterSkillDatabase";
	public const string FILENAME_CLOTHING_ADJECTIVE_DB = "ClothingTitleDatabase";
	public const string FILENAME_MISSION_DB = "MissionDatabase";
	public const string FILENAME_BOSS_DB = "BossDatabase";
	public const string FILENAME_PET_DB = "PetDatabase";
	public const string FILENAME_PET_BUFF_DB = "PetBuffDatabase";
	public const string FILENAME_PET_EGG_COST_DB = "PetEggCostDatabase";
	public const string FILENAME_LEVEL_ADJECTIVE_DB = "LevelTitleDatabase";
	public const string FILENAME_EMOTION_ADJECTIVE_DB = "EmotionTitleDatabase";
	public const string FILENAME_DEFAULT_NOUNS_DB = "DefaultNounTitleDatabase";
	public const string FILENAME_BILLING_PRODUCT_DB = "BillingProductDatabase";

	/// <summary>
	/// Product ids must match the ids registered with the app stores exactly, or purchases cannot
	/// be matched to products.
	/// </summary>
	public const string IAP_REVIVE = "com.calririo.go2school.revive";
	public const string IAP_REVIVE_PACK = "com.calririo.go2school.revivepack";
	public const string IAP_CHARACTER_PRODUCT_ID = "com.calririo.go2school.character";
	public const string IAP_CHARACTER_MAX_LEVEL_PRODUCT_ID = "com.calririo.go2school.maxlevel";
	
	/// <summary>
	/// Bundle names are compared as plain strings, so the casing must match the built asset
	/// bundles.
	/// </summary>
	public const string BUNDLE_PATTERNS = "patterns";
	public const string BUNDLE_PREFABS = "prefabs";
	public const string BUNDLE_COLLECTECTABLES = "collectables";
	public const string BUNDLE_WEATHERS = "weathers";
	public const string BUNDLE_EVENTS = "events";
	public const string BUNDLE_BULLETS = "bullets";
	public const string BUNDLE_ENEMIES = "enemies";
	public const string BUNDLE_SKIES = "skies";
	public const string BUNDLE_FX = "fx";
	public const string BUNDLE_TUTORIALS = "tutorials";
	public const string BUNDLE_ANIMATIONS = "animations";
	public const string BUNDLE_TEXTURES = "textures"; // bundle that bundles other textures bundle
	public const string BUNDLE_QUESTS = "quests";
	public const string BUNDLE_CARDS = "cards";
	public const string BUNDLE_CLOTHINGS = "clothings";
	public const string BUNDLE_ROADS = "textures_roads";
	public const string BUNDLE_STAGES = "stages";
	public const string BUNDLE_CHARACTERS = "characters";
	public const string BUNDLE_MISSION_ICONS = "missionIcon";

	// Key of Shared Preferences file
	public const string KEY_INTRO_PLAYED = "IntroPlayed";
	/// <summary>
	/// These keys share one PlayerPrefs namespace, so two constants with the same value would
	/// overwrite each other's saved data.
	/// </summary>
	public const string KEY_SELECTED_COLOR = "SelectedColor";
	public const string KEY_FORCE_INTRO = "ForceIntro";
	public const string KEY_TOTAL_GAME_PLAYED = "TotalGamePlayed";
	public const string KEY_LOGO_ANIM_DISABLED = "LogoAnimDisabled";
	public const string KEY_DONT_PLAY_LOGO_AT_UIGAMEPLAY_START = "Key_DontPlayLogoAtUIGamePlayStart";
	public const string KEY_LAST_RANDOM_CLOTHING_TIME = "LastRandomClothingTime";
	public const string KEY_WEARED_CLOTHINGS = "WearedClothings";
	public const string KEY_OWNED_CLOTHINGS = "OwnedClothings";
	public const string KEY_FREE_DRAW_TIME = "LotteryFreeDrawTime";
	public const string KEY_DRAW_COUNT = "LotteryDrawCount";
	public const string KEY_DRAWN_ITEMS = "LotteryDrawnItems";
	public const string KEY_FREE_DRAW_PRIZE = "LotteryFreeDrawPrize"; 
	public const string KEY_MEDAL_PROGRESS = "MedalProgress";
}
