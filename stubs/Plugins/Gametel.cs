// Stand-in for the Gametel gamepad SDK: no pad is connected, so no button is ever down.
public enum ButtonType { LEFT, RIGHT, DIAL_3, DIAL_4, DIAL_8, DIAL_9 }

public static class Gametel {
	public static bool GetKey(ButtonType b) { return false; }
	public static bool GetKeyDown(ButtonType b) { return false; }
	public static bool GetKeyUp(ButtonType b) { return false; }
}
