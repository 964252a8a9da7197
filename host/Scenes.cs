using System;
using System.Collections.Generic;
using System.Reflection;
using Elreno.Adrotator;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The two scenes as the Unity editor would have saved them: objects, components and the
// Inspector fields of every script. Fields left unset get blank objects (FillBlanks).
public static class Scenes
{
    public static string Current;          // the scene built last
    public static GameObject LoadingScreen; // the Loading scene's screen, for `show`

    static readonly List<Component> built = new List<Component>();
    static readonly float[] Lanes = { -3, 0, 3 };

    // ================================================
    // Loading

    public static void BuildLoading()
    {
        Current = "Loading";
        GameObject rotator = Obj("AdRotator");
        MyAdRotator ads = Add<MyAdRotator>(rotator);
        ads.delayToFirstInterstitial = 30;
        Component config = rotator.AddComponent(typeof(MyAdRotator).Assembly.GetType("Elreno.Adrotator.AdRotatorConfig"));
        built.Add(config);
        Add<Admob>(Obj("Admob", rotator));
        Add<AmazonAds>(Obj("AmazonAds", rotator));
        Add<FacebookAds>(Obj("FacebookAds", rotator));
        Add<UnityAds>(Obj("UnityAds", rotator));
        GameObject chartboost = Obj("ChartboostObj", rotator, active: false);
        Add<ChartboostAds>(chartboost);
        config.GetType().GetField("ChartboostObj").SetValue(config, chartboost);
        Add<SocialManager>(Obj("SocialManager"));
        Add<Leaderboards>(Obj("Leaderboards"));

        GameObject screen = LoadingScreen = Ui("LoadingScreen", null);
        Loading loading = Add<Loading>(screen);
        loading.Splash = Ui("Splash", screen, false);
        loading.Poster = Ui("Poster", screen, false);
        loading.Intro = Ui("Intro", screen, false);
        loading.IntroBackground = Add<Image>(Ui("IntroBackground", loading.Intro));
        loading.IntroImages = new RectTransform[3];
        Vector2[] starts = { new Vector2(1300, 0), new Vector2(-1300, 0), new Vector2(0, -1300) };
        for (int i = 0; i < 3; i++)
        {
            loading.IntroImages[i] = Add<Image>(Ui("IntroImage" + (i + 1), loading.Intro)).GetComponent<RectTransform>();
            loading.IntroImages[i].anchoredPosition = starts[i];
        }
        loading.TapToSkip = Label("TapToSkip", screen, "Tap To Skip", false).gameObject;
        loading.LoadingObj = Ui("LoadingObj", screen, false);
        loading.LoadingBar = Ui("LoadingBar", loading.LoadingObj).GetComponent<RectTransform>();
        loading.TipsWindow = Ui("TipsWindow", screen, false);
        string[] tips = { "Swipe up to jump over low barriers", "Swipe down to slide under high barriers",
            "Double tap when the rage bar is full" };
        loading.Tips = new GameObject[tips.Length];
        for (int i = 0; i < tips.Length; i++)
            loading.Tips[i] = Label("Tip" + (i + 1), loading.TipsWindow, tips[i], false).gameObject;
        GameObject sound = Obj("SoundManager");
        Add<SoundManager>(sound);
        loading.SoundManagerPrefab = Player.MakePrefab(sound);
        FillBlanks();
    }

    // ================================================
    // Game

