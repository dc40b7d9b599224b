/*
 * Checks the rules behind play by calling the game's classes directly instead of through taps:
 * level unlocking and its chopper gates, stars and coins for time and points, paid purchases, the
 * chopper's contacts with obstacles, water and survivors, the endless level's mountain deck and
 * speed steps, and Triangulate. Tests set the state they need on GameManager, place objects with
 * the helpers below and advance the frame loop with Host.Step or Host.Run, so each assertion reads
 * the state an exact number of frames later. The nested Deck class exposes the endless level's
 * inner lists and draw.
 */
using System.Collections.Generic;
using Lipata;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that play rests on, through the game's own classes.
/// </summary>
public class RuleTests : GameTest
{
    static Chopper Heli
    {
        get { return GameEngine.instance.currentChopper; }
    }

    static int Money
    {
        get { return Manager.getCurrentMoney(); }
    }

    /// <summary>
    /// From the map, as its level button does; waits out the title.
    /// </summary>
    void StartLevel(int index)
    {
        ToMenu();
        Play("click Tap");
        GameEngine.instance.onLevelPressed(index, LevelType.NORMAL);
        Host.Run(1);
    }

    /// <summary>
    /// Starts a level, idles delay seconds on the pad, then flies through the survivor onto the
    /// destination pad.
    /// </summary>
    static void Win(int index, float delay)
    {
        GameEngine.instance.onLevelPressed(index, LevelType.NORMAL);
        // Pressing the right arrow lifts off, so the seconds spent waiting add to the level time
        // before the 1.5-second route; on the first level a delay of 0 gives three stars and 2
        // gives two.
        Play("wait 1", "press RightArrow", "wait " + delay, "hold RightArrow 1.5", "wait 3");
    }

    /// <summary>
    /// Makes a square 2D box of the given side on GameEngine.OBSTACLE_LAYER, centred at the point;
    /// it takes part from the next Host.Step.
    /// </summary>
    static GameObject Obstacle(Vector3 at, float size)
    {
        GameObject obj = new GameObject("TestRock");
        obj.layer = GameEngine.OBSTACLE_LAYER;
        obj.transform.position = at;
        obj.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return obj;
    }

    // ---------------------------------------------------------------- levels, stars, money

    [Fact]
    public void LevelsOpenInOrderAndFourNeedTheirChopper()
    {
        ToMenu();
        Play("click Tap");
        int stars;
        Assert.True(Manager.isLevelUnlocked(0));
        // A locked level reports false with stars -1.
        Assert.False(Manager.isLevelUnlocked(1, LevelType.NORMAL, out stars));
        Assert.Equal(-1, stars);
        Manager.setCurrentLevel(0, LevelType.NORMAL);
        // The first record counts even with 0 stars and opens the next level.
        Assert.True(Manager.setCurrentLevelCompleted(0));
        Assert.True(Manager.isLevelUnlocked(1));
        Assert.True(Manager.isLevelUnlocked(0, LevelType.NORMAL, out stars));
        Assert.Equal(0, stars);
        // Only a first record or more stars returns true: 2 after 0 is stored, 2 again and then 1
        // return false, and the best stays 2.
        Assert.True(Manager.setCurrentLevelCompleted(2));
        Assert.False(Manager.setCurrentLevelCompleted(2));
        Assert.False(Manager.setCurrentLevelCompleted(1));
        Assert.Equal(2, Manager.getStarsForLevel(0));

        // After level 20's predecessor the engine moves on, finds 20 locked and goes back; with
        // chopper 13 owned it stays on 20.
        Win(19, 0);
        Play("click Next", "wait 2");
        Assert.Equal(19, Manager.getCurrentLevelIndex());
        // Level 20 being locked, the engine stays on 19 and shows the unlock-character panel.
        Assert.True(GUIController.instance.unlockCharacterPanel.IsVisible);
        Manager.UnlockChopper(13);
        Play("click UnlockCharacterBack", "wait 0.5");
        Win(19, 0);
        Play("click Next", "wait 2");
        Assert.Equal(20, Manager.getCurrentLevelIndex());
        // Levels 28, 36 and 44 stay locked after their predecessor is completed until choppers 15,
        // 19 and 21 are owned.
        int[] gated = { 28, 36, 44 }, needs = { 15, 19, 21 };
        for (int k = 0; k < gated.Length; k++)
        {
            Manager.setCurrentLevel(gated[k] - 1, LevelType.NORMAL);
            Manager.setCurrentLevelCompleted(1);
            Assert.False(Manager.isLevelUnlocked(gated[k]));
            Manager.UnlockChopper(needs[k]);
            Assert.True(Manager.isLevelUnlocked(gated[k]));
        }
        // The loop ends on level 43, from which the next chapter begins at 44; going back from 44
        // gives 43.
        Assert.True(Manager.setNextChapter());
        Assert.Equal(44, Manager.getCurrentLevelIndex());
        Manager.setPrevChapter();
        Assert.Equal(43, Manager.getCurrentLevelIndex());
        // levels.Length - 1 is 51, so there are 52 levels; from the last, setNextChapter is false
        // and the index stays.
        Manager.setCurrentLevel(Manager.levels.Length - 1, LevelType.NORMAL);
        Assert.False(Manager.setNextChapter());
        Assert.Equal(51, Manager.getCurrentLevelIndex());
    }

