// The window shown when a level is won; the after-win window closes it.
public class WinMenu {

	public static WinMenu instance;

	public void Destroy() {
		instance = null;
	}
}
