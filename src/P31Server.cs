/*
 * Keeps the server endpoint addresses in one place: ServerSettings holds the base address, and
 * ServerURLs builds each endpoint by appending a route name to it. Each URL string is built once,
 * by field initializers, when ServerURLs is initialized, so the base address must be settled
 * before then. Most routes end in "?" so callers can append a query string directly, while a few
 * already carry a parameter or end in "/" and need different joining. All fields are public,
 * static and writable, so any code can read or overwrite them.
 */
using UnityEngine;

/// <summary>
/// Holds the values that every ServerURLs entry is built from.
/// </summary>
public class ServerSettings
{
	/// <summary>
	/// The base ends in "/", so route names such as "ping?" are appended with no separator. A
	/// replacement value must keep that trailing slash, or each route gets glued onto the last path
	/// segment, for example "schoolping?". ServerURLs copies this value into its strings during its
	/// own initialization, so reassigning DOMAIN afterwards changes none of them.
	/// </summary>
	public static string DOMAIN = "http://203.0.113.10/go2school/";
	
	/// <summary>
	/// Public static flag that defaults to false. No URL in ServerURLs depends on it, so toggling
	/// it alters no endpoint.
	/// </summary>
	public static bool SERVER_MODE = false;
}

/// <summary>
/// Static field initializers run in textual order. Because the class has no static constructor, the
/// runtime may run them at any point before a field is first read, not necessarily at that read.
/// Each field holds its own concatenated string.
/// </summary>
public class ServerURLs
{
	/// <summary>
	/// Both entries resolve to the same route and already have "s=egame" in the query, so any
	/// further parameter must be joined with "&amp;" rather than appended directly.
	/// </summary>
	public static string updateVersionURL = ServerSettings.DOMAIN + "download?s=egame";
	public static string downloadURL = ServerSettings.DOMAIN + "download?s=egame";
	/// <summary>
	/// The trailing "?" lets a caller append "key=value" pairs directly: pingURL + "id=7" yields
	/// the base followed by "ping?id=7".
	/// </summary>
	public static string pingURL = ServerSettings.DOMAIN + "ping?";
	public static string getServerStatusURL = ServerSettings.DOMAIN + "getserverstatus?";
	public static string getServerTimeURL = ServerSettings.DOMAIN + "getservertime?";
	
	public static string postBundlesURL = ServerSettings.DOMAIN + "postbundles?";
	public static string getBundlesURL = ServerSettings.DOMAIN + "getbundles?";
	/// <summary>
	/// Unlike its neighbours, this ends in "/", so it serves as a path prefix: a bundle name is
	/// appended as a path segment, not as query parameters.
	/// </summary>
	public static string bundleURL = ServerSettings.DOMAIN + "bundles/";
	public static string getValidateURL = ServerSettings.DOMAIN + "getvalidate?";
	public static string postCheckIDURL = ServerSettings.DOMAIN + "postcheckid?";
	public static string getPromotionURL = ServerSettings.DOMAIN + "getpromotion?";
	public static string getPlayerURL = ServerSettings.DOMAIN + "getplayer?";
	public static string getAllDeckCardsURL = ServerSettings.DOMAIN + "getalldeckcards?";
	public static string getAllCardsURL = ServerSettings.DOMAIN + "getallcards?";
	public static string getAllTicketsURL = ServerSettings.DOMAIN + "getalltickets?";
	public static string getAllPetsURL = ServerSettings.DOMAIN + "getallpets?";
	
	public static string getFacebookPlayerURL = ServerSettings.DOMAIN + "getfacebookplayer?";
	public static string postDeviceURL = ServerSettings.DOMAIN + "postdevice?";
	public static string postPlayerURL = ServerSettings.DOMAIN + "postplayer?";
	public static string postAllCardsURL = ServerSettings.DOMAIN + "postallcards?";
	public static string postNameURL = ServerSettings.DOMAIN + "postname?";
	public static string deletePlayerURL = ServerSettings.DOMAIN + "deleteplayer?";
	public static string deleteDeviceURL = ServerSettings.DOMAIN + "deletedevice?";

