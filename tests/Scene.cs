/*
 * Rebuild the game's controller object on each call so that no state carries over between tests.
 * Build resets the player loop, preferences, language, reachability and the service answers,
 * writes the ad list to a temp file for the ads controller, and clears the recorded events. Tap,
 * Wait, Texts, Images and Now then drive and read that scene through the player loop, the GUI
 * object registry and the analytics clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using DeltaDNA;
using Facebook.Unity;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the scene as the start does, on fresh preferences, with the stand-ins answering as working services.
static class Scene
{
    public const string AdConfig = "chartboost,admob\nunity,chartboost\n";

    // beforeList runs once the controllers have started, before the ad list arrives.
    public static void Build(string adConfig = AdConfig, Action beforeList = null)
    {
        PlayerLoop.Reset();
        PlayerPrefs.DeleteAll();
        Settings.language = Settings.Language.English;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Advertisement.showResult = ShowResult.Finished;
        Chartboost.failToLoad = false;
        LoadableAd.failToLoad = false;
        FB.answerCancelled = false;
        FB.answerError = null;
        FB.LogOut();
        // The SDK's handlers outlive a scene; the last scene's controllers must not answer.
        foreach (FieldInfo field in typeof(Chartboost).GetFields(BindingFlags.Public | BindingFlags.Static))
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                field.SetValue(null, null);

        // A fresh file name per build keeps one build's list apart from another's. With a null
        // adConfig no file is written, so the URI points at a missing file.
        string config = Path.Combine(Path.GetTempPath(), "adconfig-" + Guid.NewGuid() + ".txt");
        if (adConfig != null)
            File.WriteAllText(config, adConfig);

        GameObject scene = new GameObject("Game");
        scene.AddComponent<UpdateController>();
        scene.AddComponent<AnalyticsController>();
        scene.AddComponent<FacebookController>();
        scene.AddComponent<AdsControllerNew>().adConfigURL = new Uri(config).AbsoluteUri;
        PlayerLoop.Start();
        if (beforeList != null)
            beforeList();
        File.Delete(config);
        // The wait lets the started controllers run before the event list is cleared, so a test
        // sees only the events it causes.
        Wait(0.1f);
        Events.Clear();
    }

    public static List<GameEvent> Events { get { return DDNA.Instance.events; } }

    public static GameEvent[] Named(string name) { return Events.Where(e => e.eventName == name).ToArray(); }

    public static void Wait(float seconds) { PlayerLoop.Run(seconds); }

    // A press and a release at a point in meters from the screen's centre, through the engine's input.
    public static void Tap(float x, float y, float releaseX = float.NaN, float releaseY = float.NaN)
    {
        // Points are scaled by pixelsPerMeter and shifted to the screen centre, so x 1 lands one
        // meter right of the centre.
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector2 press = new Vector2(x, y);
        Vector2 release = float.IsNaN(releaseX) ? press : new Vector2(releaseX, releaseY);
        PlayerLoop.Press(press * GUIObject.pixelsPerMeter + centre);
        PlayerLoop.Release(release * GUIObject.pixelsPerMeter + centre);
        // Running the loop for 0.04 seconds lets the press and release be handled before the test
        // checks.
        Wait(0.04f);
    }

    public static string[] Texts() { return GUIController.objects.Values.OfType<GUIText>().Select(t => t.text).ToArray(); }

    public static GUIText Text(string text) { return GUIController.objects.Values.OfType<GUIText>().Single(t => t.text == text); }

    public static GUIObject[] Images(string name)
    {
        // Texts are left out, and images without a texture are skipped before names are compared.
        return GUIController.objects.Values.Where(o => !(o is GUIText) && o.texture != null && o.texture.name == name).ToArray();
    }

    public static int Now() { return AnalyticsController.GetUTCSecondsSinceNotSoLongAgo(); }
}
