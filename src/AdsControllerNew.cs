using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Advertisements;
using ChartboostSDK;
using GoogleMobileAds.Api;

/// <summary>
/// Rotates interstitials and rewarded videos across providers using a remote list. Every show entry
/// point settles its onEnd callback with an int: the reward or 1 on success, 0 otherwise.
/// </summary>
public class AdsControllerNew : MonoBehaviour {
	#region Singleton

	public static AdsControllerNew instance = null;

	#endregion

	private const int COINS_PER_VIDEO = 10;
	/// <summary>
	/// 14400 seconds is a four-hour window for the second-chance video count.
	/// </summary>
	private const int SECOND_CHANCE_TIME = 14400;
	private const int MAX_SECOND_CHANCE_VIDEOS = 4;

	[SerializeField]
	private string unityAndroidGameId = "UNITY_ANDROID_GAME_ID";
	[SerializeField]
	private string unityIosGameId = "UNITY_IOS_GAME_ID";

	private bool testMode = true;

	private int UnityAdsResultReward = 0;
	private Actions.VoidInt UnityAdsResultOnEnd = null;

	private Actions.VoidInt chartboostInterstitialOnEnd = null;
	private int chartboostInterstitialValue = 0;

	private Actions.VoidInt chartboostRewardedVideoOnEnd = null;
	private int chartboostRewardedVideoValue = 0;

	private GoogleMobileAds.Api.InterstitialAd adMobInterstitial = null;
	private GoogleMobileAds.Api.BannerView adMobBannerView = null;
	private Actions.VoidInt adMobInterstitialOnEnd = null;

	/// <summary>
	/// Defaults used until UpdateServices replaces them from the remote list.
	/// </summary>
	private string[] interstitialServices = new string[2] { "chartboost", "admob" };
	private string[] videoServices = new string[1] { "chartboost" };

	private int interstitialService = 0;
	private int videoService = 0;

	public string adConfigURL = "https://builds.example/wordquestadconfig.txt";

	public AdsControllerNew() {}
	private void Awake() {
		instance = this;
	}

	void Start () {
		string appId = null;

#if UNITY_IOS
		appId = unityIosGameId;
#else
		appId = unityAndroidGameId;
#endif

		// Unity Ads runs in test mode for any build not flagged as live.
		testMode = !AnalyticsController.IsLiveVersion;

		// Initialize the Unity Ads service if supported
		if (Advertisement.isSupported && !Advertisement.isInitialized) {
			Advertisement.Initialize (appId, testMode);
		}

		// The remote list arrives later, so shows made before it lands use the default arrays.
		StartCoroutine (UpdateServices ());
		
		ChartboostSetup ();
		AdMobSetup ();
		
	}

	#region Body

	public bool AdsEnabled() {
		return PlayerPrefs.GetInt("AdsDisabled", 0) == 0;
	}

	/// <summary>
	/// The flag is stored in PlayerPrefs, so AdsEnabled stays false across launches. Only the
	/// banner is hidden; interstitials check the flag on each call.
	/// </summary>
	public void DisableAds() {
		PlayerPrefs.SetInt("AdsDisabled", 1);
		HideBanner();
		BackendController.instance.SavePreferences();
	}

	#region Unity

	private bool IsUnitySupportedAndReady() {
		return 
			Advertisement.isSupported && 
			Advertisement.isInitialized && 
			Advertisement.IsReady ();
	}

