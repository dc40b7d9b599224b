/*
 * Drives the game scene's screens through one static instance: main panels go through showPanel
 * and are remembered in currentPanel, while settings, the gold shop, tutorials, the title and the
 * highlight are toggled on their own. Money labels follow a shown value that animateMoney lerps
 * toward a target over half a second. Coroutines started by string name (animateMoney,
 * animateStars) are stopped by the same name before a restart or a skip. A counter lets only the
 * newest title's timer hide the title.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Menus, HUD and popups of the game scene. The AudioSource on this object plays the music.
/// Main panels (menu, map, shop, results, countdown) replace each other; the rest are overlays.
/// </summary>
public class GUIController : MonoBehaviour {

    /// <summary>
    /// Set in Awake; whichever controller awakes last is the one callers reach.
    /// </summary>
    public static GUIController instance;

    public UIPanel greyPanel;
    public ChopperPanel chopperPanel;
    public UnlockStagePanel unlockStagePanel;
    public UnlockCharacterPanel unlockCharacterPanel;
    public BigPackPanel bigPackPanel;
    public StarGiftPanel starGiftPanel;
    public ResurrectionPanel resurrectPanel;
    public LevelsToSelect levelsSelectPanel;
    public ShopPanel shopPanel;
    public GoldShop goldShop;
    public InAppsProgressPanel inAppsProgressPanel;
    public GameObject resurrectTapButtonObj;

    // main menu
    public UIPanel mainMenuPanel;
    public GameObject getMoreCashButton;
    public GameObject rateButton;
    public GameObject inAppsButtons;
    public GameObject restoreButton;
    public GameObject notificationSigns;
    public GameObject everyplayButton;
    public SpriteText[] moneyTexts;
    public SpriteText endlessBestText;

    // settings
    public UIPanel settingsPanel;
    public GameObject musicOn;
    public GameObject musicOff;
    public GameObject soundOn;
    public GameObject soundOff;
    public GameObject recordingOn;
    public GameObject recordingOff;

    // game HUD
    public GameObject hudPanel;
    public SpriteText pointsText;
    public SpriteText timeText;
    public SpriteText opponentPointsText;
    public GameObject titlePanel;
    public SpriteText titleText;
    public SpriteText hintText;
    public SpriteText smallHintText;
    public GameObject[] titleStars;
    public GameObject tutorial;
    public GameObject boostTutorial;
    public GameObject arrows;
    public UIPanel countingPanel;
    public SpriteText countText;

    // results
    public UIPanel levelFinishedPanel;
    public SpriteText finishTimeText;
    public SpriteText finishBestTimeText;
    public SpriteText finishMoneyText;
    public GameObject[] finishStars;
    public UIPanel lostPanel;
    public SpriteText lostTitleText;
    public SpriteText lostBestTimeText;
    public GameObject lostNextButton;
    public GameObject lostVideoButton;
    public UIPanel endlessResultPanel;
    public SpriteText endlessPointsText;
    public SpriteText endlessResultBestText;
    public SpriteText endlessMoneyText;

    public GameObject black;
    public GameObject highlight;

    /// <summary>
    /// The tracked main panel, or null; the methods that open wrapper panels set it from their
    /// getPanel so that hideCurrentPanel can dismiss them too.
    /// </summary>
    protected UIPanel currentPanel;
    /// <summary>
    /// True between ShowGoldInAppsPanel and HideGoldInAppsPanel; read through IsInAppVisible.
    /// </summary>
    protected bool inAppVisible;
    /// <summary>
    /// Last value written to the money labels; animateMoney starts from it, so an interrupted count
    /// continues from what the player sees.
    /// </summary>
    protected int shownMoney;
    /// <summary>
    /// Value the money labels end on; animateMoney reads it on every frame.
    /// </summary>
    protected int targetMoney;
    /// <summary>
    /// Stars of the last result, kept so showStarsImmediatelly can jump to the same count.
    /// </summary>
    protected int resultStars;
    /// <summary>
    /// Incremented for each title shown; a hide timer acts only if no newer title has been shown
    /// since the timer started.
    /// </summary>
    protected int titleShown;

    public bool IsInAppVisible { get { return inAppVisible; } }

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// The scrolled panels start shown so that they and their buttons wake and start, as EZ GUI
    /// panels do off screen; they are dismissed after the first frame.
    /// </summary>
    IEnumerator Start() {
        yield return null;
        levelsSelectPanel.hide();
        shopPanel.hide();
        goldShop.hide();
    }

    protected void showPanel(UIPanel p) {
        // Dismisses the previous main panel first, so only one tracked panel is brought in at a
        // time.
        hideCurrentPanel();
        p.BringIn();
        currentPanel = p;
    }

    public void hideCurrentPanel() {
        if (currentPanel != null) {
            currentPanel.Dismiss();
            currentPanel = null;
        }
    }

    /// <summary>
    /// The menu takes input again, which a panel's closing animation may have blocked.
    /// </summary>
    public void showMainMenu() {
        showPanel(mainMenuPanel);
        // A resurrection offer left open is closed so it does not sit over the menu.
        if (resurrectPanel.IsVisible) resurrectPanel.Hide();
        // Without animation, so the labels jump to the saved total.
        showTotalMoney(GameManager.instance.getCurrentMoney(), false);
        GameManager.instance.EnableInput();
    }

    public void showMainGetMoreCash(bool flag) {
        getMoreCashButton.SetActive(flag);
    }

    public void showRateMain(bool flag) {
        rateButton.SetActive(flag);
    }

    public void showInAppsButtons(bool inApps, bool restore) {
        inAppsButtons.SetActive(inApps);
        restoreButton.SetActive(restore);
    }

    public void showNotificationSigns(bool flag) {
        notificationSigns.SetActive(flag);
    }

    public void showEveryplayCommunity() {
        everyplayButton.SetActive(true);
    }

    public void showTotalMoney(int money, bool animate) {
        // Ends an earlier count; stopping by name works only because the coroutine is started by
        // the same string.
        StopCoroutine("animateMoney");
        // Set before either branch, so the coroutine and the direct write both use the new total.
        targetMoney = money;
        if (animate) {
            StartCoroutine("animateMoney");
        } else {
            setMoneyTexts(money);
        }
    }

    IEnumerator animateMoney() {
        int from = shownMoney;
        // Lerps over 0.5 seconds from the shown value; going from 100 to 200, at t = 0.25 the
        // labels show 150.
        for (float t = 0; t < 0.5f; t += Time.deltaTime) {
            setMoneyTexts(Mathf.RoundToInt(Mathf.Lerp(from, targetMoney, t / 0.5f)));
            yield return null;
        }
        // The loop exits before t reaches 0.5, so this last write lands exactly on the target.
        setMoneyTexts(targetMoney);
    }

    protected void setMoneyTexts(int money) {
        // Recording the value lets the next animation start from it.
        shownMoney = money;
        foreach (SpriteText t in moneyTexts) {
            t.Text = money.ToString();
        }
    }

    public void showLevelsSelectPanel(int bestResult) {
        hideCurrentPanel();
        levelsSelectPanel.show();
        // These are wrapper components, so their UIPanel is fetched and tracked as current.
        currentPanel = levelsSelectPanel.getPanel();
        // Shows the endless best on this screen, as "BEST 120" for a best of 120.
        endlessBestText.Text = "BEST " + bestResult;
    }

    public void showShop() {
        hideCurrentPanel();
        shopPanel.show();
        // Makes the shop visible as well as shown; the gold shop below is opened the same way.
        shopPanel.setVisible(true);
        currentPanel = shopPanel.getPanel();
    }

    public void hideShop() {
        shopPanel.hide();
        // Going back through showMainMenu also refreshes the money and re-enables input.
        showMainMenu();
    }

    /// <summary>
    /// From a locked stage the big pack is offered first while its chopper is locked; back from
    /// the big pack (or an owned chopper) closes the popups and opens the shop on that chopper.
    /// </summary>
    public void ShowShopHideAll(int chopperId) {
        // With chopper 13 locked, the first call opens the big pack and returns; a call while the
        // pack is visible, or for an owned chopper, falls through to the shop.
        if (!bigPackPanel.IsVisible && !GameManager.instance.isChopperUnlocked(chopperId)) {
            bigPackPanel.Show(chopperId);
            return;
        }
        // Both popups close at once, without waiting for an animation, before the shop opens.
        bigPackPanel.HideNow();
        unlockCharacterPanel.HideNow();
        showShop();
        shopPanel.OnShowChopper(chopperId);
    }

    public void ShowGoldInAppsPanel() {
        // Kept in step with the gold shop, so other code can ask whether it is up.
        inAppVisible = true;
        goldShop.show();
        goldShop.setVisible(true);
    }

    public void HideGoldInAppsPanel() {
        inAppVisible = false;
        goldShop.hide();
    }

    public void HideNotGoldForResurrectionPanel() {
        // Does nothing beyond hiding the gold shop.
        HideGoldInAppsPanel();
    }

    public void ShowInAppsProgressMessage(string msg) {
        inAppsProgressPanel.Show();
        inAppsProgressPanel.SetProgressText(msg);
    }

    public void showSettings(bool music, bool sound, bool recording) {
        // Brought in as an overlay without touching currentPanel, so the main panel underneath
        // stays tracked.
        settingsPanel.BringIn();
        updateSettings(music, sound);
        updateRecordingSettings(recording);
    }

    public void updateSettings(bool music, bool sound) {
        musicOn.SetActive(music);
        musicOff.SetActive(!music);
        soundOn.SetActive(sound);
        soundOff.SetActive(!sound);
    }

    public void updateRecordingSettings(bool recording) {
        recordingOn.SetActive(recording);
        recordingOff.SetActive(!recording);
    }

    public void hideSettings() {
        settingsPanel.Dismiss();
    }

    /// <summary>
    /// Turns on the HUD with only the requested counters; the arrows are always shown again here.
    /// </summary>
    public void showResults(bool points, bool time, bool multiplayer) {
        hudPanel.SetActive(true);
        pointsText.gameObject.SetActive(points);
        timeText.gameObject.SetActive(time);
        opponentPointsText.gameObject.SetActive(multiplayer);
        arrows.SetActive(true);
    }

    public void hideResults() {
        hudPanel.SetActive(false);
        tutorial.SetActive(false);
        boostTutorial.SetActive(false);
    }

    public void setTimeLabel(string time, string suffix) {
        // Joins the two parts with a colon: "12" and "34" show "12:34".
        timeText.Text = time + ":" + suffix;
    }

    public void setPointsLabel(string text) {
        pointsText.Text = text;
    }

    public void setOpponentPoints(string text) {
        opponentPointsText.Text = text;
    }

    public void showLevelTitle(string title, float time, int stars, string hint, bool hintIsSmall) {
        titlePanel.SetActive(true);
        titleText.Text = title;
        // Exactly one of the two hint labels is visible, chosen by hintIsSmall; both receive the
        // text.
        hintText.gameObject.SetActive(!hintIsSmall);
        smallHintText.gameObject.SetActive(hintIsSmall);
        hintText.Text = hint;
        smallHintText.Text = hint;
        for (int i = 0; i < titleStars.Length; i++) {
            // Stars whose index is below stars are lit: stars = 2 lights the first two.
            titleStars[i].SetActive(i < stars);
        }
        // The pre-incremented counter becomes this title's id for its hide timer.
        StartCoroutine(scheduledHideTitle(++titleShown, time));
    }

    IEnumerator scheduledHideTitle(int shown, float time) {
        yield return new WaitForSeconds(time);
        // If another title was shown meanwhile, titleShown has moved on and this older timer
        // leaves the panel up.
        if (shown == titleShown) {
            hideMessage();
        }
    }

    public void hideMessage() {
        titlePanel.SetActive(false);
    }

    public void showTutorial() {
        tutorial.SetActive(true);
    }

    public void hideTutorial() {
        tutorial.SetActive(false);
    }

    public bool isTutorialShown() {
        return tutorial.activeSelf;
    }

    public void showBoostTutorial() {
        boostTutorial.SetActive(true);
    }

    public void hideBoostTutorial() {
        boostTutorial.SetActive(false);
    }

    public bool isBoostTutorialShown() {
        return boostTutorial.activeSelf;
    }

    public void hideArrows() {
        arrows.SetActive(false);
    }

    public void showCountingPanel(string text) {
        // A main panel, so it replaces whatever main panel was up.
        showPanel(countingPanel);
        countText.Text = text;
    }

    public void showCount(string text) {
        countText.Text = text;
    }

    public void showLevelFinished(string time, string bestTime, int stars, int money, int moneyEarned) {
        showPanel(levelFinishedPanel);
        finishTimeText.Text = time;
        finishBestTimeText.Text = "BEST " + bestTime;
        finishMoneyText.Text = "+" + moneyEarned;
        resultStars = stars;
        // Started by name so showStarsImmediatelly can stop it.
        StartCoroutine("animateStars");
    }

    IEnumerator animateStars() {
        // All stars start hidden, so a shorter result never keeps stars from an earlier one.
        foreach (GameObject s in finishStars) {
            s.SetActive(false);
        }
        for (int i = 0; i < resultStars; i++) {
            // Each star appears 0.3 s after the previous one, so three stars are all lit after 0.9
            // s.
            yield return new WaitForSeconds(0.3f);
            finishStars[i].SetActive(true);
        }
    }

    public void showStarsImmediatelly() {
        // Stops the reveal and sets the final state in one step.
        StopCoroutine("animateStars");
        for (int i = 0; i < finishStars.Length; i++) {
            finishStars[i].SetActive(i < resultStars);
        }
    }

    public void showLostPanel(string bestTime, bool nextAvailable, bool proposeVideo, string levelTitle) {
        showPanel(lostPanel);
        lostTitleText.Text = levelTitle;
        lostBestTimeText.Text = "BEST " + bestTime;
        // The next button shows only when a next level is available; the video button only when a
        // video is proposed.
        lostNextButton.SetActive(nextAvailable);
        lostVideoButton.SetActive(proposeVideo);
    }

    public void showEndlessResult(int points, int best, int money, int moneyEarned) {
        showPanel(endlessResultPanel);
        endlessPointsText.Text = points.ToString();
        endlessResultBestText.Text = "BEST " + best;
        endlessMoneyText.Text = "+" + moneyEarned;
    }

    public void showAndHideBlack(float time) {
        black.SetActive(true);
        // Each call schedules its own hide, so with overlapping calls the earliest timer hides the
        // cover.
        StartCoroutine(scheduledHide(black, time));
    }

    IEnumerator scheduledHide(GameObject obj, float time) {
        yield return new WaitForSeconds(time);
        obj.SetActive(false);
    }

    /// <summary>
    /// The marker follows its parent while shown and comes back under this object when hidden, so
    /// it is not destroyed with the level.
    /// </summary>
    public void showHiglight(Vector3 position, Transform parent, bool show) {
        if (show) {
            // Under the new parent, the marker moves along with it.
            highlight.transform.parent = parent;
            highlight.transform.position = position;
        } else {
            highlight.transform.parent = transform;
        }
        highlight.SetActive(show);
    }

    /// <summary>
    /// Has no body; calling it changes nothing.
    /// </summary>
    public void updateScreenPlacements() {
    }
}
