using System.Collections.Generic;
using UnityEngine;

// Loads from the Resources folder once and keeps what it loaded for the next call.
public class ResourcesController {

	static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

	public static Object Load(string path, bool warnIfMissing) {
		Object resource;
		if (!loaded.TryGetValue(path, out resource)) {
			resource = Resources.Load(path);
			if (resource != null)
				loaded[path] = resource;
			else if (warnIfMissing)
				Debug.LogWarning("Missing resource: " + path);
		}
		return resource;
	}

	public static Object LoadIgnore(string path) {
		return Load(path, false);
	}
}