	/// <summary>
	/// Settles onEnd with 0 if Unity Ads is unsupported or not ready within about two seconds.
	/// Otherwise the reward arrives later through UnityAdsResultCallback.
	/// </summary>
	private IEnumerator UnityShowRewardedVideoTask(int reward, Actions.VoidInt onEnd) {
		if (!Advertisement.isSupported) {
			UnityEngine.Debug.Log("(Unity) Ads not supported.");
			if(onEnd != null) {
				onEnd(0);
			}
			yield break;
		}

		// Give it up to 2 seconds to initialize and be ready
		float t = 0f;
		// Polls every 0.1 s, so it gives up after roughly twenty polls.
		while(!Advertisement.isInitialized || !Advertisement.IsReady()) {
			yield return new WaitForSeconds(0.1f);
			t += 0.1f;

			if (t > 2f) {
				AnalyticsController.instance.ResetEvent("adVideo");
				AnalyticsController.instance.BuildEvent("adVideo", "provider", "unity");
				AnalyticsController.instance.BuildEvent("adVideo", "success", false);
				AnalyticsController.instance.BuildEvent("adVideo", "rewardable", false);
				AnalyticsController.instance.LogEvent("adVideo");

				if(onEnd != null) {
					onEnd(0);
				}
				yield break;
			}
		}

		// Audio is muted only after readiness is confirmed, so the early exits need not restore
		// it.
		AudioController.instance.MuteMusic();
		AudioController.instance.MuteSounds();

		UnityAdsResultOnEnd = onEnd;
		UnityAdsResultReward = reward;
		ShowOptions options = new ShowOptions();
		options.resultCallback += UnityAdsResultCallback;
		Advertisement.Show ("video", options);
	}

	/// <summary>
	/// A skipped video counts as success but pays 0; only Finished pays the stored reward. Audio
	/// comes back only for channels the player has left on.
	/// </summary>
	private void UnityAdsResultCallback(ShowResult result) {
		if(Settings.music == true) {
			AudioController.instance.UnMuteMusic();
		} 
		if(Settings.sounds == true) {
			AudioController.instance.UnMuteSounds();
		}
		AnalyticsController.instance.ResetEvent("adVideo");
		AnalyticsController.instance.BuildEvent("adVideo", "provider", "unity");
		AnalyticsController.instance.BuildEvent("adVideo", "success", (result != ShowResult.Failed));
		AnalyticsController.instance.BuildEvent("adVideo", "rewardable", (result == ShowResult.Finished));
		AnalyticsController.instance.LogEvent("adVideo");

		int reward = 0;
		if (result == ShowResult.Finished) {
			reward = UnityAdsResultReward;
		} 
		if (UnityAdsResultOnEnd != null) {
			UnityAdsResultOnEnd(reward);
			// Cleared after the call so a repeated result event cannot pay twice.
			UnityAdsResultOnEnd = null;
		}
	}

	#endregion

	#region Chartboost

	/// <summary>
	/// Handlers are added with +=, so calling this more than once would invoke each handler once
	/// per call.
	/// </summary>
	private void ChartboostSetup() {
		// Carga de ads para primera vez
		
		if (!Chartboost.hasInterstitial(CBLocation.Default)) {
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
		
		if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
			Chartboost.cacheRewardedVideo(CBLocation.Default);
		}

		Chartboost.didCloseInterstitial += Chartboost_didCloseInterstitial;
		Chartboost.didDismissInterstitial += Chartboost_didDismissInterstitial;
		Chartboost.didFailToLoadInterstitial += Chartboost_didFailToLoadInterstitial;
		Chartboost.didDisplayInterstitial += Chartboost_didDisplayInterstitial;
		Chartboost.didClickInterstitial += Chartboost_didClickInterstitial;

		Chartboost.didClickRewardedVideo += Chartboost_didClickRewardedVideo;
		Chartboost.didCloseRewardedVideo += Chartboost_didCloseRewardedVideo;
		Chartboost.didCompleteRewardedVideo += Chartboost_didCompleteRewardedVideo;
		Chartboost.didDismissRewardedVideo += Chartboost_didDismissRewardedVideo;
		Chartboost.didDisplayRewardedVideo += Chartboost_didDisplayRewardedVideo;
		Chartboost.didFailToLoadRewardedVideo += Chartboost_didFailToLoadRewardedVideo;
	}

	void Chartboost_didClickInterstitial (CBLocation obj)
	{
	}
	
