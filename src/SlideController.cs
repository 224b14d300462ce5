// The sliding of the screen; a window makes a new one so the screen stays where it is while the window is open.
public class SlideController {

	public enum Mode { ReadOnly }

	public static SlideController instance;

	public float position, speed;
	public Mode mode;
	public int priority;

	public SlideController() {
		instance = this;
	}

	public SlideController(float _position, float _speed, Mode _mode, int _priority) {
		instance = this;
		position = _position;
		speed = _speed;
		mode = _mode;
		priority = _priority;
	}
}
