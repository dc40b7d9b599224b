/*
 * Runs a helicopter game's whole flow from one MonoBehaviour. A GameState field, set by the menu,
 * map, shop, settings and level handlers, decides what Update does each frame: blinking
 * tap-to-play on the main menu, key shortcuts on the map and result screens, and countdown,
 * environment, input, level logic, timer and camera follow while a level runs. Most screen changes
 * are put off by coroutines that wait about half a second, so that guiController's black fade
 * covers the swap. Levels and choppers are made from prefabs held by a GameManager, which also
 * keeps money, stars, best times, ads and videos. Input from the InputHandler components is merged
 * per player and turned into calls to the chopper's watch, fly or handleFall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using System;

using Lipata;

/// <summary>
/// Awake stores each instance in the static instance field, so if a scene holds more than one of
/// these components, the one whose Awake runs last is the one other code reaches.
/// </summary>
public class GameEngine : MonoBehaviour
{
    public SpriteText shopGoldText;
    public SpriteText mallGoldText;

    public static int OBSTACLE_LAYER = 8;
    public static int UI_LAYER = 5;
    public static int WATER_LAYER = 12;

    /// <summary>
    /// These are polled every frame: shouldStartGame checks whether any handler has anything
    /// pressed, and handleInput groups them by playerId 0 and 1 and ignores any other id.
    /// </summary>
    public InputHandler[] inputHandlers;

    protected ChopperLevel currentLevel;

    private GameManager gameManager;

    protected GameState currentState;
    protected GameState prevState;

    public GUIController guiController;
    public Chopper currentChopper;
    protected Chopper opponentChopper;
    protected bool playingMultiplayer;
    protected bool online;
    /// <summary>
    /// Play time of the current attempt, in seconds. It is kept in an obscured type from the
    /// anti-cheat library and read as a float. updateTime adds to it, resetTime clears it, and
    /// handleGameFinished compares it with the stored best time.
    /// </summary>
    protected ObscuredFloat timePlay;

    public static float multiplayerPositionTimeout = 0.08f;
    protected bool hostingGame= true;
    /// <summary>
    /// Remembers, per player, which direction was pressed first. It is indexed by the ind argument
    /// of handleActionsFromInput (0 for the local chopper, 1 for the opponent), so that holding
    /// both keys keeps flying the way the first key started. It is set back to NONE when nothing is
    /// held.
    /// </summary>
    protected Direction[] firstPressed = new Direction[] {Direction.NONE, Direction.NONE};

    public AudioClip pointClip;
    public AudioClip collectedAllClip;
    public CameraFollow cameraFollow;
    public CameraMoving cameraMoving;
    public AudioClip victoryClip;
    public AudioClip lostClip;

    protected int opponentPoints;
    protected int counter;
    protected float lastCountTime;
    protected bool opponentFinished;
    protected bool meConfirmed;
    protected bool opponentConfirmed;
    protected bool tokenSent;
    protected float confirmationTimeout= 30;

    public AudioClip[] countingClips;
    protected float lastSentMessageTime;

    protected bool waitingForConfirmation;
    protected float waitingForConfirmationStart;
    protected bool dontGoTOMainMenu;

    protected bool waiting;
    /// <summary>
    /// Extra money added in handleGameFinished when the stored best time for the level is beaten.
    /// </summary>
    protected int newRecordMoneyPremium = 6;
    /// <summary>
    /// Index of the last victim the opponent collected; -1 means none yet. UpdateReceived counts an
    /// opponent point only when an incoming index differs from this one, so a repeated update does
    /// not add a second point.
    /// </summary>
    protected int lastCollectedByOpponentMountainIndex = -1;

	// main menu stuff
    public Transform mainMenuChopper;
	internal GameObject menuChopper;
    public GameObject tapToPlay;
    protected float lastSwitchTime;
	protected string opponentName= string.Empty;
    /// <summary>
    /// On a replay that earns no more stars than before, the money paid is 1 + round(money for
    /// those stars × this factor). For example, 10 × 0.2 gives 1 + 2 = 3.
    /// </summary>
    protected float nextLevelFinishMoneyFactor= 0.2f;

	public static string rateUrl= "https://studio.example";

    public static GameEngine instance;
    public LevelsToSelect levelsSelectHandler;

    public AudioClip mainMusic;

    protected bool music;
    protected bool sound;

    /// <summary>
    /// Chapter losses since the last reset. scheduledShowFinalPanel offers a skip video once this
    /// count exceeds lostsToVideo: with 5, the sixth loss in a row is the first to offer it.
    /// Winning, moving on or going back to the menu sets it back to 0.
    /// </summary>
    protected int currentLosts = 0;
    protected int lostsToVideo = 5;

    public AudioClip lockedClip;
    public AudioClip selectedClip;
    public AudioClip boughtClip;

    /// <summary>
    /// Set just before a video is shown. onVideoCompleted reads it to choose the reward: a level
    /// skip or 100 money.
    /// </summary>
    protected VideoState videoState;
    protected bool animateChopper;
    protected float adDelay= 0.4f;
    /// <summary>
    /// While animateChopper is set, the menu chopper drifts by moveVector × moveSpeed world units
    /// per second, which is 3 up and 3 right.
    /// </summary>
    protected Vector3 moveVector = new Vector3(1, 1, 0);
    protected float moveSpeed = 3;
    public GameObject coinsPrefab;

    /// <summary>
    /// Used as a counter even though it is a float. scheduledInitAgain takes one off each time it
    /// shows the tutorial, so a value of 2 shows it on the first two replays of level 0 in chapter
    /// mode.
    /// </summary>
    protected float tutorialShownTime = 2f;

    public ObscuredString iosMultiplayerLeaderboard= string.Empty;
    public ObscuredString androidMultiplayerLeaderboard= string.Empty;
    protected bool everyplayActive= false;

    /// <summary>
    /// showMainMenu offers free cash on every third showing of the main menu (3, 6, 9…) when a
    /// video is ready.
    /// </summary>
    protected int freeCashOfferFactor= 3;
    protected int mainMenuShown = 0;
    /// <summary>
    /// Counts direction presses while the boost tutorial is up. The third press hides it.
    /// </summary>
    int boostCounter = 0;
    protected int thumbnailWidth= 200;

    private string thumbnailPath = string.Empty;
    /// <summary>
    /// Set by handleEveryplayEnded and cleared by scheduledStopRecording, which calls stopRecording
    /// only while this is still true.
    /// </summary>
    protected bool shouldStopRecording;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Adds one map button per entry in gameManager.levels, with its unlock state and the star
    /// count returned through the out parameter. Only then does it tell the handler that the normal
    /// set and the whole setup are done. It needs gameManager, so it runs after Start's lookup.
    /// </summary>
    protected void initLevelsToSelect()
    {
        for (int i = 0; i < gameManager.levels.Length; i++)
        {
            int currentStars;
            bool available = gameManager.isLevelUnlocked(i, LevelType.NORMAL, out currentStars);
            levelsSelectHandler.addButton(this, i, LevelType.NORMAL, available, currentStars);
        }
        levelsSelectHandler.handleNormalInited();

        levelsSelectHandler.handleInitiationEnd();
    }

    /// <summary>
    /// The clip is always set on the GUI controller's AudioSource. Playback is started only when
    /// the music setting is on and the source is idle.
    /// </summary>
    protected void playMusic(AudioClip clp)
    {
        guiController.audio.clip = clp;
        if (gameManager.isPlayingMusic() && !guiController.audio.isPlaying)
        {
            guiController.audio.Play();	
        }
    }

    protected void updateLevelButtonStars(int index, LevelType type, bool unlocked, int stars)
    {
        levelsSelectHandler.updateStarsForButton(index, type, unlocked, stars);
    }

    /// <summary>
    /// Shows the map panel and switches to SELECT_CHAPTER right away, so Update starts moving the
    /// menu chopper and accepting map keys. The chopper itself is handed to the map half a second
    /// later.
    /// </summary>
    protected void showLevelsPanel(int levelToShow, int destLevel)
    {
        StartCoroutine(scheduledShowChopper(.5f, levelToShow, destLevel));
        guiController.showLevelsSelectPanel(gameManager.getBestResult());
        currentState = GameState.SELECT_CHAPTER;
    }

    /// <summary>
    /// If the destination level is still locked, gameManager steps back a chapter first. The menu
    /// chopper is detached from its menu parent and its scale is reset before the map takes it. The
    /// collected-all clip plays 1.5 s later only on a real move to an unlocked level: for example,
    /// leaving level 4 for an unlocked level 5 (levelToShow 4, destLevel 5).
    /// </summary>
    IEnumerator scheduledShowChopper(float time, int levelToShow, int destLevel)
    {
        yield return new WaitForSeconds(time);
        bool isUnlocked = gameManager.isLevelUnlocked(destLevel);
        if (!isUnlocked)
        {
            gameManager.setPrevChapter();
        }
        animateChopper = false;
        menuChopper.transform.parent = null;
        menuChopper.transform.localScale = new Vector3(1, 1, 1);
        levelsSelectHandler.setChopper(menuChopper, levelToShow, destLevel);
        if (levelToShow != destLevel && isUnlocked)
        {
            StartCoroutine(scheduledPlayClip(1.5f, collectedAllClip));
        }
    }

    /// <summary>
    /// Overload with delay first. A second overload further down takes the clip first and the delay
    /// second; both wait and then call playClip.
    /// </summary>
    IEnumerator scheduledPlayClip(float time, AudioClip clip)
    {
        yield return new WaitForSeconds(time);
        playClip(clip);
    }

    protected void revealMenuChopper()
    {
        showSelectedChopper();
    }

    protected void startRecording()
    {
    }

    protected void setThumbnailsActive(bool flag)
    {
        if (flag)
        {
        }
    }

    protected void showThumbnails()
    {
    }

    protected void stopRecording()
    {
    }

    public void RecordingStoppedDelegate()
    {
        Debug.Log("Recording ended");
    }

    public void ThumbnailReadyAtFilePathDelegate(string filePath)
    {
        Debug.Log("Thumbnail loaded at path: " + filePath);
        this.thumbnailPath = filePath;
    }

    public void ThumbnailSuccess(Texture2D texture)
    {
        Debug.Log("Thumbnail loaded!");
    }

    public void ThumbnailError(string error)
    {
        Debug.Log("Thumbnail loading failed: " + error);
    }

    public void ShowThumbnailToTheUserInTheUI()
    {
        Debug.Log("Trying to set thumbnail");
    }

    /// <summary>
    /// Chooses the share text by level kind, so it needs currentLevel to still exist. It must not
    /// be called after destroyLevel.
    /// </summary>
    public void shareLastRecording()
    {
        if (currentLevel.isEndless())
        {
            shareEndlessResult();
        }
        else
        {
            shareChaptersResult();
        }
    }

    public void backFromLevelSelect()
    {
        hideMap();
        backToMainMenu();
    }

    /// <summary>
    /// The map took the menu chopper, so it is destroyed and rebuilt at the menu marker after 0.5
    /// s, once the fade has covered the screen.
    /// </summary>
    public void hideMap()
    {
        levelsSelectHandler.setVisible(false);
        StartCoroutine(scheduledRecreateChopper(.5f));
    }

    IEnumerator scheduledRecreateChopper(float time)
    {
        yield return new WaitForSeconds(time);
        showSelectedChopper();
    }

    IEnumerator scheduledBackToMain(float time)
    {
        yield return new WaitForSeconds(time);
        backToMainMenu();
    }

    protected void unlockAchievement(AchievementId achievement)
    {
        gameManager.unlockAchievement(achievement);
    }

    public static GameEngine getInstance()
    {
        return instance;
    }

    public bool shouldAnimate()
    {
        // True in WAITING_FOR_START, PLAYING and MAIN_MENU. COUNTING is left out, so anything that
        // checks this stays still during the multiplayer countdown.
        return currentState == GameState.WAITING_FOR_START || currentState == GameState.PLAYING || currentState == GameState.MAIN_MENU;
    }

    protected void playCountClip(int index)
    {
        // Uses this component's AudioSource directly and does not check the sound setting the way
        // playClip does. Index 0 is the "GO!" sound and indices 1 to 3 are the counts, so
        // countingClips needs at least four entries when counting starts from 3.
        audio.clip = countingClips[index];
        audio.Play();
    }

    public void playLocked()
    {
        playClip(lockedClip);
    }

    public void playBought()
    {
        playClip(boughtClip);
    }

    public void playSelected()
    {
        playClip(selectedClip);
    }

    /// <summary>
    /// The level is stored in gameManager at once. startChapter then runs 0.5 s later, while the
    /// black fade covers the level being built.
    /// </summary>
    public void onLevelPressed(int buttonId, LevelType type)
    {
        playSelected();
        hideAndroidBottomBar();
        levelsSelectHandler.animateTo(buttonId);
        gameManager.setCurrentLevel(buttonId, type);
        guiController.showAndHideBlack(.5f);
        StartCoroutine(scheduledStartChapter(.5f));
    }

    IEnumerator scheduledStartChapter(float t)
    {
        yield return new WaitForSeconds(t);
        startChapter();
    }

    public void playAgain()
    {
        guiController.showStarsImmediatelly();
        stopClip();
        guiController.showAndHideBlack(.5f);
        StartCoroutine(scheduledInitAgain(.5f));
    }

    /// <summary>
    /// Runs under the fade that playAgain started. It rebuilds the same level from its prefab and
    /// re-shows the result labels for its mode. The tutorial condition also needs chapter mode, so
    /// endless replays never show it.
    /// </summary>
    IEnumerator scheduledInitAgain(float time)
    {
        yield return new WaitForSeconds(time);
        guiController.hideCurrentPanel();
        initCurrentLevel();
        guiController.showResults(currentLevel.hasPointResult(), currentLevel.hasTimeResult(), playingMultiplayer);
        if (gameManager.getCurrentLevelIndex() == 0 && gameManager.isChapter() && tutorialShownTime > 0)
        {
            tutorialShownTime--;
            guiController.showTutorial();
        }
    }

    /// <summary>
    /// initCurrentLevel runs first because the boost check reads currentChopper, which it creates.
    /// Level index 0 always shows the basic tutorial. On other levels, the boost tutorial is shown
    /// once, marked as shown at once, and only for choppers that can boost.
    /// </summary>
    protected void startChapter()
    {
        gameManager.setGameMode(GameType.CHAPTER);
        guiController.hideCurrentPanel();
        initCurrentLevel();
        if (gameManager.getCurrentLevelIndex() == 0)
        {
            guiController.showTutorial();
        }
        else if (!gameManager.wasBoostTutorialShown() && currentChopper.canHaveBoost)
        {
            boostCounter = 0;
            guiController.showBoostTutorial();
            gameManager.setBoostTutorialShown();
        }
    }

    public void continueGame()
    {
        startChapter();
    }

    public void playNewGame()
    {
        startChapter();
    }

    public float getTimePlay()
    {
        return timePlay;
    }

    /// <summary>
    /// Starts a countdown. With val 3 it shows "3", plays count clip 3 and leaves counter at 2.
    /// handleCounting then shows "2" and "1" a second apart, and after one more second shows "GO!"
    /// and switches to PLAYING, about three seconds in all.
    /// </summary>
    protected void showCounting(int val)
    {
        counter = val;
        guiController.showCountingPanel(counter.ToString());
        lastCountTime = Time.time;
        playCountClip(counter);
        currentState = GameState.COUNTING;
        counter--;
    }

    protected void handleCounting()
    {
        // Time.time is used rather than frame counts, so each step lasts at least one second
        // whatever the frame rate. Ticks stop once the state leaves COUNTING.
        if (currentState == GameState.COUNTING && Time.time - lastCountTime >= 1)
        {
            lastCountTime = Time.time;
            if (counter > 0)
            {
                guiController.showCount(counter.ToString());
                playCountClip(counter);    
                counter--;
            }
            else
            {
                guiController.showCount("GO!");
                currentState = GameState.PLAYING;
                guiController.hideCurrentPanel();
                playCountClip(0);
            }
        }
    }

    public void notifyInvitationReceived(bool shouldaccept)
    {
        guiController.showNotificationSigns(true);
    }

    public void notifyInboxOpened()
    {
        guiController.showNotificationSigns(false);
    }

    // Use this for initialization
    void Start()
    {
        // GameManager is found by the scene object name "GameManager". Everything after this line
        // in Start uses it.
        GameObject gameObj = GameObject.Find("GameManager");
        if (gameObj != null)
        {
            gameManager = gameObj.GetComponent<GameManager>();
        }
        showMainMenu();
        currentState = GameState.MAIN_MENU;
        initLevelsToSelect();
        guiController.showTotalMoney(gameManager.getCurrentMoney(), false);
        this.music = gameManager.isPlayingMusic();
        this.sound = gameManager.isPlayingSound();
        guiController.showInAppsButtons(true, false);
        // Leaderboard sign-in is put off by 2 s, and the navigation bar is hidden now and again
        // after 1 s.
        StartCoroutine(scheduledGameCenter(2));
        hideAndroidBottomBar();
        StartCoroutine(scheduledHideBottomBar(1));
        initEveryplay();
    }

    IEnumerator scheduledGameCenter(float time)
    {
        yield return new WaitForSeconds(time);
        gameManager.authenticateLeaderboards();
    }

    public void restoreTransactions()
    {
        hideSettings();
    }

    /// <summary>
    /// A purchase is started only when gameManager reports in-app purchases available. On success
    /// the product's callback turns ads off through gameManager.
    /// </summary>
    public void removeAds()
    {
        if (gameManager.inAppsAvailable())
        {
            gameManager.PurchaseProduct(InAppProduct.BUY_1, this.onRemoveAdsSuccess, this.onRemoveAdsFailed);
        }
    }

    protected void onRemoveAdsSuccess(int val)
    {
        gameManager.removeAds();
    }

    protected void onRemoveAdsFailed()
    {
    }

    protected void initAds()
    {
        gameManager.initAds(this.onVideoCompleted);
    }

    /// <summary>
    /// With WATCH_TO_SKIP, a nonzero index schedules the skip 0.3 s later. watchToSkip skips at
    /// once when showVideo itself returns 0. With WATCH_TO_EARN_100, 100 money is added and the
    /// total is redrawn with its animation flag set to true.
    /// </summary>
    protected void onVideoCompleted(int index)
    {
        Debug.Log("Video watched!");
        if (this.videoState == VideoState.WATCH_TO_SKIP)
        {
            Debug.Log("Running scheduled skip");
            if (index != 0)
            {
                StartCoroutine(scheduledSkipLevel(.3f));
            }
        }
        else if (this.videoState == VideoState.WATCH_TO_EARN_100)
        {
            Debug.Log("Purchased money 100");
            gameManager.increaseMoney(100);
            guiController.showTotalMoney(gameManager.getCurrentMoney(), true);
        }
    }

    IEnumerator scheduledSkipLevel(float time)
    {
        yield return new WaitForSeconds(time);
        Debug.Log("Skipping!");
        this.handleSkipped();
    }

    public void openEveryplay()
    {
    }

    protected void initEveryplay()
    {
    }

    private void UploadStarted(int videoId)
    {
        Debug.Log("Everyplay upload started " + videoId);
    }

    private void UploadCompleted(int videoId)
    {
        Debug.Log("Everyplay upload  complered " + videoId);
    }

    private void UploadProgress(int videoId, float prog)
    {
        Debug.Log("Everyplay upload progress: " + videoId + " " + prog);
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Stores whether recording is supported. The community button is shown 2 s later either way.
    /// </summary>
    public void OnReadyForRecording(bool enabled)
    {
        everyplayActive = enabled;
        if (enabled)
        {
            Debug.Log("Recording supported!");
        }
        else
        {
            Debug.Log("Recoriding not supported");
        }
        StartCoroutine(scheduledShowEveryplayCom(2f));
    }

    IEnumerator scheduledShowEveryplayCom(float time)
    {
        yield return new WaitForSeconds(time);
        guiController.showEveryplayCommunity();
    }

    /// <summary>
    /// The video state is set before the availability check, so a later completion still grants 100
    /// money even if no video was shown this time. When a video plays, the cash offer is hidden and
    /// the rate button is shown if the game is not yet rated.
    /// </summary>
    public void cashVideo()
    {
        this.videoState = VideoState.WATCH_TO_EARN_100;
        if (gameManager.hasVideo())
        {
            gameManager.showVideo();
            guiController.showMainGetMoreCash(false);
            if (gameManager.notRated())
            {
                guiController.showRateMain(true);
            }
        }
    }

    public void watchVideo()
    {
        this.videoState = VideoState.WATCH_TO_EARN_100;
        if (gameManager.hasVideo())
        {
            gameManager.showVideo();
            backFromInApps();
        }
    }

	public void buyGoldShop_1() { Debug.Log("34534"); OnBuyByIndex(1); }
	public void buyGoldShop_2() { OnBuyByIndex(2); }
	public void buyGoldShop_3() { OnBuyByIndex(3); }
	public void buyGoldShop_4() { OnBuyByIndex(4); }
	public void buyGoldShop_5() { OnBuyByIndex(5); }
	public void buyGoldShop_6() { OnBuyByIndex(6); }
	public void buyGoldShop_7() { OnBuyByIndex(7); }
	public void buyGoldShop_8() { OnBuyByIndex(8); }
	public void buyGoldShop_9() { OnBuyByIndex(9); }
	public void buyGoldShop_10() { OnBuyByIndex(10); }

	/// <summary>
	/// On Android it calls the static Pay method of the native activity class with a three-digit,
	/// zero-padded code: index 3 sends "003" and index 10 sends "010". On any other platform the
	/// purchase is credited at once through OnPaySucc with the plain index string.
	/// </summary>
	public void OnBuyByIndex(int BuyIndex) {
		Debug.Log("Paycode: " + BuyIndex.ToString());
		if (Application.platform == RuntimePlatform.Android) {
			using (AndroidJavaClass jc = new AndroidJavaClass( "com.alnevex.riskyrescue.miku.UnityPlayerNativeActivity" ))
			{
				if(BuyIndex < 10)
					jc.CallStatic( "Pay", "00" + BuyIndex.ToString() );
				else
					jc.CallStatic( "Pay", "0" + BuyIndex.ToString() );
			}

		} else OnPaySucc(BuyIndex.ToString());
	}

	/// <summary>
	/// payCode is parsed and used as a 1-based index into the coin table: "1" gives 1 coin and "10"
	/// gives 245. A padded code such as "003" parses to 3 and gives 21. A code outside 1 to 10
	/// throws IndexOutOfRangeException, and a non-numeric code throws FormatException.
	/// </summary>
	public void OnPaySucc(string payCode) {
		Debug.Log("OnPaySucc " + payCode);

		int[] BuyCoins = new int[10]{ 1, 10, 21, 43, 66, 90, 115, 141, 180, 245 };
		
		// Money goes through the static GameManager.instance rather than the gameManager field.
		// UpdateGold then copies the new total into both gold labels.
		GameManager.instance.increaseMoney(BuyCoins[int.Parse(payCode) - 1]);
		UpdateGold();
	}

	public void UpdateGold() {
		shopGoldText.Text = gameManager.getCurrentMoney().ToString();
		mallGoldText.Text = gameManager.getCurrentMoney().ToString();
	}

	public void backFromInApps()
    {
		guiController.HideGoldInAppsPanel();
    }

	public void backFromNotGoldInApps()
	{
		guiController.HideNotGoldForResurrectionPanel();
	}

    /// <summary>
    /// Clears the loss streak and camera follow, starts the black fade, and half a second later
    /// hides the panels, shows the main menu and destroys the level.
    /// </summary>
    public void backToMainMenu()
    {
        guiController.showStarsImmediatelly();
        currentLosts = 0;
        cameraFollow.enabled = false;
        guiController.showAndHideBlack(.5f);
        StartCoroutine(scheduledHideWhenBAcking(.5f));
        setThumbnailsActive(false);
        hideAndroidBottomBar();
    }

    /// <summary>
    /// Does the same resets as backToMainMenu but without the fade or the main menu. The level is
    /// destroyed at once.
    /// </summary>
    public void PrepareMainMenu()
    {
        guiController.showStarsImmediatelly();
        currentLosts = 0;
        cameraFollow.enabled = false;
        setThumbnailsActive(false);
        hideAndroidBottomBar();
        destroyLevel();
    }



    /// <summary>
    /// The menu is shown before destroyLevel runs, and both happen while the screen is black.
    /// </summary>
    IEnumerator scheduledHideWhenBAcking(float time)
    {
        yield return new WaitForSeconds(time);
        guiController.hideResults();
        guiController.hideCurrentPanel();
        showMainMenu();
        destroyLevel();
    }

    protected void setAntiCheat()
    {
        CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StartDetection(onCheatingDetected);
    }

    /// <summary>
    /// Called by the anti-cheat detector. It sets the play time to 1000, zeroes the current level's
    /// score if a level exists, and sets the stored best result to 1.
    /// </summary>
    protected void onCheatingDetected()
    {
        Debug.Log("Cheating detected");
        timePlay = 1000;
        if (currentLevel != null)
        {
            currentLevel.setScore(0);
        }
        gameManager.setBestResult(1);
    }

    protected void handleFollow()
    {
        // Follows only on levels marked for camera follow, passing the level's maximum follow
        // height to the camera.
        if (currentLevel.cameraFollow && currentChopper != null)
        {
            Chopper chop = currentChopper;
            if(chop != null)
                cameraFollow.follow(chop.transform.position, currentLevel.maxFollowHeight);
        }
    }

    public void handleMainMenuTap()
    {
        if (currentState == GameState.MAIN_MENU)
        {
            hideAndroidBottomBar();
            playChapters();
        }
    }

    protected void checkSwitchMainMenu()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Input.mousePosition.y > Screen.height / 6)
            {
            }
        } else if (Input.GetKeyDown(KeyCode.Escape))
        {
            // On Android the Escape key calls the static JavaExit method of the native activity
            // class. On other platforms the key does nothing here.
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass ajc = new AndroidJavaClass("com.alnevex.riskyrescue.miku.UnityPlayerNativeActivity"))
                {
                    ajc.CallStatic("JavaExit");
                }
            }
        }
    }

    /// <summary>
    /// Toggles the prompt once more than 0.5 s has passed, so it blinks with a cycle of about one
    /// second.
    /// </summary>
    protected void animateTapToPlay()
    {
        if (Time.time - lastSwitchTime > 0.5f)
        {
            lastSwitchTime = Time.time;
            if (tapToPlay.activeInHierarchy)
            {
                tapToPlay.SetActive(false);
            }
            else
            {
                tapToPlay.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Main menu, map and result screens, and in-game states are handled by separate branches.
        // SETTINGS and SHOP fall through all of them, so no per-frame work runs while those are
        // open.
        if (isInMainMenu())
        {
            animateTapToPlay();
            checkSwitchMainMenu();
        } else if (currentState == GameState.SELECT_CHAPTER
            || currentState == GameState.WIN || currentState == GameState.LOST)
        {
            animatingChopper();
            // Space is the default action: on the map it starts level 0, after a win it goes to
            // the next level, and after a loss it replays. Escape backs out of the map or the
            // result screen.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                if (currentState == GameState.SELECT_CHAPTER)
                {
                    onLevelPressed(0, LevelType.NORMAL);
                }
                else if (currentState == GameState.WIN)
                {
                    playNext();
                }
                else if (currentState == GameState.LOST)
                {
                    playAgain();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (currentState == GameState.SELECT_CHAPTER)
                {
                    backFromLevelSelect();
                }
                else if (currentState == GameState.WIN || currentState == GameState.LOST)
                {
                    backToMainMenu();
                }
            }
        } else if (isInGame())
        {
            // waiting is read before handleCounting and startPlaying can change the state. If a
            // press starts the game in this frame, shouldHandleGameInput is already true below, so
            // the same press reaches the chopper in that frame.
            waiting = waitingForStart();
            handleEnvironment(waiting);
            handleCounting();
            if (waiting)
            {
                handleFollow();
                if (shouldStartGame())
                {
                    startPlaying();
                }
            }
            if (shouldHandleGameInput())
            {
                handleSendingUpdates();
                handleInput();
                handleLevel();
                updateTime(true);
                handleFollow();
            }
        }
    }

    protected bool isInMainMenu()
    {
        return currentState == GameState.MAIN_MENU;
    }

    protected bool isInGame()
    {
        return currentState == GameState.PLAYING || currentState == GameState.WAITING_FOR_START || currentState == GameState.COUNTING;
    }

    protected void handleEnvironment(bool waiting)
    {
        if (currentLevel != null)
        {
            currentLevel.handleEnvironment(waiting);
        }
    }

    protected bool shouldHandleGameInput()
    {
        return currentState == GameState.PLAYING;
    }

    protected void startPlaying()
    {
        currentState = GameState.PLAYING;
        guiController.hideMessage();
        currentLevel.handleLevelStarted();
    }
    
    IEnumerator scheduledStartRecording(float time)
    {
        yield return new WaitForSeconds(time);
        startRecording();
    }

    /// <summary>
    /// Uses |= rather than ||, so every handler is queried each frame even after one reports a
    /// press.
    /// </summary>
    protected bool shouldStartGame()
    {
        bool any = false;
        for (int i=0; i<inputHandlers.Length; i++)
        {
            any |= inputHandlers[i].anythingPressed();
        }
        return any;
    }

    protected bool waitingForStart()
    {
        return currentState == GameState.WAITING_FOR_START;
    }

    protected void handleLevel()
    {
        currentLevel.handleLevel();
    }

    protected bool isHost()
    {
        return hostingGame;
    }

    /// <summary>
    /// The highlight is hidden first. The choppers and the level, if present, are then destroyed,
    /// and the level's clear runs before its object is destroyed. The camera is reset last, so
    /// calling this with nothing loaded only hides the highlight and resets the camera.
    /// </summary>
    protected void destroyLevel()
    {
        hideHglight();
        if (currentChopper != null)
        {
            Destroy(currentChopper.gameObject);
        }
        if (opponentChopper != null)
        {
            Destroy(opponentChopper.gameObject);
            opponentChopper = null;
        }
        if (currentLevel != null)
        {
            currentLevel.clear();
            Destroy(currentLevel.gameObject);
            currentLevel = null;
        }
        cameraMoving.resetCamera();
    }

    /// <summary>
    /// Always tears down the previous level first, so calling it again replays from a fresh prefab
    /// instance. Multiplayer is decided before the player chopper is made, because createChopper
    /// chooses its prefab from playingMultiplayer. initMultiplayer sets the state to COUNTING,
    /// while single player starts in WAITING_FOR_START until a key is pressed.
    /// </summary>
    protected void initCurrentLevel()
    {
        destroyLevel();
		guiController.resurrectTapButtonObj.SetActive (false);
        GameObject prefab = gameManager.getCurrentLevelPrefab();
        GameObject levelObject = (GameObject)Instantiate(prefab);
        currentLevel = levelObject.GetComponent<ChopperLevel>();
        int stars = gameManager.getStarsForLevel(gameManager.getCurrentLevelIndex());
        if (currentLevel.isEndless())
        {
            stars = 0;
        }
        // The hint is shown large only on level index 0 outside endless mode. For example, index 0
        // on a chapter level gives false (large), while index 3 or any endless level gives true
        // (small).
        bool hintIsSmall = (gameManager.getCurrentLevelIndex() != 0 || currentLevel.isEndless());
        guiController.showLevelTitle(currentLevel.getLevelTitle(), 3f, stars, currentLevel.hint, hintIsSmall);
        online = false;
        if (currentLevel is TwoPlayerEndlessLevel)
        {
            initMultiplayer();
            
        }
        else
        {
            playingMultiplayer = false;
            currentState = GameState.WAITING_FOR_START;
        }

        currentChopper = createChopper(playingMultiplayer, true);

        // The level is initialised only after the chopper exists. Timer, opponent score and labels
        // are reset next, so the first frame shows 0 time and the new point target.
        currentLevel.init(this, currentChopper);
        playMusic(currentLevel.music);
        resetTime();
        opponentPoints = 0;
        updateTime(false);
        updatePoints();
        guiController.showResults(currentLevel.hasPointResult(), currentLevel.hasTimeResult(), playingMultiplayer);
        if (currentLevel.cameraFollow)
        {
            cameraFollow.enabled = true;
            cameraFollow.setFollowDefaultPosition();
        }
        else
        {
            cameraFollow.enabled = false;
        }

        StartCoroutine(scheduledStartRecording(.5f));
    }

    /// <summary>
    /// The switch methods below change only the in-memory music and sound flags and the settings
    /// view. confirmSettings writes them to gameManager; hideSettings alone applies the music flag
    /// to playback without saving either flag.
    /// </summary>
    public void showSettings()
    {
        guiController.showSettings(this.music, this.sound, gameManager.everyplayActive);
        currentState = GameState.SETTINGS;
    }

    public void switchMusicOn()
    {
        Debug.Log("SWITCH MUSIC ON!");
        music = true;
        if (!guiController.audio.isPlaying)
        {
            guiController.audio.Play();
        }
        guiController.updateSettings(music, sound);
    }

    public void showAchievements()
    {
        gameManager.showAchievements();
    }

    public void switchMusicOff()
    {
        music = false;
        guiController.audio.Stop();
        guiController.updateSettings(music, sound);	
    }

    public void switchSoundOn()
    {
        sound = true;
        guiController.updateSettings(music, sound);	
    }

    public void switchRecordingOff()
    {
        gameManager.everyplayActive = false;
        guiController.updateRecordingSettings(gameManager.everyplayActive);
    }

    public void switchRecordingOn()
    {
        gameManager.everyplayActive = true;
        guiController.updateRecordingSettings(gameManager.everyplayActive);
    }

    public void switchSoundOff()
    {
        sound = false;
        guiController.updateSettings(music, sound);	
    }

    public void confirmSettings()
    {
        gameManager.setMusicAndSound(music, sound);
        hideSettings();
    }

    /// <summary>
    /// Always returns to MAIN_MENU, whatever screen opened the settings. It then starts or stops
    /// the GUI music source to match the music flag.
    /// </summary>
    public void hideSettings()
    {
        guiController.hideSettings();	
        currentState = GameState.MAIN_MENU;
        if (music)
        {
            if (!guiController.audio.isPlaying)
            {
                guiController.audio.Play();
            }	
        }
        else
        {
            if (guiController.audio.isPlaying)
            {
                guiController.audio.Stop();
            }
        }
    }

    /// <summary>
    /// The opponent always uses multiplayer prefab slot 1. The level places the players left and
    /// right depending on whether this side hosts. In the online variant the opponent is marked as
    /// moved from outside rather than by local input. The countdown starts from 3.
    /// </summary>
    protected void initMultiplayer()
    {
        lastCollectedByOpponentMountainIndex = -1;
        opponentFinished = false;
        playingMultiplayer = true;
        opponentChopper = createChopper(true, false);
        ((TwoPlayerEndlessLevel)currentLevel).setPlayerOnLeft(isHost(), opponentChopper, this);
        currentState = GameState.COUNTING;
        if (currentLevel is OnlineTwoPlayerMultiplayer)
        {
            online = true;
            opponentChopper.setAIMoved(true);
        }
        showCounting(3);
    }

    public void playChapters()
    {
        animateChopper = true;
        showLevelsPanel(gameManager.getCurrentLevelIndex(), gameManager.getCurrentLevelIndex());
    }

    protected void animatingChopper()
    {
        if (animateChopper)
        {
            // Runs only while animateChopper is true. showLevelsPanel's scheduled handoff clears
            // the flag when the chopper is placed on the map.
            menuChopper.transform.position += moveVector * Time.deltaTime * moveSpeed;
        }
    }

    public void getMoreMoney()
    {
		guiController.ShowGoldInAppsPanel();
    }

    protected void onMakeMatchSuccess(bool host)
    {
    }

    public void playEndless()
    {
        gameManager.IncreasePlayerStat (StatType.EndlessModeCount, 0);
        gameManager.setEndless();
        guiController.hideCurrentPanel();
        initCurrentLevel();
    }

    public void showHiglight(Vector3 position, Transform parent)
    {
        guiController.showHiglight(position, parent, true);
    }

    public void showHiglightForTime(Vector3 position, Transform parent, float time)
    {
        showHiglight(position, parent);
        StartCoroutine(scheduledHiglightForTime(position, parent, time, false));
    }

    /// <summary>
    /// After the delay, show chooses whether the highlight is shown again or hidden.
    /// showHiglightForTime passes false, so the highlight disappears after the given time.
    /// </summary>
    public IEnumerator scheduledHiglightForTime(Vector3 position, Transform parent, float time, bool show)
    {
        yield return new WaitForSeconds(time);
        if (show)
        {
            showHiglight(position, parent);
        }
        else
        {
            hideHglight();
        }
    }

    public void hideHglight()
    {
        guiController.showHiglight(Vector3.zero, null, false);
    }

    protected void showMap(int curr, int next)
    {
        showLevelsPanel(curr, next);
    }

    /// <summary>
    /// Input is disabled before moving on, and an interstitial ad may be shown once the switch has
    /// started.
    /// </summary>
    public void playNext()
    {
        gameManager.DisableInput();
        internalPlayNext();
        gameManager.showInterstitialIfNeeded();
    }

    /// <summary>
    /// If setNextChapter reports no progress, levelAfter stays equal to levelBefore, and the map
    /// shows the chopper staying on the same level without the collected-all clip.
    /// </summary>
    protected void internalPlayNext()
    {
        guiController.showStarsImmediatelly();
        stopClip();
        guiController.showAndHideBlack(.5f);
        currentLosts = 0;
        int levelBefore = gameManager.getCurrentLevelIndex();
        int levelAfter = levelBefore;
        bool progress = gameManager.setNextChapter();
        if (progress)
        {
            levelAfter = gameManager.getCurrentLevelIndex();
        }
        guiController.hideCurrentPanel();
        showMap(levelBefore, levelAfter);
    }

    public void allVictimsCollected()
    {
        playClip(collectedAllClip);
    }

    
    /// <summary>
    /// Builds a display-only copy of the selected chopper. It starts its engines, removes every
    /// child collider and audio source so it cannot collide or make sound, and places it at the
    /// menu marker under the marker's parent. At the end only the Chopper component is destroyed;
    /// its GameObject stays as menuChopper.
    /// </summary>
    public void showSelectedChopper()
    {
        if(menuChopper != null)
            Destroy(menuChopper);
        Chopper menuChopperHolder = createChopper(false, true);
        menuChopper = menuChopperHolder.gameObject;
        menuChopperHolder.startEngines(true, true);
        Collider2D[] colliders = menuChopper.transform.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D coll in colliders)
        {
            Destroy(coll);
        }
        AudioSource[] audioSources = menuChopper.transform.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audioSource in audioSources)
        {
            Destroy(audioSource);
        }
        menuChopper.transform.position = mainMenuChopper.position;
        menuChopper.transform.parent = mainMenuChopper.parent;
        Destroy(menuChopperHolder);
    }


	public bool canBuyChopper(int index)
	{
        return gameManager.canBuyChopper(index);
	}

	/// <summary>
	/// Money is spent through gameManager, and the total is redrawn with its animation flag set to
	/// true. The all-choppers achievement is checked after each purchase.
	/// </summary>
	public void performBuyChopper(int index){
        gameManager.handleBuyChopper(index);
        guiController.showTotalMoney(gameManager.getCurrentMoney(), true);
        if (gameManager.ownsAllChoppers())
        {
            unlockAchievement(AchievementId.ALL_CHOPPERS);
        }
	}

	/// <summary>
	/// Unlocks the chopper without spending in-game money and without redrawing the money total.
	/// The all-choppers achievement is checked in the same way as for a money purchase.
	/// </summary>
	public void performBuyChopperForRMB(int index){
        gameManager.UnlockChopper(index);
        if (gameManager.ownsAllChoppers())
        {
            unlockAchievement(AchievementId.ALL_CHOPPERS);
        }
	}

    /// <summary>
    /// Can be called before Start has found gameManager, so it fetches the manager itself when the
    /// field is still null.
    /// </summary>
    public bool isChopperUnlocked(int index)
    {
        if (gameManager == null)
        {
            gameManager = GameManager.getGameManager();
        }
        return gameManager.isChopperUnlocked(index);
    }

	/// <summary>
	/// Saves the choice, rebuilds the menu chopper so it shows the new model, and closes the shop.
	/// </summary>
	public void selectChopper(int chopInd)
	{
		gameManager.setCurrentChopperIndex(chopInd);
		showSelectedChopper();
		backFromShopToMain();
	}

    /// <summary>
    /// Sets the layer on the object and then, depth first, on every child below it. A null object
    /// returns at once.
    /// </summary>
    public void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }
    
        obj.layer = newLayer;
    
        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    public Chopper InstantiateChopper(int index)
    {
        GameObject chopperObj = (GameObject)Instantiate(gameManager.chopperPrefabs[index]);
        return chopperObj.GetComponent<Chopper>();
    }

    /// <summary>
    /// In single player the player flag is ignored and the currently selected chopper prefab is
    /// used. In multiplayer, slot 0 is the local player and slot 1 the opponent, both with the same
    /// second argument 0.
    /// </summary>
    protected Chopper createChopper(bool multiplayer, bool player)
    {
        GameObject chopperObject = null;
        if (!multiplayer)
        {
            chopperObject = (GameObject)Instantiate(gameManager.getCurrentChopperPrefab());
            return chopperObject.GetComponent<Chopper>();
        }
        chopperObject = (GameObject)Instantiate(gameManager.getMultiplayerChopperPrefab(player ? 0 : 1, 0));
        return chopperObject.GetComponent<Chopper>();
    }

    /// <summary>
    /// Death statistics are kept only on chapter levels, and the deaths-to-complete count only
    /// while the stage is not behind the last completed one. A crash disables input and shows the
    /// resurrect panel after 0.7 s. Any other death hides that panel if it is open, turns input
    /// back on and goes straight to ContinueDead with a 0.4 s delay.
    /// </summary>
    public void handlePlayerDied(Chopper chopper, bool isCrash)
    {
        if (!currentLevel.isEndless())
        {
            gameManager.IncreasePlayerStat (StatType.DeadCountAtStage, gameManager.currentLevelIndex);
            if (gameManager.getLastCompletedInd () <= gameManager.currentLevelIndex)
            {
                gameManager.IncreasePlayerStat (StatType.DeadCountToCompleteStage, gameManager.currentLevelIndex);
            }
        }

        cameraMoving.stop();

        //Stop sound
        guiController.audio.Stop ();
        gameManager.DisableInput ();
        currentState = GameState.LOST;
        if (isCrash)
        {
            StartCoroutine (DelayDead());
        }
        else
        {
			if (guiController.resurrectPanel.IsVisible)
            {
				guiController.resurrectPanel.Hide ();
            }
            gameManager.EnableInput();
            ContinueDead (0.4f);
        }
    }

    /// <summary>
    /// Counts the resurrection, shows the chopper again with its shield and shows the tap button
    /// that resumes play through OnGameResumeAfterResurrect.
    /// </summary>
    public void OnChopperResurrect()
    {
        if (currentChopper != null)
        {
			gameManager.IncreasePlayerStat (StatType.ResurrectionCount, 0);
            currentChopper.ShowChopper ();
			guiController.resurrectTapButtonObj.SetActive (true);
            currentChopper.shield.Show ();
        }
    }

    /// <summary>
    /// Undoes what handlePlayerDied paused: camera movement (on camera-moving levels only), GUI
    /// audio, and the chopper and water movement. The state goes back to PLAYING so Update takes
    /// input again.
    /// </summary>
    public void OnGameResumeAfterResurrect()
    {
        if(currentChopper != null)
        {
            if(currentLevel.cameraMoving)
            {
                cameraMoving.ResumeMove();
            }

            //Resume sound
			guiController.audio.Play ();

			guiController.resurrectTapButtonObj.SetActive (false);
            currentChopper.ResumeOnResurrect ();
            currentChopper.shield.StartCountdown ();
            currentLevel.ResumeWaterMove();
            currentState = GameState.PLAYING;
        }
    }

    IEnumerator DelayDead()
    {
        yield return new WaitForSeconds(0.7f);
        guiController.resurrectPanel.Show();
    }

    /// <summary>
    /// A delay below 0.1 destroys the chopper at once. handlePlayerDied passes 0.4 and keeps it.
    /// The final panel comes 0.3 s after the given delay, so 0.7 s for a delay of 0.4. The share
    /// text uses the points in endless mode and the level title otherwise.
    /// </summary>
    public void ContinueDead(float delay){
        if(delay < 0.1f)
            currentChopper.DestroyChopper ();
        
        hideHglight();
        showDelayedAd(adDelay);
        
        StartCoroutine (scheduledShowFinalPanel (0.3f + delay));

        int score = currentLevel.isEndless() ? currentLevel.getCurrentPoints() : 0;
        string content = string.Empty;
        if (currentLevel.isEndless())
        {
            content = "Scored " + score + " in endless mode!";
        }
        else
        {
            content = "Stunning crash on " + currentLevel.getLevelTitle() + "!";
        }
        handleEveryplayEnded(content, 1.6f);
    }

    /// <summary>
    /// Endless single-player runs update the best result and pay money for the points. The panel is
    /// shown before the money is added, so it receives the total from before the payment.
    /// Multiplayer ends here with no panel. Chapter losses feed the skip-video offer, request a
    /// video when none is ready, and show the best time, or "?" when none is stored (-1).
    /// </summary>
    protected IEnumerator scheduledShowFinalPanel(float time)
    {
        yield return new WaitForSeconds(time);
        guiController.hideResults();
        playDie();
        StartCoroutine(scheduledHideBottomBar(1));
        if (currentLevel.isEndless() && !playingMultiplayer)
        {
            int currP = currentLevel.getCurrentPoints();
            if (currP > gameManager.getBestResult())
            {
                gameManager.setBestResult(currP);
            }
            int moneyEarned = currentLevel.getMoneyForStars(currP);
            guiController.showEndlessResult(currP, gameManager.getBestResult(), gameManager.getCurrentMoney(), moneyEarned);
            gameManager.increaseMoney(moneyEarned);
            guiController.showTotalMoney(gameManager.getCurrentMoney(), false);
        }
        else
        {
            if (playingMultiplayer)
            {
                yield break;
            }
            bool nextAvailable = gameManager.getStarsForLevel(gameManager.getCurrentLevelIndex()) != -1;

            currentLosts++;
            // The offer needs a streak longer than lostsToVideo and a ready video. The streak is
            // cleared whenever the threshold is passed, but the offer is then dropped on the last
            // level, since skipping there has nowhere to go.
            bool propose = currentLosts > lostsToVideo && gameManager.hasVideo();
            if (propose)
            {
                currentLosts = 0;
                propose = propose && gameManager.currentLevelIndex < gameManager.levels.Length - 1;
            } else if (!gameManager.hasVideo())
            {
                gameManager.cacheVideo();
            }
            float res = gameManager.getBestTimeForKey(currentLevel.levelKey);
            string timeS = (res != -1) ? formatTime(res) : "?";
            guiController.showLostPanel(timeS, nextAvailable, propose, currentLevel.levelTitle);
        }
    }

    public void showEndlessLeaderboard()
    {
        gameManager.showEndlessLeaderboard();
    }

    public void showCurrentLeaderboard()
    {
        gameManager.showCurrentLeaderboard();
    }

    /// <summary>
    /// Each attempt raises lostsToVideo by one, so every later offer needs a longer losing streak.
    /// When showVideo returns 0, the skip happens at once here instead of through the completion
    /// callback.
    /// </summary>
    public void watchToSkip()
    {
        this.videoState = VideoState.WATCH_TO_SKIP;
        Debug.Log("Checking video");
        if (gameManager.hasVideo())
        {
            Debug.Log("Showing video");
            lostsToVideo++;
            if (gameManager.showVideo() == 0)
            {
                handleSkipped();
            }
        }
    }

    /// <summary>
    /// The level is marked completed with 0 stars, the next map button is enabled, and play moves
    /// to the next level as after a win.
    /// </summary>
    protected void handleSkipped()
    {
        gameManager.setCurrentLevelCompleted(0);
        levelsSelectHandler.enableNextLevel(gameManager.getCurrentLevelIndex(), gameManager.getCurrentLevelType());
        internalPlayNext();
    }

    public void handleLostVictim()
    {
        currentChopper.handleDied(false, 0, true);
    }

    public void onVictimCollected(Chopper chopper)
    {
        playPoint();
        updatePoints();
    }

    protected void stopOpponentChopper()
    {
        if (opponentChopper != null)
        {
            opponentChopper.setStopped();
        }
    }

    public void shareChaptersResult()
    {
        gameManager.shareChaptersResult(gameManager.getCurrentLevelIndex() + 1);
    }

    public void shareEndlessResult()
    {
        gameManager.shareEndlessResult(currentLevel.getCurrentPoints());
    }

    /// <summary>
    /// A stored best time of -1 means no record, so any finish sets one. The level achievements
    /// fire on zero-based indices 9, 19, 39 and 51, only on a new record outside multiplayer.
    /// </summary>
    public void handleGameFinished()
    {
        currentLosts = 0;
        currentState = GameState.WIN;
        guiController.audio.Stop();
        guiController.hideResults();
        playClip(victoryClip);
        float res = gameManager.getBestTimeForKey(currentLevel.levelKey);
        bool recordTimeWasBeaten = false;
        if (res == -1 || timePlay < res)
        {
            recordTimeWasBeaten = true;
            gameManager.setBestTimeForKey(currentLevel.levelKey, timePlay);
            res = timePlay;
            gameManager.sendCurrentTimeResult(timePlay);
            if (!playingMultiplayer) {
                if (gameManager.getCurrentLevelIndex () == 9) {
                    unlockAchievement(AchievementId.LEVELS10);
                } else if (gameManager.getCurrentLevelIndex () == 19) {
                    unlockAchievement(AchievementId.LEVELS20);
                } else if (gameManager.getCurrentLevelIndex () == 39) {
                    unlockAchievement(AchievementId.LEVELS40);
                } else if (gameManager.getCurrentLevelIndex () == 51) {
                    unlockAchievement(AchievementId.LEVELS52);
                }
                if (gameManager.allFinishedWith3Stars())
                {
                    unlockAchievement(AchievementId.ALL_3_STARS);
                }
            }
        }
        if (playingMultiplayer)
        {
        }
        else
        {
            // Money for a win: the first win (stored stars of zero or below) pays money for the
            // new stars. A better result pays the difference. A replay with no more stars pays 1 +
            // round(money × 0.2). Then 6 is added for a new record, plus the level index. For
            // example, on index 4 with 10 money for the stars, a replay with a record pays 3 + 6 +
            // 4 = 13.
            int currStars = gameManager.getStarsForLevel(gameManager.getCurrentLevelIndex());
            int currSt = getStarsNumber(timePlay);
            int moneyEarned = 0;
            if (currStars <= 0)
            {
                moneyEarned = currentLevel.getMoneyForStars(currSt);
            }
            else if (currSt > currStars)
            {
                moneyEarned = currentLevel.getMoneyForStars(currSt) - currentLevel.getMoneyForStars(currStars);
            }
            else
            {
                moneyEarned = 1 + Mathf.RoundToInt(currentLevel.getMoneyForStars(currSt) * nextLevelFinishMoneyFactor);
            }
            if (recordTimeWasBeaten)
            {
                moneyEarned += newRecordMoneyPremium;
            }
            moneyEarned += gameManager.getCurrentLevelIndex();
            if (gameManager.setCurrentLevelCompleted(currSt))
            {
                updateLevelButtonStars(gameManager.getCurrentLevelIndex(), gameManager.getCurrentLevelType(), true, currSt);
            }
            levelsSelectHandler.enableNextLevel(gameManager.getCurrentLevelIndex(), gameManager.getCurrentLevelType());
            // The finished panel receives the money total from before this win is credited, and
            // the total label is redrawn afterwards.
            guiController.showLevelFinished(formatTime(timePlay), formatTime(res), currSt, gameManager.getCurrentMoney(), moneyEarned);
            gameManager.increaseMoney(moneyEarned);
            guiController.showTotalMoney(gameManager.getCurrentMoney(), false);
            string content = "Finished " + currentLevel.getLevelTitle() + " in " + formatTime(timePlay) + "!";
            handleEveryplayEnded(content, 3f);
            hideAndroidBottomBar();
        }
    }

    protected bool everyplayEnabled()
    {
        return false;
    }

    protected void handleEveryplayEnded(string content, float timeout)
    {
        shouldStopRecording = true;
    }

    IEnumerator scheduledStopRecording(float time)
    {
        yield return new WaitForSeconds(time);
        if (shouldStopRecording)
        {
            shouldStopRecording = false;
            stopRecording();
        }
    }

    /// <summary>
    /// Waits before asking gameManager whether an interstitial is due, so the ad does not cover the
    /// death itself.
    /// </summary>
    protected void showDelayedAd(float time)
    {
        StartCoroutine (showScheduledAd (time));
    }

    IEnumerator showScheduledAd(float time)
    {
        yield return new WaitForSeconds (time);
        gameManager.showInterstitialIfNeeded ();
    }

    /// <summary>
    /// After the delay, switches to WIN and tells the player chopper it has finished.
    /// </summary>
    IEnumerator scheduledWin(float time)
    {
        yield return new WaitForSeconds(time);
        currentState = GameState.WIN;
        currentChopper.setFinished();
    }

    /// <summary>
    /// Returns the Android leaderboard id on every platform.
    /// </summary>
    public string getMultiplayerWinsTableId()
    {
        return androidMultiplayerLeaderboard;
    }

    protected void sendCurrentTimeResult(String tableId, float res)
    {
    }

    protected void sendCurrentPointResult(string tableId, int res)
    {
    }

    protected int getStarsNumber(float time)
    {
        return currentLevel.getStarsForTime(time);
    }

    protected void handleInput()
    {
        // P toggles Time.timeScale between 0 and 1, which pauses and resumes everything driven by
        // scaled time.
        if (Input.GetKeyDown(KeyCode.P))
        {
            if (Time.timeScale > 0)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }

        if (inputHandlers != null)
        {
            bool leftHold = false; 
            bool rightHold = false;
            bool leftPressed = false;
            bool rightPressed = false;

            bool leftUp = false;
            bool rightUp = false;



            bool leftHoldAI = false;
            bool rightHoldAI = false;
            bool leftPressedAI = false;
            bool rightPressedAI = false;

            bool leftUpAI = false;
            bool rightUpAI = false;

            for (int i=0; i<inputHandlers.Length; i++)
            {
                if (inputHandlers[i].playerId == 0)
                {
                    leftHold |= inputHandlers[i].directionHold(Direction.LEFT);
                    rightHold |= inputHandlers[i].directionHold(Direction.RIGHT);
                    leftPressed |= inputHandlers[i].directionPressed(Direction.LEFT);
                    rightPressed |= inputHandlers[i].directionPressed(Direction.RIGHT);

                    leftUp |= inputHandlers[i].directionReleased(Direction.LEFT);
                    rightUp |= inputHandlers[i].directionReleased(Direction.RIGHT);
                }
                else if (inputHandlers[i].playerId == 1)
                {
                    leftHoldAI |= inputHandlers[i].directionHold(Direction.LEFT);
                    rightHoldAI |= inputHandlers[i].directionHold(Direction.RIGHT);
                    leftPressedAI |= inputHandlers[i].directionPressed(Direction.LEFT);
                    rightPressedAI |= inputHandlers[i].directionPressed(Direction.RIGHT);

                    leftUpAI |= inputHandlers[i].directionReleased(Direction.LEFT);
                    rightUpAI |= inputHandlers[i].directionReleased(Direction.RIGHT);
                }
            }

            // Any new left or right press hides the basic tutorial. The boost tutorial needs three
            // presses, counted in boostCounter.
            if (guiController.isTutorialShown())
            {
                if (leftPressed || rightPressed)
                {
                    guiController.hideTutorial();
                }
            }
            if (guiController.isBoostTutorialShown())
            {
                if (leftPressed || rightPressed)
                {
                    boostCounter++;
                    if (boostCounter == 3)
                    {
                        guiController.hideBoostTutorial();
                    }
                }
            }

            // The local chopper always receives player 0's input. Player 1's input goes to the
            // opponent chopper only when there is one.
            handleActionsFromInput(leftPressed, rightPressed, leftHold, rightHold, leftUp, rightUp, currentChopper, 0);
            if (opponentChopper != null)
            {
                handleActionsFromInput(leftPressedAI, rightPressedAI, leftHoldAI, rightHoldAI, leftUpAI, rightUpAI, opponentChopper, 1);
            }
        }
    }

    public void startCameraMove()
    {
        cameraMoving.startMove(currentChopper.transform);
    }

    /// <summary>
    /// Pressing both keys means boost, and the first key pressed keeps the direction. For example:
    /// left pressed alone calls watch(LEFT) and records LEFT; later frames with only left held fly
    /// left. When right is added, leftHold is true and firstPressed is LEFT, so it flies left with
    /// boost. Releasing both keys resets to NONE and calls handleFall.
    /// </summary>
    protected void handleActionsFromInput(bool leftPressed, bool rightPressed, bool leftHold, bool rightHold, bool leftUp, bool rightUp, Chopper chopper, int ind)
    {
        bool boost = leftHold && rightHold;
        if (leftPressed && !rightHold)
        {
            guiController.hideArrows();
            chopper.watch(Direction.LEFT);
            if (!rightHold)
            {
                firstPressed[ind] = Direction.LEFT;
            }
        }
        else if (rightPressed && !leftHold)
        {
            guiController.hideArrows();
            chopper.watch(Direction.RIGHT);
            if (!leftHold)
            {
                firstPressed[ind] = Direction.RIGHT;
            }
        }
        else if (leftHold)
        {
            if (rightHold && firstPressed[ind] == Direction.RIGHT)
            {
                chopper.fly(Direction.RIGHT, boost);
            }
            else
            {
                firstPressed[ind] = Direction.LEFT;
                chopper.fly(Direction.LEFT, boost);
            }
        }
        else if (rightHold)
        {
            if (leftHold && firstPressed[ind] == Direction.NONE)
            {
                chopper.fly(Direction.LEFT, boost);
            }
            else
            {
                firstPressed[ind] = Direction.RIGHT;
                chopper.fly(Direction.RIGHT, boost);
            }
        }
        else
        {
            firstPressed[ind] = Direction.NONE;
            chopper.handleFall();
        }
    }
	 
    /// <summary>
    /// Splits the time into whole seconds and hundredths, padding the hundredths to two digits. For
    /// example, 3.25 becomes 325, giving "3" and "25", and 2.0625 becomes 206.25, giving "2" and
    /// "06".
    /// </summary>
    protected void updateTime(bool count)
    {
        if (count)
        {
            timePlay += Time.deltaTime;
        }
        float ft = timePlay;
        ft *= 100;
        int time = (int)(ft / 100);
        int seconds = (int)(ft - time * 100);
        string suffix = (seconds < 10) ? "0" + seconds : string.Empty + seconds;
        guiController.setTimeLabel(string.Format("{0}", time), suffix);
    }

    /// <summary>
    /// Plays a clip only when this object has an AudioSource, the clip is not null and the sound
    /// setting is on. Setting a new clip replaces whatever this source was playing.
    /// </summary>
    protected void playClip(AudioClip clp)
    {
        if (this.audio != null && clp != null && gameManager.isPlayingSound())
        {
            this.audio.clip = clp;
            this.audio.Play();
        }
    }

    protected void stopClip()
    {
        if (this.audio.isPlaying)
        {
            this.audio.Stop();
        }
    }

    protected void playPoint()
    {
        playClip(this.pointClip);
    }

    protected void playDie()
    {
        StartCoroutine(scheduledPlayClip(this.lostClip, 0));
    }

    IEnumerator scheduledPlayClip(AudioClip clp, float time)
    {
        yield return new WaitForSeconds(time);
        playClip(clp);
    }

    /// <summary>
    /// Chapter levels show "current/target" points, multiplayer also shows the opponent's
    /// "points/target", and endless single player shows only the current count.
    /// </summary>
    protected void updatePoints()
    {
        if (!currentLevel.isEndless())
        {
            guiController.setPointsLabel(string.Format("{0}", "" + currentLevel.getCurrentPoints() + "/" + currentLevel.getDestPoints()));
        }
        else if (playingMultiplayer)
        {
            guiController.setPointsLabel(string.Format("{0}", "" + currentLevel.getCurrentPoints() + "/" + currentLevel.getDestPoints()));
            guiController.setOpponentPoints(string.Format("{0}", "" + opponentPoints + "/" + currentLevel.getDestPoints()));
        }
        else
        {
            guiController.setPointsLabel(string.Format("{0}", "" + currentLevel.getCurrentPoints()));
        }
    }
		

	/// <summary>
	/// Gives seconds and hundredths separated by a colon: 12.5 becomes 1250 and formats as "12:50",
	/// and 2.0625 formats as "2:06".
	/// </summary>
	protected string formatTime(float val){
		float ft = val;
		ft *= 100;
		int time = (int)(ft / 100);
		int seconds = time;
        int millis = (int)(ft - time * 100);
        string intervMils = (millis < 10) ? ":0" : ":";
        return seconds + intervMils + millis;
	}

	/// <summary>
	/// The label is redrawn right after the clear, so it shows 0 time before the first counted
	/// frame.
	/// </summary>
	protected void resetTime(){
		timePlay = 0.0f;
		updateTime(false);
	}
		
	protected void handleSendingUpdates()
	{
        
	}

    public void notifyChopperStateChanged(Chopper chopper, ChopperState st, float speed)
    {
    }

    /// <summary>
    /// Each new victim index from the opponent gives them one point. When the point total reaches
    /// the level's target, the opponent chopper is stopped, a notice is shown and opponentFinished
    /// is set. The position is applied only while the opponent chopper reports that it can move.
    /// </summary>
    public void UpdateReceived(string participantId, float posX, float posY, float speed, ChopperState state, int lastOpponentCollected)
    {
        if (opponentChopper != null)
        {
            if (lastOpponentCollected != lastCollectedByOpponentMountainIndex)
            {
                lastCollectedByOpponentMountainIndex = lastOpponentCollected;
                showVictimCollected(opponentChopper, lastCollectedByOpponentMountainIndex);
                opponentPoints ++;
                if (opponentPoints == currentLevel.getDestPoints())
                {
                    stopOpponentChopper();
                    guiController.showLevelTitle("UPS...", 3f, 0, "OPPONENT FINISHED", true);
                    opponentFinished = true;
                }
                updatePoints();
            }

            if (opponentChopper.canMove())
            {
                opponentChopper.setMoveTo(posX, posY, speed, state);
            }
        }
    }

    protected void showVictimCollected(Chopper chop, int index)
    {
        currentLevel.setVictimCollected(chop, index);
    }

    public void PlayerFinished(string senderId, float finalTime)
    {
    }

    /// <summary>
    /// Counts every showing of the main menu. When the count is a multiple of 3 and a video is
    /// ready, the cash offer is shown and the rate button hidden. Otherwise, on even counts the
    /// offer is hidden and the rate button is shown if the game is not rated. For example, a count
    /// of 6 with no video falls through to the even branch.
    /// </summary>
    protected void showMainMenu()
    {
        playMusic(mainMusic);
        currentState = GameState.MAIN_MENU;
        showSelectedChopper();
        guiController.showMainMenu();
        mainMenuShown++;
        if (mainMenuShown % freeCashOfferFactor == 0 && gameManager.hasVideo())
        {
            guiController.showMainGetMoreCash(true);
            guiController.showRateMain(false);
        }
        else if(mainMenuShown % 2 == 0)
        {
            guiController.showMainGetMoreCash(false);
            if (gameManager.notRated())
            {
                guiController.showRateMain(true);
            }
        }
    }

    /// <summary>
    /// Opens the rating URL, marks the game as rated and hides the rate button so showMainMenu
    /// stops offering it.
    /// </summary>
    public void rateGame()
    {
        Application.OpenURL(rateUrl);
        gameManager.setRated();
        guiController.showRateMain(false);
    }

    public void backFromShopToMain()
    {
        guiController.hideShop();
        currentState = GameState.MAIN_MENU;
    }

    /// <summary>
    /// Refreshes both gold labels before showing the shop. The previous state is saved in
    /// prevState, but backFromShopToMain always returns to MAIN_MENU.
    /// </summary>
    public void showShop()
    {
        UpdateGold();
		guiController.showShop();
        prevState = currentState;
		currentState = GameState.SHOP;
	}

    public void ShowShopHideAll(int chopperId)
    {
        guiController.ShowShopHideAll(chopperId);
        prevState = currentState;
        currentState = GameState.SHOP;
    }

    IEnumerator scheduledHideBottomBar(float time)
    {
        yield return new WaitForSeconds(time);
        hideAndroidBottomBar();
    }

    IEnumerator scheduledReposition(float time)
    {
        yield return new WaitForSeconds(time);
        guiController.updateScreenPlacements();
    }
    

    /// <summary>
    /// Hides the system navigation bar, then asks the GUI to recompute its screen placements after
    /// 1 s, once the screen size has settled.
    /// </summary>
    protected void hideAndroidBottomBar()
    {
        DisableSystemUI.DisableNavUI();
        StartCoroutine(scheduledReposition(1f));
    }

    /// <summary>
    /// On resume the navigation bar is hidden again, because the system may show it while the app
    /// is paused.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            DisableSystemUI.DisableNavUI();
            StartCoroutine(scheduledReposition(1));
        }
    }

    /// <summary>
    /// On gaining focus the bar is hidden now and again after 1 s. A full garbage collection is
    /// forced on every focus change, gained or lost.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            hideAndroidBottomBar();
            StartCoroutine(scheduledHideBottomBar(1));
        }
        System.GC.Collect();
    }
}
