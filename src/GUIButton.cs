using UnityEngine;

// A clickable image: GUIController calls OnButtonDown on a press, and OnClick then OnButtonUp on the release.
public class GUIButton : GUIImage {

	public Actions.VoidVoid OnClick;
	public Actions.VoidVoid OnButtonDown;
	public Actions.VoidVoid OnButtonUp;

	protected ObjectAnimation animation;

	// For kinds that build their own game object.
	public GUIButton(bool clickable) {
		isClickable = clickable;
	}

	public GUIButton(string texture, float layer, Vector2 positionInMeters, Vector2 sizeInMeters, bool useScale = false,
	                 Actions.VoidVoid onClick = null, Actions.VoidVoid onButtonDown = null, Actions.VoidVoid onButtonUp = null, ObjectAnimation _animation = null)
		: base(texture, layer, positionInMeters, sizeInMeters, useScale) {
		isClickable = true;
		OnClick = onClick;
		OnButtonDown = onButtonDown;
		OnButtonUp = onButtonUp;
		animation = _animation;
	}

	public override void Destroy() {
		if (animation != null) animation.Destroy();
		base.Destroy();
	}
}
