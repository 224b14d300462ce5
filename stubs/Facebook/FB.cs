// Stand-in for the Facebook SDK (Facebook.Unity): no social network is reached; start-up, login, share and invite succeed at once.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum ShareDialogMode { AUTOMATIC, NATIVE, WEB, FEED }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppInviteResult : IResult { }

    class Result : ILoginResult, IShareResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string PostId { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        // A test may make the next answers cancelled or failed with this error; nothing else sets them.
        public static bool answerCancelled;
        public static string answerError;

        static int posts;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// Calls onInitComplete before returning and never calls onHideUnity; the SDK answers
        /// later, once it has started.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// Does nothing here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// The permissions are neither checked nor kept here.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { LogIn(callback); }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { LogIn(callback); }

        // A login that goes through gets a token and a user id made from this run.
        static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            Result result = Answer();
            if (result.Error == null && !result.Cancelled)
                AccessToken.CurrentAccessToken = new AccessToken { TokenString = Guid.NewGuid().ToString("N"), UserId = "user" + Environment.ProcessId };
            callback(result);
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback) { Share(callback); }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback) { Share(callback); }

        static void Share(FacebookDelegate<IShareResult> callback)
        {
            Result result = Answer();
            if (result.Error == null && !result.Cancelled)
                result.PostId = "post" + (++posts);
            callback(result);
        }

        static Result Answer() { return new Result { Error = answerError, Cancelled = answerCancelled }; }

        public static class Mobile
        {
            public static ShareDialogMode ShareDialogMode { get; set; }

            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) { callback(Answer()); }
        }
    }
}