    public static void BuildGame()
    {
        Current = "Game";
        UIManager ui = Add<UIManager>(Obj("UIManager"));
        ui.DebugMode = false;
        Material[] jackets = new Material[4];
        for (int i = 0; i < 4; i++)
            jackets[i] = Blank<Material>("Jacket" + i);
        ui.JacketMaterials = jackets;

        // the world: Rhinbo, cameras, tracks
        GameObject rhinbo = BuildRhinbo();
        GameObject rig = Obj("RhinboCamera", null, new Vector3(0, 7.5f, -490));
        Add<Animator>(rig);
        RhinboCamera follow = Add<RhinboCamera>(rig);
        follow.target = rhinbo.transform;
        follow.offset = new Vector3(0, 7.5f, 10);
        GameObject main = Obj("MainCamera", rig);
        ui.MainCamera = Add<Camera>(main);
        Add<Animator>(main);
        Add<RhinboShadow>(Obj("RhinboShadow"));
        Add<StartScene>(Obj("StartScene"));
        ui.RhinboShirt = rhinbo.GetComponent<Rhinbo>().RhinboJacket;

        GameManager manager = Add<GameManager>(Obj("GameManager"));
        manager.StartTrack = Player.MakePrefab(StartTrack());
        manager.TutorialTrack = Player.MakePrefab(TutorialTrack());
        string[] tracks = { "Track-S", "Track-SL", "Track-SR", "Track-LR" };
        manager.Tracks = new GameObject[tracks.Length];
        for (int k = 0; k < tracks.Length; k++)
            manager.Tracks[k] = Player.MakePrefab(RegularTrack(tracks[k], k));
        PoolManager pool = Add<PoolManager>(Obj("PoolManager"));
        pool.CollectStartEffect = Player.MakePrefab(Obj("CollectStartEffect"));
        pool.SmashEffect = Player.MakePrefab(Obj("SmashEffect"));
        pool.HighJumpCarSmashEffect = Player.MakePrefab(Obj("HighJumpCarSmashEffect"));
        pool.SmokeTrail = Player.MakePrefab(Obj("SmokeTrail"));

        // the menu and the in-game UI
        ui.TapToPlayText = Label("TapToPlayText", null, "Tap to play").gameObject;
        ui.RhinboLogo = Ui("RhinboLogo", null);
        ui.SettingsButton = Btn("SettingsButton", null);
        ui.BestRunsButton = Btn("BestRunsButton", null);
        ui.MeButton = Btn("MeButton", null);
        ui.FrontShopButton = Btn("FrontShopButton", null);
        ui.MissionsButton = Btn("MissionsButton", null);
        ui.CoinsBar = Ui("CoinsBar", null);
        ui.CoinsCounter = Label("Coins", ui.CoinsBar);
        ui.CashBar = Ui("CashBar", null);
        ui.BucksCounter = Label("Bucks", ui.CashBar);
        foreach (string name in new string[] { "ShopButton", "RetryButton", "HomeButton", "ForwardButton", "BackButton",
                     "ResumeButton", "PauseHomeButton", "PauseButton" })
            typeof(UIManager).GetField(name).SetValue(ui, Btn(name, null, false));
        GameObject newGame = Ui("NewGame", null);
        NewGame promo = Add<NewGame>(newGame);
        ui.NewGameIcon = Btn("NewGameIcon", newGame, false);
        promo.Icon = Add<Image>(ui.NewGameIcon);

        ui.GameScoreUI = Ui("GameScoreUI", null, false);
        ui.GameScoreCounterText = Label("Score", ui.GameScoreUI);
        ui.ScoreMultiplayerLevelText = Label("Multiplier", ui.GameScoreUI);
        ui.GameCoinsUI = Ui("GameCoinsUI", null, false);
        ui.GameCoinsCounterText = Label("Coins", ui.GameCoinsUI);
        ui.InstaRageUI = Btn("InstaRageUI", null, false);
        ui.InstarageCounterText = Label("Count", ui.InstaRageUI);
        ui.RageModeUI = Ui("RageModeUI", null, false);
        GameObject bar = Ui("RageBar", ui.RageModeUI);
        ui.RageModeMaskImage = Add<Image>(bar);
        ui.RageModeUIBlink = Add<UIRageBar>(bar);
        ui.RageModeUIBlink.Bar = ui.RageModeMaskImage;
        ui.GameBonusCoinsUIRect = Slider("BonusCoins", out ui.GameBounsCoinsText);
        ui.SmashBonusUIRect = Slider("SmashBonus", out ui.SmashBonusText);
        ui.BoosterPanelUIRect = Slider("BoosterPanel", out ui.BoosterPanelCountText);
        ui.BoosterPanelHeadStartIcon = Ui("HeadStartIcon", ui.BoosterPanelUIRect.gameObject, false);
        ui.BoosterPanelScoreBoosterIcon = Ui("ScoreBoosterIcon", ui.BoosterPanelUIRect.gameObject, false);
        ui.TutorialText = Label("TutorialText", null, "Double tap to go rage!", false);
        ui.Arrow = Add<Image>(Ui("Arrow", null, false));
        GameObject meter = Ui("DistanceMeter", null);
        DistanceMeter distance = Add<DistanceMeter>(meter);
        distance.Name = Label("Name", meter);
        distance.Score = Label("Score", meter);
        distance.Icon = Add<Image>(Ui("Icon", meter));

        // the windows
        ui.SettingsWindow = Ui("SettingsWindow", null, false);
        ui.SoundIcon = Add<Image>(Btn("SoundButton", ui.SettingsWindow));
        ui.MusicIon = Add<Image>(Btn("MusicButton", ui.SettingsWindow));
        ui.SoundSprites = new Sprite[] { Blank<Sprite>("SoundOn"), Blank<Sprite>("SoundOff") };
        ui.MusicSprites = new Sprite[] { Blank<Sprite>("MusicOn"), Blank<Sprite>("MusicOff") };
        ui.PauseWindow = Ui("PauseWindow", null, false);
        ui.RateWindowBackground = Ui("RateWindowBackground", null, false);
        ui.RateWindow = Window("RateWindow", "Enjoying the game? Rate it!", "RateButton");
        ui.ShopWindow = Window("ShopWindow", "Boosters", "CoinShopButton", "BucksShopButton");
        ui.CoinShopWindow = Window("CoinShopWindow", "Coins");
        ui.BucksShopWindow = Window("BucksShopWindow", "Big Bucks");
        ui.ConnectingWindow = Window("ConnectingWindow", "Connecting...");
        ui.SaveMeWindow = BuildSaveMe();
        ui.GameOverWindow = BuildGameOver();
        ui.MissionsWindow = BuildMissions(ui);
        ui.MeUIWindow = BuildMe(ui, jackets);
        ui.MysteryBoxes = BuildMysteryBox(ui);
        FillBlanks();
    }

