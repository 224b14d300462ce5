/*
 * Open each menu window in a built scene, wait out its opening animation, and drive it with taps
 * given in meters from the screen centre. Then check the texts, images, Settings values, events
 * and callbacks that follow. Waits of about 0.6 seconds let a window finish opening or closing
 * before the next tap or check. A closing window's texts and images stay listed until that wait
 * ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void AchievementPopupShowsTheRewardAndCollectCloses()
    {
        Scene.Build();
        int ended = 0;
        new AchievmentGotMenu(new AchievmentController.Achievement { id = "TenWords" }, () => ended++);
        Scene.Wait(0.52f);

        Assert.Equal(new Vector2(17, 20), Scene.Images("Window").Single().sizeInMeters);
        Assert.Contains("Find ten words", Scene.Texts());
        Assert.Contains("25", Scene.Texts());

        Scene.Tap(0, -7.15f);
        Scene.Tap(0, -6.6f);
        // Two taps near the collect button end the popup only once.
        Assert.Equal(1, ended);
        Assert.Contains("25", Scene.Texts());
        // The reward text stays while the window closes and is gone after 0.6 seconds.
        Scene.Wait(0.6f);
        Assert.DoesNotContain("25", Scene.Texts());
        Assert.Empty(Scene.Images("Window"));
    }

    [Fact]
    public void AfterWinShowsTheLevelAndNextMovesOn()
    {
        Scene.Build();
        Settings.location = 2;
        Settings.level = 4;
        List<string> calls = new List<string>();
        new AfterWinMenu(4, 3, 120, 5, "puzzle", () => calls.Add("onAny"), () => calls.Add("onEnd"));
        Scene.Wait(0.6f);
        Assert.Contains("Level 45", Scene.Texts());
        Assert.Contains("PUZZLE", Scene.Texts());
        Assert.Equal(3, Scene.Images("Star").Length);

        Application.internetReachability = NetworkReachability.NotReachable;
        // While offline, this tap opens the no-connection message instead of its own action, and
        // the tap at (0, -8) closes that message.
        Scene.Tap(-5, -9.8f);
        Scene.Wait(0.6f);
        Assert.Contains("Internet connection\nunavailable.", Scene.Texts());
        Scene.Tap(0, -8);
        Scene.Wait(0.6f);

        Scene.Tap(5, -10);
        Scene.Tap(4.6f, -9.2f);
        // Of the two callbacks only onAny runs, the level moves from 4 to 5 and the Game scene is
        // loaded.
        Assert.Equal(new[] { "onAny" }, calls);
        Assert.Equal(5, Settings.level);
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void NextLevelAfterAWorldsLastLevelStartsTheNextLocation()
    {
        Scene.Build();
        Settings.level = Settings.GetNumLevelsPerWorld() - 1;
        // From the last level of a world, the next level wraps to level 0 of location 1, and
        // replay keeps level 0.
        Settings.nextLevel();
        Assert.Equal(0, Settings.level);
        Assert.Equal(1, Settings.location);
        Settings.replayLevel();
        Assert.Equal(0, Settings.level);
    }

    [Fact]
    public void BoostersWindowBuysWithEnoughCoinsOnly()
    {
        Scene.Build();
        Settings.money = 100;
        int changes = 0;
        new InventoryMenu(() => changes++);
        Scene.Wait(0.6f);

        // With 100 coins the booster costs 90. Money drops to 10, one Skill1 is held, the window
        // shows x1, onChange runs once and a transaction event records 90 spent.
        Scene.Tap(4.2f, 4.82f);
        Assert.Equal(10, Settings.money);
        Assert.Equal(1, Settings.GetSkillCount("Skill1"));
        Assert.Contains("x1", Scene.Texts());
        Assert.Equal(1, changes);
        var spent = (DeltaDNA.Product)Scene.Named("transaction").Single().eventParams["productsSpent"];
        Assert.Equal(90, spent.virtualCurrencies.Single()["virtualCurrencyAmount"]);

        // Ten coins are short of 90, so the second tap changes nothing.
        Scene.Tap(4.2f, 4.82f);
        Assert.Equal(10, Settings.money);
        Assert.Equal(1, Settings.GetSkillCount("Skill1"));
        Assert.Equal(1, changes);

        Scene.Tap(8, 11);
        // The close tap clears InventoryMenu.instance and removes the window's texts.
        Assert.Null(InventoryMenu.instance);
        Assert.DoesNotContain("x1", Scene.Texts());
    }

    [Fact]
    public void BankVideoAddsCoinsThatTheBoostersWindowShows()
    {
        Scene.Build();
        bool bankEnded = false;
        // Stacked over another window, the whole boosters window moves up, header and bank button too.
        new InventoryMenu(null, null, 5);
        Scene.Wait(0.6f);
        Assert.True(Scene.Text("Boosters").layer > Scene.Images("Window").Single().layer);
        // This tap opens the bank window over the boosters window.
        Scene.Tap(3.5f, -11);
        Scene.Wait(0.6f);
        Assert.NotNull(BankMenu.instance);

        // Watching the bank video adds 10 coins, shown both in the bank and in the boosters
        // window, and removes the video image.
        Scene.Tap(0, -3);
        Assert.Equal(10, Settings.money);
        Assert.Equal(2, Scene.Texts().Count(t => t == "10"));
        Assert.Empty(Scene.Images("WatchVid"));

        BankMenu.instance.Destroy();
        // A new bank window opened after the video also shows no video image, and its close tap
        // calls onEnd.
        new BankMenu(null, () => bankEnded = true, 10);
        Scene.Wait(0.6f);
        Assert.Empty(Scene.Images("WatchVid"));
        Scene.Tap(7.5f, 10);
        Assert.True(bankEnded);
    }

    [Fact]
    public void MessagePopupOkayCallsOnEnd()
    {
        Scene.Build();
        bool ended = false;
        new MessagePopupMenu("Title", "Some text", () => ended = true);
        Scene.Wait(0.6f);
        Scene.Tap(0, -8);
        Assert.True(ended);
    }

    [Fact]
    public void SettingsWindowTogglesSoundAndTheSocialLogin()
    {
        Scene.Build();
        new OptionsMenu("About", "");
        Scene.Wait(0.6f);

        // The music and sound toggles turn the settings off and show the off images, and audio
        // created afterwards starts muted.
        Scene.Tap(-3.7f, -6.3f);
        Assert.False(Settings.music);
        Assert.Single(Scene.Images("MusicOff"));
        Scene.Tap(3.7f, -6.3f);
        Assert.False(Settings.sounds);
        Assert.Single(Scene.Images("SoundOff"));
        Assert.True(AudioController.instance.CreateAudio("sfx/Achievement", false, false).mute);

        // The same button logs in and out, its label following the state. Offline, it shows the
        // no-connection message and stays logged out.
        Scene.Tap(0, 4);
        Assert.True(FacebookController.instance.IsLoggedIn());
        Assert.Contains("Logout", Scene.Texts());
        Scene.Tap(0, 4);
        Assert.False(FacebookController.instance.IsLoggedIn());
        Assert.Contains("Login", Scene.Texts());

        Application.internetReachability = NetworkReachability.NotReachable;
        Scene.Tap(0, 4);
        Assert.False(FacebookController.instance.IsLoggedIn());
        Assert.Contains("Internet connection\nunavailable.", Scene.Texts());
    }

    [Fact]
    public void OutOfMovesBuysWithCoinsOpensTheBankOrPlaysTheVideo()
    {
        Scene.Build();
        Settings.money = 50;
        List<string> calls = new List<string>();
        new OutOfMovesMenu(30, () => calls.Add("first"), () => calls.Add("end"));
        Scene.Wait(0.6f);
        // With 50 coins the 30 coin offer is bought: onFirst runs and money falls to 20.
        Scene.Tap(3.9f, -5.3f);
        Assert.Equal(new[] { "first" }, calls);
        Assert.Equal(20, Settings.money);
        Scene.Wait(0.6f);

        new OutOfMovesMenu(30, () => calls.Add("first"), () => calls.Add("end"));
        Scene.Wait(0.6f);
        // With 20 coins the same tap opens the bank instead and spends nothing.
        Scene.Tap(3.9f, -5.3f);
        Assert.NotNull(BankMenu.instance);
        Assert.Equal(20, Settings.money);
        Scene.Wait(0.6f);
        Scene.Tap(7.5f, 10);
        Scene.Wait(0.6f);

        // Once the bank closes, the out-of-moves window is still there, and its video choice calls
        // onFirst again without spending coins.
        Scene.Tap(-3.9f, -5.3f);
        Assert.Equal(new[] { "first", "first" }, calls);
        Scene.Wait(0.1f);
        Vector2 bank = Scene.Images("Bank").Single().sizeInMeters;
        Assert.Equal(bank.x, bank.y);
        Scene.Wait(0.6f);

        new OutOfMovesMenu(30, null, () => calls.Add("end"));
        Scene.Wait(0.6f);
        // With no onFirst given, the close tap still calls onEnd.
        Scene.Tap(8, 11);
        Assert.Equal("end", calls.Last());
    }

    [Fact]
    public void TutorialLiftsTargetsAndEndsTwice()
    {
        Scene.Build();
        GUIImage target = new GUIImage("Textures/Interface/Achievments/Coin", 0, new Vector2(2, 2), new Vector2(2, 2));
        float y = target.gameObject.transform.position.y;
        List<string> calls = new List<string>();
        new TutorialMenu("first", new GUIObject[] { target }, "Find a word", () => calls.Add("end"), 0, 12, false, () => calls.Add("end2"));
        Scene.Wait(0.6f);
        // Targets are lifted 50 units in world y while the tutorial shows them, and an update with
        // no targets puts them back.
        Assert.Equal(y + 50, target.gameObject.transform.position.y);
        Assert.Equal("first", Scene.Named("tutorial").Single().eventParams["tutorialId"]);

        TutorialMenu.instance.UpdateTutorial("Now tap it", 5, new GUIObject[0]);
        Assert.Contains("Now tap it", Scene.Texts());
        Assert.Equal(y, target.gameObject.transform.position.y);

        TutorialMenu.Dismiss();
        // Dismiss calls the first end callback at once and the second after the closing animation.
        Assert.Equal(new[] { "end" }, calls);
        Scene.Wait(0.6f);
        Assert.Equal(new[] { "end", "end2" }, calls);
        Assert.DoesNotContain("Now tap it", Scene.Texts());

        GUIButton button = new GUIButton("Textures/Interface/Achievments/Coin", 0, new Vector2(3, -3), new Vector2(2, 2));
        button.OnClick = () => calls.Add("click");
        new TutorialMenu("second", new GUIObject[] { button }, "Tap the coin", () => calls.Add("tap"), 0, 12, true, () => calls.Add("tap2"));
        Scene.Wait(0.6f);
        TutorialMenu.instance.UpdateTutorial("Tap it now", 12, new GUIObject[] { button });
        // With the tap flag set, tapping the highlighted button ends the tutorial: tap runs at
        // once and tap2 half a second later. The button's own click handler never runs, since no
        // click appears in the calls.
        Scene.Tap(3, -3);
        Scene.Tap(3, -3);
        Assert.Equal("tap", calls.Last());
        Assert.True(Scene.Text("Tap it now").positionInMeters.y > 10);
        Scene.Wait(0.5f);
        Assert.Equal(new[] { "tap", "tap2" }, calls.Skip(2));
    }
}
