using System;
using System.Collections.Generic;
using UnityEngine;

// Keeps the GUI objects in view and hands them the taps.
public class GUIController {

	// The world height that GUI layers start from.
	public static float layer = -20f;

	public static Dictionary<GameObject, GUIObject> objects = new Dictionary<GameObject, GUIObject>();

	static GUIButton pressed;

	public static void Add(GameObject gameObject, GUIObject guiObject) {
		objects[gameObject] = guiObject;
	}

	public static void Remove(GameObject gameObject, GUIObject guiObject) {
		objects.Remove(gameObject);
	}

	// The topmost clickable object under the point: the highest in the world, the later one on a tie.
	static GUIObject Under(Vector2 point) {
		GUIObject top = null;
		foreach (GUIObject guiObject in objects.Values) {
			Vector3 pos = guiObject.gameObject.transform.position;
			Vector2 size = guiObject.sizeInMeters;
			if (!guiObject.isClickable || Math.Abs(point.x - pos.x) > size.x / 2 || Math.Abs(point.y - pos.z) > size.y / 2)
				continue;
			if (top == null || pos.y >= top.gameObject.transform.position.y)
				top = guiObject;
		}
		return top;
	}

	// A clickable image that is not a button takes the press, so nothing below it gets it.
	public static void Press(Vector2 point) {
		pressed = Under(point) as GUIButton;
		if (pressed != null && pressed.OnButtonDown != null)
			pressed.OnButtonDown();
	}

	public static void Release(Vector2 point) {
		GUIButton button = pressed;
		pressed = null;
		if (button == null || button.gameObject == null)
			return;
		if (Under(point) == button && button.OnClick != null)
			button.OnClick();
		if (button.gameObject != null && button.OnButtonUp != null)
			button.OnButtonUp();
	}
}