    [Fact]
    public void StarsByTimeAndMoneyForStarsAndEndlessPoints()
    {
        ToMenu();
        StarsLevel level = Manager.levels[0].GetComponent<StarsLevel>();
        // Times are seconds with inclusive bounds: above 8 gives one star, from 8 down to just
        // above 4 two, 4 or less three.
        Assert.Equal(new[] { 8f, 4f }, level.timeForStars);
        Assert.Equal(1, level.getStarsForTime(8.01f));
        Assert.Equal(2, level.getStarsForTime(8f));
        Assert.Equal(2, level.getStarsForTime(4.01f));
        Assert.Equal(3, level.getStarsForTime(4f));
        Assert.Equal(new[] { 20, 30, 40 }, new[] { level.getMoneyForStars(1), level.getMoneyForStars(2), level.getMoneyForStars(3) });
        EndlessChopperLevel endless = Manager.endlessLevel.GetComponent<EndlessChopperLevel>();
        // f(x) = x + (x/10) * sqrt(x/10) * 10, the fraction cut off
        Assert.Equal(0, endless.getMoneyForStars(0));
        // For 15: 15 + 1.5 × √1.5 × 10 ≈ 15 + 18.37 = 33.37, cut to 33; for 40 the root is exactly
        // 2 and 40 + 80 = 120.
        Assert.Equal(8, endless.getMoneyForStars(5));
        Assert.Equal(33, endless.getMoneyForStars(15));
        Assert.Equal(120, endless.getMoneyForStars(40));
    }

    [Fact]
    public void WinMoneyForFirstBetterAndRepeatedResults()
    {
        ToMenu();
        Play("click Tap");
        // A 2-second delay costs a star: the first win pays 30 for two stars plus 6.
        Win(0, 2);
        Assert.Equal(2, Manager.getStarsForLevel(0));
        Assert.Equal(30 + 6, Money);
        // Three stars after two adds only the 10-coin difference between 40 and 30, plus 6.
        Win(0, 0);
        Assert.Equal(3, Manager.getStarsForLevel(0));
        Assert.Equal(36 + (40 - 30) + 6, Money);
        // A repeat with no more stars still pays, 9 coins here.
        Win(0, 0);
        Assert.Equal(52 + 1 + 8, Money);
        // A level skipped by video (0 stars) pays as a first win, plus the level index.
        Manager.setCurrentLevel(1, LevelType.NORMAL);
        // A 0-star record is what a video skip leaves behind.
        Manager.setCurrentLevelCompleted(0);
        Win(1, 0);
        Assert.Equal(3, Manager.getStarsForLevel(1));
        Assert.Equal(61 + 40 + 6 + 1, Money);
    }

    // ---------------------------------------------------------------- buying

    /// <summary>
    /// Unpaid answers are the jobs' (JobTests); paid ones grant what was bought.
    /// </summary>
    [Fact]
    public void PaidGoldPacksGiveTheCoinsInTheirName()
    {
        ToMenu();
        Billing.AnswerPaid = true;
        Play("click GetMoreMoney");
        // Pack i pays coins[i - 1], checked cumulatively after each click; the final message names
        // the last pack's 1000.
        int[] coins = { 40, 100, 250, 350, 450, 1, 150, 600, 800, 1000 };
        int total = 0;
        for (int i = 1; i <= coins.Length; i++)
        {
            Play("click Pack" + i);
            total += coins[i - 1];
            Assert.Equal(total, Money);
        }
        Assert.Equal("Gold purchased!\nYou have 1000 more!", GUIController.instance.inAppsProgressPanel.progressText.Text);
    }