	void Chartboost_didFailToLoadInterstitial (CBLocation arg1, CBImpressionError arg2)
	{
		AnalyticsController.instance.ResetEvent("adInterstitial");
		AnalyticsController.instance.BuildEvent("adInterstitial", "provider", "chartboost");
		AnalyticsController.instance.BuildEvent("adInterstitial", "success", false);
		AnalyticsController.instance.LogEvent("adInterstitial");
		
		// A load failure settles a pending Chartboost interstitial with 0; a display settles it
		// with chartboostInterstitialValue.
		if (chartboostInterstitialOnEnd != null) {
			chartboostInterstitialOnEnd(0);
			chartboostInterstitialOnEnd = null;
		}
	}
	
	void Chartboost_didDismissInterstitial (CBLocation obj)
	{
	}
	
	void Chartboost_didCloseInterstitial (CBLocation obj)
	{
	}
	
	void Chartboost_didDisplayInterstitial (CBLocation obj)
	{
		AnalyticsController.instance.ResetEvent("adInterstitial");
		AnalyticsController.instance.BuildEvent("adInterstitial", "provider", "chartboost");
		AnalyticsController.instance.BuildEvent("adInterstitial", "success", true);
		AnalyticsController.instance.LogEvent("adInterstitial");

		if (chartboostInterstitialOnEnd != null) {
			chartboostInterstitialOnEnd(chartboostInterstitialValue);
			chartboostInterstitialOnEnd = null;
		}
	}
	
	void Chartboost_didFailToLoadRewardedVideo (CBLocation arg1, CBImpressionError arg2)
	{
		AnalyticsController.instance.ResetEvent("adVideo");
		AnalyticsController.instance.BuildEvent("adVideo", "provider", "chartboost");
		AnalyticsController.instance.BuildEvent("adVideo", "success", false);
		AnalyticsController.instance.LogEvent("adVideo");

		if(Settings.music == true) {
			AudioController.instance.UnMuteMusic();
		} 
		if(Settings.sounds == true) {
			AudioController.instance.UnMuteSounds();
		}
		if (chartboostRewardedVideoOnEnd != null) {
			chartboostRewardedVideoOnEnd(0);
			chartboostRewardedVideoOnEnd = null;
		}
	}
	
	void Chartboost_didDisplayRewardedVideo (CBLocation obj)
	{
	}
	
	void Chartboost_didDismissRewardedVideo (CBLocation obj)
	{
	}
	
	/// <summary>
	/// Complete, close and load failure all settle the same pending callback. Whichever arrives
	/// first gets it and nulls it, so the others find nothing to pay.
	/// </summary>
	void Chartboost_didCompleteRewardedVideo (CBLocation arg1, int arg2)
	{
		AnalyticsController.instance.ResetEvent("adVideo");
		AnalyticsController.instance.BuildEvent("adVideo", "provider", "chartboost");
		AnalyticsController.instance.BuildEvent("adVideo", "rewardable", true);
		AnalyticsController.instance.BuildEvent("adVideo", "success", true);
		AnalyticsController.instance.LogEvent("adVideo");

		if(Settings.music == true) {
			AudioController.instance.UnMuteMusic();
		} 
		if(Settings.sounds == true) {
			AudioController.instance.UnMuteSounds();
		}
		if (chartboostRewardedVideoOnEnd != null) {
			chartboostRewardedVideoOnEnd(chartboostRewardedVideoValue);
			chartboostRewardedVideoOnEnd = null;
		}

	}
	
	/// <summary>
	/// Closing pays 0 and logs the video as not rewardable.
	/// </summary>
	void Chartboost_didCloseRewardedVideo (CBLocation obj)
	{
		AnalyticsController.instance.ResetEvent("adVideo");
		AnalyticsController.instance.BuildEvent("adVideo", "provider", "chartboost");
		AnalyticsController.instance.BuildEvent("adVideo", "rewardable", false);
		AnalyticsController.instance.BuildEvent("adVideo", "success", true);
		AnalyticsController.instance.LogEvent("adVideo");

		if(Settings.music == true) {
			AudioController.instance.UnMuteMusic();
		} 
		if(Settings.sounds == true) {
			AudioController.instance.UnMuteSounds();
		}
		if (chartboostRewardedVideoOnEnd != null) {
			chartboostRewardedVideoOnEnd(0);
			chartboostRewardedVideoOnEnd = null;
		}
	}
	
