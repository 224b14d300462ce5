/*
 * Takes a pooled image object on construction and returns it to the pool on Destroy, before
 * GUIObject unregisters it.
 */
using UnityEngine;

public class GUIImage : GUIObject {

	protected GUIImage() {
	}

	public GUIImage(string texture, float layer, Vector2 positionInMeters, Vector2 sizeInMeters, bool useScale = false) {
		Make(GamePullController.CreateImage(), texture, layer, positionInMeters, sizeInMeters);
		this.useScale = useScale;
	}

	public override void Destroy() {
		GamePullController.DestroyImage(gameObject);
		base.Destroy();
	}
}
