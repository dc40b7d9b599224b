/*
 * Maps left and right steering to input. Each direction is active if any of three keyboard keys or
 * any of three Gametel buttons matches, with held, pressed and released states checked through
 * GetKey, GetKeyDown and GetKeyUp. The three overrides use the left set for Direction.LEFT and the
 * right set for any other value.
 */
using UnityEngine;

public class GametelInputHandler : InputHandler {
    public GametelInputHandler() {
    }

    protected bool leftHold() {
        // Left reads keys A, H and J plus the LEFT, DIAL_3 and DIAL_4 buttons; right reads D, L
        // and K plus RIGHT, DIAL_8 and DIAL_9.
        return Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.H) || Input.GetKey(KeyCode.J) || Gametel.GetKey(ButtonType.LEFT) || Gametel.GetKey(ButtonType.DIAL_3) || Gametel.GetKey(ButtonType.DIAL_4);
    }

    protected bool leftPressed() {
        return Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.H) || Input.GetKeyDown(KeyCode.J) || Gametel.GetKeyDown(ButtonType.LEFT) || Gametel.GetKeyDown(ButtonType.DIAL_3) || Gametel.GetKeyDown(ButtonType.DIAL_4);
    }

    protected bool rightHold() {
        return Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.L) || Input.GetKey(KeyCode.K) || Gametel.GetKey(ButtonType.RIGHT) || Gametel.GetKey(ButtonType.DIAL_8) || Gametel.GetKey(ButtonType.DIAL_9);
    }

    protected bool rightPressed() {
        return Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.L) || Input.GetKeyDown(KeyCode.K) || Gametel.GetKeyDown(ButtonType.RIGHT) || Gametel.GetKeyDown(ButtonType.DIAL_8) || Gametel.GetKeyDown(ButtonType.DIAL_9);
    }

    protected bool leftUp() {
        return Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.H) || Input.GetKeyUp(KeyCode.J) || Gametel.GetKeyUp(ButtonType.LEFT) || Gametel.GetKeyUp(ButtonType.DIAL_3) || Gametel.GetKeyUp(ButtonType.DIAL_4);
    }

    protected bool rightUp() {
        return Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.L) || Input.GetKeyUp(KeyCode.K) || Gametel.GetKeyUp(ButtonType.RIGHT) || Gametel.GetKeyUp(ButtonType.DIAL_8) || Gametel.GetKeyUp(ButtonType.DIAL_9);
    }

    public override bool directionHold(Direction dir) {
        if (dir == Direction.LEFT) {
            return leftHold();
        }
        // Any direction that is not LEFT falls through to the right set.
        return rightHold();
    }

    public override bool directionPressed(Direction dir) {
        if (dir == Direction.LEFT) {
            return leftPressed();
        }
        return rightPressed();
    }

    public override bool directionReleased(Direction dir) {
        if (dir == Direction.LEFT) {
            return leftUp();
        }
        return rightUp();
    }
}
