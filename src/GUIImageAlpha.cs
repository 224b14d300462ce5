using UnityEngine;

// An image drawn with its colour's alpha, as the dark backdrops are.
public class GUIImageAlpha : GUIImage {

	public GUIImageAlpha(string texture, float layer, Vector2 positionInMeters, Vector2 sizeInMeters, bool useScale = false, bool isClickable = false)
		: base(texture, layer, positionInMeters, sizeInMeters, useScale) {
		this.isClickable = isClickable;
	}
}
