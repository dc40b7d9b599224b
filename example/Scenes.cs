/*
 * Builds in code the scenes that Host loads by number: 0 is a camera with a splash, and 1 is the
 * whole game. Each builder makes a root, switches it off, adds and wires every component and
 * reference, and only then switches it on, so no component wakes before its fields are set. Root
 * holds the newest root and is read by Commands. The game builder first makes templates under an
 * inactive Prefabs child (landing, explosions, choppers, levels, endless level), then the engine
 * and the GUI. Their numbers are derived from each index. Small helpers at the end create the
 * objects, panels, labels, buttons and clips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the scene files would hold: scene 0 (camera and splash) and scene 1 (the game), built in
/// code under an inactive root that is switched on once wired, as Unity wakes a loaded scene.
/// Blank placeholders stand in for art and sound.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Number of chapter levels; one StarsLevel template is built for each.
    /// </summary>
    public const int LEVELS = 52;
    /// <summary>
    /// Number of chopper templates, and of the shop circles that match them one for one.
    /// </summary>
    public const int CHOPPERS = 22;
    /// <summary>
    /// Chopper indices that are priced at 3000, flagged unlockedByRMB in the shop, and drawn by
    /// ChopperPictures.
    /// </summary>
    static readonly int[] RMB_CHOPPERS = { 13, 15, 19, 21 };

    /// <summary>
    /// Each builder replaces this, so it points at the scene built last.
    /// </summary>
    public static GameObject Root;

    public static void Register()
    {
        // Only the builder delegates are handed over here; Host decides when each one runs.
        Host.RegisterScene(0, "Splash", BuildSplash);
        Host.RegisterScene(1, "Game", BuildGame);
    }

    static void BuildSplash()
    {
        Root = Obj("Splash scene", null);
        // Switched off before any child is added and on again at the end, so the splash component
        // already has its splash and camera when it wakes.
        Root.SetActive(false);
        Camera cam = Camera(Root.transform);
        GameObject splash = Obj("Splash", Root.transform);
        splash.AddComponent<SpriteRenderer>();
        MMSplashScene scene = Obj("SplashScene", Root.transform).AddComponent<MMSplashScene>();
        scene.splash = splash.transform;
        scene.cam = cam;
        Root.SetActive(true);
    }

    static Camera Camera(Transform parent)
    {
        // Sits at z -10, while Obj puts other objects at z 0 unless told otherwise. The MainCamera
        // tag lets Camera.main find it.
        GameObject camObj = Obj("Main Camera", parent, 0, 0, -10);
        camObj.tag = "MainCamera";
        return camObj.AddComponent<Camera>();
    }

    static void BuildGame()
    {
        Root = Obj("Game scene", null);
        Root.SetActive(false);
        Transform root = Root.transform;
        Transform prefabs = Obj("Prefabs", root).transform;
        // The templates stay inactive even after Root is switched on, because activeInHierarchy
        // also needs each object's own flag.
        prefabs.gameObject.SetActive(false);

        Camera cam = Camera(root);
        CameraFollow follow = cam.gameObject.AddComponent<CameraFollow>();
        CameraMoving moving = cam.gameObject.AddComponent<CameraMoving>();
        moving.yFollowDiff = 6;
        Obj("UIManager", root).AddComponent<UIManager>();

        GameObject managerObj = Obj("GameManager", root);
        GameManager manager = managerObj.AddComponent<GameManager>();
        AdmobNetwork admob = managerObj.AddComponent<AdmobNetwork>();
        manager.adNetworks = new AdvertisingNetwork[] { admob };
        manager.landingPrefab = LandingPrefab(prefabs, "Landing").gameObject;
        // Three blank explosion objects, shared as one array by every chopper template.
        GameObject[] explosions = new GameObject[3];
        for (int i = 0; i < explosions.Length; i++)
        {
            explosions[i] = Obj("Explosion" + i, prefabs);
        }
        manager.chopperPrefabs = new GameObject[CHOPPERS];
        for (int i = 0; i < CHOPPERS; i++)
        {
            manager.chopperPrefabs[i] = ChopperPrefab(prefabs, i, explosions);
        }
        manager.levels = new GameObject[LEVELS];
        for (int i = 0; i < LEVELS; i++)
        {
            manager.levels[i] = StarsLevelPrefab(prefabs, i);
        }
        manager.endlessLevel = EndlessLevelPrefab(prefabs);

        GameObject engineObj = Obj("GameEngine", root);
        GameEngine engine = engineObj.AddComponent<GameEngine>();
        engineObj.AddComponent<AudioSource>();
        KeysInputHandler keys = engineObj.AddComponent<KeysInputHandler>();
        GametelInputHandler pad = engineObj.AddComponent<GametelInputHandler>();
        // Both handlers are given, keys first, then the pad.
        engine.inputHandlers = new InputHandler[] { keys, pad };
        engine.cameraFollow = follow;
        engine.cameraMoving = moving;
        engine.pointClip = Clip("point");
        engine.collectedAllClip = Clip("collectedAll");
        engine.victoryClip = Clip("victory");
        engine.lostClip = Clip("lost");
        // Index 0 is "go", and indices 1 to 3 count up from one.
        engine.countingClips = new AudioClip[] { Clip("go"), Clip("one"), Clip("two"), Clip("three") };
        engine.mainMusic = Clip("music");
        engine.lockedClip = Clip("locked");
        engine.selectedClip = Clip("selected");
        engine.boughtClip = Clip("bought");
        engine.coinsPrefab = Obj("Coins", prefabs);

        // The GUI comes after the manager's chopper templates because the shop reads each
        // chopper's name and price from them.
        GUIController gui = BuildGui(root, engine, prefabs, manager);
        engine.guiController = gui;
        // The level map built inside the GUI also serves as the engine's level-select handler.
        engine.levelsSelectHandler = gui.levelsSelectPanel;
        Root.SetActive(true);
    }

    // ---------------------------------------------------------------- the GUI

    static GUIController BuildGui(Transform root, GameEngine engine, Transform prefabs, GameManager manager)
    {
        GameObject guiObj = Obj("GUIController", root);
        GUIController gui = guiObj.AddComponent<GUIController>();
        guiObj.AddComponent<AudioSource>();
        Transform g = guiObj.transform;
        gui.greyPanel = Panel("Grey", g, false);
        // Gathers every money label: the main menu's here, then the shop's and the gold shop's.
        // All three are copied into moneyTexts at the end.
        List<SpriteText> money = new List<SpriteText>();

        // main menu
        gui.mainMenuPanel = Panel("MainMenu", g, false);
        Transform menu = gui.mainMenuPanel.transform;
        // Beside the levels, so the menu chopper, made while a level is still torn down, touches none of it.
        engine.mainMenuChopper = Obj("MenuChopper", menu, 20, -1).transform;
        engine.tapToPlay = Label("TapToPlay", menu, "TAP TO PLAY").gameObject;
        // With no text given, Button labels itself with its name in upper case, so this one reads
        // "TAP" and can be clicked as "Tap" or "TAP".
        Button("Tap", menu, engine, "handleMainMenuTap");
        money.Add(Label("Money", menu, "0"));
        Button("Shop", menu, engine, "showShop");
        Button("Settings", menu, engine, "showSettings");
        Button("Endless", menu, engine, "playEndless");
        Button("Achievements", menu, engine, "showAchievements");
        Button("Leaderboard", menu, engine, "showEndlessLeaderboard");
        gui.getMoreCashButton = Button("GetMoreCash", menu, engine, "cashVideo", "FREE CASH").gameObject;
        gui.rateButton = Button("Rate", menu, engine, "rateGame", "RATE US").gameObject;
        gui.inAppsButtons = Obj("InApps", menu);
        Button("GetMoreMoney", gui.inAppsButtons.transform, engine, "getMoreMoney");
        Button("RemoveAds", gui.inAppsButtons.transform, engine, "removeAds");
        gui.restoreButton = Button("Restore", menu, engine, "restoreTransactions").gameObject;
        gui.notificationSigns = Label("Notification", menu, "!").gameObject;
        gui.everyplayButton = Button("Community", menu, engine, "openEveryplay").gameObject;
        // These extras are built and then hidden, so "screen" does not list them and click cannot
        // find them until something turns them on.
        gui.getMoreCashButton.SetActive(false);
        gui.rateButton.SetActive(false);
        gui.notificationSigns.SetActive(false);
        gui.everyplayButton.SetActive(false);

        // settings
        gui.settingsPanel = Panel("SettingsPanel", g, false);
        Transform set = gui.settingsPanel.transform;
        // Each pair shows the current state and calls the opposite switch: clicking "MUSIC ON"
        // calls switchMusicOff.
        gui.musicOn = Button("MusicOn", set, engine, "switchMusicOff", "MUSIC ON").gameObject;
        gui.musicOff = Button("MusicOff", set, engine, "switchMusicOn", "MUSIC OFF").gameObject;
        gui.soundOn = Button("SoundOn", set, engine, "switchSoundOff", "SOUND ON").gameObject;
        gui.soundOff = Button("SoundOff", set, engine, "switchSoundOn", "SOUND OFF").gameObject;
        gui.recordingOn = Button("RecordingOn", set, engine, "switchRecordingOff", "RECORDING ON").gameObject;
        gui.recordingOff = Button("RecordingOff", set, engine, "switchRecordingOn", "RECORDING OFF").gameObject;
        Button("Confirm", set, engine, "confirmSettings");

        // game HUD, title, countdown
        gui.hudPanel = Obj("Hud", g);
        gui.hudPanel.SetActive(false);
        Transform hud = gui.hudPanel.transform;
        gui.pointsText = Label("Points", hud, "");
        gui.timeText = Label("Time", hud, "");
        gui.opponentPointsText = Label("OpponentPoints", hud, "");
        gui.arrows = Label("Arrows", hud, "< >").gameObject;
        gui.tutorial = Label("Tutorial", hud, "HOLD LEFT OR RIGHT TO FLY").gameObject;
        gui.boostTutorial = Label("BoostTutorial", hud, "HOLD BOTH TO BOOST").gameObject;
        gui.tutorial.SetActive(false);
        gui.boostTutorial.SetActive(false);
        gui.titlePanel = Obj("Title", g);
        gui.titlePanel.SetActive(false);
        Transform title = gui.titlePanel.transform;
        gui.titleText = Label("LevelTitle", title, "");
        gui.hintText = Label("Hint", title, "");
        gui.smallHintText = Label("SmallHint", title, "");
        gui.titleStars = Stars("TitleStar", title);
        gui.countingPanel = Panel("Counting", g, false);
        gui.countText = Label("Count", gui.countingPanel.transform, "");
        // Placed straight under the GUI object rather than in a panel, and hidden until needed.
        gui.resurrectTapButtonObj = Button("ResurrectTap", g, engine, "OnGameResumeAfterResurrect", "TAP TO CONTINUE").gameObject;
        gui.resurrectTapButtonObj.SetActive(false);

        // results
        gui.levelFinishedPanel = Panel("LevelFinished", g, false);
        Transform fin = gui.levelFinishedPanel.transform;
        gui.finishTimeText = Label("FinishTime", fin, "");
        gui.finishBestTimeText = Label("FinishBest", fin, "");
        gui.finishMoneyText = Label("FinishMoney", fin, "");
        gui.finishStars = Stars("FinishStar", fin);
        Button("Next", fin, engine, "playNext");
        Button("Again", fin, engine, "playAgain");
        Button("FinishMenu", fin, engine, "backToMainMenu");
        Button("Share", fin, engine, "shareLastRecording");
        Button("LevelLeaderboard", fin, engine, "showCurrentLeaderboard");
        gui.lostPanel = Panel("Lost", g, false);
        Transform lost = gui.lostPanel.transform;
        gui.lostTitleText = Label("LostTitle", lost, "");
        gui.lostBestTimeText = Label("LostBest", lost, "");
        // Both this button and Next on the finish panel call playNext.
        gui.lostNextButton = Button("LostNext", lost, engine, "playNext").gameObject;
        gui.lostVideoButton = Button("WatchToSkip", lost, engine, "watchToSkip").gameObject;
        Button("LostAgain", lost, engine, "playAgain");
        Button("LostMenu", lost, engine, "backToMainMenu");
        gui.endlessResultPanel = Panel("EndlessResult", g, false);
        Transform endless = gui.endlessResultPanel.transform;
        gui.endlessPointsText = Label("EndlessPoints", endless, "");
        gui.endlessResultBestText = Label("EndlessBest", endless, "");
        gui.endlessMoneyText = Label("EndlessMoney", endless, "");
        Button("EndlessAgain", endless, engine, "playAgain");
        Button("EndlessMenu", endless, engine, "backToMainMenu");
        Button("EndlessShare", endless, engine, "shareLastRecording");
        Button("EndlessLeaderboard", endless, engine, "showEndlessLeaderboard");
        gui.black = Obj("Black", g);
        gui.black.SetActive(false);
        gui.highlight = Obj("Highlight", g);
        gui.highlight.SetActive(false);

        gui.levelsSelectPanel = BuildMap(g, engine, prefabs, gui);
        ChopperCircle[] circles;
        // The shop hands back its circles through the out parameter, and the chopper popup is
        // given that same array.
        gui.shopPanel = BuildShop(g, engine, manager, money, out circles);
        gui.chopperPanel = BuildChopperPanel(g, circles);
        gui.goldShop = BuildGoldShop(g, engine, money);
        // Copied only after the shop and the gold shop have added their labels; labels added to
        // the list later would not reach the array.
        gui.moneyTexts = money.ToArray();
        BuildPopups(g, gui);
        return gui;
    }

    static LevelsToSelect BuildMap(Transform g, GameEngine engine, Transform prefabs, GUIController gui)
    {
        GameObject mapObj = Obj("Map", g);
        mapObj.AddComponent<UIPanel>();
        LevelsToSelect map = mapObj.AddComponent<LevelsToSelect>();
        // The scrolled content starts at y -3. Its two sides sit one unit left and right of
        // centre.
        Transform content = Obj("MapContent", mapObj.transform, 0, -3).transform;
        map.scrolledObject = content;
        map.sides = new Transform[] { Obj("LeftSide", content, -1, 0).transform, Obj("RightSide", content, 1, 0).transform };
        // Given an empty array; no level positions are placed here.
        map.levelsPositions = new Transform[0];
        map.flyingObject = Obj("MapMarker", content).AddComponent<MoveLocal>();
        map.mapChopperParent = Obj("MarkerChopper", map.flyingObject.transform).transform;
        Button("MapBack", mapObj.transform, engine, "backFromLevelSelect");
        Button("MapEndless", mapObj.transform, engine, "playEndless");
        gui.endlessBestText = Label("EndlessBestOnMap", mapObj.transform, "");

        GameObject giftObj = Obj("Gift", mapObj.transform);
        GetStarGiftButton gift = giftObj.AddComponent<GetStarGiftButton>();
        gift.panel = Panel("GiftFlash", giftObj.transform, false);
        gift.progessBar = Obj("GiftBar", giftObj.transform).AddComponent<UnityEngine.UI.Image>();
        gift.giftText = Label("GiftProgress", giftObj.transform, "");
        // The gift button calls its own GetStarGiftButton rather than the engine.
        gift.giftButton = Button("GiftButton", giftObj.transform, gift, "OnButtonClick");
        map.giftButton = gift;

        // The template for one level button sits under the inactive Prefabs, so the template
        // itself is never on screen.
        GameObject button = Obj("LevelButton", prefabs);
        button.AddComponent<UIPanel>();
        SelectLevelButton level = button.AddComponent<SelectLevelButton>();
        level.button = button.AddComponent<UIButton3D>();
        level.buttonLabel = Label("Number", button.transform, "");
        level.unlockedObject = Obj("Open", button.transform);
        // The locked label gets its own UIPanel, so "screen" shows it as "[Locked]" with its text
        // indented beneath.
        level.lockedObject = Label("Locked", button.transform, "LOCKED").gameObject;
        level.lockedObject.AddComponent<UIPanel>();
        // Each of the three stars has a hidden "*" object, which is a panel when shown, and a
        // visible "." object for the unlit state.
        level.stars = new TwoStateImage[3];
        for (int i = 0; i < 3; i++)
        {
            TwoStateImage star = Obj("Star" + i, level.unlockedObject.transform).AddComponent<TwoStateImage>();
            star.enabledObject = Label("Lit", star.transform, "*").gameObject;
            star.enabledObject.AddComponent<UIPanel>();
            star.enabledObject.SetActive(false);
            star.disabledObject = Label("Unlit", star.transform, ".").gameObject;
            level.stars[i] = star;
        }
        GameObject icon = Obj("ChopperIcon", button.transform);
        level.chopperIcon = icon.AddComponent<StageChopperIcon>();
        level.chopperIcon.parentObj = icon;
        level.chopperIcon.chopperObjs = ChopperPictures(icon.transform, "NeedsChopper");
        map.singleButtonPrefab = button;
        return map;
    }

    static ShopPanel BuildShop(Transform g, GameEngine engine, GameManager manager, List<SpriteText> money, out ChopperCircle[] circles)
    {
        GameObject shopObj = Obj("ShopPanel", g);
        shopObj.AddComponent<UIPanel>();
        ShopPanel shop = shopObj.AddComponent<ShopPanel>();
        Transform content = Obj("ShopContent", shopObj.transform).transform;
        shop.scrolledObject = content;
        // The shop's scroll limit is set to 30, which leaves room for the circle rows that go down
        // to y -15.
        shop.maxLocalY = 30;
        engine.shopGoldText = Label("ShopGold", shopObj.transform, "0");
        money.Add(engine.shopGoldText);
        Button("ShopBack", shopObj.transform, engine, "backFromShopToMain");
        Button("ShopGetGold", shopObj.transform, engine, "getMoreMoney");
        circles = new ChopperCircle[CHOPPERS];
        for (int i = 0; i < CHOPPERS; i++)
        {
            // Circles go two to a row. x is -1 for even i and 1 for odd i, and y falls 1.5 per row
            // through integer division. Circle 5 sits at (1, -3), and circles 20 and 21 at y -15.
            GameObject circleObj = Obj("Circle" + i, content, (i % 2) * 2 - 1, -1.5f * (i / 2));
            ChopperCircle circle = circleObj.AddComponent<ChopperCircle>();
            circle.chopperIndex = i;
            circle.chopperObj = Obj("Model", circleObj.transform, 0, 0.3f);
            // The owned button shows the chopper's name, so "click CHOPPER 3" finds it through its
            // own label.
            circle.circleActive = Button("Owned" + i, circleObj.transform, circle, "selectChopper", manager.chopperPrefabs[i].GetComponent<Chopper>().chopperName).gameObject;
            // A null target leaves the buy button calling its own ChopperBuyButton.
            circle.buyButton = BuyButton("Buy" + i, circleObj.transform, null, "OnClick");
            circle.buyButton.chopperCircle = circle;
            circle.buyButton.cost = manager.chopperPrefabs[i].GetComponent<Chopper>().price;
            // True only for the indices in RMB_CHOPPERS, whose templates are also the ones priced
            // at 3000.
            circle.buyButton.unlockedByRMB = Array.IndexOf(RMB_CHOPPERS, i) >= 0;
            circles[i] = circle;
        }
        shop.chopperCircles = circles;
        return shop;
    }

    static ChopperBuyButton BuyButton(string name, Transform parent, MonoBehaviour target, string method)
    {
        // Button first stores the given target, possibly null; it is replaced just below once the
        // ChopperBuyButton exists.
        UIButton button = Button(name, parent, target, method);
        ChopperBuyButton buy = button.gameObject.AddComponent<ChopperBuyButton>();
        // With no other target, the button calls its own price tag.
        button.scriptWithMethodToInvoke = target ?? buy;
        buy.priceText = Label("Price", button.transform, "");
        buy.coinObj = Label("Coins", button.transform, "COINS").gameObject;
        buy.rmbObj = Label("Store", button.transform, "STORE").gameObject;
        return buy;
    }

    static ChopperPanel BuildChopperPanel(Transform g, ChopperCircle[] circles)
    {
        GameObject obj = Obj("ChopperPanel", g);
        ChopperPanel panel = obj.AddComponent<ChopperPanel>();
        // Everything the popup shows sits under this hidden panel, so one flag hides or shows it
        // all.
        panel.panel = Panel("ChopperPopup", obj.transform, false);
        Transform p = panel.panel.transform;
        panel.chopperCircles = circles;
        panel.chopperParent = Obj("Preview", p).transform;
        panel.chopperNameText = Label("ChopperName", p, "");
        panel.unlockText = Label("UnlockStage", p, "");
        panel.buttonPanel = Panel("PopupFlash", p, false);
        panel.buyButton = BuyButton("PopupBuy", p, panel, "OnBuyButton");
        panel.selectButton = Button("PopupSelect", p, panel, "OnSelectButton", "SELECT").gameObject;
        Button("PopupClose", p, panel, "OnCloseButton");
        GameObject statsObj = Obj("Stats", p);
        ChopperStats stats = statsObj.AddComponent<ChopperStats>();
        // The three stat bars are PackedSprites, whose width "screen" draws as a row of '#'.
        stats.valueSprites = new PackedSprite[3];
        string[] statNames = { "Speed", "Acceleration", "Deceleration" };
        for (int i = 0; i < 3; i++)
        {
            stats.valueSprites[i] = Obj(statNames[i], statsObj.transform).AddComponent<PackedSprite>();
        }
        stats.lifeParent = Label("Lives", statsObj.transform, "EXTRA LIFE").gameObject;
        stats.smokeParent = Label("Smoke", statsObj.transform, "SMOKE").gameObject;
        stats.smokeSprite = stats.smokeParent.AddComponent<SpriteRenderer>();
        panel.chopperStats = stats;
        // The lives and smoke transforms are the same objects as the stats' life and smoke labels.
        panel.livesTransform = stats.lifeParent.transform;
        panel.smokeTransform = stats.smokeParent.transform;
        return panel;
    }

    static GoldShop BuildGoldShop(Transform g, GameEngine engine, List<SpriteText> money)
    {
        GameObject goldObj = Obj("GoldPanel", g);
        goldObj.AddComponent<UIPanel>();
        GoldShop gold = goldObj.AddComponent<GoldShop>();
        Transform content = Obj("GoldContent", goldObj.transform).transform;
        gold.scrolledObject = content;
        engine.mallGoldText = Label("MallGold", goldObj.transform, "0");
        money.Add(engine.mallGoldText);
        // Text for pack buttons 1 to 10, read at index i - 1: Pack1 reads "40 GOLD" and Pack6
        // reads "1 GOLD".
        string[] packs = { "40", "100", "250", "350", "450", "1", "150", "600", "800", "1000" };
        for (int i = 1; i <= 10; i++)
        {
            // Each i gives two buttons: Pack i calls BuyProduct_i on the gold shop, and Gold i
            // calls buyGoldShop_i on the engine and is labelled "GOLDi".
            Button("Pack" + i, content, gold, "BuyProduct_" + i, packs[i - 1] + " GOLD");
            Button("Gold" + i, content, engine, "buyGoldShop_" + i);
        }
        Button("WatchVideo", goldObj.transform, engine, "watchVideo");
        Button("GoldBack", goldObj.transform, engine, "backFromInApps");
        return gold;
    }

    static void BuildPopups(Transform g, GUIController gui)
    {
        // Every popup here follows one shape: a holder with the panel component, a hidden popup
        // panel, hidden flash panels, and buttons that call methods on that same component.
        GameObject obj = Obj("BigPack", g);
        BigPackPanel big = obj.AddComponent<BigPackPanel>();
        big.panel = Panel("BigPackPopup", obj.transform, false);
        Label("BigPackOffer", big.panel.transform, "4 CHOPPERS IN ONE PACK");
        big.buyBtnPanel = Panel("BigPackBuyFlash", big.panel.transform, false);
        big.backBtnPanel = Panel("BigPackBackFlash", big.panel.transform, false);
        Button("BigPackBuy", big.panel.transform, big, "OnBuyPanel");
        Button("BigPackBack", big.panel.transform, big, "OnBackButton");
        gui.bigPackPanel = big;

        obj = Obj("Resurrection", g);
        ResurrectionPanel res = obj.AddComponent<ResurrectionPanel>();
        res.panel = Panel("ResurrectionPopup", obj.transform, false);
        Label("ResurrectionCost", res.panel.transform, "CONTINUE FOR 120");
        res.resuBtnPanel = Panel("ResurrectFlash", res.panel.transform, false);
        res.backBtnPanel = Panel("ResurrectBackFlash", res.panel.transform, false);
        Button("Resurrect", res.panel.transform, res, "OnResurrectionButton");
        Button("ResurrectBack", res.panel.transform, res, "OnBackButton");
        gui.resurrectPanel = res;

        obj = Obj("StarGift", g);
        StarGiftPanel gift = obj.AddComponent<StarGiftPanel>();
        gift.panel = Panel("StarGiftPopup", obj.transform, false);
        Transform p = gift.panel.transform;
        gift.titleText = Label("GiftTitle", p, "");
        gift.starValueText = Label("GiftStarsNeeded", p, "");
        gift.youHaveStarValueText = Label("GiftStarsOwned", p, "");
        gift.buttonPanel = Panel("GiftGetFlash", p, false);
        gift.giftButton = Button("GiftGet", p, gift, "OnGetButton");
        Button("GiftClose", p, gift, "OnCloseButton");
        // The congratulations panel hangs off the holder, not the popup, so hiding the popup does
        // not hide it.
        gift.congratsPanel = Panel("GiftCongrats", obj.transform, false);
        gift.confirmTitleText = Label("GiftConfirmTitle", gift.congratsPanel.transform, "");
        Label("GiftReward", gift.congratsPanel.transform, "+200");
        gift.confirmButtonPanel = Panel("GiftConfirmFlash", gift.congratsPanel.transform, false);
        Button("GiftConfirm", gift.congratsPanel.transform, gift, "OnConfirmButton");
        gui.starGiftPanel = gift;

        obj = Obj("UnlockStage", g);
        UnlockStagePanel stage = obj.AddComponent<UnlockStagePanel>();
        stage.panel = Panel("UnlockStagePopup", obj.transform, false);
        Label("UnlockStageMessage", stage.panel.transform, "FINISH THE LEVEL BEFORE");
        stage.levelIdText = Label("LockedLevel", stage.panel.transform, "");
        stage.backBtnPanel = Panel("UnlockStageBackFlash", stage.panel.transform, false);
        Button("UnlockStageBack", stage.panel.transform, stage, "OnBackButton");
        gui.unlockStagePanel = stage;

        obj = Obj("UnlockCharacter", g);
        UnlockCharacterPanel character = obj.AddComponent<UnlockCharacterPanel>();
        character.panel = Panel("UnlockCharacterPopup", obj.transform, false);
        p = character.panel.transform;
        // The "Needs" prefix gives names such as NeedsChopper13.
        character.chopperObjs = ChopperPictures(p, "Needs");
        character.toPlayMsgText = Label("ToPlay", p, "");
        character.shopBtnPanel = Panel("UnlockCharacterShopFlash", p, false);
        character.backBtnPanel = Panel("UnlockCharacterBackFlash", p, false);
        Button("UnlockCharacterShop", p, character, "OnShopButton");
        Button("UnlockCharacterBack", p, character, "OnBackButton");
        gui.unlockCharacterPanel = character;

        obj = Obj("InAppsProgress", g);
        InAppsProgressPanel progress = obj.AddComponent<InAppsProgressPanel>();
        progress.panel = Panel("InAppsPopup", obj.transform, false);
        p = progress.panel.transform;
        progress.processingObj = Label("Processing", p, "PLEASE WAIT").gameObject;
        progress.progressText = Label("InAppsMessage", p, "");
        progress.buttonPanel = Panel("InAppsOkFlash", p, false);
        progress.buttonObj = Button("InAppsOk", p, progress, "OnOkButton").gameObject;
        gui.inAppsProgressPanel = progress;
    }

    /// <summary>
    /// The pictures of choppers 13, 15, 19 and 21, that levels 20, 28, 36 and 44 need.
    /// </summary>
    static GameObject[] ChopperPictures(Transform parent, string prefix)
    {
        GameObject[] pictures = new GameObject[RMB_CHOPPERS.Length];
        for (int i = 0; i < pictures.Length; i++)
        {
            // The name is the prefix plus "Chopper" plus the index, so the map's "NeedsChopper"
            // prefix gives NeedsChopperChopper13. The text reads like that chopper's name,
            // "CHOPPER 13".
            pictures[i] = Label(prefix + "Chopper" + RMB_CHOPPERS[i], parent, "CHOPPER " + RMB_CHOPPERS[i]).gameObject;
        }
        return pictures;
    }

    /// <summary>
    /// Three "*" labels named name0 to name2, all hidden at first.
    /// </summary>
    static GameObject[] Stars(string name, Transform parent)
    {
        GameObject[] stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            stars[i] = Label(name + i, parent, "*").gameObject;
            stars[i].SetActive(false);
        }
        return stars;
    }

    // ---------------------------------------------------------------- prefabs

    static Landing LandingPrefab(Transform parent, string name, float x = 0, float y = 0)
    {
        GameObject pad = Obj(name, parent, x, y);
        // The "landing" tag and a flat 1.5 by 0.3 collider make up the pad.
        pad.tag = "landing";
        pad.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 0.3f);
        Landing landing = pad.AddComponent<Landing>();
        // The spawn point is 0.45 above the pad, and the highlight is moved one unit above it.
        // Both are world positions taken from the x and y given.
        landing.chopperSpawnPoint = Obj("SpawnPoint", pad.transform, x, y + 0.45f).transform;
        landing.higlight = Label("PadHiglight", pad.transform, "LAND HERE").gameObject;
        landing.higlight.transform.position = new Vector3(x, y + 1, 0);
        landing.higlight.SetActive(false);
        return landing;
    }

    static GameObject ChopperPrefab(Transform parent, int n, GameObject[] explosions)
    {
        GameObject obj = Obj("Chopper" + n, parent);
        Chopper chopper = obj.AddComponent<Chopper>();
        obj.AddComponent<AudioSource>();
        obj.AddComponent<Rigidbody2D>();
        chopper.chopperName = "CHOPPER " + n;
        // Indices in RMB_CHOPPERS cost 3000 and the others 100 each: chopper 5 costs 500 and
        // chopper 0 costs nothing.
        chopper.price = Array.IndexOf(RMB_CHOPPERS, n) >= 0 ? 3000 : 100 * n;
        // Every third chopper, from index 2 (2, 5, 8 up to 20), gets two lives.
        chopper.lives = n % 3 == 2 ? 2 : 1;
        // Both values grow with the index: chopper 10 starts at 1.2 with a speed change of 1.3.
        chopper.initialSpeed = 1f + 0.02f * n;
        chopper.speedChangeDelta = 1f + 0.03f * n;
        chopper.chopperClip = Clip("engine");
        chopper.boostClip = Clip("boost");
        chopper.lightClip = Clip("light");
        chopper.dieClip = new AudioClip[] { Clip("crash"), Clip("splash") };
        chopper.explosionPrefab = explosions;
        chopper.model = Obj("Model", obj.transform).transform;
        chopper.model.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.5f);
        chopper.model.gameObject.AddComponent<PackedSprite>();
        GameObject rotor = Obj("Rotor", chopper.model, 0, 0.3f);
        chopper.rotorsScale = new RotorScale[] { rotor.AddComponent<RotorScale>() };
        chopper.rotorsRotate = new RotateRotor[] { Obj("TailRotor", chopper.model, -0.4f, 0).AddComponent<RotateRotor>() };
        GameObject trigger = Obj("VictimTrigger", obj.transform);
        trigger.layer = LayerMask.NameToLayer("victimTrigger");
        BoxCollider2D triggerBox = trigger.AddComponent<BoxCollider2D>();
        triggerBox.isTrigger = true;
        triggerBox.size = new Vector2(0.8f, 0.5f);
        GameObject shieldObj = Obj("Shield", obj.transform);
        ChopperShield shield = shieldObj.AddComponent<ChopperShield>();
        shieldObj.AddComponent<Animation>();
        shield.chopper = chopper;
        shield.thisCollider = shieldObj.AddComponent<CircleCollider2D>();
        shield.shieldSprite = Obj("ShieldSprite", shieldObj.transform).AddComponent<PackedSprite>();
        chopper.shield = shield;
        chopper.boostSource = Obj("BoostSource", obj.transform).AddComponent<AudioSource>();
        chopper.higlightUp = Panel("ArrowUp", obj.transform, false);
        Label("Up", chopper.higlightUp.transform, "PAD ABOVE");
        chopper.higlightDown = Panel("ArrowDown", obj.transform, false);
        Label("Down", chopper.higlightDown.transform, "PAD BELOW");
        // Only one-life choppers get a smoke emitter; on two-life choppers the field stays unset.
        if (chopper.lives == 1)
        {
            chopper.smokeEmitter = Obj("Smoke", obj.transform).AddComponent<ParticleSystem>();
        }
        LightPanelObject light = Obj("Light", obj.transform).AddComponent<LightPanelObject>();
        light.lightPanel = Panel("VictimNear", light.transform, false);
        chopper.lightObject = light;
        return obj;
    }

    /// <summary>
    /// A positioned object on the given layer with a solid w by h box collider.
    /// </summary>
    static GameObject Box(string name, Transform parent, float x, float y, float w, float h, int layer)
    {
        GameObject obj = Obj(name, parent, x, y);
        obj.layer = layer;
        obj.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return obj;
    }

    static Victim VictimPrefab(Transform parent, string name, float x, float y)
    {
        GameObject obj = Obj(name, parent, x, y);
        // A 0.4 by 0.6 trigger tagged "collectable".
        obj.tag = "collectable";
        BoxCollider2D box = obj.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.4f, 0.6f);
        return obj.AddComponent<Victim>();
    }

    /// <summary>
    /// The parts every level has: the camera-bound points, rising water, a death area.
    /// </summary>
    static void LevelCommon(ChopperLevel level, float waterSpeed)
    {
        Transform t = level.transform;
        level.music = Clip("levelMusic");
        // Both points track the camera through MovingInsideCameraObject. The camera bottom is at
        // -6.5, and the remove point lower still at -9.
        GameObject bottom = Obj("CameraBottom", t, 0, -6.5f);
        GameObject remove = Obj("RemovePoint", t, 0, -9f);
        level.movingCameraObjects = new MovingInsideCameraObject[] { bottom.AddComponent<MovingInsideCameraObject>(), remove.AddComponent<MovingInsideCameraObject>() };
        level.cameraBottomPoint = bottom.transform;
        level.removeMountainPosition = remove.transform;
        // The water is 30 wide and 2 high at y -7 on the water layer. It starts rising at
        // waterSpeed: 0.05 in chapter levels and 0.2 in endless.
        GameObject water = Box("Water", t, 0, -7f, 30, 2, GameEngine.WATER_LAYER);
        level.water = water.AddComponent<MovingWater>();
        level.water.initialSpeed = waterSpeed;
        // A trigger on layer 0 at y -12, below the water and the remove point.
        GameObject death = Box("DeathArea", t, 0, -12f, 30, 2, 0);
        death.GetComponent<BoxCollider2D>().isTrigger = true;
        level.deathArea = death.AddComponent<DeathArea>();
    }

    /// <summary>
    /// A chapter level: the chopper starts on the left pad; flying right climbs the diagonal
    /// through the victim; falling from there lands it on the destination pad. A rock ends the
    /// diagonal further up.
    /// </summary>
    static GameObject StarsLevelPrefab(Transform parent, int n)
    {
        // Object name and title count from 1, while the level key and leaderboard count from 0: n
        // = 0 gives "Level1", "LEVEL 1" and "level0".
        GameObject obj = Obj("Level" + (n + 1), parent);
        StarsLevel level = obj.AddComponent<StarsLevel>();
        level.levelTitle = "LEVEL " + (n + 1);
        level.hint = n == 0 ? "COLLECT THE SURVIVOR, THEN LAND ON THE PAD" : "SAVE THEM ALL";
        level.levelKey = "level" + n;
        level.androidLeaderboard = "level" + n;
        level.victimsToCollect = 1;
        level.maxFollowHeight = 3;
        // Integer division keeps the star times whole. n = 9 gives 10 and 5 seconds, and n = 51
        // gives 20 and 10. Difficulty uses float division, so n = 9 gives 1.9.
        level.timeForStars = new float[] { 8 + n / 4, 4 + n / 8 };
        level.difficulty = 1 + n / 10f;
        level.initialLanding = LandingPrefab(obj.transform, "StartPad", -2, -3.45f);
        level.destLanding = LandingPrefab(obj.transform, "DestPad", 2, -2);
        level.landings = new Landing[] { level.initialLanding, level.destLanding };
        level.initialElementToHiglight = VictimPrefab(obj.transform, "Survivor", -0.5f, -1.5f).transform;
        Box("Rock", obj.transform, 1.8f, 1.5f, 1, 1, GameEngine.OBSTACLE_LAYER);
        LevelCommon(level, 0.05f);
        return obj;
    }

    static DynamicMountain Mountain<T>(Transform parent, string name, Victim victim) where T : DynamicMountain
    {
        // AddComponent<T> builds the requested subtype, but it is returned as DynamicMountain, so
        // callers cast back to reach the subtype's fields.
        GameObject obj = Box(name, parent, 0, 0, 0.6f, 0.4f, GameEngine.OBSTACLE_LAYER);
        DynamicMountain mountain = obj.AddComponent<T>();
        // The survivor spawns 1.4 above the mountain's position.
        mountain.victimSpawnPoint = Obj("VictimSpawn", obj.transform, 0, 1.4f).transform;
        mountain.victimPrefab = victim;
        return mountain;
    }

    /// <summary>
    /// The endless level: mountains with a survivor each, stacked on the two sides as the camera
    /// climbs, rising water, rockets and planes.
    /// </summary>
    static GameObject EndlessLevelPrefab(Transform prefabs)
    {
        // One survivor template, directly under Prefabs, is shared by all three plain mountains.
        Victim victim = VictimPrefab(prefabs, "MountainSurvivor", 0, 0);
        GameObject obj = Obj("Endless", prefabs);
        EndlessChopperLevel level = obj.AddComponent<EndlessChopperLevel>();
        level.levelTitle = "ENDLESS";
        level.hint = "HOW HIGH CAN YOU GO?";
        level.levelKey = "endless";
        level.androidLeaderboard = "endless";
        level.victimsToCollect = -1;
        level.cameraFollow = false;
        level.cameraMoving = true;
        level.initialLanding = LandingPrefab(obj.transform, "StartPad", 0, -3.45f);
        // The single start pad fills both entries of the array.
        level.landings = new Landing[] { level.initialLanding, level.initialLanding };
        level.baseFirstSpawn = Obj("FirstSpawn", obj.transform, 0, -1).transform;
        level.mountainSpawners = new MountainSpawner[2];
        for (int side = 0; side < 2; side++)
        {
            MountainSpawner spawner = Obj("Spawner" + side, obj.transform).AddComponent<MountainSpawner>();
            float sign = side == 0 ? -1 : 1;
            // Each spawner's Left stays left of its Right: side 0 has Left at -2.2 and Right at
            // -1.2, and side 1 has Left at 1.2 and Right at 2.2.
            spawner.leftLoc = Obj("Left", spawner.transform, sign * (side == 0 ? 2.2f : 1.2f), 0).transform;
            spawner.rightLoc = Obj("Right", spawner.transform, sign * (side == 0 ? 1.2f : 2.2f), 0).transform;
            level.mountainSpawners[side] = spawner;
        }
        level.mountainsPrefabs = new DynamicMountain[3];
        for (int i = 0; i < 3; i++)
        {
            DynamicMountain mountain = Mountain<DynamicMountain>(prefabs, "Mountain" + i, victim);
            mountain.numberInList = 2;
            // Mountain 0 has a threshold of -1, mountain 1 of 3 and mountain 2 of 7. Their spawn
            // differences are 0, 0.2 and 0.4.
            mountain.minimalPointsToSpawn = i * 4 - 1;
            mountain.spawnDifference = 0.2f * i;
            level.mountainsPrefabs[i] = mountain;
        }
        DynamicLandingMountain landingMountain = (DynamicLandingMountain)Mountain<DynamicLandingMountain>(prefabs, "LandingMountain", null);
        landingMountain.landing = LandingPrefab(landingMountain.transform, "TopPad", 0, 0.5f);
        level.landingMountainPrefab = landingMountain;

        DynamicPlaneSpawner planeSlot = (DynamicPlaneSpawner)Mountain<DynamicPlaneSpawner>(prefabs, "PlaneSlot", null);
        // The slot's own collider is turned off, so only the plane's box under it collides.
        planeSlot.GetComponent<BoxCollider2D>().enabled = false;
        GameObject plane = Box("Plane", planeSlot.transform, -3, 1, 0.8f, 0.3f, GameEngine.OBSTACLE_LAYER);
        PathMovingObject path = plane.AddComponent<PathMovingObject>();
        path.speed = 1.5f;
        // The plane moves along x from -3 to 3 at height 1, at speed 1.5, and is put back at the
        // start each loop.
        path.path = new Transform[] { Obj("PathStart", planeSlot.transform, -3, 1).transform, Obj("PathEnd", planeSlot.transform, 3, 1).transform };
        path.resetPosWhenLoop = true;
        PlaneSpecialEmiter planes = Obj("Planes", obj.transform).AddComponent<PlaneSpecialEmiter>();
        planes.planeSpawner = planeSlot;
        // Planes emit every 4 points, starting from 4.
        planes.emitEveryPoints = 4;
        planes.minPoints = 4;

        // The rocket template sits directly under Prefabs, outside the endless level.
        GameObject rocket = Box("Rocket", prefabs, 0, 0, 0.8f, 0.25f, GameEngine.OBSTACLE_LAYER);
        RocketSpawner rockets = Obj("Rockets", obj.transform).AddComponent<RocketSpawner>();
        rockets.spawner = Obj("RocketLauncher", rockets.transform).AddComponent<DynamicSpawner>();
        rockets.spawner.itemPrefab = rocket;
        rockets.spawner.spawnPoints = new Transform[] { Obj("RocketStart", rockets.spawner.transform, -4, 2).transform };
        rockets.rocketMountainsNumber = 6;
        rockets.mountainsToBorderNumber = 2;
        level.specialsEmitters = new SpecialObstacleEmiter[] { rockets, planes };

        DecorationsGenerator clouds = Obj("Clouds", obj.transform, 0, -5).AddComponent<DecorationsGenerator>();
        clouds.prefabs = new GameObject[] { Obj("Cloud", prefabs) };
        clouds.width = 4;
        level.decorationGenerators = new DecorationsGenerator[] { clouds };
        LevelCommon(level, 0.2f);
        // This extends the array that LevelCommon just created with the rocket launcher's tracker,
        // so it must follow LevelCommon, which would otherwise replace it.
        level.movingCameraObjects = new List<MovingInsideCameraObject>(level.movingCameraObjects) { rockets.spawner.gameObject.AddComponent<MovingInsideCameraObject>() }.ToArray();
        return obj;
    }

    // ---------------------------------------------------------------- building blocks

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject obj = new GameObject(name);
        // Parent first, then position, and position is in world space. The x, y and z given are
        // world coordinates whatever the parent's place, so a child given (0, 0.3) lands at world
        // (0, 0.3).
        obj.transform.parent = parent;
        obj.transform.position = new Vector3(x, y, z);
        return obj;
    }

    static UIPanel Panel(string name, Transform parent, bool shown)
    {
        GameObject obj = Obj(name, parent);
        // The flag is set before the UIPanel is added, so a hidden panel's component does not wake
        // until the panel is shown.
        obj.SetActive(shown);
        return obj.AddComponent<UIPanel>();
    }

    static SpriteText Label(string name, Transform parent, string text)
    {
        SpriteText label = Obj(name, parent).AddComponent<SpriteText>();
        label.Text = text;
        return label;
    }

    static UIButton Button(string name, Transform parent, MonoBehaviour target, string method, string text = null)
    {
        GameObject obj = Obj(name, parent);
        UIButton button = obj.AddComponent<UIButton>();
        button.scriptWithMethodToInvoke = target;
        button.methodToInvoke = method;
        // The label sits on the button's own object, which is where Commands' text search looks
        // first. With no text it shows the name in upper case: "Shop" reads "SHOP".
        obj.AddComponent<SpriteText>().Text = text ?? name.ToUpperInvariant();
        return button;
    }

    static AudioClip Clip(string name)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }
}
