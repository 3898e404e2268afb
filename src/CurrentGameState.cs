/*
 * Game state identifiers numbered from zero in declaration order; the blank lines only group them
 * visually.
 */
using UnityEngine;

public enum CurrentGameState
{
    None,
	
    LoadingGame,
    LoadingDialog,
	
    Logo,
    DownloadingContent,
    Promotion,
	
    DailyMission,
    MainMenu,
    Deck,
    CardDetail,
    ItemsClothing,
    ItemsTickets,
    ItemsTreasures,
    Lottery,
    Stages,
    Medals,
    Stats,
    Options,
    Shop,
    Mail,
    FriendRequest,
    PrepareGame,
    Game,
    GamePause,
    Ending,
	/// <summary>
	/// Mission is 25, directly after Ending at 24.
	/// </summary>
	Mission,
	LoginGift,
	Pet,
	GiftPackShop,
}
