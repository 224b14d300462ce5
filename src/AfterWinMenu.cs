using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the end-of-level popup (stars, level, score, best word, and Share, Next and Replay
/// buttons). It grows out of the camera centre while a dark overlay fades in, and shrinks away
/// again in Destroy.
/// </summary>
public class AfterWinMenu {

	/// <summary>
	/// Points at the newest menu from the constructor onward; Destroy clears it as soon as closing
	/// starts, not when the shrink ends.
	/// </summary>
	public static AfterWinMenu	instance = null;
	List<GUIObject>				objects = new List<GUIObject>();
	/// <summary>
	/// Base sizes and positions, recorded once per entry of objects in the same order, so index i
	/// in all three lists refers to the same element; Scale multiplies these, never the current
	/// values.
	/// </summary>
	List<Vector2>				sizes = new List<Vector2>();
	List<Vector2>				positions = new List<Vector2>();
	/// <summary>
	/// onAny runs before Next or Replay acts. onEnd runs only from Destroy(true), so the buttons,
	/// which call Destroy(false), never trigger it.
	/// </summary>
	Actions.VoidVoid			onEnd = null;
	Actions.VoidVoid			onAny = null;
	float						allSize;
	/// <summary>
	/// Kept out of objects so Scale never resizes it; it covers the whole camera view and is
	/// clickable, so it takes taps meant for whatever lies beneath.
	/// </summary>
	GUIObject					black;

	public AfterWinMenu(int level, int stars, int score, int moves, string bestWord, Actions.VoidVoid _onAny = null, Actions.VoidVoid _onEnd = null, float deltaLayer = 0) {
		// After negation a positive argument raises every layer value, e.g. 0.5 moves the window
		// from -1.0 to -0.5.
		deltaLayer *= -1;

		instance = this;
		onAny = _onAny;
		onEnd = _onEnd;

		black = new GUIImageAlpha("Textures/Black", -1.1f - deltaLayer, new Vector2(0,0), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters), true);
		black.color = new Color( 1, 1, 1, 0);
		black.isClickable = true;

		objects.Add( new GUIImage("Textures/Interface/AfterWinMenu/Window", -1.0f - deltaLayer, new Vector2(0,0), new Vector2(-1,-1), true));

		GUIImage star;
		star				= new GUIImage("Textures/Interface/AfterWinMenu/StarEmpty", -0.99f - deltaLayer, new Vector2(-5.55f,6.60f), new Vector2(5,5));
		objects.Add(star);
		star.rotation		= -333.22f;
		star				= new GUIImage("Textures/Interface/AfterWinMenu/StarEmpty", -0.99f - deltaLayer, new Vector2(0,7.80f), new Vector2(5,5));
		objects.Add(star);
		star				= new GUIImage("Textures/Interface/AfterWinMenu/StarEmpty", -0.99f - deltaLayer, new Vector2(5.55f,6.60f), new Vector2(5,5));
		objects.Add(star);
		star.rotation		= -26.61f;

		// Filled stars sit at the empty stars' positions on a higher layer; with stars = 2 only
		// the left and middle ones are filled.
		if (stars > 0) {
			star				= new GUIImage("Textures/Interface/AfterWinMenu/Star", -0.90f - deltaLayer, new Vector2(-5.55f,6.60f), new Vector2(5,5));
			star.gameObject.transform.rotation = Quaternion.Euler( 90, 333.22f, 0);
			objects.Add(star);
		}
		if (stars > 1) {
			star				= new GUIImage("Textures/Interface/AfterWinMenu/Star", -0.90f - deltaLayer, new Vector2(0,7.80f), new Vector2(5,5));
			objects.Add(star);
		}
		if (stars > 2) {
			star				= new GUIImage("Textures/Interface/AfterWinMenu/Star", -0.90f - deltaLayer, new Vector2(5.55f,6.60f), new Vector2(5,5));
			star.gameObject.transform.rotation = Quaternion.Euler( 90, 26.61f, 0);
			objects.Add(star);
		}

		// Turns the per-world level index into a global number, e.g. location 1, 20 levels per
		// world, level 4 gives "25".
		var levelText = ( (int)Settings.location * Settings.GetNumLevelsPerWorld() + level + 1).ToString();
		GUIText text;
		text				= new GUIText("Level "+ levelText, -0.50f - deltaLayer, new Vector2(0,13.05f), new Vector2(0.4f,0.4f));
		objects.Add(text);

		text				= new GUIText(score.ToString(), -0.50f - deltaLayer, new Vector2(0, 0.90f), new Vector2(0.3f,0.3f));
		text.textColor		= new Color(0.19f,0.21f,0.21f,1);
		objects.Add(text);

		text				= new GUIText("Score ", -0.50f - deltaLayer, new Vector2(0, 3.75f), new Vector2(0.3f,0.3f));
		text.textColor		= new Color(0.19f,0.21f,0.21f,1);
		objects.Add(text);

		objects.Add( new GUIImage("Textures/Interface/Options/Panel"	, -0.99f - deltaLayer, new Vector2 (0, 1.0f), new Vector2(10f,3.5f), true));

		text				= new GUIText( "Best Word ", -0.50f - deltaLayer, new Vector2(0, -2.0f), new Vector2(0.3f,0.3f));
		text.textColor		= new Color(0.19f,0.21f,0.21f,1);
		objects.Add(text);

		text				= new GUIText( bestWord.ToUpper(), -0.50f - deltaLayer, new Vector2(0,-5.05f), new Vector2(0.3f,0.3f));
		text.textColor		= new Color(0.19f,0.21f,0.21f,1);
		objects.Add(text);

		objects.Add( new GUIImage("Textures/Interface/Options/Panel"	, -0.99f - deltaLayer, new Vector2 (0, -5), new Vector2(13f,4f), true));

		GUIButton next;
		next				= new GUIButton("Textures/Interface/Buttons/Next",  	-0.70f - deltaLayer, new Vector2( 5, -10), new Vector2(5,5));
		next.OnButtonDown	= () => {next.textureName = "Textures/Interface/Buttons/NextPushed"; };
		next.OnButtonUp		= () => {next.textureName = "Textures/Interface/Buttons/Next"; };
		// Destroy(false) comes before nextLevel, so the menu starts closing and skips onEnd before
		// the next level loads.
		next.OnClick		= () => {if (onAny != null) onAny(); Destroy(false); Settings.nextLevel(); };

		GUIButton replay	= new GUIButton("Textures/Interface/Buttons/Replay", -0.70f - deltaLayer, new Vector2( -0.15f, -9.8f), new Vector2(5,5));
		replay.OnButtonDown	= () => {replay.textureName = "Textures/Interface/Buttons/ReplayPushed"; };
		replay.OnButtonUp	= () => {replay.textureName = "Textures/Interface/Buttons/Replay"; };
		replay.OnClick		= () => {if (onAny != null) onAny(); Destroy(false); Settings.replayLevel(); };

		var share			= new GUIButton("Textures/Interface/Buttons/FBRoundButton",  	-0.7f - deltaLayer, new Vector2( -5, -9.8f), new Vector2(5,5));
		share.OnButtonDown	= () => {share.textureName = "Textures/Interface/Buttons/FBRoundButtonPushed"; };
		share.OnButtonUp	= () => {share.textureName = "Textures/Interface/Buttons/FBRoundButton"; };
		share.OnClick		= () => {
			// Without a connection an error popup is shown and nothing is shared; the share
			// callback ignores its result.
			if (!BackendController.HasInternet() ) {
				new MessagePopupMenu("Error", "Internet connection\nunavailable.", null, 10);
				return;
			}
			FacebookController.instance.Share(null, "Solve brain-twisting word puzzles!", "I completed Level " + levelText +" and earned " + score + " points! How many hidden words can you find?",
			(success) => {

			});
		};
		objects.Add(share);
		objects.Add(next);
		objects.Add(replay);

		// Base values are read here, before Scale(0) below overwrites the live sizes and
		// positions.
		foreach (var obj in objects) {
			sizes.Add(obj.sizeInMeters);
			positions.Add(obj.positionInMeters);
		}

		allSize = 0;
		bool isScaled = false;

		// Starts the menu at zero size at the camera position, so nothing shows before the first
		// tick.
		Scale(0);

		UpdateController.AddFixedUpdatable("AfterWinMenu", (float f) => {
			// Grows by twice the tick value, so full size is reached once the ticks add up to 0.5;
			// past that point only the overlay alpha is refreshed.
			allSize += f * 2.0f;
			if (!isScaled) {
				if (allSize > 1.0f) {
					allSize = 1;
					isScaled = true;
				}

				Scale(allSize);
			}

			// Overlay alpha follows the growth and stops at 0.7.
			black.color = new Color( 1, 1, 1, Mathf.Min(allSize * 0.7f, 0.7f) );
		});

		BackendController.instance.SavePreferences();
	}

	void Scale(float allSizes) {
		for( int i = 0; i < objects.Count; ++i) {
			// Positions are scaled about the camera position, e.g. the right star at (5.55, 6.60)
			// sits at (2.775, 3.30) from the camera when the scale factor is 0.5.
			objects[i].sizeInMeters = sizes[i] * allSizes;
			objects[i].positionInMeters = positions[i] * allSizes + CameraController.cameraPosition;
		}
	}

	public void Destroy(bool useOnEnd = true) {
		// Closing this menu also closes any open WinMenu.
		if (WinMenu.instance != null)
			WinMenu.instance.Destroy();

		// allSize keeps growing after the open animation ends, since the opening updatable raises it every tick.
		// Clamping to 1 makes the close start from full size at once rather than counting down
		// from a larger value.
		allSize = Mathf.Min(allSize, 1.0f);
		Scale(allSize);
		// Taps during the shrink land on the overlay, so Next or Replay cannot run a second time.
		foreach (var obj in objects) {
			obj.isClickable = false;
		}

		instance = null;
		if (onEnd != null)
			if (useOnEnd)
				onEnd();

		// The opening updatable is removed first, so it cannot keep raising allSize while the
		// closing one lowers it.
		UpdateController.RemoveFixedUpdatable("AfterWinMenu");

		UpdateController.AddFixedUpdatable("AfterWinMenuDestroying", (float f) => {
			allSize -= f * 2.0f;
			// Once the size reaches zero, every object and the overlay are destroyed and this
			// updatable removes itself; the return keeps Scale from running with a negative
			// factor.
			if (allSize <= 0) {
				foreach (var obj in objects) {
					obj.Destroy();
				}
				black.Destroy();

				UpdateController.RemoveFixedUpdatable("AfterWinMenuDestroying");
				return;
			}

			Scale(allSize);
			black.color = new Color( 1, 1, 1, allSize * 0.7f );
		});
	}
}
