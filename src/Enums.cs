/*
 * Enumerations shared across the game; some are saved or sent by value or by name, so renaming or
 * reordering members changes stored data.
 */
using UnityEngine;

public enum Direction { NONE, LEFT, RIGHT, UP, DOWN }

// States before the RIGHT marker face left, the ones after it face right (see Chopper.setMoveTo).
public enum ChopperState { LANDED_LEFT, FLY_LEFT, FALL_LEFT, RIGHT, LANDED_RIGHT, FLY_RIGHT, FALL_RIGHT, RESPAWNING }

public enum LevelType { NORMAL, EXPERT }

/// <summary>
/// Its integer value is part of each saved stat key, so inserting a member shifts saved counts.
/// </summary>
public enum StatType { InAppsBoughtCount, ChopperBoughtCount, EndlessModeCount, DeadCountAtStage, DeadCountToCompleteStage, ResurrectionCount }

/// <summary>
/// Names double as Billing product ids; GameManager parses the text after the first four characters
/// as coins: BUY_40 gives 40, BUY_BIG_PACK gives 0.
/// </summary>
public enum InAppProduct { BUY_1, BUY_40, BUY_100, BUY_150, BUY_250, BUY_350, BUY_450, BUY_600, BUY_800, BUY_1000, BUY_BIG_PACK, BUY_CHOPPER_4, BUY_CHOPPER_6, BUY_CHOPPER_20, BUY_CHOPPER_30 }

// Indexes ChopperStats.valueSprites.
public enum ChopperStat { Speed = 0, Acceleration = 1, Deceleration = 2 }

public enum PlayerColor { RED, BLUE }

namespace Lipata {
	public enum GameState { MAIN_MENU, SELECT_CHAPTER, WAITING_FOR_START, COUNTING, PLAYING, WIN, LOST, SETTINGS, SHOP }

	public enum VideoState { WATCH_TO_SKIP, WATCH_TO_EARN_100 }

	public enum GameType { CHAPTER, ENDLESS }

	public enum AchievementId { ALL_CHOPPERS, LEVELS10, LEVELS20, LEVELS40, LEVELS52, ALL_3_STARS }
}
