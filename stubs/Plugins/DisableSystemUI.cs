// Stand-in for the Android helper that hides the navigation bar; there is no such bar here.
public class DisableSystemUI {
	public static void DisableNavUI() { }
}
