using UnityEngine;

// An object of the game's GUI layer, a flat piece seen from the camera above: x is world x, y is world z,
// and the world height is GUIController.layer + layer, so a higher layer lies on top. Setting the layer sets the
// height; moving the object keeps it, so an object lifted above its layer stays lifted.
public class GUIObject {

	public const float pixelsPerMeter = 60f;

	public GameObject gameObject;
	public bool isClickable;
	public bool useScale;

	float _layer;
	float _rotation;
	string _textureName;
	float? _left, _top, _right, _bottom;

	// A size of (-1, -1) takes the texture's own size.
	protected void Make(GameObject _gameObject, string _texture, float _layer, Vector2 position, Vector2 size) {
		gameObject = _gameObject;
		if (_texture != null)
			textureName = _texture;
		layer = _layer;
		positionInMeters = position;
		if (size == new Vector2(-1, -1) && texture != null)
			size = new Vector2(texture.width / pixelsPerMeter, texture.height / pixelsPerMeter);
		sizeInMeters = size;
		GUIController.Add(gameObject, this);
	}

	public float layer {
		get { return _layer; }
		set {
			_layer = value;
			Vector3 pos = gameObject.transform.position;
			gameObject.transform.position = new Vector3(pos.x, GUIController.layer + value, pos.z);
		}
	}

	public Vector2 positionInMeters {
		get {
			Vector3 pos = gameObject.transform.position;
			return new Vector2(pos.x, pos.z);
		}
		set { gameObject.transform.position = new Vector3(value.x, gameObject.transform.position.y, value.y); }
	}

	public Vector2 sizeInMeters {
		get {
			Vector3 scale = gameObject.transform.localScale;
			return new Vector2(scale.x, scale.y);
		}
		set { gameObject.transform.localScale = new Vector3(value.x, value.y, 1); }
	}

	public float rotation {
		get { return _rotation; }
		set {
			_rotation = value;
			gameObject.transform.rotation = Quaternion.Euler(90, -value, 0);
		}
	}

	Material material {
		get { return gameObject.GetComponent<Renderer>().material; }
	}

	public Color color {
		get { return material.color; }
		set { material.color = value; }
	}

	public Texture texture {
		get { return material.mainTexture; }
		set { material.mainTexture = value; }
	}

	public string textureName {
		get { return _textureName; }
		set {
			_textureName = value;
			texture = ResourcesController.Load(value, true) as Texture;
		}
	}

	#region Pixel anchors
	// The pixel-anchored form: a size in pixels, and distances in pixels from the screen's edges.
	public Vector2 sizeInPixels {
		get { return sizeInMeters * pixelsPerMeter; }
		set { sizeInMeters = value * (1f / pixelsPerMeter); Anchor(); }
	}

	public float? left { get { return _left; } set { _left = value; Anchor(); } }
	public float? top { get { return _top; } set { _top = value; Anchor(); } }
	public float? right { get { return _right; } set { _right = value; Anchor(); } }
	public float? bottom { get { return _bottom; } set { _bottom = value; Anchor(); } }

	void Anchor() {
		Vector2 pos = positionInMeters;
		Vector2 half = sizeInMeters * 0.5f;
		float width = CameraController.widthInMeters / 2, height = CameraController.heightInMeters / 2;
		if (left != null) pos.x = left.Value / pixelsPerMeter - width + half.x;
		if (right != null) pos.x = width - right.Value / pixelsPerMeter - half.x;
		if (top != null) pos.y = height - top.Value / pixelsPerMeter - half.y;
		if (bottom != null) pos.y = bottom.Value / pixelsPerMeter - height + half.y;
		positionInMeters = pos + CameraController.cameraPosition;
	}
	#endregion

	public virtual void Destroy() {
		GUIController.Remove(gameObject, this);
		gameObject = null;
	}
}