	void Chartboost_didClickRewardedVideo (CBLocation obj)
	{
	}
	
	
	private IEnumerator ChartboostShowInterstitial(Actions.VoidInt onEnd) {
		chartboostInterstitialOnEnd = onEnd;
		chartboostInterstitialValue = 1;
		Chartboost.showInterstitial(CBLocation.Default);
		yield break;
	}
	
	/// <summary>
	/// Mutes before showing. Every Chartboost video outcome that pays the callback also restores
	/// audio.
	/// </summary>
	private IEnumerator ChartboostShowRewardedVideoTask(int reward, Actions.VoidInt onEnd) {
		AudioController.instance.MuteMusic();
		AudioController.instance.MuteSounds();
		chartboostRewardedVideoOnEnd = onEnd;
		chartboostRewardedVideoValue = reward;
		Chartboost.showRewardedVideo(CBLocation.Default);
		yield break;
	}
	
	#endregion
	
	#region AdMob
	
	/// <summary>
	/// The first interstitial is loaded here, and the next after each show. The load handlers then settle any pending AdMob show.
	/// </summary>
	private void AdMobSetup () {
		string adUnitId = "ADMOB_INTERSTITIAL_AD_UNIT_ID";
		adMobInterstitial = new InterstitialAd (adUnitId);
		AdRequest.Builder requestBuilder = new AdRequest.Builder ();
		AdRequest request = requestBuilder.Build();
		adMobInterstitial.LoadAd (request);
		
		adMobInterstitial.OnAdFailedToLoad += AdMobInterstitial_OnAdFailedToLoad;
		adMobInterstitial.OnAdLoaded += AdMobInterstitial_OnAdLoaded;
	}
	
	/// <summary>
	/// A load event settles any pending AdMob interstitial callback with 1.
	/// </summary>
	void AdMobInterstitial_OnAdLoaded (object sender, EventArgs e)
	{
		AnalyticsController.instance.ResetEvent("adInterstitial");
		AnalyticsController.instance.BuildEvent("adInterstitial", "provider", "admob");
		AnalyticsController.instance.BuildEvent("adInterstitial", "success", true);
		AnalyticsController.instance.LogEvent("adInterstitial");

		if (adMobInterstitialOnEnd != null) {
			adMobInterstitialOnEnd(1);
			adMobInterstitialOnEnd = null;
		}
	}
	
	void AdMobInterstitial_OnAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
	{
		AnalyticsController.instance.ResetEvent("adInterstitial");
		AnalyticsController.instance.BuildEvent("adInterstitial", "provider", "admob");
		AnalyticsController.instance.BuildEvent("adInterstitial", "success", false);
		AnalyticsController.instance.LogEvent("adInterstitial");

		if (adMobInterstitialOnEnd != null) {
			adMobInterstitialOnEnd(0);
			adMobInterstitialOnEnd = null;
		}
	}
	
	/// <summary>
	/// Any earlier banner is detached and destroyed first, so its load events stop logging and only
	/// one view exists.
	/// </summary>
	private IEnumerator AdMobShowBannerTask() {
		if(adMobBannerView != null) {
			adMobBannerView.OnAdLoaded -= AdMobBannerView_OnAdLoaded;
			adMobBannerView.OnAdFailedToLoad -= AdMobBannerView_OnAdFailedToLoad;
			
			adMobBannerView.Destroy();
			adMobBannerView = null;
		}
		
		string adUnitId = "ADMOB_BANNER_AD_UNIT_ID";
		adMobBannerView = new BannerView (adUnitId, AdSize.Banner, AdPosition.Bottom);

		adMobBannerView.OnAdLoaded += AdMobBannerView_OnAdLoaded;
		adMobBannerView.OnAdFailedToLoad += AdMobBannerView_OnAdFailedToLoad;
		
		AdRequest.Builder requestBuilder = new AdRequest.Builder ();
		AdRequest request = requestBuilder.Build();
		adMobBannerView.LoadAd (request);
		yield break;
	}
	
