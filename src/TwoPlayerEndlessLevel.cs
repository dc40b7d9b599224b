using UnityEngine;

/// <summary>
/// An endless race of two choppers starting side by side on the first pad, sideOffset from its
/// spawn point: the host's own chopper on the left, the other on the right facing left.
/// </summary>
public class TwoPlayerEndlessLevel : EndlessChopperLevel {

	public float sideOffset = 0.5f;

	protected bool playerOnLeft;
	protected Chopper opponentChopper;

	/// <summary>
	/// Called before init; the choppers are placed when init places the player's.
	/// </summary>
	public void setPlayerOnLeft(bool host, Chopper opponent, GameEngine engine) {
		playerOnLeft = host;
		opponentChopper = opponent;
		gameEngine = engine;
	}

	protected override void initChopper(Chopper chop) {
		base.initChopper(chop);
		Vector3 side = new Vector3(playerOnLeft ? -sideOffset : sideOffset, 0f, 0f);
		chop.setPosition(initialLanding.chopperSpawnPoint.position + side);
		opponentChopper.transform.parent = initialLanding.transform;
		opponentChopper.init(this);
		opponentChopper.setPosition(initialLanding.chopperSpawnPoint.position - side);
		if (playerOnLeft) {
			opponentChopper.setModelScale(Direction.LEFT, false);
		} else {
			chop.setModelScale(Direction.LEFT, false);
		}
	}
}
