/*
 * Test the GUI pieces in a built scene: letter tiles, button taps, the fixed-step updatable list
 * and language-dependent texts. A tile's cell is read through its material's texture offset, and
 * its arrows through the Arrow images in the GUI registry. Taps go through Scene.Tap in meters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuiTests
{
    static Vector2 Cell(GUILetter letter) { return letter.gameObject.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"); }

    static Vector2[] Arrows()
    {
        // Arrows at (1000, 1000) count as hidden, and sorting by x then y gives a fixed order to
        // compare.
        return Scene.Images("Arrow").Select(a => a.positionInMeters).Where(p => p != new Vector2(1000, 1000)).OrderBy(p => p.x).ThenBy(p => p.y).ToArray();
    }

    [Fact]
    public void LetterTileTakesItsCellTextureAndArrows()
    {
        Scene.Build();
        GUILetter letter = new GUILetter(GUILetter.Type.Standart);
        letter.positionInMeters = new Vector2(2, 3);
        letter.letter = "k";
        Assert.Equal(new Vector2(0.25f, 0.75f), Cell(letter));
        Assert.Equal("FontEnNormal", letter.texture.name);
        letter.letter = "-";
        Assert.Equal(new Vector2(0.25f, 0.5f), Cell(letter));

        letter.coolness = 4;
        // Coolness 4 adds two arrows 1.5 meters left and right of the tile at (2, 3) and switches
        // the tile to Special with the special font. Coolness 5 gives four arrows and 6 gives
        // eight.
        Assert.Equal(new[] { new Vector2(0.5f, 3), new Vector2(3.5f, 3) }, Arrows());
        Assert.Equal(GUILetter.Type.Special, letter.type);
        Assert.Equal("FontEnSpecial", letter.texture.name);
        letter.coolness = 5;
        Assert.Equal(4, Arrows().Length);
        letter.coolness = 6;
        Assert.Equal(8, Arrows().Length);

        letter.positionInMeters = new Vector2(3, 3);
        // Moved to (3, 3), the arrows follow: the three with the lowest x sit at x 1.5, with y
        // 1.5, 3 and 4.5.
        Assert.Equal(new[] { new Vector2(1.5f, 1.5f), new Vector2(1.5f, 3), new Vector2(1.5f, 4.5f) }, Arrows().Take(3));
        Assert.Equal(new Vector2(4.5f, 4.5f), Arrows().Last());

        letter.coolness = 0;
        Assert.Empty(Arrows());
        Assert.Equal(GUILetter.Type.Standart, letter.type);

        Settings.language = Settings.Language.Russian;
        GUILetter russian = new GUILetter(GUILetter.Type.Ice);
        russian.letter = "ё";
        Assert.Equal(new Vector2(0.75f, 0.875f), Cell(russian));
        Assert.Equal("FontRuIce", russian.texture.name);
        russian.letter = "ж";
        Assert.Equal(new Vector2(0.875f, 0.875f), Cell(russian));
        russian.letter = "-";
        Assert.Equal(new Vector2(0.125f, 0.375f), Cell(russian));
    }

    [Fact]
    public void TapsGoToTheTopmostButtonAndOnlyOnARelease()
    {
        Scene.Build();
        List<string> calls = new List<string>();
        GUIButton low = new GUIButton("Textures/Interface/Buttons/Next", 0, new Vector2(0, 0), new Vector2(4, 4), true, () => calls.Add("low"));
        GUIButton high = new GUIButton("Textures/Interface/Buttons/Replay", 1, new Vector2(1, 0), new Vector2(4, 4), true, () => calls.Add("high"),
            () => calls.Add("down"), () => calls.Add("up"));

        Scene.Tap(0.5f, 0);
        Scene.Tap(-1.5f, 0);
        // At x 0.5 both buttons lie under the tap, and only the higher layer gets press, click and
        // release. At -1.5 only the lower button is hit.
        Assert.Equal(new[] { "down", "high", "up", "low" }, calls);

        Scene.Tap(1, 0, 6, 0);
        // Released at x 6, off the button, the tap gives the press and release callbacks but no
        // click.
        Assert.Equal(new[] { "down", "high", "up", "low", "down", "up" }, calls);

        GUIImage backdrop = new GUIImage("Textures/Black", 2, new Vector2(0, 0), new Vector2(18, 32));
        backdrop.isClickable = true;
        Scene.Tap(0.5f, 0);
        // A clickable image on a higher layer covering both buttons takes the tap, so neither
        // answers.
        Assert.Equal(6, calls.Count);

        backdrop.Destroy();
        high.OnClick = () => high.Destroy();
        Scene.Tap(0.5f, 0);
        // A click handler that destroys its own button cuts the tap short: the press callback ran,
        // but no release follows.
        Assert.Equal("down", calls.Last());
        Assert.Null(high.gameObject);
    }

    [Fact]
    public void UpdatablesMayRemoveAndAddDuringATick()
    {
        Scene.Build();
        List<string> ticks = new List<string>();
        UpdateController.AddFixedUpdatable("a", f => {
            ticks.Add("a" + f);
            UpdateController.RemoveFixedUpdatable("a");
            UpdateController.RemoveFixedUpdatable("b");
            UpdateController.AddFixedUpdatable("c", g => ticks.Add("c"));
        });
        UpdateController.AddFixedUpdatable("b", f => ticks.Add("b"));
        Scene.Wait(0.04f);
        // Each fixed step passes 0.02. In its first step a removes itself and b, so b never runs,
        // and c, added during the tick, runs once within the 0.04 seconds.
        Assert.Equal(new[] { "a0.02", "c" }, ticks);

        // Adding under a key already in use replaces its handler.
        UpdateController.AddFixedUpdatable("c", g => ticks.Add("c2"));
        Scene.Wait(0.02f);
        Assert.Equal("c2", ticks.Last());
    }

    [Fact]
    public void TextsFollowTheLanguage()
    {
        Scene.Build();
        Assert.Equal("Reward", Settings.GetText("Reward"));
        Settings.language = Settings.Language.Russian;
        Assert.Equal("Награда", Settings.GetText("Reward"));
    }
}