    static GameObject BuildRhinbo()
    {
        GameObject rhinbo = Obj("Rhinbo", null, new Vector3(0, 0, -480), "Player");
        CharacterController body = rhinbo.AddComponent<CharacterController>();
        body.center = new Vector3(0, 1.5f, 0);
        body.height = 3;
        body.radius = 0.5f;
        Add<Animator>(rhinbo);
        Rhinbo r = Add<Rhinbo>(rhinbo);
        r.speed = 30;
        r.myTransform = rhinbo.transform;
        r.RhinboBody = Add<SkinnedMeshRenderer>(Obj("RhinboBody", rhinbo));
        r.RhinboBody.material = Blank<Material>("RhinboBody");
        r.RhinboJacket = Add<SkinnedMeshRenderer>(Obj("RhinboJacket", rhinbo));
        r.RhinboJacket.material = Blank<Material>("RhinboJacket");
        r.SlideEffect = Obj("SlideEffect", rhinbo, active: false);
        r.JumpLandEffect = Obj("JumpLandEffect", rhinbo, active: false);
        r.DeathEffect = Obj("DeathEffect", rhinbo, active: false);
        r.GroundPoundEffect = Obj("GroundPoundEffect", rhinbo, active: false);
        r.GroundRockHitEffect = Obj("GroundRockHitEffect", rhinbo, active: false);
        r.SmashEffect = Obj("SmashEffect", rhinbo, active: false);
        r.ChargeEffect = Obj("ChargeEffect", rhinbo, active: false);
        r.RageModeEffect = Obj("RageModeEffect", rhinbo, active: false);
        r.RageModeObstacleHitEffects = new GameObject[] { Obj("RageHitEffect1", rhinbo, active: false), Obj("RageHitEffect2", rhinbo, active: false) };
        r.Magnet = Obj("Magnet", rhinbo, new Vector3(0, 1.5f, 6), "RhinboSensor", false);
        Box(r.Magnet, Vector3.zero, new Vector3(13, 4, 24), true);

        // sensors reach 1 to 15 ahead (z) of Rhinbo's feet; lanes are 3 apart
        RhinboSensor left = Sensor("LeftDodge", rhinbo, new Vector3(-3, 1.5f, 0), new Vector3(1.6f, 2.8f, 3));
        RhinboSensor right = Sensor("RightDodge", rhinbo, new Vector3(3, 1.5f, 0), new Vector3(1.6f, 2.8f, 3));
        r.Sensors = new RhinboSensor[] { Sensor("AutoPilot Front Sensor", rhinbo, new Vector3(0, 1.5f, 8), new Vector3(1, 2.8f, 14)), left, right };
        GameObject pilotObject = Obj("RhinboAutoPilot", rhinbo);
        RhinboAutoPilot pilot = Add<RhinboAutoPilot>(pilotObject);
        pilot.RunSensors = new GameObject[Lanes.Length];
        for (int i = 0; i < Lanes.Length; i++)
            pilot.RunSensors[i] = Sensor("Run", pilotObject, new Vector3(Lanes[i], 1.5f, 8), new Vector3(1, 2.8f, 14)).gameObject;
        pilot.JumpSensors = new GameObject[Lanes.Length];
        for (int i = 0; i < Lanes.Length; i++)
            pilot.JumpSensors[i] = Sensor("Jump", pilotObject, new Vector3(Lanes[i], 2.25f, 8), new Vector3(1, 1.3f, 14)).gameObject;
        pilot.SlideSensors = new GameObject[Lanes.Length];
        for (int i = 0; i < Lanes.Length; i++)
            pilot.SlideSensors[i] = Sensor("Slide", pilotObject, new Vector3(Lanes[i], 1, 8), new Vector3(1, 1.8f, 14)).gameObject;
        pilot.DodgeSensors = new GameObject[] { left.gameObject, right.gameObject };
        pilot.Navigation = new RhinboAutoPilot.Direction[0];
        return rhinbo;
    }

