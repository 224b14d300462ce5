/*
 * Holds a static instance, writes the preferences through PlayerPrefs.Save, and counts every
 * reachability state except NotReachable as having internet.
 */
using UnityEngine;

public class BackendController {

	public static BackendController instance;

	public BackendController() {
		instance = this;
	}

	public void SavePreferences() {
		PlayerPrefs.Save();
	}

	public static bool HasInternet() {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
