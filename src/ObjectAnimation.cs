using UnityEngine;

// The animation that a GUI object carries; it lives as long as the object does.
public class ObjectAnimation {

	public GameObject gameObject;
	public bool isPlaying;

	public ObjectAnimation(GameObject _gameObject, bool play) {
		gameObject = _gameObject;
		isPlaying = play;
	}

	public void Destroy() {
		isPlaying = false;
		gameObject = null;
	}
}