    static RhinboSensor Sensor(string name, GameObject parent, Vector3 pos, Vector3 size)
    {
        GameObject go = Obj(name, parent, pos);
        Box(go, Vector3.zero, size, true);
        return Add<RhinboSensor>(go);
    }

    static GameObject BuildSaveMe()
    {
        GameObject window = Window("SaveMeWindow", "Save me?", "PayButton", "SkipButton");
        SaveMe save = Add<SaveMe>(window);
        save.PriceText = Label("Price", window);
        save.CountdownText = Label("Countdown", window);
        save.VideoButton = Btn("VideoButton", window, false);
        return window;
    }

    static GameObject BuildGameOver()
    {
        GameObject window = Ui("GameOverWindow", null, false);
        GameOver over = Add<GameOver>(window);
        over.Score = Label("Score", window);
        over.BestScore = Label("Best", window);
        over.NewBest = Label("NewBest", window, "New best!").gameObject;
        over.Coins = Label("Coins", window);
        over.ConnectButton = Btn("ConnectButton", window);
        over.LearboardsButton = Btn("LeaderboardsButton", window);
        over.GameOverButtons = new GameObject[] { Btn("MissionsShortcut", window), Btn("MeShortcut", window) };
        return window;
    }

    static GameObject BuildMissions(UIManager ui)
    {
        GameObject window = Ui("MissionsWindow", null, false);
        Missions m = Add<Missions>(window);
        m.WindowTitleText = Label("Title", window);
        m.BackButton = ui.BackButton;
        m.ForwardButton = ui.ForwardButton;
        m.ResumeButton = ui.ResumeButton;
        m.HomeButton = ui.PauseHomeButton;
        m.MissionUIs = new RectTransform[3];
        m.MissionGoals = new Text[3];
        m.MissionTasks = new Text[3];
        m.MissionProgressBars = new RectTransform[3];
        m.MissionCompleteds = new GameObject[3];
        m.SkipButtons = new GameObject[3];
        m.CollectButtons = new GameObject[3];
        for (int a = 0; a < 3; a++)
        {
            string n = (a + 1).ToString();
            GameObject row = Ui("Mission" + n, window);
            m.MissionUIs[a] = row.GetComponent<RectTransform>();
            m.MissionGoals[a] = Label("Goal" + n, row);
            m.MissionTasks[a] = Label("Task" + n, row);
            m.MissionProgressBars[a] = Ui("ProgressBar" + n, row).GetComponent<RectTransform>();
            m.MissionCompleteds[a] = Label("Done" + n, row, "Done", false).gameObject;
            m.SkipButtons[a] = Btn("Skip" + n, row, false);
            m.CollectButtons[a] = Btn("Collect" + n, row, false);
        }
        m.MissionUIButtons = new Button[6];
        for (int a = 0; a < 3; a++)
        {
            m.MissionUIButtons[a] = m.SkipButtons[a].GetComponent<Button>();
            m.MissionUIButtons[3 + a] = m.CollectButtons[a].GetComponent<Button>();
        }
        m.RankTitle = Label("Rank", window);
        m.RankBar = Ui("RankBar", window).GetComponent<RectTransform>();
        m.RankPercent = Label("RankPercent", window);
        m.PrizeText = Label("Prize", window);
        m.coinBarUI = ui.CoinsBar.GetComponent<RectTransform>();
        m.ScoreUI = Ui("ScoreUI", window, false).GetComponent<RectTransform>();
        m.ScoreMultiplierText = Label("ScoreMultiplier", m.ScoreUI.gameObject);
        return window;
    }

