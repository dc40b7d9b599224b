/*
 * A ChopperLevel that adds inspector-assigned mountains and spawners and rates runs in stars. init
 * registers and initialises the mountains, passes difficulty to every spawner and sets up victims
 * when the chopper needs them; handleLevel, and handleEnvironment while waiting, then tick each
 * spawner, and clear resets them.
 */
using UnityEngine;

public class StarsLevel : ChopperLevel {

    public DynamicMountain[] initialDynamicMountains;
    public DynamicSpawner[] dynamicSpawners;

    /// <summary>
    /// Checked in order by getStarsForTime, so they must descend: a time of 25 exceeds 20 and gives
    /// one star, 15 exceeds only 12 and gives two, and 12 or less gives three.
    /// </summary>
    public float[] timeForStars = {20, 12};
    protected int[] moneyForStars = {20,30,40};
    public float difficulty = 1f;


    public override void init(GameEngine main, Chopper chop)
    {
        base.init(main, chop);

        dynamicMountains.AddRange(initialDynamicMountains);
        for(int i = 0; i < dynamicMountains.Count; i++)
        {
            dynamicMountains[i].init(this, this);
        }

        for(int i = 0; i < dynamicSpawners.Length; i++)
        {
            dynamicSpawners[i].init(difficulty);
        }

        if (currentChopper != null && currentChopper.needsVictims())
        {
            currentChopper.initVictims(transform);
        }
    }

    public override int getMoneyForStars(int stars)
    {
        // stars is 1-based, so one star pays 20 and three pay 40; any value outside 1 to 3 indexes
        // out of range.
        return moneyForStars[stars - 1];
    }

    public override void clear()
    {
        base.clear();
        for (int i = 0; i < dynamicSpawners.Length; i++)
        {
            dynamicSpawners[i].clear();
        }
    }

    public override void handleEnvironment(bool isWaiting)
    {
        base.handleEnvironment(isWaiting);

        if (isWaiting)
        {
            for (int i = 0; i < dynamicSpawners.Length; i++)
            {
                dynamicSpawners[i].handleSpawner();
            }
        }
    }

    public override void handleLevel()
    {
        base.handleLevel();
        for (int i = 0; i < dynamicSpawners.Length; i++)
        {
            dynamicSpawners[i].handleSpawner();
        }

    }
    
    public override int getStarsForTime(float time)
    {
        for (int i = 0; i < timeForStars.Length; i++)
        {
            if (time > timeForStars[i])
                return 1 + i;
        }
        return 3;
    }
}
