/*
 * Builds a modal settings window over a dimmed screen, with a first-action button, an optional
 * Facebook login button, a close button, and music and sound toggles. After every element is
 * added, each one's full-size size and position are recorded, and a fixed-update callback grows a
 * shared scale factor from 0 to 1. Destroy reverses this: it unsubscribes, disables clicks, calls
 * onEnd, and swaps in a shrink callback that destroys everything once the scale reaches 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class OptionsMenu{

	public static OptionsMenu instance;
	/// <summary>
	/// These three lists are parallel: sizes[i] and positions[i] are the full-scale values of
	/// objects[i], and Scale depends on their counts matching.
	/// </summary>
	private List<GUIObject> objects = new List<GUIObject>();
	private List<Vector2> sizes = new List<Vector2>();
	private List<Vector2> positions = new List<Vector2>();
	private Actions.VoidVoid onEnd;
	private GUIObject black;
	/// <summary>
	/// This scale factor (0 to 1) is shared by the grow and shrink callbacks and also sets the
	/// dimmer's alpha.
	/// </summary>
	private float allSize;
	
	public OptionsMenu(string firstAction, string secondAction, Actions.VoidVoid onFirstAction = null, Actions.VoidVoid _onEnd = null, float deltaLayer = 0f, bool isShort = false, bool isInGame = true){
		instance = this;
		onEnd = _onEnd;
		new SlideController();
		
		// The dimmer is not in objects, so it is never scaled; it covers the whole camera view and
		// starts fully transparent.
		black = new GUIImageAlpha("Textures/Black", -1.1f - deltaLayer, new Vector2(0, 0) + CameraController.cameraPosition, new Vector2(CameraController.widthInMeters, CameraController.heightInMeters), true);
		black.color = new Color(1,1,1,0);
		black.isClickable = true;

		objects.Add(new GUIImage("Textures/Interface/Options/Window", -1f - deltaLayer, new Vector2(0, 0), new Vector2(-1, -1), true));
		
		GUIText text = new GUIText("Settings", -0.4f - deltaLayer, new Vector2(0.0f, 8.7f), new Vector2(0.4f, 0.4f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter);
		objects.Add(text);

		// A first action whose text starts with "about", in any letter case, gets green textures;
		// any other gets red.
		string tex = !firstAction.ToLower().StartsWith("about") ? "Textures/Interface/Buttons/RedButton" : "Textures/Interface/Buttons/GreenButton";
		string texP = !firstAction.ToLower().StartsWith("about") ? "Textures/Interface/Buttons/RedButtonPushed" : "Textures/Interface/Buttons/GreenButtonPushed";
		GUIText authorsText = new GUIText(firstAction, -0.4f - deltaLayer, new Vector2(0f, -1f), new Vector2(0.4f, 0.4f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter);
		authorsText.textColor = new Color(0, 0, 0);
		objects.Add(authorsText);
		GUIButton authors = new GUIButton(tex, -0.6f - deltaLayer, new Vector2(0f, -1f), new Vector2(-1, -1), true);
		authors.OnButtonDown = delegate {
			authorsText.positionInMeters += new Vector2(0, -0.2f);
			authors.textureName = texP;
		};
		authors.OnButtonUp = delegate {
			// On release the label's full-scale position is written directly instead of undoing
			// the 0.2 offset, so repeated presses cannot make it drift.
			authorsText.positionInMeters = new Vector2(0f, -1f) + CameraController.cameraPosition;
			authors.textureName = tex;
		};
		authors.OnClick = delegate {
			if (onFirstAction != null)
				onFirstAction();
		};

		// This subscription is made even when no Facebook button is built; Destroy removes it.
		FacebookController.instance.LoginEvent += OnFacebookLogin;
		if (firstAction.ToLower().StartsWith("about") && facebookText == null) {
			// The label shows the login state at creation, and OnFacebookLogin refreshes it later.
			facebookText = new GUIText(FacebookController.instance.IsLoggedIn() ? "Logout" : "Login", 
                                       -0.4f - deltaLayer, 
                                       new Vector2(1f, 4.3f), new Vector2(0.3f, 0.3f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter);
			facebookText.textColor = new Color(1, 1, 1);
			objects.Add(facebookText);
			GUIButton facebook = new GUIButton("Textures/Interface/Buttons/FBButton", -0.6f - deltaLayer, new Vector2(0f, 4f), new Vector2(-1, -1), true);
			facebook.OnButtonDown = delegate {
				if (facebookText != null)
					facebookText.positionInMeters += new Vector2(0, -0.3f);
				facebook.textureName = "Textures/Interface/Buttons/FBButtonPushed";
			};
			facebook.OnButtonUp = delegate {
				if (facebookText != null)
					facebookText.positionInMeters = new Vector2(1f, 4.3f) + CameraController.cameraPosition;
				facebook.textureName = "Textures/Interface/Buttons/FBButton";
			};
			facebook.OnClick = delegate {
				// The internet check runs first, so no login or logout is attempted while offline.
				if (!BackendController.HasInternet()) {
					new MessagePopupMenu("Error", "Internet connection\nunavailable.");
				} else if (FacebookController.instance.IsLoggedIn()) {
					FacebookController.instance.CallFBLogout();
				} else {
					FacebookController.instance.CallFBLogin();
				}
			};
			objects.Add(facebook);
		}

		GUIButton back = new GUIButton("Textures/Interface/Buttons/exitButton", -0.7f - deltaLayer, new Vector2(8, 7f), new Vector2(2.5f, 2.5f), true);
		back.OnButtonDown = delegate {
			back.textureName = "Textures/Interface/Buttons/exitButtonPushed";
		};
		back.OnButtonUp = delegate {
			back.textureName = "Textures/Interface/Buttons/exitButton";
		};
		back.OnClick = delegate {
			Destroy();
		};

		objects.Add(authors);
		objects.Add(back);

		// Every handler reads Settings.music again, so once OnClick flips the flag, the next
		// texture change shows the new state.
		GUIButton music = new GUIButton("Textures/Interface/Buttons/Music" + (Settings.music ? "On" : "Off"), -0.4f - deltaLayer, new Vector2(-3.7f, -6.3f), new Vector2(6f, 6f), true);
		music.OnButtonDown = delegate {
			music.textureName = "Textures/Interface/Buttons/Music" + (Settings.music ? "On" : "Off") + "Pushed";
		};
		music.OnButtonUp = delegate {
			music.textureName = "Textures/Interface/Buttons/Music" + (Settings.music ? "On" : "Off");
		};
		music.OnClick = delegate {
			Settings.music = !Settings.music;
		};
		objects.Add(music);
		GUIButton sounds = new GUIButton("Textures/Interface/Buttons/Sound" + (Settings.sounds ? "On" : "Off"), -0.4f - deltaLayer, new Vector2(3.7f, -6.3f), new Vector2(6f, 6f), true);
		sounds.OnButtonDown = delegate {
			sounds.textureName = "Textures/Interface/Buttons/Sound" + (Settings.sounds ? "On" : "Off") + "Pushed";
		};
		sounds.OnButtonUp = delegate {
			sounds.textureName = "Textures/Interface/Buttons/Sound" + (Settings.sounds ? "On" : "Off");
		};
		sounds.OnClick = delegate {
			Settings.sounds = !Settings.sounds;
		};
		objects.Add(sounds);


		// The snapshot is taken before Scale(0), so it holds full-size values.
		foreach (GUIObject guiObject in objects){
			sizes.Add(guiObject.sizeInMeters);
			positions.Add(guiObject.positionInMeters);
		}

		allSize = 0f;
		bool isScaled = false;
		
		// This collapses every element onto the camera position before the first update.
		Scale(0);
		
		UpdateController.AddFixedUpdatable("OptionsMenu",
			delegate(float f){
				// allSize keeps growing even after isScaled is set. With f = 0.02, it passes 1
				// after 50 steps. Scaling then stops, and the dimmer's alpha stays capped at 0.7.
				allSize += f * 2;
				
				if (!isScaled){
					if (allSize > 1f) {
						allSize = 1f;
						isScaled = true;
					}
					
					Scale(allSize);
				}
				black.color = new Color(1, 1, 1, Mathf.Min(allSize * 0.7f, 0.7f));
			}
		);
	}

	private void Scale(float allSizes){
		for(int i = 0; i < objects.Count; i++){
			// Elements scale toward the camera position: a base position of (0, -1) at scale 0.5
			// becomes (0, -0.5) plus the camera position.
			objects[i].sizeInMeters = sizes[i] * allSizes;
			objects[i].positionInMeters = positions[i] * allSizes + CameraController.cameraPosition;
		}
	}

	/// <summary>
	/// Both language helpers return English whatever the argument.
	/// </summary>
	private Settings.Language NextLanguage(Settings.Language language) {
		return Settings.Language.English;
	}

	private Settings.Language PreviousLanguage(Settings.Language language) {
		return Settings.Language.English;
	}

	private GUIText facebookText;

	/// <summary>
	/// success and token are ignored; the label reads the current state from the controller.
	/// </summary>
	private void OnFacebookLogin(bool success, string token) {
		if (facebookText != null) {
			facebookText.text = FacebookController.instance.IsLoggedIn() ? "Logout" : "Login";
		}
	}

	public void Destroy(){
		FacebookController.instance.LoginEvent -= OnFacebookLogin;
		// The clamp is needed because allSize can exceed 1 after growth ends, and shrinking starts
		// from the clamped value.
		allSize = Mathf.Min(allSize, 1f);
		Scale(allSize);
		// Taps during the shrink land on the dimmer, so no button of the window runs twice.
		foreach (GUIObject guiObject in objects)
			guiObject.isClickable = false;
		// The instance is cleared and onEnd runs at once, before the shrink has finished.
		instance = null;
		if (onEnd != null)
			onEnd();

		// The grow callback is removed first; otherwise both callbacks would change allSize on
		// every step.
		UpdateController.RemoveFixedUpdatable("OptionsMenu");
		UpdateController.AddFixedUpdatable("OptionsMenuDestroying",
			delegate(float f){
				// Shrinking runs at the same rate as growing: from 1 with f = 0.02, it takes 50
				// steps.
				allSize -= f * 2;
				
				if (allSize <= 0f)
				{
					// Once the scale reaches 0 or below, every element and the dimmer are
					// destroyed, and the callback removes itself.
					foreach (GUIObject guiObject in objects)
						guiObject.Destroy();
				
					black.Destroy();

					UpdateController.RemoveFixedUpdatable("OptionsMenuDestroying");
				}
				else
				{
					Scale(allSize);
					black.color = new Color(1, 1, 1, allSize * 0.7f);
				}
			}
		);
		// The Facebook button handlers check for null, so they skip the label from here on.
		facebookText = null;
	}
}