    static GameObject BuildMe(UIManager ui, Material[] jackets)
    {
        GameObject character = Ui("MeWindowCharacter", null, false);
        Add<MeWindowCharacter>(character);
        ui.MeWindowCharacter = character;
        GameObject window = Ui("MeUIWindow", null, false);
        MEWindow me = Add<MEWindow>(window);
        me.RhinboShirt = Add<SkinnedMeshRenderer>(Obj("RhinboShirt", character));
        me.JacketMaterials = jackets;
        me.SelectedJacketName = Label("JacketName", window);
        me.UpgradeDescriptionText = Label("Upgrade", window);
        string[] names = { "Magnet Jacket", "Rage Jacket", "Head Start Jacket", "Regen Jacket" };
        me.Jackets = new Image[names.Length];
        for (int i = 0; i < names.Length; i++)
            me.Jackets[i] = Add<Image>(Btn(names[i], window));
        me.SelectedTick = Ui("SelectedTick", window, false).GetComponent<RectTransform>();
        me.UpgradeBars = new Image[5];
        for (int i = 0; i < 5; i++)
            me.UpgradeBars[i] = Add<Image>(Ui("Bar" + (i + 1), window));
        me.UpgradeOnSprite = Blank<Sprite>("on");
        me.UpgradeOffSprite = Blank<Sprite>("off");
        me.BuyButton = Btn("BuyButton", window, false);
        me.BuyCost = Label("BuyCost", me.BuyButton);
        me.UpgradeButton = Btn("UpgradeButton", window, false);
        me.UpgradeCost = Label("UpgradeCost", me.UpgradeButton);
        me.EquipButton = Btn("EquipButton", window, false);
        me.SelectedButton = Label("Selected", window, "Equipped", false).gameObject;
        me.MaxLevel = Label("MaxLevel", window, "Max level", false).gameObject;
        me.BuyEffect = Obj("BuyEffect", window, active: false);
        return window;
    }

