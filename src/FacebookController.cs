/*
 * Wraps the Facebook Unity SDK for initialization, login, logout, sharing and app invites, and
 * exposes itself through a static instance set in Awake. Start runs Init, which initializes the
 * SDK or reuses an existing initialization and then calls OnInitComplete. That method either
 * restarts login or reports the current token through LoginEvent. A shared busy flag rejects
 * overlapping init and login requests until the matching SDK callback clears it. Share and invite
 * calls report their outcome through an optional boolean callback.
 */
using Facebook.Unity;
using System.Collections.Generic;
using System;
using UnityEngine;

public class FacebookController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so whichever instance ran Awake last is the one other code reaches.
    /// </summary>
    public static FacebookController instance;
    public delegate void FacebookLoginEventHandler(bool success, string token);
    public event FacebookLoginEventHandler LoginEvent;
    /// <summary>
    /// Set by Init and both login calls, and cleared only in OnInitComplete and HandleLoginResult;
    /// while it is set, those three entry points return without doing anything.
    /// </summary>
    private bool busy;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// A false pauseStatus means the app has come back to the foreground. Activation is recorded on
    /// each resume. If the SDK is not yet initialized, initialization runs first and OnInitComplete
    /// follows, but this path neither sets busy nor sets the share dialog mode.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        // Check the pauseStatus to see if we are in the foreground
        // or background
        if (!pauseStatus)
        {
            //app resume
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                FB.Init(() =>
                {
                    FB.ActivateApp();
                    OnInitComplete();
                },
                OnHideUnity);
            }
        }
    }

    /// <summary>
    /// Both branches end in OnInitComplete, which clears busy again.
    /// </summary>
    void Init()
    {
        if (busy)
            return;

        busy = true;

        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            FB.Mobile.ShareDialogMode = ShareDialogMode.AUTOMATIC;
            OnInitComplete();
        }
        else
        {
            //Handle FB.Init
            FB.Init(() =>
            {
                FB.ActivateApp();
                FB.Mobile.ShareDialogMode = ShareDialogMode.AUTOMATIC;
                OnInitComplete();
            },
            OnHideUnity);
        }
    }

    public void CallFBLogin()
    {
        if (busy || !FB.IsInitialized)
            return;

        busy = true;

        // Read permissions go through LogInWithReadPermissions; publish permissions use the
        // separate call below.
        List<string> perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, HandleLoginResult);
    }

    public void CallFBLoginForPublish()
    {
        if (busy || !FB.IsInitialized)
            return;

        busy = true;

        List<string> perms = new List<string>() { "publish_actions" };
        FB.LogInWithPublishPermissions(perms, HandleLoginResult);
    }

    //Log Out
    public void CallFBLogout()
    {
        // Listeners get (false, null) right away, whatever the SDK's own logout outcome.
        FB.LogOut();
        if (LoginEvent != null)
            LoginEvent(false, null);
    }

    /// <summary>
    /// Busy is cleared first so that the CallFBLogin below is not rejected by its own guard. With
    /// no current access token, no event is raised at all.
    /// </summary>
    void OnInitComplete()
    {
        busy = false;
        if (AccessToken.CurrentAccessToken != null)
        {
            if (!FB.IsLoggedIn)
            {
                // A stored token exists but the SDK is not logged in, so login is requested again
                // instead of reporting success.
                CallFBLogin();
            }
            else
            {
                if (LoginEvent != null)
                {
                    string token = null;
                    if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.TokenString != null)
                    {
                        token = AccessToken.CurrentAccessToken.TokenString;
                    }
                    // Success here means only that a non-empty token string is present.
                    LoginEvent(!string.IsNullOrEmpty(token), token);
                }
            }
        }
    }

    /// <summary>
    /// While the SDK's UI hides the game, the time scale is set to 0 to freeze it, and it returns
    /// to 1 when the game is shown again.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Success starts true and is cleared by an error string or a cancellation. The event also
    /// needs a non-empty current token: a result with no error but no token reports (false, null).
    /// </summary>
    void HandleLoginResult(IResult result)
    {
        busy = false;
        bool success = true;

        if (result == null)
        {
            success = false;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            success = false;
        }
        else if (result.Cancelled)
        {
            success = false;
        }

        if (LoginEvent != null)
        {
            string token = null;
            if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.TokenString != null)
            {
                token = AccessToken.CurrentAccessToken.TokenString;
            }
            LoginEvent(success && !string.IsNullOrEmpty(token), token);
        }

        // The analytics "error" value is "None" on success. Otherwise it is the result's error
        // text, or "unknown" when there is no text, as with a plain cancellation.
        AnalyticsController.instance.LogEvent("facebookLogin", new Dictionary<string, object>
         {
            { "error", success ? "None" : (string.IsNullOrEmpty(result.Error) ? "unknown" : result.Error)}
        });
    }

    public bool IsLoggedIn()
    {
        if(!FB.IsInitialized)
        {
            return false;
        }

        return FB.IsLoggedIn;
    }

    /// <summary>
    /// Returns the literal "unknown" in three cases: the SDK is not initialized, the user is not
    /// logged in, or there is no current token.
    /// </summary>
    public string GetUserId()
    {
        if (!FB.IsInitialized)
        {
            return "unknown";
        }
        if (FB.IsLoggedIn == false)
        {
            return "unknown";
        }

        if (AccessToken.CurrentAccessToken == null)
        {
            return "unknown";
        }
        return AccessToken.CurrentAccessToken.UserId;
    }

    /// <summary>
    /// An empty URL is replaced with the game's default link. The callback gets false for a
    /// cancellation or an error and true otherwise, whether or not a post id came back. A null
    /// callback is allowed.
    /// </summary>
    public void ShareLink(string url, string title, string description, Action<bool> callback)
    {
        if(string.IsNullOrEmpty(url))
        {
            url = "http://wordquestgame.example/";
        }

        Uri pictureUri = new Uri("http://builds.wordquestgame.example/wordquestfbshare.png");
        FB.ShareLink(new Uri(url), title, description, pictureUri, result => {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("ShareLink Error: " + result.Error);
                if (callback != null)
                    callback(false);
            }
            else if (!string.IsNullOrEmpty(result.PostId))
            {
                // Print post identifier of the shared content
                Debug.Log(result.PostId);
                if (callback != null)
                    callback(true);
            }
            else
            {
                // Share succeeded without postID
                Debug.Log("ShareLink success!");
                if (callback != null)
                    callback(true);
            }
        });
    }

    /// <summary>
    /// Uses the feed dialog rather than ShareLink. An empty URL is replaced with the app link, and
    /// the fixed subname is passed as the link name's companion text.
    /// </summary>
    public void Share(string url, string title, string description, Action<bool> callback)
    {
        if (string.IsNullOrEmpty(url))
        {
            url = "https://fb.me/APP_LINK_ID";
        }

        string subname = "Word Quest";
        Uri pictureUri = new Uri("https://builds.wordquestgame.example/wordquestfbshare.png");
        // The description goes in as the link description; no caption is passed.
        FB.FeedShare(
            null,
            new Uri(url),
            title, subname, description, pictureUri, null,
            result => {
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                {
                    Debug.Log("ShareLink Error: " + result.Error);
                    if (callback != null)
                        callback(false);
                }
                else if (!string.IsNullOrEmpty(result.PostId))
                {
                    // Print post identifier of the shared content
                    Debug.Log(result.PostId);
                    if (callback != null)
                        callback(true);
                }
                else
                {
                    // Share succeeded without postID
                    Debug.Log("ShareLink success!");
                    if (callback != null)
                        callback(true);
                }
            });
    }

    /// <summary>
    /// No URL or permission checks are made here. The callback gets false on a cancellation or an
    /// error and true for any other result.
    /// </summary>
    public void Invite(Action<bool> callback)
    {
        FB.Mobile.AppInvite(
            new Uri("https://fb.me/APP_LINK_ID"),
            new Uri("https://builds.wordquestgame.example/wordquestfbinvite.png"),
            result => {
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                {
                    if (callback != null)
                        callback(false);
                }
                else
                {
                    if (callback != null)
                        callback(true);
                }
            }
         );
    }
}