    [Fact]
    public void PaidRealMoneyChopperIsUnlockedWithoutCoins()
    {
        ToMenu();
        Billing.AnswerPaid = true;
        // Chopper 13 sells for real money; a paid answer unlocks it without touching coins and
        // marks its circle in the shop.
        Play("click Shop", "click Buy13", "click PopupBuy", "wait 0.2");
        Assert.True(Manager.isChopperUnlocked(13));
        Assert.Equal(0, Money);
        Assert.True(GUIController.instance.shopPanel.chopperCircles[13].circleActive.activeSelf);
        Assert.Equal("Operation success, You have unlocked " + Manager.chopperPrefabs[13].GetComponent<Chopper>().chopperName + "!", GUIController.instance.inAppsProgressPanel.progressText.Text);
    }

    // ---------------------------------------------------------------- the chopper's contacts

    [Theory]
    [InlineData(0.6f, 0f, ChopperState.FLY_LEFT, -1, 1)]
    [InlineData(0f, 0.6f, ChopperState.FALL_RIGHT, 1, -1)]
    [InlineData(-0.6f, 0f, ChopperState.FLY_RIGHT, 1, 1)]
    public void ShieldBounceTurnsByContactSideAndHalvesTheSpeedGain(float dx, float dy, ChopperState state, int sx, int sy)
    {
        StartLevel(0);
        Chopper chopper = Heli;
        // Holding right for 0.5 seconds gets the chopper flying right, and the shield is shown
        // before the contact.
        Host.Press(KeyCode.RightArrow);
        Host.Run(0.5f);
        chopper.shield.Show();
        Host.Run(0.1f);
        Assert.Equal(ChopperState.FLY_RIGHT, chopper.getCurrentState());
        // The speed in the contact frame is the current one plus one frame of acceleration.
        float speed = chopper.getCurrentMoveSpeed() + Host.FrameTime * chopper.speedChangeDelta;
        // The 0.6 box sits 0.6 to the right of, above or to the left of the chopper's centre,
        // which per row gives FLY_LEFT, FALL_RIGHT or FLY_RIGHT.
        Obstacle(chopper.transform.position + new Vector3(dx, dy, 0), 0.6f);
        Host.Step();
        Assert.Equal(state, chopper.getCurrentState());
        Vector3 before = chopper.transform.position;
        Host.Step();
        // Velocity over the frame after contact: each axis moves at the bounce speed, signed by sx
        // and sy.
        Vector3 move = (chopper.transform.position - before) / Host.FrameTime;
        // The bounce speed is halfway between that speed and initialSpeed: a speed of 3 with an
        // initial 1 bounces at 2.
        float bounce = (speed + chopper.initialSpeed) / 2;
        Assert.Equal(sx * bounce, move.x, 3);
        Assert.Equal(sy * bounce, move.y, 3);
        // The chopper cannot be steered while bouncing.
        Assert.False(chopper.canMove());
        Host.Release(KeyCode.RightArrow);
    }

    [Fact]
    public void HitWithTwoLivesCostsOneAndPushesAwayThenTheLastKills()
    {
        ToMenu();
        // Chopper index 2 starts with two lives.
        Manager.setCurrentChopperIndex(2);
        StartLevel(0);
        Chopper chopper = Heli;
        Assert.Equal(2, chopper.lives);
        Vector3 start = chopper.transform.position;
        // A 0.4 box half a unit to the left touches the chopper on the first frame.
        GameObject rock = Obstacle(start + new Vector3(-0.5f, 0, 0), 0.4f);
        Host.Step();
        Assert.Equal(1, chopper.lives);
        Assert.False(chopper.Dead());
        Assert.True(chopper.model.gameObject.activeSelf);
        // The hit moves it right by 0.35 × 1.5 = 0.525 in that same frame.
        Assert.Equal(start.x + 0.35f * 1.5f, chopper.transform.position.x, 3);
        // Touched again while still shaken: no life lost; the contact that stays then kills.
        rock.transform.position = chopper.transform.position + new Vector3(-0.5f, 0, 0);
        Host.Step();
        Assert.Equal(1, chopper.lives);
        Host.Run(0.6f);
        Assert.Equal(0, chopper.lives);
        Assert.True(chopper.Dead());
    }

