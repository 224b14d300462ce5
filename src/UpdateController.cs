using System.Collections.Generic;
using UnityEngine;

// The class the engine starts: it makes the game's controllers, ticks the fixed updatables and hands taps to the GUI.
public class UpdateController : MonoBehaviour {

	static Dictionary<string, Actions.VoidFloat> fixedUpdatables = new Dictionary<string, Actions.VoidFloat>();

	void Awake() {
		// A new scene starts with none of the last one's windows.
		fixedUpdatables.Clear();
		GUIController.objects.Clear();

		new BackendController();
		new AudioController();
		new GameController();
		new AdsController();
	}

	// An existing key is replaced.
	public static void AddFixedUpdatable(string key, Actions.VoidFloat updatable) {
		fixedUpdatables[key] = updatable;
	}

	public static void RemoveFixedUpdatable(string key) {
		fixedUpdatables.Remove(key);
	}

	// An updatable may add or remove others, or itself, while the tick runs; one added now runs from the next tick.
	void FixedUpdate() {
		foreach (string key in new List<string>(fixedUpdatables.Keys)) {
			Actions.VoidFloat updatable;
			if (fixedUpdatables.TryGetValue(key, out updatable))
				updatable(Time.fixedDeltaTime);
		}
	}

	void Update() {
		if (Input.GetMouseButtonDown(0))
			GUIController.Press(ToMeters(Input.mousePosition));
		if (Input.GetMouseButtonUp(0))
			GUIController.Release(ToMeters(Input.mousePosition));
	}

	static Vector2 ToMeters(Vector3 pixels) {
		float metersPerPixel = CameraController.heightInMeters / Screen.height;
		return new Vector2(pixels.x - Screen.width / 2f, pixels.y - Screen.height / 2f) * metersPerPixel + CameraController.cameraPosition;
	}
}