	void AdMobBannerView_OnAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
	{
		AnalyticsController.instance.ResetEvent("adBanner");
		AnalyticsController.instance.BuildEvent("adBanner", "provider", "admob");
		AnalyticsController.instance.BuildEvent("adBanner", "success", false);
		AnalyticsController.instance.LogEvent("adBanner");
	}
	
	void AdMobBannerView_OnAdLoaded (object sender, EventArgs e)
	{
		AnalyticsController.instance.ResetEvent("adBanner");
		AnalyticsController.instance.BuildEvent("adBanner", "provider", "admob");
		AnalyticsController.instance.BuildEvent("adBanner", "success", true);
		AnalyticsController.instance.LogEvent("adBanner");
	}
	
	/// <summary>
	/// Only hides the view; it stays allocated until the next ShowBanner replaces it.
	/// </summary>
	private IEnumerator AdMobHideBannerTask() {
		if(adMobBannerView != null) {
			adMobBannerView.Hide();
		}
		yield break;
	}
	
	private bool IsAdMobInterstitialReady() {
		if(adMobInterstitial == null) {
			return false;
		}
		return adMobInterstitial.IsLoaded();
	}
	
	private IEnumerator AdMobShowInterstitial(Actions.VoidInt onEnd) {
		if(adMobInterstitial == null) {
			if (onEnd != null) {
				onEnd(0);
			}
			yield break;
		}
		
		if (adMobInterstitial.IsLoaded ()) {
			adMobInterstitialOnEnd = onEnd;
			adMobInterstitial.Show();
			adMobInterstitial.LoadAd (new AdRequest.Builder ().Build());
		} else {
			if(onEnd != null) {
				onEnd(0);
			}
		}

		yield break;
	}
	
	#endregion

	/// <summary>
	/// Expects the first line to list interstitial providers and the second video providers,
	/// comma-separated. With fewer than two lines the interstitial list is already replaced when
	/// the error is caught, and the video list stays as it was.
	/// </summary>
	private IEnumerator UpdateServices() {
		WWW www = new WWW(adConfigURL);
		yield return www;

		string configText = www.text;
		
		try {
			string[] lines = configText.Split('\n');
			interstitialServices = lines[0].Split(',');
			// The rotation starts over on the new list, which may be shorter than the default.
			interstitialService = 0;
			videoServices = lines[1].Split(',');
			
			Debug.LogWarning("Loaded ads configuration: ");
			for (int i = 0; i < interstitialServices.Length; i++) {
				Debug.LogWarning("Interstitial: " + interstitialServices[i]);
			}
			for (int i = 0; i < videoServices.Length; i++) {
				Debug.LogWarning("Video: " + videoServices[i]);
			}
			
		} catch (Exception e) {
			Debug.LogError("Could not parse Ad services configuration: " + e.Message);
		}
	}

	#endregion

	#region

	public void ShowBanner() {

		if (AdsEnabled()) {
			StartCoroutine (AdMobShowBannerTask());
		}
		
	}

	public void HideBanner() {
		StartCoroutine(AdMobHideBannerTask());
	}

	public void ShowInterstitial(Actions.VoidInt onEnd) {

		if (AdsEnabled()) {
			
			string service = interstitialServices[interstitialService];
			// A "chartboost" entry, or any other entry while AdMob has nothing loaded, goes to
			// Chartboost. AdMob is used only when it is ready.
			if (service.Equals("chartboost") || !IsAdMobInterstitialReady()) {
				UnityEngine.Debug.Log("Showing interstitial from Chartboost");
				StartCoroutine(ChartboostShowInterstitial(onEnd));
			} else {
				UnityEngine.Debug.Log("Showing interstitial from AdMob");
				StartCoroutine(AdMobShowInterstitial(onEnd));
			}
			
			// Advances round-robin even when the fallback was used; with two entries the index
			// runs 0, 1, 0.
			interstitialService++;
			if (interstitialService >= interstitialServices.Length) {
				interstitialService = 0;
			}

		} else {
			if(onEnd != null) {
				onEnd(0);
			}
		}

	}

