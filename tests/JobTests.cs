using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing the game does, played from the start with the start's typed commands.
/// </summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Holding the right arrow for 1.5 seconds from the first level's pad flies through its one
    /// survivor and onto the destination pad, as the chapter test shows by the points going from
    /// 0/1 to 1/1; the leaderboard test reuses the same input on another level.
    /// </summary>
    const string WIN_LEVEL_1 = "hold RightArrow 1.5";

    [Fact]
    public void SplashFitsTheCameraThenLoadsTheGame()
    {
        // One frame is enough for the splash to be fitted to the camera, yet no GameEngine object
        // exists, so the game scene arrives only after the splash's wait that ToMenu runs out.
        Host.Step();
        Transform splash = GameObject.Find("Splash").transform;
        Assert.Equal(5.625f, splash.localScale.x, 3);
        Assert.Null(GameObject.Find("GameEngine"));
        ToMenu();
        Assert.Null(GameObject.Find("Splash"));
        Assert.Contains("[MainMenu]", Screen());
    }

    [Fact]
    public void MainMenuShowsChopperMoneyBlinksAndLeaves()
    {
        ToMenu();
        // On the menu the chosen chopper is a child of MainMenu; on the map it hangs under
        // MarkerChopper instead.
        Assert.Equal("MainMenu", GameObject.Find("Chopper0(Clone)").transform.parent.name);
        Assert.Contains("Money: 0", Screen());
        // TapToPlay blinks by appearing and disappearing, so whatever its state now, 0.6 seconds
        // later it must be the other.
        bool shown = GameObject.Find("TapToPlay") != null;
        Host.Run(0.6f);
        Assert.NotEqual(shown, GameObject.Find("TapToPlay") != null);
        Assert.DoesNotContain("RATE US", Screen());
        // The RATE US prompt is not on the first menu; going to the map and back with Escape
        // brings it up.
        Play("click Tap", "wait 1", "press Escape", "wait 1");
        Assert.Contains("RATE US", Screen());
        Play("click Tap", "wait 1");
        Assert.Contains("[Map]", Screen());
        // Escape from the map returns to the menu, and Escape on the menu quits, which the host
        // records in Host.Quit.
        Play("press Escape", "wait 1", "press Escape");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void LevelMapListsLevelsScrollsAndGoesBack()
    {
        ToMenu();
        Play("click Tap", "wait 1");
        // Every level in Scenes.LEVELS gets a SelectLevelButton under the map's handler, but the
        // description shows level 10 only after the map is dragged 900 pixels.
        Assert.Equal(Scenes.LEVELS, GameEngine.instance.levelsSelectHandler.GetComponentsInChildren<SelectLevelButton>().Length);
        string map = Screen();
        Assert.Contains("Number: 1", map);
        Assert.Contains("Locked: LOCKED", map);
        Assert.DoesNotContain("Number: 10", map);
        Assert.Equal("MarkerChopper", GameObject.Find("Chopper0(Clone)").transform.parent.name);
        Play("drag 900 100");
        Assert.Contains("Number: 10", Screen());
        Play("press Escape", "wait 1");
        Assert.Contains("[MainMenu]", Screen());
    }

    [Fact]
    public void ChapterLevelIsFlownCollectedLandedAndWon()
    {
        ToMenu();
        // Button 1 opens the level with index 0; the manager's keys and indices below are
        // zero-based, as in level0 and isLevelUnlocked(1) for the second level.
        Play("click Tap", "wait 1", "click 1", "wait 1");
        string title = Screen();
        Assert.Contains("LevelTitle: LEVEL 1", title);
        Assert.Contains("Points: 0/1", title);
        Play(WIN_LEVEL_1);
        Assert.Contains("Points: 1/1", Screen());
        Play("wait 3");
        string won = Screen();
        Assert.Contains("[LevelFinished]", won);
        // FinishStar2 is the third star, so 46 is the first-win pay that RuleTests traces as 40
        // for three stars plus 6.
        Assert.Contains("FinishStar2: *", won);
        Assert.Contains("FinishMoney: +46", won);
        Assert.Equal(46, Manager.getCurrentMoney());
        Assert.True(Manager.getBestTimeForKey("level0") > 0);
        Assert.True(Manager.isLevelUnlocked(1));
        // Space moves on to the next level, index 1, and play returns to the map.
        Play("press Space", "wait 3");
        Assert.Equal(1, Manager.getCurrentLevelIndex());
        Assert.Contains("[Map]", Screen());
        Play("click 1", "wait 1");
        Assert.Contains("LevelTitle: LEVEL 1", Screen());
    }

    [Fact]
    public void CrashOffersResurrectionThenTheLostPanel()
    {
        ToMenu();
        // 119 coins is one short of the resurrection: the first attempt only opens the gold panel
        // with the coins untouched, while after one more coin the second attempt leaves exactly 0,
        // so it costs 120.
        Manager.increaseMoney(119);
        // Three seconds of right arrow flies past the pad and crashes, which offers the
        // resurrection.
        Play("click Tap", "wait 1", "click 1", "wait 1", "hold RightArrow 3", "wait 1");
        Assert.Contains("[ResurrectionPopup]", Screen());
        Play("click Resurrect", "wait 1");
        Assert.Contains("[GoldPanel]", Screen());
        Assert.Equal(119, Manager.getCurrentMoney());
        // Leaving the gold panel and then the resurrection popup gives up the run and shows the
        // lost panel, with no best time yet.
        Play("click GoldBack", "click ResurrectBack", "wait 1");
        string lost = Screen();
        Assert.Contains("[Lost]", lost);
        Assert.Contains("LostBest: BEST ?", lost);

        Manager.increaseMoney(1);
        Play("click LostAgain", "wait 1", "hold RightArrow 3", "wait 1", "click Resurrect", "wait 1");
        Assert.Equal(0, Manager.getCurrentMoney());
        // A bought resurrection brings the chopper back with its shield on, and ResurrectTap
        // resumes play.
        Assert.True(GameEngine.instance.currentChopper.shield.IsEnabled);
        Play("click ResurrectTap", "wait 0.2");
        Assert.False(GameEngine.instance.currentChopper.Dead());
        Assert.Contains("Time:", Screen());
        // After the run ends again, Escape must not bring back the popup that was already used.
        Play("wait 4", "press Escape", "wait 1");
        Assert.DoesNotContain("[ResurrectionPopup]", Screen());
    }

    [Fact]
    public void EndlessSpawnsMountainsCountsPointsAndShowsTheResult()
    {
        ToMenu();
        Play("click Endless", "wait 1");
        Assert.Contains("LevelTitle: ENDLESS", Screen());
        // Counting the generator's printed batches before and after the climb shows new terrain
        // was made on the way up.
        int spawned = Host.Printed.FindAll(l => l.StartsWith("Handling generated victims")).Count;
        Play("hold LeftArrow 0.9", "hold RightArrow 1.4");
        Assert.Contains("Points: 1", Screen());
        Play("hold LeftArrow 0.6");
        bool rocket = false, plane = false;
        // Thirty alternating 0.4-second holds zigzag upward for 12 seconds; rockets and planes
        // come and go, so each is recorded whenever seen rather than checked once at the end.
        for (int i = 0; i < 30; i++)
        {
            Play(i % 2 == 0 ? "hold RightArrow 0.4" : "hold LeftArrow 0.4");
            rocket |= GameObject.Find("Rocket(Clone)") != null;
            plane |= GameObject.Find("PlaneSlot(Clone)") != null;
        }
        Assert.True(Camera.main.transform.position.y > 10);
        Assert.True(Host.Printed.FindAll(l => l.StartsWith("Handling generated victims")).Count > spawned + 3);
        Assert.True(rocket && plane);
        // Ten idle seconds let the chopper crash; declining the resurrection then shows the
        // endless result.
        Play("wait 10");
        Play("click ResurrectBack", "wait 2");
        string result = Screen();
        int best = Manager.getBestResult();
        Assert.True(best >= 1);
        Assert.Contains("EndlessPoints: " + best, result);
        Assert.Contains("EndlessBest: BEST " + best, result);
        // All the coins come from this run, so the result's money line must equal the whole
        // balance, which is at least the points.
        Assert.True(Manager.getCurrentMoney() >= best);
        Assert.Contains("EndlessMoney: +" + Manager.getCurrentMoney(), result);

        // A plane's path that bounces reaches both ends and turns only where told; on one point
        // it stays.
        Play("click EndlessMenu", "wait 1");
        // With loop off the three-point path turns at its ends: at 3.5 seconds it is heading to
        // point 0, and one second later to point 1 again.
        PathMovingObject bouncing = Path(0, 1, 2), single = Path(1);
        Host.Run(3.5f);
        Assert.Equal(0, bouncing.currentDestPointIndex);
        Host.Run(1);
        Assert.Equal(1, bouncing.currentDestPointIndex);
        Assert.True(bouncing.transform.localScale.x > 0);
        Assert.Equal(1, single.transform.position.x, 3);
        Assert.DoesNotContain(Host.Printed, l => l.StartsWith("Exception"));
    }

    /// <summary>
    /// Builds a plane on a PathMovingObject with loop off and one new, unparented point object per
    /// x, all at y 0.
    /// </summary>
    static PathMovingObject Path(params float[] xs)
    {
        PathMovingObject path = new GameObject("TestPlane").AddComponent<PathMovingObject>();
        path.loop = false;
        path.path = new Transform[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            path.path[i] = new GameObject("TestPoint").transform;
            path.path[i].position = new Vector3(xs[i], 0, 0);
        }
        return path;
    }

    [Fact]
    public void ShopBuysWithCoinsSelectsAndSendsStoreChoppersToTheStore()
    {
        ToMenu();
        // The price is read from the second chopper prefab, and one coin less is given so the
        // first buy fails.
        int price = Manager.chopperPrefabs[1].GetComponent<Chopper>().price;
        Manager.increaseMoney(price - 1);
        // With too few coins PopupBuy leaves the chopper locked and the popup open, still showing
        // the price and the speed bar.
        Play("click Shop", "wait 1", "click Buy1", "wait 1", "click PopupBuy", "wait 1");
        Assert.False(Manager.isChopperUnlocked(1));
        Assert.Contains("Price: " + price, Screen());
        Assert.Contains("Speed: #", Screen());
        Manager.increaseMoney(1);
        Play("click PopupBuy", "wait 1");
        Assert.True(Manager.isChopperUnlocked(1));
        Assert.Equal(0, Manager.getCurrentMoney());
        Manager.increaseMoney(price);
        // Once the chopper is owned, canBuyChopper is false even with enough coins for it again.
        Assert.False(Manager.canBuyChopper(1));
        Assert.Contains("Owned1: CHOPPER 1", Screen());
        Play("click PopupSelect", "wait 1");
        Assert.Contains("[MainMenu]", Screen());
        Assert.Equal("MainMenu", GameObject.Find("Chopper1(Clone)").transform.parent.name);
        // Chopper 13 is sold for real money, so PopupBuy goes to the store, which answers unpaid.
        Play("click Shop", "wait 1", "click Buy13", "wait 1", "click PopupBuy", "wait 1");
        Assert.Contains("InAppsMessage: Operation failed, please try later", Screen());
        Assert.False(Manager.isChopperUnlocked(13));
        // Closing the message, popup and shop, then starting level 1, checks that the selection
        // held.
        Play("click InAppsOk", "click PopupClose", "click ShopBack", "wait 1", "click Tap", "wait 1", "click 1", "wait 1");
        Assert.Equal("CHOPPER 1", GameEngine.instance.currentChopper.chopperName);
    }

    [Fact]
    public void GoldPacksGoToTheStoreWhichAnswersUnpaid()
    {
        ToMenu();
        Play("click GetMoreMoney", "wait 1");
        Assert.Contains("[GoldPanel]", Screen());
        Play("click Pack3", "wait 1");
        Assert.Contains("InAppsMessage: Operation failed, please try later", Screen());
        // Gold2 gives no coins; the host only prints a line containing was not made.
        Play("click InAppsOk", "wait 1", "click Gold2", "wait 1");
        Assert.Contains(Host.Printed, l => l.Contains("was not made"));
        Assert.Equal(0, Manager.getCurrentMoney());
        Manager.increaseMoney(70);
        Play("click GoldBack", "click Shop", "wait 1");
        Assert.Contains("ShopGold: 70", Screen());
    }

    [Fact]
    public void SettingsSwitchMusicAndSoundAndKeepThemAfterARestart()
    {
        ToMenu();
        AudioSource music = GUIController.instance.audio;
        Assert.True(music.isPlaying);
        Play("click Settings", "click MusicOn", "click SoundOn");
        Assert.False(music.isPlaying);
        Assert.Contains("MUSIC OFF", Screen());
        Play("click Confirm");
        Assert.DoesNotContain("[SettingsPanel]", Screen());
        // Reloading scene 0 without Host.Reset keeps the same PrefsPath file, so the switched-off
        // settings must come back from saved progress.
        Scenes.Register();
        Host.LoadScene(0);
        ToMenu();
        Assert.False(Manager.isPlayingMusic());
        Assert.False(Manager.isPlayingSound());
        Assert.False(GUIController.instance.audio.isPlaying);
    }

    [Fact]
    public void StarGiftPaysOnceEnoughStarsAreGathered()
    {
        ToMenu();
        Play("click Tap", "wait 1", "click GiftButton", "wait 1");
        Assert.Contains("GiftProgress: 0/18", Screen());
        Assert.DoesNotContain("[StarGiftPopup]", Screen());
        // Six levels at three stars each make exactly the 18 the gift needs.
        for (int i = 0; i < 6; i++)
        {
            Manager.setCurrentLevel(i, LevelType.NORMAL);
            Manager.setCurrentLevelCompleted(3);
        }
        // Leaving and reopening the map makes the gift button read the new stars.
        Play("press Escape", "wait 1", "click Tap", "wait 1");
        Assert.Contains("GiftProgress: 18/18", Screen());
        // Taking the gift pays 200 coins, counts one gift taken and starts the progress again from
        // 0.
        Play("click GiftButton", "wait 1", "click GiftGet", "wait 1", "click GiftConfirm", "wait 1");
        Assert.Equal(200, Manager.getCurrentMoney());
        Assert.Equal(1, Manager.GiftTaken);
        Assert.Contains("GiftProgress: 0/18", Screen());
        Play("click MapBack", "wait 1");
        Assert.Contains("Money: 200", Screen());
    }

    [Fact]
    public void LockedLevelsShowTheirNumberOrTheChopperTheyNeed()
    {
        ToMenu();
        // Button 3 is locked at the start, so its popup opens and names level 2.
        Play("click Tap", "wait 1", "click 3", "wait 1");
        Assert.Contains("LockedLevel: 2", Screen());
        Play("click UnlockStageBack", "wait 1");
        // FocusAtValue(-30) scrolls the map far enough for button 21 to be clicked; that level,
        // index 20, needs chopper 13.
        GameEngine.instance.levelsSelectHandler.FocusAtValue(-30);
        Play("click 21", "wait 1");
        string locked = Screen();
        Assert.Contains("[UnlockCharacterPopup]", locked);
        Assert.Contains("NeedsChopper13: CHOPPER 13", locked);
        // Shop from this popup first shows the big pack; backing out of it lands in the shop on
        // chopper 13.
        Play("click UnlockCharacterShop", "wait 1", "click BigPackBack", "wait 1");
        string shop = Screen();
        Assert.Contains("[ShopPanel]", shop);
        Assert.Contains("ChopperName: CHOPPER 13", shop);
    }

    [Fact]
    public void BigPackGoesToTheStoreAndBackOpensTheShop()
    {
        ToMenu();
        Play("click Tap", "wait 1");
        GameEngine.instance.levelsSelectHandler.FocusAtValue(-30);
        Play("click 21", "wait 1", "click UnlockCharacterShop", "wait 1");
        Assert.Contains("[BigPackPopup]", Screen());
        // The store answers unpaid, so chopper 21 stays locked and Back still opens the shop.
        Play("click BigPackBuy", "wait 1");
        Assert.Contains("InAppsMessage: Operation failed, please try later", Screen());
        Assert.False(Manager.isChopperUnlocked(21));
        Play("click InAppsOk", "wait 1", "click BigPackBack", "wait 1");
        Assert.Contains("[ShopPanel]", Screen());
    }

    [Fact]
    public void VideosWithoutAVideoChangeNothingAndRatingOpensTheAddress()
    {
        ToMenu();
        // Holding left for 0.7 seconds crashes on the first level; waiting and declining the
        // resurrection shows the lost panel.
        Play("click Tap", "wait 1", "click 1", "wait 1", "hold LeftArrow 0.7", "wait 4", "click ResurrectBack", "wait 2");
        Assert.Contains("[Lost]", Screen());
        // With no video to show, WatchToSkip neither unlocks the next level nor leaves the lost
        // panel.
        Play("click WatchToSkip", "wait 1");
        Assert.False(Manager.isLevelUnlocked(1));
        Assert.Contains("[Lost]", Screen());
        Play("click LostMenu", "wait 1", "click Tap", "wait 1", "press Escape", "wait 1");
        // Rating prints the opened address and marks the game rated, so the prompt goes away.
        Play("click Rate");
        Assert.Contains(Host.Printed, l => l.StartsWith("OpenURL: "));
        Assert.DoesNotContain("RATE US", Screen());
        Assert.False(Manager.notRated());
        // Remove ads goes to the store under BUY_1 and, unpaid, changes no coins.
        Play("click RemoveAds");
        Assert.Contains(Host.Printed, l => l.Contains("unpaid for BUY_1"));
        Assert.Equal(0, Manager.getCurrentMoney());
    }

    [Fact]
    public void LeaderboardsAchievementsAndSharingGoThroughTheSignInStandIn()
    {
        ToMenu();
        Play("click Achievements", "click Leaderboard");
        Assert.Contains(Host.Printed, l => l.StartsWith("Achievements: nobody is signed in"));
        Assert.Contains(Host.Printed, l => l.StartsWith("Leaderboards: nobody is signed in"));
        // Records for indices 8 and 9 make the tenth level, index 9, open so onLevelPressed can
        // start it directly.
        Manager.setCurrentLevel(9, LevelType.NORMAL);
        Manager.setCurrentLevelCompleted(1);
        Manager.setCurrentLevel(8, LevelType.NORMAL);
        Manager.setCurrentLevelCompleted(1);
        Play("click Tap", "wait 1");
        GameEngine.instance.onLevelPressed(9, LevelType.NORMAL);
        // The first level's route also wins this one; the win reports a score under LEVELS10, and
        // sharing prints the level's number.
        Play("wait 1", WIN_LEVEL_1, "wait 3");
        Assert.Contains(Host.Printed, l => l.Contains("LEVELS10"));
        Play("click Share");
        Assert.Contains(Host.Printed, l => l.Contains("10"));
    }

    [Fact]
    public void PauseStopsAndRestartsTheGamesTime()
    {
        ToMenu();
        // The right arrow starts the flight so play time runs; P then pauses by setting
        // Time.timeScale to 0.
        Play("click Tap", "wait 1", "click 1", "wait 1", "press RightArrow", "press P");
        Assert.Equal(0, Time.timeScale);
        float time = GameEngine.instance.getTimePlay();
        Play("wait 1");
        // Play time does not advance while paused, and a second P resumes at scale 1.
        Assert.Equal(time, GameEngine.instance.getTimePlay());
        Play("press P", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameEngine.instance.getTimePlay() > time);
    }
}
