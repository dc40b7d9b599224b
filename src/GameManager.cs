/*
 * Keeps progress in PlayerPrefs under short string keys, most writes going through save, which
 * flushes at once. Per-item data append an index to a key prefix (stars, best times, owned
 * choppers, stats), and reads default to values meaning "none yet", such as -1 stars or -1
 * seconds. A chapter index together with gameMode picks the level prefab; chopper 0 counts as
 * owned without any saved key. Ads are tried network by network in array order, purchases go
 * through Billing with success and failure callbacks, and scores and achievements go to Unity's
 * Social API.
 */
using UnityEngine;

using Lipata;

/// <summary>
/// The game's saved state (PlayerPrefs) and its services: levels, money, choppers, settings,
/// ads, purchases, leaderboards and sharing.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Key prefixes; per-item keys append an index, so STARS for level 5 is "st5". Changing a value
    /// leaves existing saves unread.
    /// </summary>
    const string MONEY = "mo";
    const string STARS = "st";
    const string BEST_TIME = "bt";
    const string ENDLESS_BEST = "eb";
    const string LEVEL = "lv";
    const string CHOPPER = "ch";
    const string OWNED = "ow";
    const string MUSIC = "mu";
    const string SOUND = "so";
    const string RATED = "ra";
    const string BOOST_TUTORIAL = "bo";
    const string GIFTS = "gi";
    const string NO_ADS = "na";
    const string STAT = "ps";

    public static GameManager instance;

    public GameObject[] levels;
    public GameObject endlessLevel;
    public GameObject[] chopperPrefabs;
    public GameObject[] multiplayerChopperPrefabs;
    public GameObject landingPrefab;
    public AdvertisingNetwork[] adNetworks;
    public bool everyplayActive;

    public int currentLevelIndex;
    protected LevelType currentLevelType = LevelType.NORMAL;
    protected GameType gameMode = GameType.CHAPTER;
    protected int currentChopperIndex;
    protected OnVideoWatched videoWatched;

    void Awake()
    {
        // Restored in Awake, before any Start in the scene runs.
        instance = this;
        currentLevelIndex = PlayerPrefs.GetInt(LEVEL, 0);
        currentChopperIndex = PlayerPrefs.GetInt(CHOPPER, 0);
    }

    public static GameManager getGameManager()
    {
        return instance;
    }

    /// <summary>
    /// Depth-first over every descendant, inactive ones included, giving each the same layer.
    /// </summary>
    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Every call writes the value and flushes PlayerPrefs to disk right away.
    /// </summary>
    protected void save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    protected bool flag(string key, bool byDefault)
    {
        // Booleans are stored as 1 or 0; any other stored int reads as false.
        return PlayerPrefs.GetInt(key, byDefault ? 1 : 0) == 1;
    }

    // Levels

    public void setCurrentLevel(int index, LevelType type)
    {
        currentLevelIndex = index;
        currentLevelType = type;
        // Only the index is saved; the type lives in memory and is NORMAL again after a restart.
        save(LEVEL, index);
    }

    public void setGameMode(GameType mode)
    {
        gameMode = mode;
    }

    public void setEndless()
    {
        gameMode = GameType.ENDLESS;
    }

    public bool isChapter()
    {
        return gameMode == GameType.CHAPTER;
    }

    public GameObject getCurrentLevelPrefab()
    {
        // In endless mode the index is ignored and the single endless prefab is returned.
        return isChapter() ? levels[currentLevelIndex] : endlessLevel;
    }

    public int getCurrentLevelIndex()
    {
        return currentLevelIndex;
    }

    public LevelType getCurrentLevelType()
    {
        return currentLevelType;
    }

    /// <summary>-1: never completed, 0: skipped by video, else the best stars.</summary>
    public int getStarsForLevel(int index)
    {
        return PlayerPrefs.GetInt(STARS + index, -1);
    }

    public bool setCurrentLevelCompleted(int stars)
    {
        // Only an improvement is saved: with 2 stored, 2 returns false and 3 saves and returns
        // true; a first entry of 0 beats the default -1.
        if (stars <= getStarsForLevel(currentLevelIndex))
        {
            return false;
        }
        save(STARS + currentLevelIndex, stars);
        return true;
    }

    /// <summary>Levels 20, 28, 36 and 44 also need chopper 13, 15, 19 and 21.</summary>
    public bool isLevelUnlocked(int index)
    {
        if (index == 0)
        {
            return true;
        }
        // The previous level needs some entry, a 0 from a skip included.
        if (getStarsForLevel(index - 1) < 0)
        {
            return false;
        }
        switch (index)
        {
            case 20: return isChopperUnlocked(13);
            case 28: return isChopperUnlocked(15);
            case 36: return isChopperUnlocked(19);
            case 44: return isChopperUnlocked(21);
        }
        return true;
    }

    public bool isLevelUnlocked(int index, LevelType type, out int stars)
    {
        // The type is not used; stars are read by index alone.
        stars = getStarsForLevel(index);
        return isLevelUnlocked(index);
    }

    /// <summary>
    /// Moves on when there is a next level, even a locked one: GameEngine then checks it, goes
    /// back with setPrevChapter and the map shows what the level needs.
    /// </summary>
    public bool setNextChapter()
    {
        // At the last index (51 when there are 52 levels) it stays put and returns false.
        if (currentLevelIndex >= levels.Length - 1)
        {
            return false;
        }
        setCurrentLevel(currentLevelIndex + 1, currentLevelType);
        return true;
    }

    public void setPrevChapter()
    {
        setCurrentLevel(currentLevelIndex - 1, currentLevelType);
    }

    public int getLastCompletedInd()
    {
        // Stays -1 when no level has an entry; gaps do not stop the scan, so the highest index
        // with an entry wins.
        int last = -1;
        for (int i = 0; i < levels.Length; i++)
        {
            if (getStarsForLevel(i) >= 0)
            {
                last = i;
            }
        }
        return last;
    }

    public bool allFinishedWith3Stars()
    {
        for (int i = 0; i < levels.Length; i++)
        {
            // A skipped (0) or unplayed (-1) level fails the check.
            if (getStarsForLevel(i) < 3)
            {
                return false;
            }
        }
        return true;
    }

    public int GetAllStars()
    {
        int sum = 0;
        for (int i = 0; i < levels.Length; i++)
        {
            // Skipped and never-completed entries add zero instead of subtracting.
            sum += Mathf.Max(0, getStarsForLevel(i));
        }
        return sum;
    }

    public int GiftTaken
    {
        get { return PlayerPrefs.GetInt(GIFTS, 0); }
    }

    public void IncreaseGiftTaken()
    {
        // Read, add one, write back.
        save(GIFTS, GiftTaken + 1);
    }

    public float getBestTimeForKey(string key)
    {
        // -1 means no best time has been saved for the key.
        return PlayerPrefs.GetFloat(BEST_TIME + key, -1);
    }

    public void setBestTimeForKey(string key, float time)
    {
        PlayerPrefs.SetFloat(BEST_TIME + key, time);
        PlayerPrefs.Save();
    }

    public int getBestResult()
    {
        return PlayerPrefs.GetInt(ENDLESS_BEST, 0);
    }

    public void setBestResult(int result)
    {
        save(ENDLESS_BEST, result);
        // Also reported to the endless level's leaderboard; the callback ignores the outcome.
        Social.ReportScore(result, leaderboardOf(endlessLevel), reported => { });
    }

    // Money and choppers

    public int getCurrentMoney()
    {
        return PlayerPrefs.GetInt(MONEY, 0);
    }

    public void increaseMoney(int money)
    {
        // Read-modify-write on the stored total, saved at once.
        save(MONEY, getCurrentMoney() + money);
    }

    public void decreaseMoney(int money)
    {
        save(MONEY, getCurrentMoney() - money);
    }

    public bool isChopperUnlocked(int index)
    {
        // Chopper 0 counts as owned without any saved key.
        return index == 0 || flag(OWNED + index, false);
    }

    public bool ownsAllChoppers()
    {
        for (int i = 0; i < chopperPrefabs.Length; i++)
        {
            if (!isChopperUnlocked(i))
            {
                return false;
            }
        }
        return true;
    }

    protected int priceOf(int index)
    {
        // The price comes from the Chopper component on the prefab, not from saved data.
        return chopperPrefabs[index].GetComponent<Chopper>().price;
    }

    public bool canBuyChopper(int index)
    {
        // True only for an unowned chopper whose price the stored money covers.
        return !isChopperUnlocked(index) && getCurrentMoney() >= priceOf(index);
    }

    public void handleBuyChopper(int index)
    {
        // Deducts without checking funds or ownership; canBuyChopper is where those are checked.
        decreaseMoney(priceOf(index));
        UnlockChopper(index);
    }

    /// <summary>Owns the chopper without paying coins (bought with real money).</summary>
    public void UnlockChopper(int index)
    {
        save(OWNED + index, 1);
    }

    public void setCurrentChopperIndex(int index)
    {
        currentChopperIndex = index;
        save(CHOPPER, index);
    }

    public GameObject getCurrentChopperPrefab()
    {
        return chopperPrefabs[currentChopperIndex];
    }

    public GameObject getMultiplayerChopperPrefab(int player, int index)
    {
        // Player indexes past the array fall back to the selected chopper; index is not used.
        return player < multiplayerChopperPrefabs.Length ? multiplayerChopperPrefabs[player] : getCurrentChopperPrefab();
    }

    public GameObject getCurrentLandingPrefab()
    {
        return landingPrefab;
    }

    // Settings and stats

    public bool isPlayingMusic()
    {
        return flag(MUSIC, true);
    }

    public bool isPlayingSound()
    {
        return flag(SOUND, true);
    }

    public void setMusicAndSound(bool music, bool sound)
    {
        // Set without flushing; the save of SOUND that follows flushes both.
        PlayerPrefs.SetInt(MUSIC, music ? 1 : 0);
        save(SOUND, sound ? 1 : 0);
    }

    public bool notRated()
    {
        return !flag(RATED, false);
    }

    public void setRated()
    {
        save(RATED, 1);
    }

    public bool wasBoostTutorialShown()
    {
        return flag(BOOST_TUTORIAL, false);
    }

    public void setBoostTutorialShown()
    {
        save(BOOST_TUTORIAL, 1);
    }

    /// <summary>Counts one more event of the stat under the key (a level index, or 0).</summary>
    public void IncreasePlayerStat(StatType stat, int key)
    {
        // Prefix, stat number, underscore, key: DeadCountAtStage (3) at level 7 gives "ps3_7".
        string k = STAT + (int)stat + "_" + key;
        save(k, PlayerPrefs.GetInt(k, 0) + 1);
    }

    public void DisableInput()
    {
        // A flag on the UI manager's single instance; EnableInput clears it.
        UIManager.instance.blockInput = true;
    }

    public void EnableInput()
    {
        UIManager.instance.blockInput = false;
    }

    // Ads

    public void initAds(OnVideoWatched onVideo)
    {
        // Stores the callback, then initializes every network and asks each to cache both an
        // interstitial and a video.
        videoWatched = onVideo;
        foreach (AdvertisingNetwork network in adNetworks)
        {
            network.initialize();
            network.cacheInterstitial();
            network.cacheVideo();
        }
    }

    public bool hasVideo()
    {
        foreach (AdvertisingNetwork network in adNetworks)
        {
            // True as soon as any network, in array order, is available and has a video.
            if (network.available() && network.hasVideo())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Returns the index of the network that shows the video, -1 when none has one.</summary>
    public int showVideo()
    {
        foreach (AdvertisingNetwork network in adNetworks)
        {
            if (network.available() && network.hasVideo())
            {
                // The first such network shows it, and its own return value is passed back.
                return network.showVideo();
            }
        }
        return -1;
    }

    public void cacheVideo()
    {
        foreach (AdvertisingNetwork network in adNetworks)
        {
            network.cacheVideo();
        }
    }

    public void showInterstitialIfNeeded()
    {
        // Once ads are removed no interstitial is shown or cached.
        if (flag(NO_ADS, false))
        {
            return;
        }
        foreach (AdvertisingNetwork network in adNetworks)
        {
            if (network.available() && network.hasInterstitial())
            {
                network.showInterstitial();
                return;
            }
            // A network that cannot show is asked to cache; the loop stops at the first that
            // shows, so networks after it are not asked.
            network.cacheInterstitial();
        }
    }

    public void removeAds()
    {
        save(NO_ADS, 1);
    }

    // Purchases

    public bool inAppsAvailable()
    {
        return Billing.Available;
    }

    /// <summary>Gold packs (BUY_40...) pass the coins in their name; other products pass 0.</summary>
    public void PurchaseProduct(InAppProduct product, OnMoneyPurchased onSuccess, OnActionDone onFailed)
    {
        // The enum name is the store product id.
        Billing.Purchase(product.ToString(), paid =>
        {
            if (!paid)
            {
                onFailed();
                return;
            }
            int coins;
            // Substring(4) drops the first four characters and a failed parse leaves 0: BUY_100
            // gives 100, BUY_CHOPPER_4 gives 0.
            int.TryParse(product.ToString().Substring(4), out coins);
            onSuccess(coins);
        });
    }

    // Leaderboards, achievements, sharing

    protected string leaderboardOf(GameObject levelPrefab)
    {
        // The id comes from the ChopperLevel component on the level prefab.
        return levelPrefab.GetComponent<ChopperLevel>().getLeaderboardId();
    }

    public void authenticateLeaderboards()
    {
        // Only logs whether sign-in succeeded.
        Social.localUser.Authenticate(success => Debug.Log("Signed in: " + success));
    }

    public void unlockAchievement(AchievementId achievement)
    {
        // Progress 100 marks the achievement complete; the enum name is its id.
        Social.ReportProgress(achievement.ToString(), 100.0, done => { });
    }

    public void showAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public void showEndlessLeaderboard()
    {
        Debug.Log("Leaderboard " + leaderboardOf(endlessLevel));
        // Opens the general leaderboard screen; the level's id is only logged.
        Social.ShowLeaderboardUI();
    }

    public void showCurrentLeaderboard()
    {
        Debug.Log("Leaderboard " + leaderboardOf(getCurrentLevelPrefab()));
        Social.ShowLeaderboardUI();
    }

    /// <summary>Reports the time in milliseconds to the current level's leaderboard.</summary>
    public void sendCurrentTimeResult(float time)
    {
        // Seconds become milliseconds, truncated: 12.3456 s reports 12345.
        Social.ReportScore((long)(time * 1000), leaderboardOf(getCurrentLevelPrefab()), reported => { });
    }

    public void shareChaptersResult(int level)
    {
        // Only writes the message to the log; the endless share below does the same.
        Debug.Log("Share: I have finished level " + level + "!");
    }

    public void shareEndlessResult(int points)
    {
        Debug.Log("Share: I have rescued " + points + " points in endless mode!");
    }
}