	public bool CanShowCoinsVideo() {
		int now = AnalyticsController.GetUTCSecondsSinceNotSoLongAgo();
		int lastTime = PlayerPrefs.GetInt("LastCoinsVideoTime", 0);
		// One video per hour; for example, last at 10000 allows the next from 13601.
		return (now - lastTime > 3600);
	}

	public void ShowCoinsVideo(Actions.VoidInt onEnd) {

		int now = AnalyticsController.GetUTCSecondsSinceNotSoLongAgo();
		// Stamped before the show, so a failed or skipped video still starts the hour's wait.
		PlayerPrefs.SetInt("LastCoinsVideoTime", now);
		
		string service = videoServices[videoService];
		// Unity is used only for a non-"chartboost" entry when Unity Ads is ready; otherwise
		// Chartboost.
		if (service.Equals("chartboost") || !IsUnitySupportedAndReady()) {
			UnityEngine.Debug.Log("Showing Chartboost Rewarded Video for coins...");
			StartCoroutine(ChartboostShowRewardedVideoTask(COINS_PER_VIDEO, onEnd));
		} else {
			UnityEngine.Debug.Log("Showing Unity Rewarded Video for coins...");
			StartCoroutine(UnityShowRewardedVideoTask (COINS_PER_VIDEO, onEnd));
		}
		
		videoService++;
		if (videoService >= videoServices.Length) {
			videoService = 0;
		}

	}

	public bool CanShow2ndChanceVideo() {
		int now = AnalyticsController.GetUTCSecondsSinceNotSoLongAgo();
		int count = PlayerPrefs.GetInt("SecondChanceVideoCount", 0);
		int lastTime = PlayerPrefs.GetInt("LastSecondChanceVideoTime", 0);

		// Past the window the stored count is cleared here too, so merely asking resets it.
		if ((now - lastTime) > SECOND_CHANCE_TIME) {
			PlayerPrefs.SetInt("SecondChanceVideoCount", 0);
			return true;
		}

		// Within the window at most MAX_SECOND_CHANCE_VIDEOS shows are allowed, counted by
		// Show2ndChanceVideo.
		return (count < MAX_SECOND_CHANCE_VIDEOS);
	}

	public void Show2ndChanceVideo(Actions.VoidInt onEnd) {

		int now = AnalyticsController.GetUTCSecondsSinceNotSoLongAgo();
		int lastTime = PlayerPrefs.GetInt("LastSecondChanceVideoTime", 0);
		
		// if last video was shown 4 or more hours ago,
		// reset the count of quick videos shown
		if ((now - lastTime) > SECOND_CHANCE_TIME) {
			PlayerPrefs.SetInt("SecondChanceVideoCount", 0);
		}
		
		// fetch the current count of quick videos shown
		int count = PlayerPrefs.GetInt("SecondChanceVideoCount", 0);
		// The window starts at the first video of a batch. For example, a first show at 0 opens a
		// window through 14400, and later shows inside it do not move it.
		if (count == 0) {
			PlayerPrefs.SetInt("LastSecondChanceVideoTime", now);
		}
		
		// increment the count
		count += 1;
		
		// save the current count to preferences
		PlayerPrefs.SetInt("SecondChanceVideoCount", count);

		string service = videoServices[videoService];
		if (service.Equals("chartboost") || !IsUnitySupportedAndReady()) {
			StartCoroutine (ChartboostShowRewardedVideoTask (10, onEnd));
		} else {
			StartCoroutine (UnityShowRewardedVideoTask (10, onEnd));
		}
		
		videoService++;
		if (videoService >= videoServices.Length) {
			videoService = 0;
		}
	}

	#endregion
	
}
