/*
 * Checks how AdsControllerNew chooses ad providers, pays rewards and records analytics events.
 * Each test first calls Scene.Build, sometimes with a remote provider list given as text, then
 * makes shows and lets frames pass through Scene.Wait. Every payment reaches a list through the
 * callback, and the recorded DeltaDNA events are read back by name. Time limits on videos are
 * tested by moving the saved times in PlayerPrefs back from Scene.Now. SDK outcomes are forced
 * through static switches such as Chartboost.failToLoad and Advertisement.showResult.
 */
using System.Collections.Generic;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using DeltaDNA;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Gives the provider parameter of each event that Scene.Named returns for name, cast to
    /// string, in the order returned.
    /// </summary>
    static string[] Providers(string name) { return Scene.Named(name).Select(e => (string)e.eventParams["provider"]).ToArray(); }

    [Fact]
    public void InterstitialsRotateAndFallBackToChartboost()
    {
        Scene.Build();
        List<int> paid = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            AdsControllerNew.instance.ShowInterstitial(paid.Add);
            // A wait of 0.1 lets the AdMob load, which answers on a later frame, finish before the
            // next show.
            Scene.Wait(0.1f);
        }
        // Each AdMob show loads the next ad, whose load a frame later pays for the show.
        Assert.Equal(new[] { 1, 1, 1, 1 }, paid);
        // Without a remote list the four shows alternate, starting with Chartboost, and each one
        // pays 1.
        Assert.Equal(new[] { "chartboost", "admob", "chartboost", "admob" }, Providers("adInterstitial"));
    }

    [Fact]
    public void DisabledAdsPayNothingAndStayOff()
    {
        Scene.Build();
        AdsControllerNew.instance.ShowBanner();
        Scene.Wait(0.04f);
        Assert.Equal(new[] { "admob" }, Providers("adBanner"));
        AdsControllerNew.instance.DisableAds();
        List<int> paid = new List<int>();
        AdsControllerNew.instance.ShowInterstitial(paid.Add);
        AdsControllerNew.instance.ShowBanner();
        Scene.Wait(0.04f);
        // With ads disabled, the interstitial callback still runs, once, with 0.
        Assert.Equal(new[] { 0 }, paid);
        // The banner shown after DisableAds records no second adBanner event.
        Assert.Single(Scene.Named("adBanner"));
        Assert.False(AdsControllerNew.instance.AdsEnabled());
    }

    [Fact]
    public void CoinsVideoOnceAnHour()
    {
        Scene.Build();
        AdsControllerNew ads = AdsControllerNew.instance;
        List<int> paid = new List<int>();
        Assert.True(ads.CanShowCoinsVideo());
        ads.ShowCoinsVideo(paid.Add);
        Assert.Equal(new[] { 10 }, paid);
        Assert.False(ads.CanShowCoinsVideo());
        // Moving the saved time back 3601, one more than the seconds in an hour, makes the video
        // available again.
        PlayerPrefs.SetInt("LastCoinsVideoTime", Scene.Now() - 3601);
        Assert.True(ads.CanShowCoinsVideo());
    }

    [Fact]
    public void SecondChanceVideosFourInFourHours()
    {
        Scene.Build();
        AdsControllerNew ads = AdsControllerNew.instance;
        List<int> paid = new List<int>();
        for (int i = 0; i < 4; i++) {
            Assert.True(ads.CanShow2ndChanceVideo());
            ads.Show2ndChanceVideo(paid.Add);
        }
        Assert.Equal(new[] { 10, 10, 10, 10 }, paid);
        Assert.False(ads.CanShow2ndChanceVideo());

        // 14401 is one more than four hours in seconds; once that window has passed, the saved
        // count reads 0.
        PlayerPrefs.SetInt("LastSecondChanceVideoTime", Scene.Now() - 14401);
        Assert.True(ads.CanShow2ndChanceVideo());
        Assert.Equal(0, PlayerPrefs.GetInt("SecondChanceVideoCount"));
    }

    [Fact]
    public void RemoteListChoosesTheProviders()
    {
        List<int> paid = new List<int>();
        // The first line lists the interstitial providers and the second the video providers, so
        // the coins video here comes from Unity.
        Scene.Build("admob,chartboost\nunity");
        AdsControllerNew.instance.ShowInterstitial(paid.Add);
        AdsControllerNew.instance.ShowCoinsVideo(paid.Add);
        Assert.Empty(Scene.Named("adInterstitial"));
        Assert.Equal(new[] { "unity" }, Providers("adVideo"));

        // One line replaces the interstitials only; the videos keep the default list.
        Scene.Build("admob");
        AdsControllerNew.instance.ShowInterstitial(paid.Add);
        AdsControllerNew.instance.ShowCoinsVideo(paid.Add);
        Assert.Empty(Scene.Named("adInterstitial"));
        // Distinct lets one show record several adVideo events, as long as all of them name
        // Chartboost.
        Assert.Equal(new[] { "chartboost" }, Providers("adVideo").Distinct());

        Scene.Build(null);
        AdsControllerNew.instance.ShowCoinsVideo(paid.Add);
        Assert.Equal(new[] { "chartboost" }, Providers("adVideo").Distinct());
        // So far only the three coins videos have paid, 10 each; none of the interstitial shows
        // has.
        Assert.Equal(new[] { 10, 10, 10 }, paid);

        // A show before the list arrives moves the rotation on; a shorter list starts it over.
        Scene.Build("chartboost", () => AdsControllerNew.instance.ShowInterstitial(paid.Add));
        AdsControllerNew.instance.ShowInterstitial(paid.Add);
        Scene.Wait(0.04f);
        // Both interstitials in this last scene pay 1 once two frames have passed.
        Assert.Equal(new[] { 10, 10, 10, 1, 1 }, paid);
    }

    [Fact]
    public void UnityVideoPaysOnlyWhenFinished()
    {
        Scene.Build("chartboost\nunity");
        List<int> paid = new List<int>();
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed, ShowResult.Finished }) {
            Advertisement.showResult = result;
            AdsControllerNew.instance.Show2ndChanceVideo(paid.Add);
        }
        // A skipped video and a failed video pay 0; only a finished one pays 10.
        Assert.Equal(new[] { 0, 0, 10 }, paid);
        GameEvent[] events = Scene.Named("adVideo");
        // A skip still counts as a success, but only a finished video is rewardable.
        Assert.Equal(new object[] { true, false, true }, events.Select(e => e.eventParams["success"]));
        Assert.Equal(new object[] { false, false, true }, events.Select(e => e.eventParams["rewardable"]));
    }

    [Fact]
    public void ChartboostLoadFailurePaysNothing()
    {
        Scene.Build("chartboost\nchartboost");
        Chartboost.failToLoad = true;
        List<int> paid = new List<int>();
        AdsControllerNew.instance.ShowInterstitial(paid.Add);
        AdsControllerNew.instance.ShowCoinsVideo(paid.Add);
        Assert.Equal(new[] { 0, 0 }, paid);
        // With both lists set to Chartboost and every load failing, each recorded event has
        // success set to false.
        Assert.All(Scene.Events, e => Assert.Equal(false, e.eventParams["success"]));
    }

    [Fact]
    public void OldAdControllerKeepsTheCallback()
    {
        Scene.Build();
        Actions.VoidVoid onEnd = () => { };
        AdsController.instance.Show(onEnd);
        // The old controller keeps the exact delegate it was given, not a copy or a wrapper.
        Assert.Same(onEnd, AdsController.instance.onEnd);
    }
}