    // Boxes 1-3 sit where an orthographic camera (size 5, 1280x720) sees the screen points
    // (320, 360), (640, 360) and (960, 360); far above the tracks so no other ray meets them.
    static GameObject BuildMysteryBox(UIManager ui)
    {
        GameObject window = Obj("MysteryBoxes", null, active: false);
        Mysterybox box = Add<Mysterybox>(window);
        Camera camera = Add<Camera>(Obj("MysteryBoxCamera", window, new Vector3(0, 1000, -10)));
        camera.orthographic = true;
        camera.orthographicSize = 5;
        box.MysteryBoxCamera = camera;
        box.MysteryBoxes = new GameObject[3];
        box._animators = new Animator[3];
        box.Sparkles = new GameObject[3];
        box.RevealEffects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject b = box.MysteryBoxes[i] = Obj("MysteryBox" + (i + 1), window, new Vector3((i - 1) * 40f / 9, 1000, 0));
            Box(b, Vector3.zero, new Vector3(2.5f, 2.5f, 2.5f), false);
            box._animators[i] = Add<Animator>(b);
            box.Sparkles[i] = Obj("Sparkles", b);
            box.RevealEffects[i] = Obj("RevealEffect", b, active: false);
        }
        box.KeycardCount = Label("Keycards", window);
        box.KeycardIcon = Ui("KeycardIcon", window);
        box.TapToUnlock = Label("TapToUnlock", window, "Tap a box to unlock it");
        box.PrizeText = Label("Prize", window);
        string[] prizes = { "Money Bag", "Head Start", "Instarage", "Big Bucks", "Score Booster" };
        box.PrizesPrefabs = new GameObject[prizes.Length];
        for (int i = 0; i < prizes.Length; i++)
            box.PrizesPrefabs[i] = Player.MakePrefab(Obj(prizes[i]));
        box.RateWindow = ui.RateWindow;
        ui.MysteryboxTapToUnlock = box.TapToUnlock.gameObject;
        ui.MysteryboxKeycardIcon = box.KeycardIcon;
        ui.MysteryBoxKeycardCount = box.KeycardCount.gameObject;
        ui.MysteryBoxPrizeText = box.PrizeText.gameObject;
        return window;
    }

    // ================================================
    // tracks
    //
    // Start-S, the start track (pivot at zero, so z is world z until the first turn). Rhinbo
    // starts at z -480 in the middle lane, runs about 30 a second (a little faster in time) and
    // takes input after his first 10; lanes L, M, R are x -3, 0, +3.
    //   z             lane  what
    //   -450..-438    M     coin x4 (1 each)
    //   -430, -426    M     redcoin x2 (2 each)
    //   -418, -414    M     bluecoin x2 (3 each): 14 coins for running straight
    //   -380          R     Wall
    //   -380..-310    L     pickups every 10: Money Bag, Magnet, Coin Multiplayer, Score Multiplayer,
    //                       Instarage, Big Bucks, Head Start, Key Card
    //   -290..-270    M     coin x5 (the magnet pulls them in from the left lane)
    //   -220          M     Jump barrier (top 1.2)
    //   -170          M     Slide barrier (from 2.2 up)
    //   -110          M     Car, parked (key A or Down close before it charges it)
    //    -60          all   CarTrigger: leaving it starts the Car (L, +40) and the Van (R, +60) towards -z
    //   +100..+121    R     Ramp: 21 steps up to 6
    //   +121..+160    R     VehicleRoof, top at y 6, where RhinboShadow puts the shadow on a roof (jump off it, then Down: ground pound)
    //   +175, +190    L     Car, Van, parked (in reach of the ground pound)
    //   +200          all   S-Spawn: the next track at z +1000
    //   +250          L, R  Blockade (kills even in rage), BigCar
    //   +300          M     Wall: the end of a run that only goes straight
    static GameObject StartTrack()
    {
        GameObject t = Track("Start-S");
        string[] kinds = { "coin", "coin", "coin", "coin", "redcoin", "redcoin", "bluecoin", "bluecoin" };
        float[] at = { -450, -446, -442, -438, -430, -426, -418, -414 };
        for (int i = 0; i < kinds.Length; i++)
            Coin(t, kinds[i], 0, at[i]);
        Obstacle(t, "Wall", "Wall", 3, -380, 0, 4, 1);
        string[] pickups = { "Money Bag", "Magnet", "Coin Multiplayer", "Score Multiplayer", "Instarage", "Big Bucks", "Head Start", "Key Card" };
        for (int i = 0; i < pickups.Length; i++)
            Pickup(t, pickups[i], -3, -380 + 10 * i);
        for (int i = 0; i < 5; i++)
            Coin(t, "coin", 0, -290 + 5 * i);
        Obstacle(t, "Jump barrier", "Wall", 0, -220, 0, 1.2f, 1);
        Obstacle(t, "Slide barrier", "Wall", 0, -170, 2.2f, 3.6f, 1);
        Car(t, "Car", 0, -110, false);
        CarTrigger(t, -60, Car(t, "Car", -3, 40, true), Car(t, "Van", 3, 60, true));
        for (int i = 0; i < 21; i++)
            Obstacle(t, "Ramp", "Ramp", 3, 100.5f + i, 0, 6f / 21 * (i + 1), 1);
        Obstacle(t, "VehicleRoof", "VehicleRoof", 3, 140.5f, 0, 6, 39);
        Car(t, "Car", -3, 175, false);
        Car(t, "Van", -3, 190, false);
        Obstacle(t, "Blockade", "Blockade", -3, 250, 0, 4, 1);
        Obstacle(t, "BigCar", "BigCar", 3, 250, 0, 3.5f, 6);
        Obstacle(t, "Wall", "Wall", 0, 300, 0, 4, 1);
        return t;
    }

    // Tutorial-S: each Tutorial trigger (across the road) comes 30 before what it teaches.
    //   -450..-434 M coins; -400 Jump, -370 M Jump barrier; -300 Slide, -270 M Slide barrier;
    //   -200 Left, -170 M+R Wall; -100 Right, -70 L Wall; +20 Rage, +80 M Wall (rage smashes it)
    static GameObject TutorialTrack()
    {
        GameObject t = Track("Tutorial-S");
        for (int i = 0; i < 5; i++)
            Coin(t, "coin", 0, -450 + 4 * i);
        Trigger(t, "Jump", "Tutorial", -400);
        Obstacle(t, "Jump barrier", "Wall", 0, -370, 0, 1.2f, 1);
        Trigger(t, "Slide", "Tutorial", -300);
        Obstacle(t, "Slide barrier", "Wall", 0, -270, 2.2f, 3.6f, 1);
        Trigger(t, "Left", "Tutorial", -200);
        Obstacle(t, "Wall", "Wall", 0, -170, 0, 4, 1);
        Obstacle(t, "Wall", "Wall", 3, -170, 0, 4, 1);
        Trigger(t, "Right", "Tutorial", -100);
        Obstacle(t, "Wall", "Wall", -3, -70, 0, 4, 1);
        Trigger(t, "Rage", "Tutorial", 20);
        Obstacle(t, "Wall", "Wall", 0, 80, 0, 4, 1);
        return t;
    }

    // The tracks spawned later (local z): coins -420..-400 in lane a, Wall -300 in b, Jump barrier
    // -200 in c, Slide barrier -120 in a, parked Car -20 in b, CarTrigger +40 that starts a Van in c
    // at +150 towards -z, coins +250..+270 in c. Lanes a b c: Track-S and Track-LR L M R,
    // Track-SL M R L, Track-SR R L M.
    static GameObject RegularTrack(string name, int k)
    {
        GameObject t = Track(name);
        float a = Lanes[k % 3], b = Lanes[(k + 1) % 3], c = Lanes[(k + 2) % 3];
        for (int i = 0; i < 5; i++)
            Coin(t, i == 4 ? "bluecoin" : i == 2 ? "redcoin" : "coin", a, -420 + 5 * i);
        Obstacle(t, "Wall", "Wall", b, -300, 0, 4, 1);
        Obstacle(t, "Jump barrier", "Wall", c, -200, 0, 1.2f, 1);
        Obstacle(t, "Slide barrier", "Wall", a, -120, 2.2f, 3.6f, 1);
        Car(t, "Car", b, -20, false);
        CarTrigger(t, 40, Car(t, "Van", c, 150, true));
        for (int i = 0; i < 3; i++)
            Coin(t, "coin", c, 250 + 10 * i);
        return t;
    }

    // Ground, Entry and spawn triggers, tagged as Rhinbo's script looks for them; a junction's
    // Turn trigger carries a CarTrigger that may block one of its two exits. Rhinbo keeps to the
    // lanes of the ground under him (its bounds' centre), so a junction track ends its Ground at
    // z 491 and has a 9 x 9 Ground square centred on the junction: after a turn he keeps to its lanes.
    static GameObject Track(string name)
    {
        GameObject t = Obj(name);
        string exits = name.Substring(name.IndexOf('-') + 1);
        bool junction = exits != "S";
        Box(Obj("Ground", t, tag: "Ground"), new Vector3(0, -0.5f, junction ? -4.5f : 0), new Vector3(9, 1, junction ? 991 : 1000), false);
        Box(Obj("Entry", t, tag: "Entry"), new Vector3(0, 2, -495), new Vector3(9, 4, 2), true);
        foreach (char exit in exits)
            Trigger(t, exit + "-Spawn", exit + "-Spawn", 200);
        if (!junction)
            return t;
        Box(Obj("Ground", t, tag: "Ground"), new Vector3(0, -0.5f, 495.5f), new Vector3(9, 1, 9), false);
        GameObject turn = Obj("Turn-" + exits, t, tag: "Turn");
        Box(turn, new Vector3(0, 2, 495.5f), new Vector3(9, 4, 9), true);
        CarTrigger blocks = Add<CarTrigger>(turn);
        blocks.Cars = new CarMove[0];
        blocks.Blockages = new GameObject[exits.Length];
        for (int i = 0; i < exits.Length; i++)
        {
            char exit = exits[i];
            if (exit == 'S')
                blocks.Blockages[i] = Obstacle(t, "S-Block", "Blockade", 0, 500.5f, 0, 4, 1, 9);
            else
                blocks.Blockages[i] = Obstacle(t, exit + "-Block", "Blockade", exit == 'L' ? -5 : 5, 495.5f, 0, 4, 9, 1);
        }
        foreach (GameObject block in blocks.Blockages)
            block.SetActive(false);
        // a side without an exit has a wall, so that a death's knock-back does not throw
        // Rhinbo off the junction (a dead Rhinbo that falls never gets to the save-me window)
        foreach (char side in "LR")
            if (!exits.Contains(side))
                Obstacle(t, "Kerb", "Wall", side == 'L' ? -5.5f : 5.5f, 495.5f, 0, 4, 9, 1);
        return t;
    }

    static void Coin(GameObject track, string kind, float x, float z)
    {
        GameObject coin = Obj(kind, track, new Vector3(x, 1, z), "Coin");
        Box(coin, Vector3.zero, Vector3.one, true);
        Add<Coin>(coin);
        Add<ItemRotator>(coin);
    }

    static void Pickup(GameObject track, string name, float x, float z)
    {
        GameObject item = Obj(name, track, new Vector3(x, 1, z), "Pickups");
        Box(item, Vector3.zero, new Vector3(1.2f, 1.2f, 1.2f), true);
        Add<ItemRotator>(item);
    }

    // A solid box in lane x from height y0 to y1, `depth` long (z) and 2.6 (or `width`) wide.
    static GameObject Obstacle(GameObject track, string name, string tag, float x, float z, float y0, float y1,
        float depth, float width = 2.6f)
    {
        GameObject go = Obj(name, track, new Vector3(x, y0, z), tag);
        Box(go, new Vector3(0, (y1 - y0) / 2, 0), new Vector3(width, y1 - y0, depth), false);
        return go;
    }

    static GameObject Trigger(GameObject track, string name, string tag, float z)
    {
        GameObject go = Obj(name, track, tag: tag);
        Box(go, new Vector3(0, 2, z), new Vector3(9, 4, 2), true);
        return go;
    }

    // A police car or van; one that drives faces -z, towards Rhinbo.
    static CarMove Car(GameObject track, string kind, float x, float z, bool oncoming)
    {
        GameObject car = Obj(kind, track, new Vector3(x, 0.05f, z), kind);
        if (oncoming)
            car.transform.localRotation = Quaternion.Euler(0, 180, 0);
        Vector3 size = kind == "Van" ? new Vector3(2.4f, 2.6f, 5) : new Vector3(2.2f, 1.6f, 4);
        Box(car, new Vector3(0, size.y / 2, 0), size, false);
        Add<Rigidbody>(car);
        return Add<CarMove>(car);
    }

    static void CarTrigger(GameObject track, float z, params CarMove[] cars)
    {
        CarTrigger trigger = Add<CarTrigger>(Trigger(track, "CarTrigger", "Untagged", z));
        trigger.Cars = cars;
        trigger.Blockages = new GameObject[0];
    }

    // ================================================
    // helpers

    static GameObject Obj(string name, GameObject parent = null, Vector3 pos = default, string tag = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (tag != null)
            go.tag = tag;
        if (parent != null)
            go.transform.parent = parent.transform;
        go.transform.localPosition = pos;
        go.SetActive(active);
        return go;
    }

    static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null)
            go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        Text label = Add<Text>(Ui(name, parent, active));
        label.text = text;
        return label;
    }

    static GameObject Btn(string name, GameObject parent, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        Add<Button>(go);
        return go;
    }

    // An inactive window with a title and buttons.
    static GameObject Window(string name, string title, params string[] buttons)
    {
        GameObject window = Ui(name, null, false);
        Label("Title", window, title);
        foreach (string button in buttons)
            Btn(button, window);
        return window;
    }

    // A panel that UIManager slides in from x 110, with its text.
    static RectTransform Slider(string name, out Text text)
    {
        RectTransform rect = Ui(name, null).GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(110, 0);
        text = Label("Text", rect.gameObject);
        return rect;
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    static T Add<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        built.Add(c);
        return c;
    }

    static T Blank<T>(string name) where T : Object
    {
        return (T)Blank(typeof(T), name);
    }

    static Object Blank(Type type, string name)
    {
        if (type == typeof(GameObject))
            return Obj(name, active: false);
        if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = type.Namespace == "UnityEngine.UI" || type == typeof(RectTransform) ? Ui(name, null) : Obj(name);
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return go.transform;
            Component c = go.AddComponent(type);
            built.Add(c);
            return c;
        }
        Object o = (Object)Activator.CreateInstance(type, true);
        o.name = name;
        return o;
    }

    // Unity's serializer leaves no field null: arrays are empty, strings "", and each object
    // reference that the builder did not set gets a blank object named after the field. The
    // rotator's cross-promotion icon stays null: it is data, not a reference.
    static void FillBlanks()
    {
        for (int i = 0; i < built.Count; i++)
        {
            Component c = built[i];
            Type t = c.GetType();
            if (t.Assembly != typeof(UIManager).Assembly || t == typeof(MyAdRotator))
                continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(c) != null)
                    continue;
                if (f.FieldType.IsArray)
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType == typeof(string))
                    f.SetValue(c, "");
                else if (typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(c, Blank(f.FieldType, f.Name));
            }
        }
        built.Clear();
    }
}
