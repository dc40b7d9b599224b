/*
 * Runs a scrollable level map. addButton creates level buttons in call order, so list positions
 * are the indices the other methods use: normal levels first, expert levels from
 * firstExpertButtonIndex on. handleNormalInited marks that boundary and handleInitiationEnd sets
 * scroll limits from the last button, so both must follow the adds. setChopper parks the map
 * chopper beside a level and can fly it onward or open the unlock panel. Scrolling pauses while
 * any of four popups is visible.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class LevelsToSelect : ScrolledArea {
    public GetStarGiftButton giftButton;
    public GameObject singleButtonPrefab;
    public Transform[] sides;
    protected int currentSideIndex;
    protected Vector3 currentPosition;
    protected Vector3 nextButtonDelta = new Vector3(0, 1f, 0);

    protected Transform lastElement;
    protected float lastElementYMargin = 6.3f;
    public Transform mapChopperParent;
    protected GameObject currentChopper;
    public MoveLocal flyingObject;

    protected int backgroundMask;
    /// <summary>
    /// Becomes the bit mask 1 &lt;&lt; 13 = 8192 in init.
    /// </summary>
    protected int listBackgroundLayer = 13;

    /// <summary>
    /// Offsets put the chopper beside a button; the left variant mirrors x and is used when the
    /// path heads left.
    /// </summary>
    protected Vector3 placeChopperDelta = new Vector3(-0.4f, 0.4f, -0.5f);
    protected Vector3 placeChopperDeltaLeft = new Vector3(0.4f, 0.4f, -0.5f);
    protected int firstExpertButtonIndex;
    protected float animateTimeout = 0.5f;

    public Transform[] levelsPositions;
    protected List<SelectLevelButton> buttons;
    protected Vector3 prevPosition;

    public override void show() {
        base.show();
        UpdateGiftButton();
    }

    public void UpdateGiftButton() {
        int taken = GameManager.instance.GiftTaken;
        // Each taken gift raises the target by 18 stars. With 1 taken and 25 stars the range is 18
        // to 36, count is 7 and the bar is 7/18 ≈ 0.39; clamping keeps count within 0 to 18.
        int maxDest = 18 + taken * 18;
        int minDest = taken * 18;
        int count = GameManager.instance.GetAllStars() - minDest;
        count = Mathf.Clamp(count, 0, 18);
        giftButton.SetUp(Mathf.InverseLerp(minDest, maxDest, GameManager.instance.GetAllStars()), count);
    }

	protected override void Update() {
        if (!GUIController.instance.unlockStagePanel.IsVisible
            && !GUIController.instance.unlockCharacterPanel.IsVisible && !GUIController.instance.bigPackPanel.IsVisible 
            && !GUIController.instance.starGiftPanel.IsVisible) {
			base.Update();
		}
	}

    protected override void init()
	{
        setScale();
        base.init();
        backgroundMask = 1 << listBackgroundLayer;
        currentPosition = sides[currentSideIndex].position;
        buttons = new List<SelectLevelButton>();
	}

    protected void setScale() {
        float aspect = (float)Screen.width / Screen.height;
        // Aspect is clamped between 9:16 and 3:4, so the scale runs from 1.7777778 × 0.5625 = 1.0
        // up to about 1.333.
        aspect = Mathf.Clamp(aspect, 0.5625f, 0.75f);
        float val = 1.7777778f * aspect;
        scrolledObject.localScale = new Vector3(val, val, 1);
    }

    public void setChopper(GameObject chopper, int currentLevel, int destLevel) {
        flyingObject.setWatchLeft(false);
        currentChopper = chopper;
        currentChopper.transform.position = mapChopperParent.position;
        currentChopper.transform.parent = mapChopperParent;
        GameManager.SetLayerRecursively(currentChopper, GameEngine.UI_LAYER);
        bool watchLeft = false;
        Vector3 place = placeChopperDelta;
        // The chopper faces left when the next level's button lies left of the current one; the
        // last level keeps the right-facing offset.
        if (currentLevel < buttons.Count - 1) {
            if (buttons[currentLevel + 1].transform.localPosition.x < buttons[currentLevel].transform.localPosition.x) {
                watchLeft = true;
                place = placeChopperDeltaLeft;
            }
        }
        flyingObject.setWatchLeft(watchLeft);
        flyingObject.transform.localPosition = buttons[currentLevel].transform.localPosition + place;
        // For a different target, stars animate at 0.5 s. If the target is unlocked the chopper
        // flies there after 0.5 s and the target animates at 1.7 s; otherwise the unlock panel
        // opens at 1.1 s.
        if (destLevel != currentLevel) {
            buttons[currentLevel].animateStars(animateTimeout);
            if (GameManager.instance.isLevelUnlocked(destLevel)) {
                GameManager.instance.EnableInput();
                buttons[destLevel].animateUnlocked(animateTimeout + 1.2f);
                StartCoroutine(scheduledFlyTo(animateTimeout, buttons[destLevel].transform.localPosition + place));
            } else {
                StartCoroutine(ShowUnlockScreen(animateTimeout + 0.6f, destLevel));
            }
        }
        focusOn(buttons[currentLevel].transform.localPosition);
    }

    IEnumerator ShowUnlockScreen(float time, int levelId) {
        yield return new WaitForSeconds(time);
        GameManager.instance.EnableInput();
        GUIController.instance.unlockCharacterPanel.Show(levelId, false);
    }

    public void animateTo(int destLevel) {
        Vector3 destPosition = buttons[destLevel].transform.localPosition;
        Vector3 place = placeChopperDelta;
        // Facing comes from the destination x against the chopper's current x; moves of 0.2 units
        // or less are skipped.
        if (destPosition.x < flyingObject.transform.localPosition.x) {
            place = placeChopperDeltaLeft;
        }
        destPosition += place;
        float dist = Vector3.Distance(destPosition, flyingObject.transform.localPosition);
        if (dist > 0.2f) {
            flyingObject.flyTo(destPosition);
        }
    }

    IEnumerator scheduledFlyTo(float time, Vector3 destPosition)
	{
		yield return new WaitForSeconds(time);
        flyingObject.flyTo(destPosition);
    }

    public void addButton(GameEngine gameEngine, int number, LevelType type, bool unlocked, int stars) {
        GameObject obj = Instantiate(singleButtonPrefab) as GameObject;
        // The first levelsPositions.Length buttons use preset positions; later ones stack 1.3
        // units above the previous button.
        Vector3 pos = number < levelsPositions.Length ? levelsPositions[number].position : prevPosition + new Vector3(0, 1.3f, 0);
        obj.transform.position = pos;
        prevPosition = pos;
        obj.transform.parent = sides[currentSideIndex].parent;
        currentPosition += nextButtonDelta;
        // Each button is parented under the current side's parent, and the side index cycles
        // through sides.
        currentSideIndex = (currentSideIndex + 1) % sides.Length;
        SelectLevelButton button = obj.GetComponent<SelectLevelButton>();
        button.init(gameEngine, type, number, unlocked, stars);
        buttons.Add(button);
    }

    public void updateStarsForButton(int number, LevelType type, bool unlocked, int stars) {
        // Expert numbers are offset by the normal count, so with 20 normal buttons expert level 3
        // is button 23; the offset stays 0 until handleNormalInited runs.
        int currentNumber = (type == LevelType.NORMAL) ? number : number + firstExpertButtonIndex;
        buttons[currentNumber].updateUnlockedState(unlocked, stars);
    }

    public void enableNextLevel(int number, LevelType type) {
        int currentNumber = (type == LevelType.NORMAL) ? number : number + firstExpertButtonIndex;
        // Unlocks the following button only if it exists and GameManager also reports that index
        // unlocked.
        if (currentNumber < buttons.Count - 1 && GameManager.instance.isLevelUnlocked(currentNumber + 1)) {
            buttons[currentNumber + 1].setUnlocked();
        }
    }

    public void UpdateUnlockState(int id) {
        int currentStars = 0;
        // id indexes buttons directly and is checked as a normal level.
        bool unlocked = GameManager.instance.isLevelUnlocked(id, LevelType.NORMAL, out currentStars);
        buttons[id].updateUnlockedState(unlocked, currentStars);
    }

    public void handleNormalInited() {
        // Records the expert offset and sets currentPosition 3 units above the last button, at the
        // scrolled object's x.
        firstExpertButtonIndex = buttons.Count;
        Vector3 delta = new Vector3(0, 1f, 0);
        Vector3 expBegin = new Vector3(scrolledObject.position.x, buttons[buttons.Count - 1].transform.position.y,
                                       buttons[buttons.Count - 1].transform.position.z) + delta;
        currentPosition = expBegin + 2 * delta;
    }

    public void handleInitiationEnd() {
        lastElement = buttons[buttons.Count - 1].transform;
        maxLocalY = scrolledObject.localPosition.y;
        // The top limit is the current position; if the last button sits more than 6.3 units
        // above, the bottom limit drops by the excess, so 10 units gives maxLocalY − 3.7,
        // otherwise there is no scroll range.
        float availableSize = lastElement.position.y - scrolledObject.position.y;
        if (availableSize > lastElementYMargin) {
            minLocalY = maxLocalY - (availableSize - lastElementYMargin);
        } else {
            minLocalY = scrolledObject.localPosition.y;
        }
    }
}
