/*
 * Sends game analytics to DeltaDNA and tracks play sessions across app pauses. Start picks the
 * live or dev key by IsLiveVersion, starts the SDK and runs OnForeground. OnForeground and
 * OnApplicationPause keep start, pause, session time and levels played in PlayerPrefs, and log a
 * "usage" event after a long absence. Named events are assembled in attributeHolder through
 * ResetEvent, BuildEvent and IncEventAttrib, and LogEvent merges them with caller attributes and
 * records them. The transaction methods build their events directly and bypass that store.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DeltaDNA;

public class AnalyticsController : MonoBehaviour {
	#region Entities
	public static AnalyticsController instance = null;

	/// <summary>
	/// Chooses the DeltaDNA key and logging level in Start.
	/// </summary>
	public static bool IsLiveVersion = true;
	public static string version = "1.0.6";

	private int sessionTime;
	private int startTime; 
	private int pauseTime; 
	private int levelsPlayed;
	private bool hasStarted = false;
	
	private string deltaDNAKeyDev = "DELTADNA_DEV_ENVIRONMENT_KEY";
	private string deltaDNAKeyLive = "DELTADNA_LIVE_ENVIRONMENT_KEY";
	
	#endregion
	
	#region Body
	
	/// <summary>
	/// Pending attributes per event name, kept until LogEvent records and clears them.
	/// </summary>
	Dictionary<string, Dictionary<string,object>> attributeHolder = new  Dictionary<string, Dictionary<string,object>>();
	
	#endregion
	
	#region Public
	
	public static string userId {
		get { return SystemInfo.deviceUniqueIdentifier; }
	}
	
	public static string platform {
		// Returns the fixed "Android" string whatever device runs the game.
		get { return "Android"; }
	}
	
	public static string os {
		get { return SystemInfo.operatingSystem; }
	}
	
	/// <summary>
	/// Whole seconds since the fixed UTC epoch built here; Convert.ToInt32 rounds the fractional
	/// total to the nearest second.
	/// </summary>
	public static int GetUTCSecondsSinceNotSoLongAgo() {
		return System.Convert.ToInt32(DateTime.UtcNow.Subtract(new DateTime(2015,1,1,0,0,0,DateTimeKind.Utc)).TotalSeconds);
	}
	
	#endregion

	#region Awake & Start
	private void Awake() {
		instance = this;
	}
	
	private void Start () {
		DDNA.Instance.SetLoggingLevel(IsLiveVersion ? DeltaDNA.Logger.Level.ERROR : DeltaDNA.Logger.Level.DEBUG);
		DDNA.Instance.ClientVersion = version;
		DDNA.Instance.StartSDK(
			IsLiveVersion ? deltaDNAKeyLive : deltaDNAKeyDev,
			"https://collect9525wrdqs.deltadna.net/collect/api",
			"https://engage9525wrdqs.deltadna.net",
			userId
		);
		// hasStarted is set only after this first call, so a resume event arriving before Start
		// does not run OnForeground early.
		OnForeground();
		
		hasStarted = true;
		
	}
	#endregion

	#region Update
	private void Update () {
	
	}
	#endregion

	#region On App Pause/Foreground
	private void OnForeground () {
		startTime = GetUTCSecondsSinceNotSoLongAgo();
		PlayerPrefs.SetInt("AnalyticsStartTime", startTime);
		// With no stored pause time the gap is 0, so the first launch logs no usage event.
		pauseTime = PlayerPrefs.GetInt("AnalyticsPauseTime", startTime);
		
		levelsPlayed = PlayerPrefs.GetInt("AnalyticsLevelsPlayed", 0);
		sessionTime = PlayerPrefs.GetInt("AnalyticsSessionTime", 0);
		// More than five minutes away ends the session. For example, pausing at 1000 and resuming
		// at 1400 gives 400 > 300, so the accumulated time is logged and reset.
		if (startTime - pauseTime > 5 * 60) {
			ResetEvent("usage");
			BuildEvent("usage", "totalTime", sessionTime);
			BuildEvent("usage", "levelsPlayed", levelsPlayed);
			LogEvent("usage");
			
			sessionTime = 0;				
			PlayerPrefs.SetInt("AnalyticsSessionTime", sessionTime);
		}
		
		PlayerPrefs.Save();
	}
	
	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			pauseTime = GetUTCSecondsSinceNotSoLongAgo();
			PlayerPrefs.SetInt("AnalyticsPauseTime", pauseTime);
			
			// Adds the time since the last foreground; start 1000 and pause at 1600 add 600.
			sessionTime += pauseTime - startTime;
			PlayerPrefs.SetInt("AnalyticsSessionTime", sessionTime);
			BackendController.instance.SavePreferences();
		} else {
			if (hasStarted) {
				OnForeground();
			}
		}
	}
	#endregion
	
	#region LogEvent
	/// <summary>
	/// Reuses the existing bag if there is one, and stamps deltaTime with the current time so
	/// LogEvent can turn it into elapsed seconds.
	/// </summary>
	public void ResetEvent (string name) {
		if (attributeHolder.ContainsKey(name)) {
			attributeHolder[name].Clear();
		} else {
			attributeHolder[name] = new Dictionary<string, object>();
		}
		attributeHolder[name]["deltaTime"] = GetUTCSecondsSinceNotSoLongAgo();
	}

	public void LogTransaction (int spent, string product, string type, int received) {
		
		GameEvent e = new GameEvent("transaction")
			.AddParam("transactionName", "Coins Spent")
				.AddParam("transactionType", "PURCHASE")
				.AddParam("productsReceived", new Product()
				          .AddItem(product, type, received))
					.AddParam("productsSpent", new Product()
					          .AddVirtualCurrency("Coins", "PREMIUM", spent));
		DDNA.Instance.RecordEvent(e);

	}

	/// <summary>
	/// The receipt and signature are read from IAPController's static fields at the moment of
	/// logging.
	/// </summary>
	public void LogCoinPurchase (string sku, int received, int paid) {

		GameEvent e = new GameEvent("transaction")
			.AddParam("transactionName", sku)
				.AddParam("transactionType", "PURCHASE")
				.AddParam("transactionServer", "GOOGLE")
					.AddParam("transactionReceipt", IAPController.s_lastPurchaseReceipt)
					.AddParam("transactionReceiptSignature", IAPController.s_lastPurchaseSignature)
						.AddParam("productsReceived", new Product()
						          .AddVirtualCurrency("Coins", "PREMIUM", received))
						.AddParam("productsSpent", new Product()
						          .SetRealCurrency("USD", paid));
		DDNA.Instance.RecordEvent(e);
		
	}
	
	public void LogRemoveAdsPurchase(string sku, int paid) {
		
		GameEvent e = new GameEvent("transaction")
			.AddParam("transactionName", sku)
				.AddParam("transactionType", "PURCHASE")
				.AddParam("transactionServer", "GOOGLE")
					.AddParam("transactionReceipt", IAPController.s_lastPurchaseReceipt)
					.AddParam("transactionReceiptSignature", IAPController.s_lastPurchaseSignature)
						.AddParam("productsReceived", new Product()
						          .AddItem("RemoveAds", "NonConsumable", 1))
						.AddParam("productsSpent", new Product()
						          .SetRealCurrency("USD", paid));
		DDNA.Instance.RecordEvent(e);
		
	}
	
	/// <summary>
	/// Creates the bag on first use; writing the same key again overwrites its value.
	/// </summary>
	public void BuildEvent (string name, string key, object value) {
		if (!attributeHolder.ContainsKey(name)) {
			attributeHolder[name] = new  Dictionary<string, object>();
		}
		attributeHolder[name][key] = value;
	}

	public void IncEventAttrib(string name, string key, int increment) {
		if (!attributeHolder.ContainsKey(name)) {
			attributeHolder[name] = new  Dictionary<string, object>();
		}
		if (!attributeHolder[name].ContainsKey(key)) {
			attributeHolder[name][key] = 0;
		}
		// The stored value must be a boxed int, or this cast throws.
		int value = (int)attributeHolder[name][key];
		attributeHolder[name][key] = value + increment;
	}

	public void LogEvent (string name, Dictionary<string,object> attributes = null) {

		if (attributes == null) {
			attributes = new Dictionary<string,object>();
		}
		
		if (attributeHolder.ContainsKey(name)) {
			// Stored attributes are copied after the caller's, so they win on a shared key.
			foreach (KeyValuePair<string, object> kv in attributeHolder[name]) {
				if (kv.Key.Equals("deltaTime")) {
					// Converts the stamp into elapsed seconds; reset at 500 and logged at 530
					// gives 30.
					attributes["deltaTime"] = GetUTCSecondsSinceNotSoLongAgo() - (int)attributeHolder[name]["deltaTime"];
				} else {
					attributes[kv.Key] = kv.Value;
				}
			}
		}
		
		// Every "level" event raises the stored levels-played count. It records the level id as
		// the highest level only when levelWon is true and the id is above the stored one.
		if (name.Equals("level")) {
			levelsPlayed = PlayerPrefs.GetInt("AnalyticsLevelsPlayed", 0);
			levelsPlayed += 1;
			PlayerPrefs.SetInt("AnalyticsLevelsPlayed", levelsPlayed);
			
			if (attributes.ContainsKey("levelWon") && attributes.ContainsKey("levelId")) {
				// A value that is not a bool becomes null and is then treated as a loss.
				bool? won = attributes["levelWon"] as bool?;
				if (!won.HasValue) {
					won = false;
				}
				int? levelId = attributes["levelId"] as int?;
				
				if (won == true && levelId.HasValue) {
					PlayerPrefs.SetInt("AnalyticsHighestLevel", Math.Max(levelId.Value, PlayerPrefs.GetInt("AnalyticsHighestLevel", 0)));
				}
			}
			
		}
		
		// Set last, so these two override any same-named attribute.
		attributes["facebookId"] = FacebookController.instance.GetUserId();
		attributes["playerLevel"] = PlayerPrefs.GetInt("AnalyticsHighestLevel", 0);
		
		if (DDNA.Instance != null) {
			GameEvent eventBody = new GameEvent(name);
			foreach (KeyValuePair<string, object> kv in attributes) {
				eventBody.AddParam(kv.Key, kv.Value);
			}
			DDNA.Instance.RecordEvent(eventBody);
			
			// The bag is cleared only after a successful record, so with no SDK instance its
			// attributes carry over to the next LogEvent.
			if (attributeHolder.ContainsKey(name)) {
				attributeHolder[name].Clear();
			}
		}
	}
	
	#endregion

}
