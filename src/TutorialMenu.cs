/*
 * Shows a tutorial overlay that raises the given target objects by 50 in transform Y, dims the
 * screen behind them and shows a text panel that grows out of the camera position. Growth and
 * shrinking run as named fixed-update callbacks that change a shared scale factor, allSize, from 0
 * to 1 and back. objects, sizes and positions are parallel lists, and Scale reads them together by
 * index. Destroy restores the targets, calls onEnd, fades everything out, then destroys it and
 * calls onEnd2. The static instance points to the newest menu so Dismiss can close it from
 * anywhere.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialMenu{
	/// <summary>
	/// Set by each constructor and cleared at the start of Destroy, so Dismiss closes only a menu
	/// that is not already closing.
	/// </summary>
	public static TutorialMenu instance;

	/// <summary>
	/// Parallel lists: index i in each describes the same target. HighlightTargets refills them and
	/// LowlightTargets reads them to undo the lift.
	/// </summary>
	List<GUIObject> originalTargets = new List<GUIObject>();
	List<float> originalLayers = new List<float>();
	List<Vector3> originalPositions = new List<Vector3>();
	/// <summary>
	/// Kept index-aligned: sizes and positions hold full-scale values for the object at the same
	/// index, which Scale multiplies by the current factor.
	/// </summary>
	List<GUIObject> objects = new List<GUIObject>();
	List<Vector2> sizes = new List<Vector2>();
	List<Vector2> positions = new List<Vector2>();
	/// <summary>
	/// onEnd runs as soon as Destroy starts, after the targets are restored. onEnd2 runs once the
	/// fade-out has finished and everything is destroyed.
	/// </summary>
	Actions.VoidVoid onEnd;
	Actions.VoidVoid onEnd2;

	GUIObject black;
	float allSize = 0f;

	GUIObject textHolder;
	GUIText textText;

	float deltaLayer = 0f;

	/// <summary>
	/// Extremes of the lifted targets' Y from the latest highlight. The tap catcher is placed one
	/// unit above highestY.
	/// </summary>
	float highestY = 0f;
	float lowestY = 0f;

	public TutorialMenu(string id, GUIObject[] targets, string text, Actions.VoidVoid _onEnd = null, float deltaLayer = 0f, float textY = 12f, bool tapToDismiss = false, Actions.VoidVoid _onEnd2 = null){
		instance = this;

		onEnd = _onEnd;
		onEnd2 = _onEnd2;

		new SlideController(0f, 0f, SlideController.Mode.ReadOnly, 3);

		HighlightTargets(targets, deltaLayer);

		deltaLayer = 10f;

		this.deltaLayer = deltaLayer;

		// The backdrop is not in objects, so it is never scaled. Only its alpha changes, starting
		// at 0 and rising to at most 0.7.
		black = new GUIImageAlpha("Textures/Black", -1.1f + deltaLayer, new Vector2(0f, 0f), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters));
		black.color = new Color(1f, 1f, 1f, 0f);
		black.isClickable = true;

		Vector2 textPosition = new Vector2(0f, textY);

		textHolder = new GUIImage("Textures/Interface/Options/Panel", -0.6f + deltaLayer, textPosition, new Vector2(16f, 7f));
		objects.Add(textHolder);

		textText = new GUIText(text, -0.4f + deltaLayer, textPosition, new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter);
		textText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
		objects.Add(textText);

		// The nearly invisible catcher covers the screen at highestY + 1, above every lifted
		// target, and any tap on it closes the menu. With no targets, highestY keeps its previous
		// value, which starts at 0.
		if(tapToDismiss){
			GUIButtonAlpha blackbox = new GUIButtonAlpha("Textures/Black", -1.1f + deltaLayer + 20f, new Vector2(0f, 0f), new Vector2(CameraController.widthInMeters, CameraController.heightInMeters));
			blackbox.color = new Color(1f, 1f, 1f, 0.01f);
			blackbox.isClickable = true;
			blackbox.OnClick = delegate{
				this.Destroy();
			};

			objects.Add(blackbox);

			Vector3 pos = blackbox.gameObject.transform.position;
			blackbox.gameObject.transform.position = new Vector3(pos.x, highestY + 1f, pos.z);
		}

		// Runs after every object exists, so each recorded size and position lines up with its
		// object's index.
		foreach(GUIObject o in objects){
			sizes.Add(o.sizeInMeters);
			positions.Add(o.positionInMeters);
		}

		allSize = 0f;
		bool isScaled = false;
		// Scale(0) collapses everything onto the camera before the first frame. allSize rises by
		// delta*2, so growth takes 0.5 s of accumulated delta, for example 25 steps of 0.02. Once
		// clamped, scaling stops but allSize keeps rising, which is why the alpha is capped with
		// Min.
		Scale(0f);
		UpdateController.AddFixedUpdatable("TutorialMenu", delegate(float delta) {
			allSize += delta * 2f;

			if(!isScaled){
				if(allSize > 1f){
					allSize = 1f;
					isScaled = true;
				}
				Scale(allSize);
			}

			black.color = new Color(1f, 1f, 1f, Mathf.Min(allSize * 0.7f, 0.7f));
		});

		AnalyticsController.instance.ResetEvent("tutorial");
		AnalyticsController.instance.BuildEvent("tutorial", "tutorialId", id);
		AnalyticsController.instance.LogEvent("tutorial", null);
	}

	/// <summary>
	/// Each object gets its full size times the factor and its full offset times the factor plus
	/// the camera position. For example, offset (0,12) at factor 0.5 with the camera at (3,4) gives
	/// (3,10).
	/// </summary>
	void Scale(float allSizes){
		for (int i = 0; i < objects.Count; i++) {
			objects [i].sizeInMeters = sizes [i] * allSizes;
			objects [i].positionInMeters = (positions [i] * allSizes) + CameraController.cameraPosition;
		}
	}

	public static void Dismiss(){
		if(instance != null){
			instance.Destroy();
		}
	}

	void CreateShadow(Vector2 pos, Vector2 size, float split, float deltaLayer = 0f){
		float fullWidth = CameraController.widthInMeters;
		float fullHeight = CameraController.heightInMeters;
		
		float top = pos.y + size.y / 2f;

		Vector2 upSize = new Vector2(fullWidth, (fullHeight / 2f) - top);
		Vector2 upPos = new Vector2(0f, top + (upSize.y / 2f));
		GUIImageAlpha up = new GUIImageAlpha("Textures/Black", -1.1f + deltaLayer, upPos, upSize);
		up.color = new Color(1f, 1f, 1f, 0.5f);
		up.isClickable = true;

		float bottom = pos.y - size.y / 2f;

		Vector2 downSize = new Vector2(fullWidth, (fullHeight / 2f) + bottom);
		Vector2 downPos = new Vector2(0f, bottom  - (downSize.y / 2f));
		GUIImageAlpha down = new GUIImageAlpha("Textures/Black", -1.1f + deltaLayer, downPos, downSize);
		down.color = new Color(1f, 1f, 1f, 0.5f);
		down.isClickable = true;

		float left = pos.x - size.x / 2f;

		Vector2 leftSize = new Vector2(fullWidth / 2f + left, size.y);
		Vector2 leftPos = new Vector2(left - (leftSize.x / 2f), pos.y);
		GUIImageAlpha l = new GUIImageAlpha("Textures/Black", -1.1f + deltaLayer, leftPos, leftSize);
		l.color = new Color(1f, 1f, 1f, 0.5f);
		l.isClickable = true;

		float right = pos.x + size.x / 2f;

		Vector2 rightSize = new Vector2(fullWidth / 2f - right, size.y);
		Vector2 rightPos = new Vector2(right + (rightSize.x / 2f), pos.y);
		GUIImageAlpha r = new GUIImageAlpha("Textures/Black", -1.1f + deltaLayer, rightPos, rightSize);
		r.color = new Color(1f, 1f, 1f, 0.5f);
		r.isClickable = true;
	}

	/// <summary>
	/// Restoring must come first, because HighlightTargets clears the recorded originals of the
	/// previous targets.
	/// </summary>
	public void UpdateTutorial(string text, float textY, GUIObject[] targets){
		LowlightTargets();

		HighlightTargets(targets, deltaLayer);
		SetText(text, textY, deltaLayer);
	}
	/// <summary>
	/// Each entry is removed from sizes and positions before the object leaves objects, because
	/// IndexOf needs it still present. New entries are appended in the same order to keep the lists
	/// aligned.
	/// </summary>
	void SetText(string text, float textY = 12f, float deltaLayer = 0f){
		if(textHolder != null){
			if(objects.Contains(textHolder)){
				sizes.RemoveAt(objects.IndexOf(textHolder));
				positions.RemoveAt(objects.IndexOf(textHolder));
				objects.Remove(textHolder);
			}
			textHolder.Destroy();
		}

		if(textText != null){
			if(objects.Contains(textText)){
				sizes.RemoveAt(objects.IndexOf(textText));
				positions.RemoveAt(objects.IndexOf(textText));
				objects.Remove(textText);
			}
			textText.Destroy();
		}

		Vector2 textPosition = new Vector2(0f, textY);
		
		textHolder = new GUIImage("Textures/Interface/Options/Panel", -0.6f + this.deltaLayer, textPosition, new Vector2(16f, 7f));
		objects.Add(textHolder);
		sizes.Add(textHolder.sizeInMeters);
		positions.Add(textPosition);
		
		textText = new GUIText(text, -0.4f + this.deltaLayer, textPosition, new Vector2(0.2f, 0.2f), GUIText.FontName.Font5, false, TextAnchor.MiddleCenter);
		textText.textColor = new Color(0.19f, 0.21f, 0.21f, 1f);
		objects.Add(textText);
		sizes.Add(textText.sizeInMeters);
		positions.Add(textPosition);
		// The new text takes the menu's current scale, around the camera.
		Scale(Mathf.Min(allSize, 1f));
	}

	void HighlightTargets(GUIObject[] targets, float deltaLayer){
		originalLayers.Clear();
		originalTargets.Clear();
		originalPositions.Clear();
		foreach(GUIObject o in targets){
			originalTargets.Add(o);
			originalLayers.Add(o.layer);
			originalPositions.Add(o.gameObject.transform.position);
		}

		for(int i = 0; i < originalTargets.Count; i ++){
			// Every target is lifted by the same 50. The first target seeds both extremes before
			// they are compared.
			float moddedY = 50f;
			Vector3 pos = originalTargets[i].gameObject.transform.position;
			if(i == 0){
				highestY = pos.y + moddedY;
				lowestY = pos.y + moddedY;
			}

			originalTargets[i].gameObject.transform.position = new Vector3(pos.x, pos.y + moddedY, pos.z);

			if(pos.y + moddedY > highestY){
				highestY = pos.y + moddedY;
			}
			if(pos.y + moddedY < lowestY){
				lowestY = pos.y + moddedY;
			}
		}
	}
	void LowlightTargets(){
		for(int i = 0; i < originalTargets.Count; i ++){
			// Skips entries that were nulled or whose GameObject is already destroyed, because
			// Unity reports destroyed objects as null.
			if(originalTargets[i] == null){
				continue;
			}
			if(originalTargets[i].gameObject == null){
				continue;
			}
			originalTargets[i].layer = originalLayers[i];
			originalTargets[i].gameObject.transform.position = originalPositions[i];
		}
	}

	public void Destroy(){
		// allSize can exceed 1 after growing, so it is clamped first. This makes the fade start
		// from full size and last 0.5 s.
		allSize = Mathf.Min(allSize, 1f);
		Scale(allSize);
		// Taps during the fade land on the backdrop, so the tap catcher cannot close it twice.
		foreach(GUIObject o in objects){
			o.isClickable = false;
		}
		instance = null;
		LowlightTargets();
		if(onEnd != null){
			onEnd();
		}
		// The grow callback is removed first so it cannot push allSize back up during the fade.
		UpdateController.RemoveFixedUpdatable("TutorialMenu");
		UpdateController.AddFixedUpdatable("TutorialMenuDestroying", delegate(float delta) {
			allSize -= delta * 2f;

			// Destroys everything and removes its own callback, so this branch and onEnd2 run
			// once.
			if(allSize <= 0f){
				foreach(GUIObject o in objects){
					o.Destroy();
				}
				black.Destroy();
				UpdateController.RemoveFixedUpdatable("TutorialMenuDestroying");
				if(onEnd2 != null){
					onEnd2();
				}
			}else{
				Scale(allSize);
				black.color = new Color(1f, 1f, 1f, allSize * 0.7f);
			}
		});
	}
}
