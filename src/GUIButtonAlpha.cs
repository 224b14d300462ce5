using UnityEngine;

// A button drawn with its colour's alpha.
public class GUIButtonAlpha : GUIButton {

	public GUIButtonAlpha(string texture, float layer, Vector2 positionInMeters, Vector2 sizeInMeters)
		: base(texture, layer, positionInMeters, sizeInMeters) {
	}
}