	public static string getAllClothingsURL = ServerSettings.DOMAIN + "getallclothings?";
	public static string getWearedClothingsURL = ServerSettings.DOMAIN + "getwearedclothings?";
	public static string postAllClothingsURL = ServerSettings.DOMAIN + "postallclothings?";
	public static string postWearedClothingsURL = ServerSettings.DOMAIN + "postwearedclothings?";

	public static string getStaminaURL = ServerSettings.DOMAIN + "getstamina?";
	public static string postSpendStaminaURL = ServerSettings.DOMAIN + "postspendstamina?";

	public static string getCharactersURL = ServerSettings.DOMAIN + "getcharacters?";
	public static string getActiveCharacterURL =  ServerSettings.DOMAIN + "getactivecharacter?";
	public static string postCharacterPowerUpsURL = ServerSettings.DOMAIN + "postcharacterpowerups?";
	public static string postActiveCharacterURL = ServerSettings.DOMAIN + "postactivecharacter?";
	public static string postResetCharacterPowerupsURL = ServerSettings.DOMAIN + "postresetcharacterpowerups?";
	public static string postAllCharactersURL = ServerSettings.DOMAIN + "postallcharacters?";

	public static string postDeckCardURL = ServerSettings.DOMAIN + "postdeckcard?";
	public static string postRemoveCardsURL = ServerSettings.DOMAIN + "postremovecards?";
	public static string postCardUpgradeURL = ServerSettings.DOMAIN + "postcardupgrade?";
	public static string postExtendBagURL = ServerSettings.DOMAIN + "postextendbag?";
	
	public static string getTopStatsURL = ServerSettings.DOMAIN + "gettopstats?";
	public static string getFriendStatsURL = ServerSettings.DOMAIN + "getfriendstats?";
	public static string getRandomStatsURL = ServerSettings.DOMAIN + "getrandomstats?";
	public static string getWorldPositionURL = ServerSettings.DOMAIN + "getworldposition?";
	
	public static string postFacebookURL = ServerSettings.DOMAIN + "postfacebook?";
	public static string postFacebookFriendURL = ServerSettings.DOMAIN + "postfacebookfriend?";
	public static string postRandomFriendURL = ServerSettings.DOMAIN + "postrandomfriend?";
	public static string postFriendRequestURL = ServerSettings.DOMAIN + "postfriendrequest?";
	public static string deleteFriendURL = ServerSettings.DOMAIN + "deletefriend?";
	public static string getFriendRequestsURL = ServerSettings.DOMAIN + "getfriendrequests?";

	public static string getMailsURL = ServerSettings.DOMAIN + "getmails?";

	/// <summary>
	/// The three database checksum URLs share the one route "getdatabasechecksum" and differ only
	/// in the id value already in the query. Extra parameters on these must therefore start with
	/// "&amp;".
	/// </summary>
	public static string getDailyMissionDatabaseChecksumURL = ServerSettings.DOMAIN + "getdatabasechecksum?id=1";
	public static string getDailyMissionDatabaseURL = ServerSettings.DOMAIN + "getdailymissiondatabase?";
	public static string getDailyMissionsURL = ServerSettings.DOMAIN + "getdailymissions?";
	public static string postDailyMissionProgressURL = ServerSettings.DOMAIN + "postdailymissionprogress?";

	public static string getLotteryDatabaseChecksumURL = ServerSettings.DOMAIN + "getdatabasechecksum?id=2";
	public static string getLotteryDatabaseURL = ServerSettings.DOMAIN + "getlotterydatabase?";
	/// <summary>
	/// Built the same way as the others and ending in "?", although the name lacks the URL suffix,
	/// which matters when searching for it.
	/// </summary>
	public static string getLotteryBatchPrizes = ServerSettings.DOMAIN + "getbatchlotteryprizes?";
	public static string postLotteryDrawURL = ServerSettings.DOMAIN + "postlotterydraw?";

