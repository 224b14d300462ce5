// Stand-in for the Unity engine (UnityEngine): resources, preferences, time, input, screen, network and logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        // Reads Resources/<path>.png, .wav or .txt beside the program; anything else is missing.
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".png")) {
                byte[] header = new byte[24];
                using (FileStream stream = File.OpenRead(file + ".png"))
                    stream.ReadExactly(header, 0, header.Length);
                // Only the size is read, from the width and height fields of the PNG header; no
                // pixels are loaded, unlike a Unity texture.
                return new Texture2D { name = name, width = BigEndian(header, 16), height = BigEndian(header, 20) };
            }
            if (File.Exists(file + ".wav"))
                return new AudioClip { name = name };
            if (File.Exists(file + ".txt"))
                return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
            return null;
        }

        static int BigEndian(byte[] bytes, int at)
        {
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Warnings and errors print like plain messages here; Unity's console marks each with its
        /// level.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
    }

    // Kept in PlayerPrefs.txt in the working folder, so values last across runs once saved.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static Store Prefs {
            get {
                if (store == null)
                    store = File.Exists(FileName) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FileName)) : new Store();
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Prefs.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Prefs.strings.Remove(key); Prefs.ints[key] = value; }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Prefs.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { Prefs.ints.Remove(key); Prefs.strings[key] = value; }

        public static bool HasKey(string key) { return Prefs.ints.ContainsKey(key) || Prefs.strings.ContainsKey(key); }

        public static void DeleteAll()
        {
            store = new Store();
            File.Delete(FileName);
        }

        /// <summary>
        /// Only Save writes the file here; Unity also writes preferences when the application
        /// quits.
        /// </summary>
        public static void Save() { File.WriteAllText(FileName, JsonSerializer.Serialize(Prefs)); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // No scenes are loaded here; the name of the last one asked for is kept.
        public static string loadedLevelName { get; private set; }

        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Debug.Log("LoadLevel " + name);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here; Unity reports the current screen.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        internal static bool down, up;

        /// <summary>
        /// Only button 0 is ever pressed here, because queued taps set no other button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Reads file:// addresses at once and fetches http(s):// ones in the background; a coroutine that yields it waits until it is done.
    public class WWW
    {
        readonly Task<string> fetch;

        public WWW(string url)
        {
            Uri uri = new Uri(url);
            fetch = uri.IsFile ? ReadFile(uri.LocalPath) : new HttpClient().GetStringAsync(uri);
        }

        static Task<string> ReadFile(string path)
        {
            try {
                return Task.FromResult(File.ReadAllText(path));
            } catch (Exception e) {
                return Task.FromException<string>(e);
            }
        }

        public bool isDone { get { return fetch.IsCompleted; } }
        public string text { get { return fetch.IsCompletedSuccessfully ? fetch.Result : ""; } }
        public string error { get { return fetch.IsFaulted ? fetch.Exception.InnerException.Message : null; } }
    }
}
