/*
 * Drives the game from a console. It builds one scene object carrying the game's controllers,
 * points the ad controller at an adconfig.txt beside the program, starts the player loop, then
 * reads commands from standard input one line at a time. Each non-blank line is echoed after "> "
 * and dispatched by Run on its first word. An exception from any command is printed as "error: "
 * plus its message, and reading goes on. Window commands open menus whose callbacks print their
 * own names. Other commands drive the loop, taps and connectivity, and screen lists what the
 * camera sees.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The start: does the engine's part for the game's scripts (the scene, the player loop, input) and opens
// the game's windows from commands read on standard input, one a line.
class Program
{
    static void Main()
    {
        GameObject scene = new GameObject("Game");
        scene.AddComponent<UpdateController>();
        scene.AddComponent<AnalyticsController>();
        scene.AddComponent<FacebookController>();
        AdsControllerNew ads = scene.AddComponent<AdsControllerNew>();
        // The Uri over the absolute base-directory path gives a file URI, so the address names
        // adconfig.txt beside the program whatever the working directory.
        ads.adConfigURL = new Uri(Path.Combine(AppContext.BaseDirectory, "adconfig.txt")).AbsoluteUri;
        PlayerLoop.Start();
        PlayerLoop.Run(0.1f);

        string line;
        // ReadLine returns null at the end of input, which ends the loop and leads to the save.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            Console.WriteLine("> " + line);
            // A malformed command throws and is caught here, for example "message Title" with no
            // "|" (parts[1] is out of range) or a word where afterwin expects a number.
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        // The engine saves the preferences when the app quits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each callback prints its own name, so the output shows which callbacks a window fired and in
    /// what order.
    /// </summary>
    static Actions.VoidVoid Say(string name)
    {
        return () => Console.WriteLine(name);
    }

    static void Run(string line)
    {
        // Splits at the first space: "afterwin 3 2 100 50 gold" gives command "afterwin" and rest
        // "3 2 100 50 gold". With no space, rest is empty.
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1);
        // args splits on spaces and drops empty pieces; parts splits on "|" and keeps spaces, so
        // "Hi there|Line" gives "Hi there" and "Line".
        string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] parts = rest.Split('|');
        switch (command)
        {
            case "options": new OptionsMenu(rest, "", Say("onFirstAction"), Say("onEnd")); break;
            case "inventory": new InventoryMenu(Say("onMoneyChange"), Say("onEnd")); break;
            case "bank": new BankMenu(Say("onMoneyChange"), Say("onEnd")); break;
            // A command is a single line, so a typed backslash-n stands for a line break in the
            // body.
            case "message": new MessagePopupMenu(parts[0], parts[1].Replace("\\n", "\n"), Say("onEnd")); break;
            case "afterwin":
                new AfterWinMenu(int.Parse(args[0]), int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3]), args[4], Say("onAny"), Say("onEnd"));
                break;
            case "outofmoves": new OutOfMovesMenu(int.Parse(args[0]), Say("onFirstAction"), Say("onEnd")); break;
            case "achievement": new AchievmentGotMenu(new AchievmentController.Achievement { id = rest }, Say("onEnd")); break;
            case "tutorial": new TutorialMenu(parts[0], new GUIObject[0], parts[1], Say("onEnd"), 0f, 12f, true, Say("onEnd2")); break;
            case "letter":
                // The type name matches case-insensitively; an unknown name throws, and Main
                // prints the error.
                GUILetter letter = new GUILetter((GUILetter.Type)Enum.Parse(typeof(GUILetter.Type), args[0], true));
                letter.positionInMeters = CameraController.cameraPosition;
                letter.letter = args[1];
                letter.coolness = int.Parse(args[2]);
                Console.WriteLine(letter.type + " " + letter.texture.name + ", cell " + letter.gameObject.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
                break;
            case "tap":
                // Converts meters from the screen centre to pixels: "tap 1 0" on an 800x600 screen
                // gives (1*60+400, 0*60+300) = (460, 300).
                Vector2 point = new Vector2(Number(args[0]), Number(args[1])) * GUIObject.pixelsPerMeter + new Vector2(Screen.width / 2f, Screen.height / 2f);
                PlayerLoop.Press(point);
                PlayerLoop.Release(point);
                PlayerLoop.Run(2 * PlayerLoop.FrameTime);
                break;
            case "wait": PlayerLoop.Run(Number(args[0])); break;
            case "screen": PrintScreen(); break;
            case "pause": PlayerLoop.Pause(true); break;
            case "resume": PlayerLoop.Pause(false); break;
            // BackendController.HasInternet reads this value, so offline makes it false.
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
            case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            default: Console.WriteLine("unknown command: " + command); break;
        }
    }

    static float Number(string text)
    {
        // Invariant culture makes "0.5" parse the same under any machine locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    // What the camera sees, topmost first.
    static void PrintScreen()
    {
        // An object whose centre lies beyond half the view from the camera is skipped, as is one
        // of zero size, such as a window at scale 0.
        float width = CameraController.widthInMeters / 2, height = CameraController.heightInMeters / 2;
        // World y is GUIController.layer plus the object's layer, so a descending sort lists
        // higher layers first.
        foreach (GUIObject obj in GUIController.objects.Values.OrderByDescending(o => o.gameObject.transform.position.y))
        {
            Vector2 pos = obj.positionInMeters - CameraController.cameraPosition, size = obj.sizeInMeters;
            if (Math.Abs(pos.x) > width || Math.Abs(pos.y) > height || size == new Vector2(0, 0))
                continue;
            GUIText text = obj as GUIText;
            string what = text != null ? "\"" + text.text.Replace("\n", "\\n") + "\"" : obj.texture != null ? obj.texture.name : "-";
            float alpha = text != null ? text.textColor.a : obj.color.a;
            // The 0.## format keeps at most two decimals: 0.7 prints as 0.7, and 1 prints as 1.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} at {1} size {2} alpha {3:0.##}", what, pos, size, alpha));
        }
    }
}
