/*
 * Shows a modal "New Achievement!" popup with a fading black backdrop, a spinning light, a window
 * with the achievement description and reward, and a Collect button. The constructor builds the
 * GUI objects and records each one's base size and camera-relative offset. A fixed-update callback
 * then grows all of them together about the camera position from scale 0 to 1. Collect calls
 * Destroy, which swaps that callback for one that shrinks everything back to 0, destroys it and
 * clears the static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievmentGotMenu {

	/// <summary>
	/// Set by the constructor and cleared near the start of Destroy, so it is non-null only while
	/// the popup is open and not yet closing.
	/// </summary>
	public static AchievmentGotMenu instance;

	List<GUIObject> objects = new List<GUIObject>();

	/// <summary>
	/// Parallel to objects by index; Scale multiplies these base values by the current scale
	/// factor.
	/// </summary>
	List<Vector2> sizes = new List<Vector2>();
	List<Vector2> positions = new List<Vector2>();

	Actions.VoidVoid onEnd;

	GUIObject black;

	float allSize;

	public AchievmentGotMenu(AchievmentController.Achievement achievment, Actions.VoidVoid _onEnd = null, float deltaLayer = 0) {

		// After negation every layer is shifted up by the caller's value, e.g. deltaLayer 0.5 puts
		// the backdrop at -0.7 and the window at -0.5.
		deltaLayer *= -1;

		string id = achievment.id;

		onEnd = _onEnd;

		instance = this;

		// The backdrop is not added to objects, so Scale never resizes it; it stays full-screen
		// and only its alpha changes.
		black = new GUIImageAlpha("Textures/Black", -1.2f - deltaLayer, 
		                          new Vector2(0, 0), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters), true);
		black.color = new Color(1, 1, 1, 0);
		black.isClickable = true;

		// Both sides use the larger screen dimension, so the image is square while it rotates.
		GUIImage light = new GUIImage("Textures/Interface/Light", -1.1f - deltaLayer, new Vector2(0, 0), new Vector2(Mathf.Max(CameraController.widthInMeters, CameraController.heightInMeters),
		                                                                                            Mathf.Max(CameraController.widthInMeters, CameraController.heightInMeters)), true);
		objects.Add(light);

		objects.Add(new GUIImage("Textures/Interface/Options/Window", -1 - deltaLayer, new Vector2(0, 0), new Vector2(-1, -1), true));
		objects.Add(new GUIText("New Achievement!", 0 - deltaLayer, new Vector2(0, 8.6f), new Vector2(0.27f, 0.27f), GUIText.FontName.Font5, true, TextAnchor.MiddleCenter));

		GUIText descriptionText = new GUIText(AchievmentController.GetAchievmentDescription(id), 0 - deltaLayer, new Vector2(0, 3.5f), new Vector2(0.16f, 0.16f), GUIText.FontName.Font5, true, TextAnchor.MiddleCenter);
		descriptionText.textColor = new Color(0.19f, 0.21f, 0.21f, 1);
		objects.Add(descriptionText);

		objects.Add(new GUIImage("Textures/Interface/Options/Panel", -0.9f - deltaLayer, new Vector2(0, 3.7f), new Vector2(11, 3.5f), true));

		objects.Add(new GUIImage("Textures/Interface/Achievments/Checked", -0.8f - deltaLayer, new Vector2(4.8f, 4.15f), new Vector2(3, 3), true));
		objects.Add(new GUIImage("Textures/Interface/Achievments/Got", -0.8f - deltaLayer, new Vector2(-5.7f, 3.7f), new Vector2(3, 3), true));

		objects.Add(new GUIImage("Textures/Interface/Options/Panel", -0.9f - deltaLayer, new Vector2(0, -2.3f), new Vector2(9, 4), true));

		objects.Add(new GUIImage("Textures/Interface/Achievments/Coin", -0.8f - deltaLayer, new Vector2(2.5f, -2.3f), new Vector2(3, 3), true));

		GUIText rewardLabel = new GUIText(Settings.GetText("Reward"), - 0.5f - deltaLayer, new Vector2(0, 0.3f), new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, true, TextAnchor.MiddleCenter);
		rewardLabel.textColor = new Color(0.19f, 0.21f, 0.21f, 1);
		objects.Add(rewardLabel);

		GUIText rewardText = new GUIText(AchievmentController.GetReward(id).ToString(), 0 - deltaLayer, new Vector2(-1.1f, -2.35f), new Vector2(0.4f, 0.4f), GUIText.FontName.Font6, true, TextAnchor.MiddleCenter);
		rewardText.textColor = new Color(0.19f, 0.21f, 0.21f, 1);
		objects.Add(rewardText);

		GUIText takeText = new GUIText("Collect", - 0.2f - deltaLayer, new Vector2(0, -7), new Vector2(0.4f, 0.4f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter);
		takeText.textColor = new Color(0.19f, 0.21f, 0.21f, 1);
		objects.Add(takeText);

		GUIButton take;

		objects.Add(take = new GUIButton("Textures/Interface/Buttons/GreenButton",  - 0.3f - deltaLayer, new Vector2(0, -7.15f), new Vector2(-1, -1), true,
		                      null, null, null, null));

		take.OnButtonDown = delegate {
			takeText.positionInMeters += new Vector2(0, -0.2f);
			take.textureName = "Textures/Interface/Buttons/GreenButtonPushed";
		};

		take.OnButtonUp = delegate {
			// Sets an absolute position instead of undoing the -0.2 offset, adding the camera
			// position because stored positions are camera-relative; this matches the layout only
			// at scale 1.
			takeText.positionInMeters = new Vector2(0, -7) + CameraController.cameraPosition;
			take.textureName = "Textures/Interface/Buttons/GreenButton";
		};

		take.OnClick = delegate {
			Destroy();
		};


		// Must run after every object is added, since Scale pairs objects[i] with sizes[i] and
		// positions[i].
		foreach (GUIObject g in objects) {
			sizes.Add(g.sizeInMeters);
			positions.Add(g.positionInMeters);
		}

		allSize = 0;

		bool isScaled = false;

		AudioController.instance.CreateAudio("sfx/Achievement", false, false);

		// Start collapsed to a point at the camera position so the window grows outward from the center.
		Scale (0);

		UpdateController.AddFixedUpdatable("AchievmentGotMenu", delegate(float f) {
			// allSize keeps rising after it is clamped once, so the backdrop alpha needs the Min
			// cap below.
			allSize += f * 2;

			if(!isScaled) {
				if(allSize > 1) {
					allSize = 1;
					isScaled = true;
				}

				Scale(allSize);
			}

			black.color = new Color(1, 1, 1, Mathf.Min(allSize * 0.7f, 0.7f));

			light.rotation += f * 12.4f;
		});
	}

	void Scale(float allSizes) {
		for(int i = 0; i < objects.Count; i++) {
			objects[i].sizeInMeters = sizes[i] * allSizes;
			objects[i].positionInMeters = positions[i] * allSizes + CameraController.cameraPosition;
		}
	}

	public void Destroy () {

		// Undoes the overshoot from the grow callback, e.g. allSize 3.4 becomes 1, so the shrink
		// starts at full size.
		allSize = Mathf.Min(allSize, 1);

		Scale(allSize);

		// Taps during the shrink land on the backdrop, so Collect cannot close the window twice.
		foreach (GUIObject g in objects) {
			g.isClickable = false;
		}

		// Cleared before onEnd runs, so the callback sees no open popup.
		instance = null;

		if (onEnd != null) {
			onEnd();
		}

		UpdateController.RemoveFixedUpdatable("AchievmentGotMenu");

		UpdateController.AddFixedUpdatable("AchievmentGotMenuDestroying", delegate(float f) {
			allSize -= f * 2;
			
			// With f steps of 0.1, shrinking from 1 takes five ticks before everything is
			// destroyed.
			if(allSize <= 0) {
				
				foreach(GUIObject g in objects) {
					g.Destroy();
				}

				black.Destroy();

				UpdateController.RemoveFixedUpdatable ("AchievmentGotMenuDestroying");

				return;
			}

			Scale(allSize);

			black.color = new Color(1, 1, 1, allSize * 0.7f);
		});
	}
}
