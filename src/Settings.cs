using UnityEngine;

// The player's settings and progress, kept in PlayerPrefs.
public class Settings {

	public enum Language { English, Russian }

	public static Language language = Language.English;

	// Moves that a bought continue gives.
	public static int buyMovesAward = 5;

	public static int money {
		get { return PlayerPrefs.GetInt("Money", 0); }
		set { PlayerPrefs.SetInt("Money", value); }
	}

	public static bool music {
		get { return PlayerPrefs.GetInt("Music", 1) == 1; }
		set {
			PlayerPrefs.SetInt("Music", value ? 1 : 0);
			if (value) AudioController.instance.UnMuteMusic();
			else AudioController.instance.MuteMusic();
		}
	}

	public static bool sounds {
		get { return PlayerPrefs.GetInt("Sounds", 1) == 1; }
		set {
			PlayerPrefs.SetInt("Sounds", value ? 1 : 0);
			if (value) AudioController.instance.UnMuteSounds();
			else AudioController.instance.MuteSounds();
		}
	}

	// The world the player is in, and the level within it.
	public static int location {
		get { return PlayerPrefs.GetInt("Location", 0); }
		set { PlayerPrefs.SetInt("Location", value); }
	}

	public static int level {
		get { return PlayerPrefs.GetInt("Level", 0); }
		set { PlayerPrefs.SetInt("Level", value); }
	}

	public static int GetNumLevelsPerWorld() {
		return 20;
	}

	// After a world's last level the next location starts at its first level.
	public static void nextLevel() {
		level++;
		if (level >= GetNumLevelsPerWorld()) {
			level = 0;
			location++;
		}
		Application.LoadLevel("Game");
	}

	public static void replayLevel() {
		Application.LoadLevel("Game");
	}

	// Texts/<language>.txt holds a key=text line for each text.
	public static string GetText(string key) {
		TextAsset texts = ResourcesController.Load("Texts/" + language, true) as TextAsset;
		foreach (string line in texts.text.Split('\n')) {
			if (line.StartsWith(key + "="))
				return line.Substring(key.Length + 1).TrimEnd('\r');
		}
		return key;
	}

	public static int GetSkillCount(string name) {
		return PlayerPrefs.GetInt(name, 0);
	}

	public static void AddSkillCount(string name, int count) {
		PlayerPrefs.SetInt(name, GetSkillCount(name) + count);
	}
}