	public static string getLoginGiftDatabaseChecksumURL = ServerSettings.DOMAIN + "getdatabasechecksum?id=3";
	public static string getLoginGiftDatabaseURL = ServerSettings.DOMAIN + "getlogingiftdatabase?";
	public static string getLoginGiftCollectedURL = ServerSettings.DOMAIN + "getlogingiftcollected?";
	public static string postLoginGiftIAPTotalURL = ServerSettings.DOMAIN + "postlogingiftiaptotal?";
	public static string postLoginGiftRewardURL = ServerSettings.DOMAIN + "postlogingiftreward?";
	
	public static string getQuestsURL = ServerSettings.DOMAIN + "getquests?";
	public static string postQuestProgressURL = ServerSettings.DOMAIN + "postquestprogress?";
	public static string postQuestRewardURL = ServerSettings.DOMAIN + "postquestreward?";
	
	public static string getStagePassedURL = ServerSettings.DOMAIN + "getstagepassed?";
	public static string postConsumableItemURL = ServerSettings.DOMAIN + "postconsumableitem?";
	public static string postStageCompleteURL = ServerSettings.DOMAIN + "poststagecomplete?";
	public static string postLocalStageCompleteURL = ServerSettings.DOMAIN + "postlocalstagecomplete?";
	
	public static string getActivePetURL = ServerSettings.DOMAIN + "getactivepet?";
	public static string postActivePetURL = ServerSettings.DOMAIN + "postactivepet?";
	public static string postPetLevelUpURL = ServerSettings.DOMAIN + "postpetlevelup?";
	public static string postBuyPetEggURL = ServerSettings.DOMAIN + "postbuypetegg?";
	
	/// <summary>
	/// Medals use their own checksum route instead of the shared one, and this URL has no preset
	/// id, so parameters follow the "?" directly.
	/// </summary>
	public static string getMedalsChecksumURL = ServerSettings.DOMAIN + "getmedalschecksum?";
	public static string getMedalsURL = ServerSettings.DOMAIN + "getmedals?";
	public static string postMedalProgressURL = ServerSettings.DOMAIN + "postmedalprogress?";
	public static string postMedalRewardURL = ServerSettings.DOMAIN + "postmedalreward?";
	public static string postLocalMedalProgressURL = ServerSettings.DOMAIN + "postlocalmedalprogress?";
	
	public static string postUseTicketURL = ServerSettings.DOMAIN + "postuseticket?";
	public static string postObtainTreasureURL = ServerSettings.DOMAIN + "postobtaintreasure?";
	
	public static string postUsageURL = ServerSettings.DOMAIN + "postusage?";
	public static string postShopTransactionURL = ServerSettings.DOMAIN + "postshoptransaction?";
	public static string postIAPTransactionUnpaidURL = ServerSettings.DOMAIN + "postiaptransactionunpaid?";
	public static string postIAPTransactionPaidURL = ServerSettings.DOMAIN + "postiaptransactionpaid?";
	/// <summary>
	/// The local shop and IAP transaction routes are distinct from their non-local counterparts,
	/// like the local stage and medal routes above. Each is a separate string, so reassigning one
	/// leaves the others untouched.
	/// </summary>
	public static string postLocalShopTransactionURL = ServerSettings.DOMAIN + "postlocalshoptransaction?";
	public static string postLocalIAPTransactionURL = ServerSettings.DOMAIN + "postlocaliaptransaction?";
	public static string postStartTutorialURL = ServerSettings.DOMAIN + "poststarttutorial?";

	public static string postErrorURL = ServerSettings.DOMAIN + "posterror?";
	public static string postFeedbackURL = ServerSettings.DOMAIN + "postfeedback?";
	public static string postRedeemCodeURL = ServerSettings.DOMAIN + "postredeemcode?";
	public static string postLoginURL = ServerSettings.DOMAIN + "postlogin?";
	public static string postLogoutURL = ServerSettings.DOMAIN + "postlogout?";
	
}
