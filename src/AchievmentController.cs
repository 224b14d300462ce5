/*
 * Looks achievements up by id, splitting each resource line on "|" into id, description and
 * reward.
 */
using UnityEngine;

// The achievements, from Achievements.txt: an id|description|reward line for each.
public class AchievmentController {

	public class Achievement {
		public string id;
	}

	static string[] Find(string id) {
		TextAsset data = ResourcesController.Load("Achievements", true) as TextAsset;
		foreach (string line in data.text.Split('\n')) {
			// The trailing carriage return is trimmed so files with CRLF line endings still match,
			// and the reward field parses.
			string[] fields = line.TrimEnd('\r').Split('|');
			if (fields[0] == id)
				return fields;
		}
		return null;
	}

	public static string GetAchievmentDescription(string id) {
		return Find(id)[1];
	}

	public static int GetReward(string id) {
		return int.Parse(Find(id)[2]);
	}
}
