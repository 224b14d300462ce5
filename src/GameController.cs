using System.Collections.Generic;
using UnityEngine;

public class GameController {

	public static GameController instance;

	// Enough for four tiles with all eight arrows; an arrow not in use is parked off-screen.
	const int arrowCount = 32;
	static readonly Vector2 parked = new Vector2(1000f, 1000f);

	List<GUIImage> arrows = new List<GUIImage>();

	public GameController() {
		instance = this;
		for (int i = 0; i < arrowCount; i++)
			arrows.Add(new GUIImage("Textures/Interface/Gameplay/Arrow", 0, parked, new Vector2(1, 1)));
	}

	// A parked arrow, or null when all are in use.
	public GUIImage GetSpecialTileArrow() {
		foreach (GUIImage arrow in arrows)
			if (arrow.positionInMeters == parked)
				return arrow;
		return null;
	}
}