    [Fact]
    public void WaterSinksEvenAChopperWithLivesLeft()
    {
        ToMenu();
        Manager.setCurrentChopperIndex(2);
        StartLevel(0);
        Chopper chopper = Heli;
        StarsLevel level = Object.FindObjectOfType<StarsLevel>();
        // Water on the chopper kills it in one frame whatever its lives, and its model's collider
        // is switched off.
        level.water.transform.position = chopper.transform.position;
        Host.Step();
        Assert.True(chopper.Dead());
        Assert.Equal(2, chopper.lives);
        Assert.False(chopper.model.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void CollectingCountsOnceAndOnlyForTheLevelsChopper()
    {
        StartLevel(0);
        StarsLevel level = Object.FindObjectOfType<StarsLevel>();
        // Points claimed for a chopper other than the level's are ignored; it is destroyed at once
        // so it does not play on.
        Chopper other = GameEngine.instance.InstantiateChopper(1);
        level.changePoints(other, 1);
        Object.Destroy(other.gameObject);
        Assert.Equal(0, level.getCurrentPoints());
        Assert.False(level.destLanding.higlight.activeSelf);
        // The first-level route collects the survivor, which lights the destination pad and hides
        // the survivor.
        Play("press RightArrow", "hold RightArrow 1.5");
        Assert.Equal(1, level.getCurrentPoints());
        Assert.True(level.destLanding.higlight.activeSelf);
        Victim survivor = level.initialElementToHiglight.GetComponent<Victim>();
        Assert.False(survivor.gameObject.activeSelf);
        Assert.False(Heli.Dead());
        // Reactivating the survivor on the chopper and stepping once must not count a second
        // point.
        survivor.gameObject.SetActive(true);
        survivor.transform.position = Heli.transform.position;
        Host.Step();
        Assert.Equal(1, level.getCurrentPoints());
        Assert.Equal("1/1", GUIController.instance.pointsText.Text);
    }

    // ---------------------------------------------------------------- the endless level

    class Deck : EndlessChopperLevel
    {
        public void Prepare(int victims)
        {
            // victimGenerated is set before the lists are built because it decides which mountains
            // qualify.
            victimGenerated = victims;
            prepareObstaclesList();
        }

        public DynamicMountain Draw(int side)
        {
            return getRandomMountainPrefab(side);
        }

        public List<DynamicMountain> Side(int side)
        {
            return obstaclesLists[side];
        }
    }

    /// <summary>
    /// Builds a bare mountain with its points bounds, the copies it puts in each list, and whether
    /// the left (0) and right (1) sides accept it.
    /// </summary>
    static DynamicMountain Mountain(int min, int max, int copies, bool left, bool right)
    {
        DynamicMountain m = new GameObject("M").AddComponent<DynamicMountain>();
        m.minimalPointsToSpawn = min;
        m.maximalPointsToSpawn = max;
        m.numberInList = copies;
        m.sideSupported = new[] { left, right };
        return m;
    }

    [Fact]
    public void MountainDeckHonoursBoundsSidesAndCopies()
    {
        ToMenu();
        Deck deck = new GameObject("Deck").AddComponent<Deck>();
        // -1 leaves a bound open; b needs more than 2 survivors, c fewer than 3 and only on the
        // right.
        DynamicMountain a = Mountain(-1, -1, 2, true, true), b = Mountain(2, -1, 1, true, true), c = Mountain(-1, 3, 1, false, true);
        deck.mountainsPrefabs = new[] { a, b, c };
        // At 2, b is out because the bound is exclusive, c is in on side 1, and a goes in twice on
        // both sides.
        deck.Prepare(2);
        Assert.Equal(new[] { a, a }, deck.Side(0));
        Assert.Equal(new[] { a, a, c }, deck.Side(1));
        // At 3, b comes in and c drops out, so both sides hold a, a, b.
        deck.Prepare(3);
        Assert.Equal(new[] { a, a, b }, deck.Side(0));
        Assert.Equal(new[] { a, a, b }, deck.Side(1));
        // Each draw from side 0 removes that mountain from both sides, so the counts stay equal:
        // 2, 1, 0.
        for (int n = 2; n >= 0; n--)
        {
            deck.Draw(0);
            Assert.Equal(n, deck.Side(0).Count);
            Assert.Equal(deck.Side(0), deck.Side(1));
        }
        // An empty side rebuilds the deck.
        deck.Draw(0);
        // The rebuild refills to three and then draws one.
        Assert.Equal(2, deck.Side(0).Count);
    }

    [Fact]
    public void EndlessSpeedStepsAfterTheFirstCollection()
    {
        ToMenu();
        Manager.setCurrentChopperIndex(1);
        GameEngine.instance.playEndless();
        Host.Run(1);
        EndlessChopperLevel level = Object.FindObjectOfType<EndlessChopperLevel>();
        Chopper chopper = Heli;
        level.minCameraSpeedDifference = 0.475f;
        // The first point changes nothing on the chopper, and the camera runs at 0.5.
        level.changePoints(chopper, 1);
        Assert.Equal(chopper.initialSpeed, chopper.getCurrentFlySpeed(), 4);
        Assert.Equal(0.5f, level.getCurrentCameraSpeed(), 4);
        // From the second point the chopper speeds up 5% per point, to 1.05 here, with the camera
        // 0.49 behind.
        level.changePoints(chopper, 1);
        Assert.Equal(1.05f, chopper.getCurrentFlySpeed(), 4);
        Assert.Equal(1.05f - 0.49f, level.getCurrentCameraSpeed(), 4);
        // Points 3 to 6 keep the 5% steps, ending at 1.05^5, and narrow the margin to 0.47.
        for (int n = 3; n <= 6; n++)
        {
            level.changePoints(chopper, 1);
        }
        // The margin stops at 0.47 (not above 0.475); camera 0.806 passes 0.8: next step 1.03.
        float heli = 1.05f * 1.05f * 1.05f * 1.05f * 1.05f;
        Assert.Equal(heli - 0.47f, level.getCurrentCameraSpeed(), 4);
        level.changePoints(chopper, 1);
        Assert.Equal(heli * 1.03f, chopper.getCurrentFlySpeed(), 4);
        for (int n = 8; n <= 30; n++)
        {
            level.changePoints(chopper, 1);
        }
        // Once 30 points are reached the step is only 0.05%: a speed set to 2.5 rises to about
        // 2.5025 over two points, the camera still 0.47 behind.
        level.helicopterSpeed = 2.5f;
        level.changePoints(chopper, 1);
        level.changePoints(chopper, 1);
        Assert.Equal(2.5f * 1.0005f * 1.0005f, chopper.getCurrentFlySpeed(), 4);
        Assert.Equal(2.5f * 1.0005f * 1.0005f - 0.47f, level.getCurrentCameraSpeed(), 4);
    }

    // ---------------------------------------------------------------- Triangulate

    [Theory]
    [InlineData(new float[] { 0, 0, 1, 0, 1, 1, 0, 1 }, true, 1f)]
    [InlineData(new float[] { 0, 1, 1, 1, 1, 0, 0, 0 }, false, -1f)]
    [InlineData(new float[] { 1, 0.5f, 0, 2, 0, 0, 2, 0, 2, 2 }, true, 2.5f)]
    public void TriangulateCutsSimplePolygonsIntoEars(float[] xy, bool ccw, float area)
    {
        List<Vector2> points = new List<Vector2>();
        // Each pair of numbers in xy becomes one point, in order.
        for (int i = 0; i < xy.Length; i += 2)
        {
            points.Add(new Vector2(xy[i], xy[i + 1]));
        }
        List<int> triangles = new List<int>();
        bool counterClockwise;
        // The square in counterclockwise order has signed area 1 and reversed has -1; the third
        // shape is the 2-by-2 square less a notch down to (1, 0.5): 4 − 1.5 = 2.5.
        Assert.True(Triangulate.Process(ref points, ref triangles, out counterClockwise));
        Assert.Equal(ccw, counterClockwise);
        Assert.Equal(area, Triangulate.Area(ref points), 4);
        // A polygon of n points is cut into n − 2 triangles of three indices each: 6 for a square,
        // 9 for the five-point shape.
        Assert.Equal(3 * (points.Count - 2), triangles.Count);
        float sum = 0;
        for (int t = 0; t < triangles.Count; t += 3)
        {
            List<Vector2> tri = new List<Vector2> { points[triangles[t]], points[triangles[t + 1]], points[triangles[t + 2]] };
            float a = Triangulate.Area(ref tri);
            // Every triangle comes out clockwise, with negative area, whatever the input order,
            // and their sizes add up to the polygon's.
            Assert.True(a < 0);
            sum -= a;
        }
        Assert.Equal(Mathf.Abs(area), sum, 4);
    }

    [Fact]
    public void TriangulateRefusesDegeneratePolygons()
    {
        bool ccw;
        List<int> triangles = new List<int>();
        List<Vector2> two = new List<Vector2> { Vector2.zero, Vector2.one };
        // Two points cannot form a triangle.
        Assert.False(Triangulate.Process(ref two, ref triangles, out ccw));
        List<Vector2> line = new List<Vector2> { Vector2.zero, Vector2.one, new Vector2(2, 2) };
        // Three points on a line are refused too, with ccw false and no triangles added.
        Assert.False(Triangulate.Process(ref line, ref triangles, out ccw));
        Assert.False(ccw);
        Assert.Empty(triangles);
    }
}
