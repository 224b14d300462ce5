/*
 * Recycles game objects by kind string. Destroy deactivates an object and pushes it on that kind's
 * stack, making the stack on first use. Create pops the most recently freed object, or builds a
 * new one with a Renderer (plus a TextMesh for the Text kind). Either way, Create resets the
 * rotation to (90, 0, 0), the same as GUIObject's rotation 0, sets the scale to 1 and gives the
 * object a fresh material, so no colour or texture carries over. The object is then activated.
 */
using System.Collections.Generic;
using UnityEngine;

// The pool of game objects: a destroyed object is deactivated and handed out again by the next create of its kind.
public class GamePullController {

	static Dictionary<string, Stack<GameObject>> free = new Dictionary<string, Stack<GameObject>>();

	public static GameObject CreateLetter() { return Create("Letter"); }
	public static void DestroyLetter(GameObject letter) { Destroy("Letter", letter); }

	public static GameObject CreateImage() { return Create("Image"); }
	public static void DestroyImage(GameObject image) { Destroy("Image", image); }

	public static GameObject CreateText() { return Create("Text"); }
	public static void DestroyText(GameObject text) { Destroy("Text", text); }

	public static void DestroyCoolEffect(GameObject effect) { Destroy("CoolEffect", effect); }

	static GameObject Create(string kind) {
		Stack<GameObject> pool;
		GameObject gameObject;
		if (free.TryGetValue(kind, out pool) && pool.Count > 0) {
			gameObject = pool.Pop();
		} else {
			gameObject = new GameObject(kind);
			gameObject.AddComponent<Renderer>();
			if (kind == "Text")
				gameObject.AddComponent<TextMesh>();
		}
		// Position is not reset here; Make sets the height and ground position of each GUI object
		// it builds on.
		gameObject.transform.rotation = Quaternion.Euler(90, 0, 0);
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		gameObject.GetComponent<Renderer>().material = new Material();
		gameObject.SetActive(true);
		return gameObject;
	}

	static void Destroy(string kind, GameObject gameObject) {
		gameObject.SetActive(false);
		if (!free.ContainsKey(kind))
			free[kind] = new Stack<GameObject>();
		free[kind].Push(gameObject);
	}
}
