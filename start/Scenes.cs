// The scenes' root objects (the scene files are not here). Each builder makes the root objects of one
// scene with the components that the game's code finds there; the engine stand-in treats them as scene
// placeholders (see README: missing serialized references and children are filled in as the game asks).
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Register("Loading", Loading);
        Register("Intro", Intro);
        Register("game", Game);
        Register("PandaScenes", PandaScenes);
    }

    // The root objects made by the builder that runs (a scene loaded on top of another makes its own).
    static Dictionary<string, GameObject> roots;

    static void Register(string name, Action builder)
    {
        Engine.RegisterScene(name, () => { roots = new Dictionary<string, GameObject>(); builder(); roots = null; });
    }

    // The start-up scene: the studio logo, then the loading bar (LoadMenu), and the systems it waits for:
    // localisation (LanguageChanger), the content bundles (AssetBundleManager, which asks the server
    // through NetworkManager) and the sound system (InitFmodHack).
    static void Loading()
    {
        Camera("Main Camera");
        var menu = Add<LoadMenu>("UIRoot");
        menu.producterLogoGO = Path("UIRoot/Camera/ProducterLogo");
        menu.loadingPanelGO = Path("UIRoot/Camera/LoadingPanel");
        menu.progresLabel = Add<UILabel>("UIRoot/Camera/LoadingPanel/ProgressLabel");
        menu.progressBarSprite = Add<UISprite>("UIRoot/Camera/LoadingPanel/ProgressBar");
        Add<LanguageChanger>("ManagerScripts");
        Add<NetworkManager>("ManagerScripts");
        Add<AssetBundleManager>("ManagerScripts");
        Add<InitFmodHack>("ManagerScripts");
    }

    // The first launch's story and colour pick (IntroController on "IntroCutscene"); it loads "game" on top.
    static void Intro()
    {
        var intro = Add<IntroController>("IntroCutscene");
        Camera("IntroCutscene/Main Camera");
        intro.animator = intro.gameObject.AddComponent<Animator>();
        intro.animator.Play("Page1");       // the controller's first state: the story's first page
        intro.subtitleLabel = Add<UILabel>("IntroCutscene/UI Root/Camera/Panel/Label");   // the story's subtitles
        intro.audioListener = intro.gameObject.AddComponent<AudioListener>();
        // The skip button (shown from the start; the intro hides and shows it).
        var skip = Path("IntroCutscene/SkipButton");
        intro.skipIntroButtonGO = skip;
        Button(skip, intro, "OnSkipIntroClick");
        // The colour pick: a button a colour (ColorButtonClicked, named after the colour), each with its
        // highlight "Selected"; the panel's title and description; the confirm button.
        foreach (var color in new[] { "RED", "GREEN", "YELLOW", "BLUE", "BLACK" })
        {
            var b = Path("IntroCutscene/ColourPick/Colours/" + color);
            b.AddComponent<ColorButtonClicked>();
            b.AddComponent<BoxCollider>();
            Path("IntroCutscene/ColourPick/Colours/" + color + "/Selected").SetActive(false);
        }
        Path("IntroCutscene/ColourPick/Colours/Title");
        Path("IntroCutscene/ColourPick/ColourPanelTitle");
        Path("IntroCutscene/ColourPick/ColorDescription");
        intro.colorIconWeakGO = Path("IntroCutscene/ColourPick/Weak");
        intro.colorIconStrongGO = Path("IntroCutscene/ColourPick/Strong");
        var confirm = Path("IntroCutscene/ColourPick/ConfirmSprite");
        confirm.AddComponent<BoxCollider>();
        Button(confirm, intro, "ColorConfirmed");
    }

    // The game: the managers and databases ("ManagerScripts"), the run (the hero, the generators, the
    // pools) and the UI: a root for each screen with its own camera (UIGamePlay, UIMenu, UIShop, ...),
    // the menu's screens under UIMenu's centre anchor. Objects wake in the order they are made here.
    static void Game()
    {
        var camera = Camera("Main Camera").AddComponent<GameCamera>();
        camera.skyTF = Path("Main Camera/Sky").transform;   // the sky the world shows (LandsGenerator)

        var m = "ManagerScripts";
        Add<GameManager>(m); Add<NetworkManager>(m); Add<ServerManager>(m); Add<StageManager>(m);
        Add<AudioManager>(m); Add<BillingManager>(m); Add<CoinsGemsManager>(m); Add<StaminaManager>(m);
        Add<CardDatabase>(m); Add<CharacterDatabase>(m); Add<ClothingDatabase>(m); Add<CardDeck>(m);
        Add<CardLibrary>(m); Add<CharacterManager>(m); Add<MedalDatabase>(m); Add<MedalManager>(m);
        Add<QuestDatabase>(m); Add<QuestManager>(m); Add<LotteryDatabase>(m); Add<LoginGiftDatabase>(m);
        Add<TutorialManager>(m); Add<DailyMissionDatabase>(m); Add<DailyMissionManager>(m);
        Add<MissionDatabase>(m); Add<MissionManager>(m); Add<StageDatabase>(m); Add<PetDatabase>(m);
        Engine.LeaveEmpty(Add<PetManager>(m), "broughtPet");    // no pet brought until one is chosen
        Add<BossDatabase>(m); Add<MonsterDatabase>(m); Add<ConsumableItemDatabase>(m);
        Add<GiftPackDatabase>(m); Add<GameState>(m); Add<TimeManager>(m); Add<TitleManager>(m);
        Add<NotificationLocalManager>(m); Add<NotificationRemoteManager>(m); Add<PromotionManager>(m);
        Add<GameAnalytics>(m); Add<AssetBundleManager>(m); Add<QuickStartManager>(m); Add<LanguageChanger>(m);
        Add<InitFmodHack>(m); Add<PetController>(m); Add<TicketTrigger>(m);
        Add<AndroidButtonMap>(m);   // the phone's back button

        // The run: the hero (MainCharacter on "GamePlay", the boy below it), the world's generators (they
        // run from GameManager.StartGame on, which enables them) and the pools they spawn into (PoolManager
        // names a pool after its object, less "Pool").
        var main = Add<MainCharacter>("GamePlay");
        main.schoolBoyGO = Path("GamePlay/SchoolBoy");
        Add<CharacterController>("GamePlay/SchoolBoy");
        Add<BoyController>("GamePlay/SchoolBoy");
        Add<ScoreSystem>("GamePlay/SchoolBoy");
        Add<ClothingChanger>("GamePlay/SchoolBoy");
        Add<BuffManager>("GamePlay/SchoolBoy");
        Add<SpeechBubble>("GamePlay/SchoolBoy");
        Add<BoySpeechHolder>("GamePlay/SchoolBoy/BoySpeechHolder");
        Add<SpellCaster>("GamePlay/SpellCaster");
        // A flying pet hovers by the boy in its flight animation.
        Path(m).GetComponent<PetManager>().flightAnimation = Add<Animation>("GamePlay/SchoolBoy/PetFlight");
        // The generators read the hero (MainCharacter.tf) when they wake: made after it.
        Add<LandsGeneratorStageMode>(m + "/Generators").enabled = false;
        Add<ObjectsGeneratorStageMode>(m + "/Generators").enabled = false;
        Add<SpawnPool>("Lands");        // the pool "Lands": the land pieces are its children
        Path("NextLand");
        Add<SharkTrap>("SharkHolder/SharkTrap");
        Add<SpawnPool>("ObjectsPool");
        Add<SpawnPool>("LootsPool");
        Add<SpawnPool>("MonstersPool");
        Add<SpawnPool>("MinibossPool");
        // The bundles' prefabs that the runner meets, as much of them as it needs: a land piece is 200
        // wide from its left end, its floor (on the Blocks layer) topped at y 0.
        foreach (var world in new[] { "LandscapeGeneric", "city", "park", "ship", "graveyard", "desert" })
        {
            var floor = Add<BoxCollider>(Prefab(world, "floorWIthBG_Lands"), "Floor");
            floor.center = new Vector3(100, -50, 0);
            floor.size = new Vector3(200, 100, 100);
            floor.gameObject.layer = LayerCacher.blocksLayer;
        }
        // What the boy collects, touched through its trigger box on the Loots layer: what it is and its worth.
        Loot<CollidableObjects>("Coin_Loots", CollideType.Coin, 1);
        Loot<CollidableObjects>("Cryon_Loots", CollideType.Particle, 1);
        foreach (var candy in new[] { "Candy1_Loots", "Candy2_Loots", "Candy3_Loots" }) Loot<CollidableObjects>(candy, CollideType.Candy, 1);
        Loot<CollidableObjects>("LifeBottle_Loots", CollideType.LifeBottle, 1);        // the large milk: 50 HP
        Loot<CollidableObjects>("LifeBottleSmall_Loots", CollideType.LifeBottle, 0);   // the small one: 20 HP
        Loot<LootGenerator>("LootRain", CollideType.Undefine, 1);                      // a kill's drop (it draws its kind)
        Loot<CollidableObjects>("QuestItem", CollideType.QuestItem, 1);                // a quest's item (QuestManager spawns it)
        Add<QuestItemGenerator>(Prefab("collectables", "QuestItem"), null);
        // A card capsule (the park's patterns hold one): it homes in on the boy (its target, none set: the boy) and,
        // touched, opens into a card after its timer.
        var capsule = Add<CardCapsuleGenerator>(Prefab("collectables", "CardCapsule"), null);
        Box(capsule.gameObject, Vector3.zero, new Vector3(10, 10, 10));
        var homing = Add<homingScript>(capsule.gameObject, null);
        Engine.LeaveEmpty(homing, "target");
        homing.target = null;
        // The school's portal (bundle "events"): the boy arrives on touching its gate (a child: the boy reads its parent).
        var gate = Add<CollidableObjects>(Prefab("events", "portal"), "Gate");
        gate.collideType = CollideType.Portal;
        Box(gate.gameObject, new Vector3(0, 50, 0), new Vector3(10, 100, 10));
        // The stages' monsters (MonsterAI; their stats and layer come from MonsterDatabase): a trigger box
        // standing on their feet.
        foreach (var monster in new[] { "Chicka", "ChickaBaby", "ChickaRunner", "FlyChicka", "ChickaHipster", "Fatty", "ChickaSwimmer", "ChickaKing" })
        {
            var prefab = Prefab("enemies", monster + "_Monsters");
            Add<MonsterAI>(prefab, null);
            Box(prefab, new Vector3(0, 5, 0), new Vector3(10, 10, 10));
        }
        // The events' parts (ObjectsGenerator.DoSpecialEvent), each with its own part and the box the boy meets.
        Event<MA_Train>("enemies", "TrainHead", CollideType.Enemy);
        Event<MA_Tornado>("enemies", "Tornado_Monsters", CollideType.Enemy);
        Event<MonsterAI>("enemies", "Torpedo_Monsters", CollideType.Bullet);     // the missiles
        Event<MonsterAI>("enemies", "Cow_Monsters", CollideType.Enemy);
        Event<Landmine>("enemies", "Landmine_Objects", CollideType.Landmine);
        // Its sign (until the boy has passed one), a box standing before the mine.
        var mineSign = Add<LandmineTutorial>(Prefab("enemies", "Landmine_Objects"), "LandmineTutorial").gameObject;
        Engine.LeaveOut(mineSign, typeof(CollidableObjects));
        Box(mineSign, new Vector3(-30, 50, 0), new Vector3(10, 100, 10));
        Event<CollidableObjects>("events", "blackhole", CollideType.Blackhole);
        Loot<CollidableObjects>("LifeBottleRain", CollideType.LifeBottle, 0);      // the money rain's milk
        Event<VehicleAI>("events", "truck", CollideType.Vehicle);
        Event<VehicleAI>("events", "ChickaHelicopter", CollideType.Vehicle);
        Add<MeteorEvent>(Event<EnemyDamage>("weathers", "Meteor", CollideType.EnemyDamage), null).pool = "Objects";
        Add<Rigidbody>(Prefab("weathers", "Meteor"), null);        // it falls
        // A card's spell (bundle "cards"): it flies in a trigger box and hurts what it meets (SkillDamage).
        var fireball = Add<SkillDamage>(Prefab("cards", "Fireball"), null);
        Engine.LeaveEmpty(fireball, "destructRootGO");      // the spell itself goes back to the pool
        fireball.destructRootGO = null;
        Box(fireball.gameObject, Vector3.zero, new Vector3(10, 10, 10));
        Add<Rigidbody>(fireball.gameObject, null).useGravity = false;
        // The bosses (BossDatabase's fights): a part that hurts the boy and the weak point that skills hit.
        Boss<BigTruckAI>("BigTruck", "Front/Back/BossWeakpoint");
        Boss<IceChickaBossAI>("IceChickenBoss_Monsters", "BossWeakpoint");
        Boss<KingChickaTruckAI>("KingChickaTruck", "BossWeakpoint");
        Event<MonsterAI>("enemies", "ChickaNoble_Monsters", CollideType.Enemy);        // their troops
        Event<MonsterAI>("enemies", "IceChicken_Monsters", CollideType.Enemy);
        Event<MA2_LandShooter>("enemies", "ChickaFreeze_Monsters", CollideType.Enemy);
        var shark = Prefab("enemies", "SharkChaser");              // the shark chases from behind and bites
        Add<SharkChaser>(shark, null);
        Add<InstantKill>(shark, null);
        Box(shark, new Vector3(0, 10, 0), new Vector3(20, 20, 10));

        // The in-game UI comes first: other screens read its parts when they wake.
        var g = "UIGamePlay/Camera/";
        var gamePlay = Add<UIGamePlay>("UIGamePlay");
        gamePlay.uiBossHP = Add<UIBossHP>(g + "AnchorTop/BossHP");
        gamePlay.uiBossHP.myGO = gamePlay.uiBossHP.gameObject;     // the bar, shown by a boss
        gamePlay.uiBossHP.myGO.SetActive(false);
        Add<EventHolder>(g + "EventHolder");
        Add<UIhp>(g + "AnchorTopLeft/Status/HP_Bar/hpBar");
        // The skill buttons: a slot each for up to four active and four passive cards of the deck.
        var skills = Add<SkillManager>(g + "AnchorLeft/SkillManager");
        skills.activeSkillsHolderGO = Path(g + "AnchorLeft/SkillManager/ActiveSkills/ActiveSkillsHolder");
        skills.activeSkillGOs = new GameObject[4];
        skills.passiveSkillGOs = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            skills.activeSkillGOs[i] = Path(g + "AnchorLeft/SkillManager/ActiveSkills/ActiveSkillsHolder/ActiveSkill" + i);
            skills.passiveSkillGOs[i] = Path(g + "AnchorLeft/SkillManager/PassiveSkills/PassiveSkill" + i);
        }
        Path(g + "AnchorLeft/SkillManager/manaBar");
        Path(g + "AnchorLeft/SkillManager/manaText");
        Add<LogoAnimController>(g + "OffInGame/AnchorCenter/G2SLogoAnim");
        // The run's ending and its stats board, shown when the run ends, while the menu is off.
        Add<UIEnding>(g + "OffInGame/AnchorCenter/Ending").transform.localPosition = Away;
        Add<UIStatsShare>(g + "OffInGame/AnchorCenter/StatsShare");
        Add<UIProgress>(g + "AnchorTop/Progress");
        Add<CardCapsuleManager>(g + "AnchorTopLeft/CardCapsule");
        Add<CenteredText>(g + "AnchorCenter/CenteredText");
        Add<DadSpeech>(g + "EventHolder/DadSpeech");     // shown with its holder (the stage's end lines, the tutorials' text)
        Add<CowSpeech>(g + "AnchorBottom/CowSpeech");
        Add<Debugger>(g + "Debugger");
        var missions = Add<UIMissionController>(g + "AnchorCenter/MissionController");
        missions.missionProgressPrefab = Prefab("MissionProgress");     // a mission's icon (the controller clears its children)
        // The mission cards on the mission panel: the centre one for a stage's single mission, left and right for two.
        missions.uiCardCenter = Add<UIMissionDescCard>(g + "AnchorCenter/MissionDescPanel/CardCenter");
        missions.uiCardLeft = Add<UIMissionDescCard>(g + "AnchorCenter/MissionDescPanel/CardLeft");
        missions.uiCardRight = Add<UIMissionDescCard>(g + "AnchorCenter/MissionDescPanel/CardRight");
        // The pause button, and the mission panel's buttons: OK and Continue close it, Back to Menu quits the run.
        Button(Path(g + "AnchorTopRight/PauseButton"), missions, "OnPauseButtonClick");
        Button(Path(g + "AnchorCenter/MissionDescPanel/OKBtn"), gamePlay, "HideMissionDescPanel");
        Button(Path(g + "AnchorCenter/MissionDescPanel/ContinueBtn"), gamePlay, "HideMissionDescPanel");
        Button(Path(g + "AnchorCenter/MissionDescPanel/BackToMenuBtn"), gamePlay, "BackToMenu");
        Add<UIRevive>(g + "AnchorCenter/Revive");
        Add<UICurse>("UICurse");

        // The menu: the world map with the front page, the status bar and the menu bar; the other
        // screens wait out of sight (UIActiveManager turns off what is out of sight) or hide themselves.
        var c = "UIMenu/Camera/AnchorCenter/";
        Add<UIMenu>("UIMenu");
        Add<UIActiveManager>("UIMenu");
        Add<UIWorldMap>(c + "WorldMap");
        var worldScroll = Add<UIScrollView>(c + "WorldMap/Planets");     // the map scrolls (centred on a stage)
        // The world map's planets (UIPlanet), a stage button each for the stages of StageDatabase.csv
        // ("LvlBtn" + server id); the planets wake before PlanetController, which shows the first
        // unlocked one. The released worlds, then one not released yet (its stage has no data).
        var planets = new[] { Planet(c + "WorldMap/Planets/Earth", 1, 4), Planet(c + "WorldMap/Planets/Park", 5, 8),
            Planet(c + "WorldMap/Planets/Lake", 9, 15), Planet(c + "WorldMap/Planets/Moon", 16, 16) };
        var planetController = Add<PlanetController>(c + "WorldMap/PlanetController");
        planetController.unlockedPlanets.AddRange(new[] { planets[0], planets[1], planets[2] });
        planetController.lockedPlanets.Add(planets[3]);
        var chick = Add<UIChick>(c + "WorldMap/Chick");
        // The mascot shows the obtained medals in its 32 slots "Medal1".."Medal32", each with its "Rank".
        chick.bigChickTrans = Path(c + "WorldMap/Chick/BigChick").transform;
        for (int i = 1; i <= 32; i++) Path(c + "WorldMap/Chick/BigChick/Slots/Medal" + i + "/Rank");
        Add<UIFrontpage>(c + "FrontpagePanel").worldScrollView = worldScroll;
        Path(c + "FrontpagePanel/friendScrollView");
        // The ranks of the friends and of the world, and the other lists of players: each a grid of rows.
        var friendRank = Add<UIFriendRank>(c + "FrontpagePanel/friendRankPanelGO");
        friendRank.friendGrid = Add<UIGrid>(c + "FrontpagePanel/friendRankPanelGO/Friends/friendGrid");
        friendRank.worldGrid = Add<UIGrid>(c + "FrontpagePanel/friendRankPanelGO/World/worldGrid");
        Add<UIStatusBar>(c + "StatusBar");
        Add<UIMenuBar>(c + "MenuBar");
        Add<UIQuickStartButton>(c + "MenuBar/QuickStartButton");
        Add<UIPromotion>(c + "PromotionPanel").transform.localPosition = Away;
        var medals = Add<UIMedals>(c + "Medals");
        // The medal list: a row of the row prefab for each medal, in the scroll view's grid.
        medals.uiGrid = Add<UIGrid>(c + "Medals/ScrollView/uiGrid");
        var medalRow = Add<UIMedalRow>(Prefab("MedalRow"), null);
        medals.medalRowPrefab = medalRow.gameObject;
        Button(medalRow.rewardButtonGO, medalRow, "DoReward");     // a row's reward button claims it
        Add<UIStats>(c + "Stats");
        var library = Add<UILibrary>(c + "Library");
        // The brief pages and the detail list, each inside its panel (SwitchPanel shows one of the two).
        library.slotsPanelBriefGO = Path(c + "Library/panelBriefGO/slotsPanelBriefGO");
        library.detailUIGrid = Add<UIGrid>(c + "Library/panelDetailGO/DetailPanel/slotsGridDetailGO");
        library.slotsGridDetailGO = library.detailUIGrid.gameObject;
        // A brief page: its grid of slots, maxPerLine to a row and three rows (UILibrary's page size).
        library.libraryBriefPagePrefab = Prefab("LibraryBriefPage");
        var pageGrid = Add<UIGrid>(library.libraryBriefPagePrefab, "ItemSlotsGrid");
        pageGrid.maxPerLine = 4;
        // The slots answer clicks (isEnabled, saved in the prefabs; the tutorials turn it off).
        for (int i = 0; i < pageGrid.maxPerLine * 3; i++) CardSlot<UICardLibrarySlot>(library.libraryBriefPagePrefab, "ItemSlotsGrid/" + i.ToString("D2")).isEnabled = true;
        library.librarySlotDetailPrefab = Prefab("LibrarySlotDetail");
        CardSlot<UICardLibrarySlot>(library.librarySlotDetailPrefab, null).isEnabled = true;
        Add<UILibraryDragDropSlot>(library.librarySlotDetailPrefab, null);     // dragged onto a deck slot
        var deck = Add<UIDeck>(c + "Library/Deck");
        deck.equipmentSlotPrefab = Prefab("EquipmentSlot");
        CardSlot<UIDeckSlot>(deck.equipmentSlotPrefab, null);
        var sell = Add<UICardSell>(c + "Library/CardSell");
        var sellCoins = Path(c + "Library/CardSell/Coins");      // the coins label's holder, shown and hidden by the game
        Engine.Post(() => sell.coinsLabel.transform.parent = sellCoins.transform);
        foreach (var by in new[] { CardSortBy.Rareness, CardSortBy.Particles, CardSortBy.Color, CardSortBy.Type })
            Add<UICardSort>(c + "Library/Sort" + by).sortBy = by;     // the sort buttons
        Add<UIExtendBag>(c + "Library/ExtendBag");
        Add<UIWorld>(c + "Library/World");
        // The collection: UIWorld's cards page (shown on its Start) lists every card from a template slot.
        Path(c + "Library/World/panelCards").SetActive(false);
        var collection = Add<UICardCollection>(c + "Library/World/panelCards/ScrollView/Grid");
        collection.template = Prefab("CardCollectionSlot");
        Add<UICardStaticSlot>(collection.template, null);
        Add<UIPrepareGame>(c + "PrepareGame");
        // The items to take into the run: three rows, the two offered to every player (SettingConstants)
        // and one drawn at random.
        var consumables = Add<UIConsumableItems>(c + "PrepareGame/ConsumableItems");
        consumables.rows = new UIConsumableItemRow[3];
        for (int i = 0; i < 3; i++) consumables.rows[i] = Add<UIConsumableItemRow>(c + "PrepareGame/ConsumableItems/Row" + i);
        Add<PetDisplayer>(c + "PrepareGame/PetDisplayer");
        Add<UIFriendItems>(c + "PrepareGame/FriendItems").uiGrid = Add<UIGrid>(c + "PrepareGame/FriendItems/ScrollView/uiGrid");
        Add<UIOptions>(c + "Options");
        // The lottery (it hides itself): the wheel's mid ball is the draw button (FREE, STOP or the price), its own
        // chicka cheers the spins; the wheel (WheelHolder, turned by iTween; its callback hands the turn's end to
        // the lottery) holds the ten prize slots around it, clockwise from the top (the arrow), each with its icon
        // (a sprite, or a character's texture) and amount.
        var lottery = Add<UILottery>(c + "Lottery");
        var drawButton = Path(c + "Lottery/LotteryWheel/MidBallHolder/MidBall");
        Button(drawButton, lottery, "OnDrawButtonClick");
        lottery.startLotteryBtn = drawButton.GetComponent<UIButton>();
        lottery.chickaAnim = Add<Animation>(c + "Lottery/Chicka");
        Add<UILotteryRouletteCallBack>(c + "Lottery/LotteryWheel/WheelHolder");
        for (int i = 0; i < 10; i++)
        {
            var slot = c + "Lottery/LotteryWheel/WheelHolder/IconHolders/Prize" + i;
            Add<UILotteryPrize>(slot).transform.localPosition = Quaternion.Euler(0, 0, -36 * i) * new Vector3(0, 200, 0);
            foreach (var part in new[] { "iconSprite", "iconTexture", "itemCountLabel" }) Path(slot + "/" + part);
        }
        // The login gifts: a tab a page (the daily gift, the month's calendar, the recharge gifts); the calendar's
        // grid is on its page, a slot a day from the slot prefab, whose collect button takes that day's gift.
        var gift = Add<UILoginGift>(c + "LoginGift");
        gift.dailyRewardPanelTF = Path(c + "LoginGift/Daily").transform;
        gift.monthlyRewardsPanelTF = Path(c + "LoginGift/Monthly").transform;
        gift.iapRewardsPanelTF = Path(c + "LoginGift/IAP").transform;
        foreach (var page in new[] { "Daily", "Monthly", "IAP" }) Add<UIPanelTab>(c + "LoginGift/Tabs/Tab" + page).myTabGameObject = Path(c + "LoginGift/" + page);
        gift.monthlyRewardsGridGO = Path(c + "LoginGift/Monthly/ScrollView/Grid");
        gift.monthlyRewardsSlotPrefab = Prefab("MonthlyRewardsSlot");
        var giftSlot = Add<UILoginGiftSlot>(gift.monthlyRewardsSlotPrefab, null);
        Button(giftSlot.btnCollectGO, giftSlot, "CollectMonthlyReward");
        Add<UIFriendRequests>(c + "FriendRequests").uiGrid = Add<UIGrid>(c + "FriendRequests/ScrollView/uiGrid");
        Add<UIGiftPackShop>(c + "GiftPackShop");
        Add<UIInputBox>(c + "InputBox");
        Add<UIAds>("UIAds");        // the offer at a run's ending: a screen of its own (the menu is hidden then)
        // The minions: a screen of its own, shown while the menu is hidden.
        var rank = Add<UIRank>("UIRank");
        rank.uiGrid = Add<UIGrid>("UIRank/Camera/uiGrid");
        // A friend minion: its loot, when ready, is clicked to collect it.
        rank.minionPrefab = Prefab("Minion");
        var loot = Add<MinionLootManager>(rank.minionPrefab, "Loot");
        var lootTrigger = Add<UIEventTrigger>(rank.minionPrefab, "Loot");
        if (lootTrigger.onClick.Count == 0) lootTrigger.onClick.Add(new EventDelegate(loot, "GetLoot"));     // once, however often the scene is built
        var pets = Add<UIPets>(c + "Pets");
        pets.transform.localPosition = Away;
        pets.petEquipGameObject = Path(c + "Pets/PetItems");
        pets.petShopGameObject = Path(c + "Pets/PetBuyEggs");
        pets.petUpgradeGameObject = Path(c + "Pets/PetUpgrade");
        // A slot of the pet list; the list puts a pet in each copy.
        pets.libraryPetSlotPrefab = Prefab("LibraryPetSlot");
        if (pets.libraryPetSlotPrefab.GetComponents<UIPetSlot>().Length == 0)
            Engine.LeaveEmpty(pets.libraryPetSlotPrefab.AddComponent<UIPetSlot>(), "petCompanion");
        // The pets' bodies (PetDatabase.csv): how each comes along in a run.
        Pet<PetWalker>("Puppy", PetType.Walker); Pet<PetWalker>("Kitty", PetType.Walker);
        Pet<PetFlyer>("Owl", PetType.Flyer); Pet<PetRider>("Baby Dragon", PetType.Rider);
        // No pet slot is selected before the list is made (an empty, hidden placeholder).
        Path(c + "Pets/selectedPetSlot").SetActive(false);

        // The shop (it hides itself) and its pages.
        var shop = Add<UIShop>("UIShop");
        var a = "UIShop/Camera/Anchor/";
        shop.clothingPanelGO = Path(a + "ClothingPanel");
        Add<UIClothingShop>(a + "ClothingPanel").slotPrefab = ClothingSlot("ClothingShopSlot");
        shop.characterPanelGO = Path(a + "CharacterPanel");
        Add<UICharacterShop>(a + "CharacterPanel");
        shop.redeemShopGO = Path(a + "RedeemShop");
        Add<UIRedeemShop>(a + "RedeemShop");
        // The inventory: the slots' sell buttons ("Sell") hold their kind and, for clothes, a flat price.
        var items = Add<UIItems>(a + "Items");
        items.ticketItemsSlotPrefab = Prefab("TicketItemsSlot");
        Add<UIItemsItem>(items.ticketItemsSlotPrefab, "Sell").type = UIItemsItem.ItemsType.Tickets;
        items.clothesItemsSlotPrefab = ClothingSlot("ClothesItemsSlot");
        Add<UIItemsItem>(items.clothesItemsSlotPrefab, "Sell").coinsGain = 100;
        Add<UIClothingItems>(a + "Items/ClothingItems").slotPrefab = items.clothesItemsSlotPrefab;
        // The goods' pages (UIShop's tabs) and their slots: packs for real money (the products of
        // BillingProductDatabase.csv), goods for coins or gems, one or ten cards; the card machine waits hidden.
        shop.shopPanelGO = Path(a + "ShopPanel");
        var p = a + "ShopPanel/";
        shop.coinsShopGO = Path(p + "CoinsShop");
        Slot(p + "CoinsShop/Coins", ShopItemType.Coin, 10000, "com.calririo.go2school.coins1", 0, 0);
        shop.gemsShopGO = Path(p + "GemsShop");
        Slot(p + "GemsShop/Gems", ShopItemType.Gem, 60, "com.calririo.go2school.gems1", 0, 0);
        shop.staminaShopGO = Path(p + "StaminaShop");
        Slot(p + "StaminaShop/EnergyPack", ShopItemType.Energy, 10, "com.calririo.go2school.energy1", 0, 0);
        Slot(p + "StaminaShop/Energy", ShopItemType.Energy, 5, "", 0, 5);
        shop.keysShopGO = Path(p + "KeysShop");
        Slot(p + "KeysShop/Key", ShopItemType.Key, 1, "", 100, 0);
        Slot(p + "KeysShop/GoldenKey", ShopItemType.GoldenKey, 1, "", 0, 5);
        Slot(p + "KeysShop/Magnifier", ShopItemType.Magnifier, 1, "", 0, 3);
        shop.cardsShopGO = Path(p + "CardsShop");
        Slot(p + "CardsShop/Card", ShopItemType.Card, 1, "", 300, 0);
        Slot(p + "CardsShop/Cards", ShopItemType.Card, 10, "", 2700, 0);
        Slot(p + "CardsShop/GoldCard", ShopItemType.Card, 1, "", 0, 10);
        Slot(p + "CardsShop/GoldCards", ShopItemType.Card, 10, "", 0, 90);
        shop.ticketsShopGO = Path(p + "TicketsShop");
        // The ticket shop's slot: one ticket of the world that the shop names it after, at that world's price.
        var ticket = Add<UIShopSlot>(Prefab("TicketShopSlot"), null);
        ticket.type = ShopItemType.Ticket; ticket.productValue = 1;
        shop.ticketShopSlot = ticket.gameObject;
        shop.cardMachineGO = Path(a + "CardMachine");
        Add<DrawMachine>(a + "CardMachine/Machine");
        shop.cardMachineGO.SetActive(false);
        Path("UIShop/confirmPanelGO").SetActive(false);     // the buying confirm waits hidden
        Add<UIShopTenCards>("UIShopTenCards");
        Path("UIShopTenCards/uiScrollView");

        // The pop-ups, each with its camera.
        Add<UIConfirm>("UIConfirm");
        Add<UILoadingDialogue>("UILoadingDialogue");
        // The detail slot wakes before the detail screen, which reads it in its Awake.
        AddFirst<UICardDetailSlot>("UICardDetail/Camera/Anchor/CardDetailSlot");
        Add<CardUpgradeAnimController>("UICardDetail/Camera/Anchor/CardDetailSlot/upgradeAnimator");   // its animations' events
        Add<UICardDetail>("UICardDetail");
        Add<UIRewardAnimation>("UIRewardAnimation");
        Add<RewardAnimController>("UIRewardAnimation/animator");   // its animation's end credits the prize
        // The egg that hatches the cards bought (its animation's events are typed, as the intro's are).
        Add<UIAnimations>("UIAnimations").cameraTF = Path("UIAnimations/Camera").transform;
        Add<EggEvents>("UIAnimations/Camera/EggHatchHolder").gameObject.SetActive(false);

        // The tutorials' holder: the mask they darken the screen with and the hint panel they lend out.
        Add<TutorialHolder>("TutorialHolder");
        Add<TutorialMask>("TutorialHolder/TutorialMask");
        Path("TutorialHolder/TutorialMask/ColoredMask");
        Path("TutorialHolder/TutorialMask/ColliderMask");
        Add<TutorialPanel>("TutorialHolder/TutorialPanel");
        Path("TutorialHolder/TutorialPanel/Hand");
        Path("TutorialHolder/TutorialPanel/Text");
        // A page with nothing named to tap ends on a tap on the mask, which then hangs under the holder's camera.
        Engine.LeaveOut(Path("TutorialHolder/TutorialMask"), typeof(Camera));
        Engine.LeaveOut(Path("TutorialHolder/TutorialMask/ColliderMask"), typeof(Camera));
        // The buttons the guided tutorials point at (TutorialManager's table, bundle "tutorials"), and their pages.
        Button(Path(c + "MenuBar/Buttons/Shop"), Path(c + "MenuBar").GetComponent<UIMenuBar>(), "ShowCardsShop");
        Button(Path(c + "FrontpagePanel/DeckButton"), Path(c + "FrontpagePanel").GetComponent<UIFrontpage>(), "ShowDeck");
        Button(Path(c + "StatusBar/EndlessButton"), Path(c + "StatusBar").GetComponent<UIStatusBar>(), "ShowEndlessChick");
        var d = "UICardDetail|Camera|Anchor|CardDetailSlot|";
        var detail = Path("UICardDetail/Camera/Anchor/CardDetailSlot").GetComponent<UICardDetailSlot>();
        Button(Path("UICardDetail/Camera/Anchor/CardDetailSlot/CloseButton"), Path("UICardDetail").GetComponent<UICardDetail>(), "DoHide");
        Button(Path("UICardDetail/Camera/Anchor/CardDetailSlot/equipButtonGO"), detail, "OnEquipButtonClick");
        Button(Path("UICardDetail/Camera/Anchor/CardDetailSlot/upgradeButtonCoinsGO"), detail, "OnCoinsUpgradeClick");
        var u = "UIMenu|Camera|AnchorCenter|";
        var none = TutorialTriggerEvent.NONE;
        var shown = TutorialTriggerEvent.UICardDetail_Show;
        var bonus = Tutorial("Tutorial_CollectMoney", ("Here are some coins to start with!", "", none));
        bonus.giveMoneyThisPage = true;     // the coins of the table; it ends once they are collected
        bonus.endTriggerEvent = TutorialEndTriggerEvent.Collect_Money;
        Tutorial("Tutorial_BuyCard", ("Let's get a new card in the shop.", u + "MenuBar|Buttons|Shop", none),
            ("A gold card costs 10 gems.", "UIShop|Camera|Anchor|ShopPanel|CardsShop|GoldCard", none),
            ("Here is your new card!", d + "CloseButton", shown));
        Tutorial("Tutorial_EquipCard", ("Let's put your new card in your deck.", u + "FrontpagePanel|DeckButton", none),
            ("Tap the card.", u + "Library|panelDetailGO|DetailPanel|slotsGridDetailGO|StorageSlotDetail000", none), ("Equip it.", d + "equipButtonGO", shown),
            ("Choose a slot of your deck.", u + "Library|Deck|equipmentsHolderGO|EquipmentSlot1", none));
        Tutorial("Tutorial_UpgradeCard", ("Cards grow stronger with upgrades.", u + "FrontpagePanel|DeckButton", none),
            ("Tap a card of your deck.", u + "Library|Deck|equipmentsHolderGO|EquipmentSlot0", none), ("Upgrade it with coins.", d + "upgradeButtonCoinsGO", shown),
            ("Well done!", d + "CloseButton", TutorialTriggerEvent.StartTrigger_CardUpgradeAnimation_Done));
        Tutorial("Tutorial_Endless", ("Endless mode is open!", u + "StatusBar|EndlessButton", none),
            ("Run as far as you can!", "", TutorialTriggerEvent.StartTrigger_ShowEndlessMode_Done));
    }

    // A guided tutorial's prefab: its pages (TutorialInstance), the first on the prefab, the next ones on its
    // children "Page2", ... (a page ends by a message to its object), each turning on the next when it ends.
    // A page: its text, the path ("Root|child|...") of what the player taps to end it (none: the mask), the
    // event it waits for (NONE: it starts at once; nothing walks into it). Returns the first page.
    static TutorialInstance Tutorial(string name, params (string text, string tap, TutorialTriggerEvent start)[] pages)
    {
        var prefab = Prefab("tutorials", name);
        if (prefab.GetComponents<TutorialInstance>().Length > 0) return prefab.GetComponent<TutorialInstance>();
        TutorialInstance last = null;
        for (int i = 0; i < pages.Length; i++)
        {
            var go = i == 0 ? prefab : prefab.transform.Find("Page" + (i + 1)).gameObject;
            Engine.LeaveOut(go, typeof(Collider));
            var p = go.AddComponent<TutorialInstance>();
            Engine.LeaveEmpty(p, "nextTutorial", "skipToTutorial");
            (p.tutorialText, p.endTriggerName, p.triggerEvent) = pages[i];
            // The panels and scroll views it would look for are the scene's, not probes' placeholders.
            p.isAddOrChangePanel = p.disableScroll = p.disableDrag = false;
            p.enabled = i == 0;
            p.destroyOnFinish = i > 0;      // the first page holds the others
            if (last != null) last.nextTutorial = p;
            last = p;
        }
        return prefab.GetComponent<TutorialInstance>();
    }

    // Where a screen waits out of sight until it is shown.
    static readonly Vector3 Away = new Vector3(2000, -1500, 0);

    // The panda boss's battle, loaded on top of a run (SceneLoader moves the root "PandaScenes"): the
    // boss (PandaAI) with its three damage triggers and its monster spawner.
    static void PandaScenes()
    {
        Add<Animator>("PandaScenes/Panda");
        for (int i = 0; i < 3; i++) Add<EnemyDamage>("PandaScenes/Panda/body/Damage" + i);
        // Its weak point: the belly, down where the runner's spells fly (the panda stands 60 up, 85 back).
        var weak = Add<BossWeakpoint>("PandaScenes/Panda/body/Weakpoint");
        Box(weak.gameObject, new Vector3(0, -30, -85), new Vector3(40, 60, 40));
        Add<MonsterSpawner>("PandaScenes/Panda/MonsterSpawner");
        weak.bossAI = Add<PandaAI>("PandaScenes/Panda");
    }

    // ---------------------------------------------------------------- helpers
    // The object at a path of names from one of this scene's roots, made as needed.
    static GameObject Path(string path)
    {
        int cut = path.IndexOf('/');
        string root = cut < 0 ? path : path.Substring(0, cut);
        GameObject go;
        if (!roots.TryGetValue(root, out go)) roots[root] = go = new GameObject(root);
        return cut < 0 ? go : go.transform.Find(path.Substring(cut + 1)).gameObject;
    }

    // The component T on the object at that path (the path is made as needed).
    static T Add<T>(string path) where T : Component { return Path(path).AddComponent<T>(); }

    // A prefab that the scene's components make copies of: the placeholder asset that the game's own
    // loader gives for that name (AssetBundleManager.LoadPrefab), never in the scene itself.
    static GameObject Prefab(string name) { return Prefab("prefabs", name); }
    static GameObject Prefab(string bundle, string name) { return Resources.Load<GameObject>("Vanilla/" + bundle + "/" + name); }

    // A pet's body (bundle "pets") with the way it comes along in a run.
    static void Pet<T>(string name, PetType type) where T : PetCompanion
    {
        var pet = Prefab("pets", name);
        if (pet.GetComponents<T>().Length == 0) pet.AddComponent<T>().petType = type;
    }

    // A trigger box on a prefab.
    static void Box(GameObject prefab, Vector3 center, Vector3 size)
    {
        var box = Add<BoxCollider>(prefab, null);
        box.isTrigger = true;
        box.center = center;
        box.size = size;
    }

    // An event's prefab: its part T (what it is to the boy) and a trigger box on it.
    static GameObject Event<T>(string bundle, string name, CollideType type) where T : CollidableObjects
    {
        var prefab = Prefab(bundle, name);
        Add<T>(prefab, null).collideType = type;
        Box(prefab, new Vector3(0, 10, 0), new Vector3(20, 20, 10));
        return prefab;
    }

    // A boss's prefab (bundle "enemies"): its part T, a damage part and its weak point, a box where the
    // runner's spells fly.
    static void Boss<T>(string name, string weakpoint) where T : BossAI
    {
        var prefab = Prefab("enemies", name);
        Add<EnemyDamage>(prefab, "Damage");
        var weak = Add<BossWeakpoint>(prefab, weakpoint);
        weak.bossAI = Add<T>(prefab, null);
        Box(weak.gameObject, new Vector3(0, 30, 0), new Vector3(40, 60, 40));
    }

    // A collectable's prefab (bundle "collectables"): its kind and worth, its trigger box on the Loots layer.
    static void Loot<T>(string name, CollideType type, int value) where T : CollidableObjects
    {
        var prefab = Prefab("collectables", name);
        var loot = Add<T>(prefab, null);
        loot.collideType = type;
        loot.collectedValue = value;
        prefab.layer = LayerCacher.lootsLayer;
        Box(prefab, Vector3.zero, new Vector3(10, 10, 10));
    }

    // The component T on a prefab's part at that path (the prefab itself for null), once.
    static T Add<T>(GameObject prefab, string path) where T : Component
    {
        var go = path == null ? prefab : prefab.transform.Find(path).gameObject;
        return go.GetComponent<T>();
    }

    // A card slot of a prefab: its use count and level bar sit in holders, which an empty slot hides.
    static T CardSlot<T>(GameObject prefab, string path) where T : UICardSlot
    {
        var slot = Add<T>(prefab, path);
        slot.useCountLabel.transform.parent = slot.transform.Find("UseCountHolder");
        slot.levelFillSprite.transform.parent = slot.transform.Find("LevelFill");
        return slot;
    }

    // A clothing slot prefab whose price labels are the prices it shows (hidden with them).
    static GameObject ClothingSlot(string name)
    {
        var slot = Add<UIClothingSlot>(Prefab(name), null);
        slot.costCoinsGO = slot.costCoinsLabel.gameObject;
        slot.costGemsGO = slot.costGemsLabel.gameObject;
        return slot.gameObject;
    }

    // A planet of the world map with the stage buttons of its stages (server ids first..last).
    static UIPlanet Planet(string path, int first, int last)
    {
        var planet = Add<UIPlanet>(path);
        Add<UIStageButtonHolder>(path + "/StageButtons");
        for (int id = first; id <= last; id++)
        {
            var button = Add<UIStageButton>(path + "/StageButtons/LvlBtn" + id);
            // Its stars and its quest's under-attack mark wait hidden (they are only turned on as
            // earned), and so does its boss icon (a sprite the scene keeps disabled; set before anything reads it).
            foreach (var star in new[] { "/star_01", "/star_02", "/star_03", "/underAttackIconGO" }) Path(path + "/StageButtons/LvlBtn" + id + star).SetActive(false);
            Engine.Post(() => button.bossSprite.enabled = false);
        }
        return planet;
    }

    // A shop slot as the scene sets it: what it sells and how many, and its price: a product id of
    // BillingProductDatabase.csv (real money), else coins, else gems.
    static void Slot(string path, ShopItemType type, int value, string productId, int coins, int gems)
    {
        var slot = Add<UIShopSlot>(path);
        slot.type = type; slot.productValue = value; slot.productId = productId;
        slot.coinsCost = coins; slot.gemsCost = gems; slot.productName = slot.name;
    }

    // The same, but the object is made before its parents, so that it wakes before them.
    static T AddFirst<T>(string path) where T : Component
    {
        int cut = path.LastIndexOf('/');
        var go = new GameObject(path.Substring(cut + 1));
        var c = go.AddComponent<T>();
        go.transform.parent = Path(path.Substring(0, cut)).transform;
        return c;
    }

    static GameObject Camera(string name)
    {
        var go = Path(name);
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        return go;
    }

    // A button wired in the scene or a prefab (once): a click calls target.method().
    static void Button(GameObject go, MonoBehaviour target, string method)
    {
        if (go.GetComponents<UIButton>().Length == 0) go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
    }
}
