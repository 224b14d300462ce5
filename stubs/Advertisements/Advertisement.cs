// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): no ad network is reached; a shown video ends at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // A test may set how the next videos end; nothing else sets it.
        public static ShowResult showResult = ShowResult.Finished;

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        public static bool IsReady() { return isInitialized; }

        public static void Show(string placement, ShowOptions options)
        {
            if (options.resultCallback != null)
                options.resultCallback(showResult);
        }
    }
}
