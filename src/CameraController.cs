using UnityEngine;

// The camera looks down on the GUI layer; it shows 32 meters from bottom to top.
public class CameraController {

	public static float heightInMeters = 32f;

	public static float widthInMeters {
		get { return heightInMeters * Screen.width / Screen.height; }
	}

	public static Vector2 cameraPosition = new Vector2(0, 0);
}
