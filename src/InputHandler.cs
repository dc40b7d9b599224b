using UnityEngine;

/// <summary>
/// One input device; playerId 0 drives the player's chopper, 1 the opponent's.
/// </summary>
public abstract class InputHandler : MonoBehaviour {

	public int playerId = 0;

	public abstract bool directionHold(Direction dir);

	public abstract bool directionPressed(Direction dir);

	public abstract bool directionReleased(Direction dir);

	public bool anythingPressed() {
		return directionPressed(Direction.LEFT) || directionPressed(Direction.RIGHT);
	}
}
