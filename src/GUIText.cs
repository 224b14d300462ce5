/*
 * Builds text from a pooled Text object's TextMesh, setting the text, anchor and white colour
 * before Make registers it. No texture name is passed, so Make leaves the material's texture
 * untouched. The text and textColor properties read and write the mesh directly. Destroy hands the
 * object back to the Text pool before GUIObject unregisters it.
 */
using UnityEngine;

// A line of text on the GUI layer; sizeInMeters is the size of its characters.
public class GUIText : GUIObject {

	public enum FontName { Font5, Font6 }

	public FontName font;

	public GUIText(string text, float layer, Vector2 positionInMeters, Vector2 sizeInMeters, FontName _font = FontName.Font5,
	               bool useScale = false, TextAnchor anchor = TextAnchor.MiddleCenter, bool isClickable = false) {
		GameObject textObject = GamePullController.CreateText();
		TextMesh mesh = textObject.GetComponent<TextMesh>();
		mesh.text = text;
		mesh.anchor = anchor;
		mesh.color = new Color(1, 1, 1, 1);
		Make(textObject, null, layer, positionInMeters, sizeInMeters);
		font = _font;
		this.useScale = useScale;
		this.isClickable = isClickable;
	}

	TextMesh mesh {
		get { return gameObject.GetComponent<TextMesh>(); }
	}

	public string text {
		get { return mesh.text; }
		set { mesh.text = value; }
	}

	public Color textColor {
		get { return mesh.color; }
		set { mesh.color = value; }
	}

	public override void Destroy() {
		GamePullController.DestroyText(gameObject);
		base.Destroy();
	}
}
