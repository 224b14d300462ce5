/*
 * Drive the analytics and social controllers in a freshly built scene and check the events they
 * hand to the DDNA event list, which Scene.Named reads back by name. Each test starts with
 * Scene.Build, which empties preferences and the event list. Stored counters and timestamps
 * therefore start empty, or hold only what a test writes into PlayerPrefs itself.
 */
using System.Collections.Generic;
using System.Linq;
using DeltaDNA;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    [Fact]
    public void EventCarriesElapsedTimeAndAttributesThenEmpties()
    {
        Scene.Build();
        AnalyticsController analytics = AnalyticsController.instance;
        analytics.ResetEvent("shop");
        // The attribute is given as a timestamp 30 seconds in the past, and the event logs 30, so
        // logging turns it into the seconds elapsed since then.
        analytics.BuildEvent("shop", "deltaTime", Scene.Now() - 30);
        analytics.BuildEvent("shop", "item", "hint");
        analytics.LogEvent("shop");
        // The second log of the same name has no item, so the first log cleared the built
        // attributes.
        analytics.LogEvent("shop");

        GameEvent[] events = Scene.Named("shop");
        Assert.Equal(30, events[0].eventParams["deltaTime"]);
        Assert.Equal("hint", events[0].eventParams["item"]);
        // No login has happened, so the facebook id attribute reads unknown.
        Assert.Equal("unknown", events[0].eventParams["facebookId"]);
        Assert.False(events[1].eventParams.ContainsKey("item"));
    }

    [Fact]
    public void UsageIsLoggedAfterAPauseOverFiveMinutesOnly()
    {
        Scene.Build();
        // A pause and resume with no stored pause older than five minutes logs no usage.
        PlayerLoop.Pause(true);
        PlayerLoop.Pause(false);
        Assert.Empty(Scene.Named("usage"));

        PlayerLoop.Pause(true);
        // A stored pause 301 seconds back is past the 300 second limit, so resuming logs the
        // stored 120 second session and resets it to zero.
        PlayerPrefs.SetInt("AnalyticsPauseTime", Scene.Now() - 301);
        PlayerPrefs.SetInt("AnalyticsSessionTime", 120);
        PlayerLoop.Pause(false);
        Assert.Equal(120, Scene.Named("usage").Single().eventParams["totalTime"]);
        Assert.Equal(0, PlayerPrefs.GetInt("AnalyticsSessionTime"));

        // The app starts again a minute after its last pause: the session goes on from the stored time.
        PlayerPrefs.SetInt("AnalyticsPauseTime", Scene.Now() - 60);
        PlayerPrefs.SetInt("AnalyticsSessionTime", 120);
        PlayerLoop.Reset();
        new GameObject("Game").AddComponent<AnalyticsController>();
        PlayerLoop.Start();
        PlayerLoop.Pause(true);
        // A second may tick between writing the preferences and pausing, hence 120 or 121.
        Assert.InRange(PlayerPrefs.GetInt("AnalyticsSessionTime"), 120, 121);
    }

    [Fact]
    public void WonLevelsRaiseThePlayerLevel()
    {
        Scene.Build();
        AnalyticsController analytics = AnalyticsController.instance;
        analytics.LogEvent("level", new Dictionary<string, object> { { "levelWon", true }, { "levelId", 7 } });
        analytics.LogEvent("level", new Dictionary<string, object> { { "levelWon", false }, { "levelId", 9 } });
        // Won level 7 raises the player level to 7. Lost level 9 leaves it at 7, yet both count as
        // played.
        Assert.Equal(new object[] { 7, 7 }, Scene.Named("level").Select(e => e.eventParams["playerLevel"]));
        Assert.Equal(2, PlayerPrefs.GetInt("AnalyticsLevelsPlayed"));
    }

    [Fact]
    public void IncEventAttribCountsUp()
    {
        Scene.Build();
        AnalyticsController.instance.IncEventAttrib("words", "found", 2);
        AnalyticsController.instance.IncEventAttrib("words", "found", 3);
        AnalyticsController.instance.LogEvent("words");
        // Increments add up per attribute: 2 plus 3 logs 5.
        Assert.Equal(5, Scene.Named("words").Single().eventParams["found"]);
    }
}

public class SocialTests
{
    [Fact]
    public void LoginReachesListenersWithTheTokenAndLogoutTellsFalse()
    {
        Scene.Build();
        FacebookController facebook = FacebookController.instance;
        List<string> heard = new List<string>();
        facebook.LoginEvent += (success, token) => heard.Add(success + " " + token);

        facebook.CallFBLogin();
        Assert.Equal("True " + AccessToken.CurrentAccessToken.TokenString, heard.Single());
        Assert.Equal(AccessToken.CurrentAccessToken.UserId, facebook.GetUserId());
        Assert.Equal("None", Scene.Named("facebookLogin").Single().eventParams["error"]);

        bool shared = false;
        facebook.Share(null, "title", "text", ok => shared = ok);
        Assert.True(shared);

        facebook.CallFBLogout();
        // Logout reaches listeners with false and nothing after the space, as concatenation prints
        // a null or empty token as nothing.
        Assert.Equal("False ", heard.Last());
        Assert.Equal("unknown", facebook.GetUserId());
    }

    [Fact]
    public void CancelledOrFailedLoginIsAFailure()
    {
        Scene.Build();
        List<bool> heard = new List<bool>();
        FacebookController.instance.LoginEvent += (success, token) => heard.Add(success);

        FB.answerCancelled = true;
        FacebookController.instance.CallFBLogin();
        FB.answerCancelled = false;
        FB.answerError = "denied";
        FacebookController.instance.CallFBLogin();

        Assert.Equal(new[] { false, false }, heard);
        // A cancel logs error unknown, while a failed login logs its own error text.
        Assert.Equal(new object[] { "unknown", "denied" }, Scene.Named("facebookLogin").Select(e => e.eventParams["error"]));
    }
}
