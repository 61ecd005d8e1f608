// Stand-in for the Unity engine's runtime services: Time, Screen, Input, Application, Debug, PlayerPrefs,
// JsonUtility, Resources, WWW and the attributes the scripts use. Time is simulated; input is set by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }

        /// <summary>Simulated time runs at 60 frames a second.</summary>
        public static float deltaTime
        {
            get { return 1f / 60f; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 pixels whatever window or device the program runs
        /// on, unlike Unity, which reports the real screen.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }

        /// <summary>0: unknown, as the engine reports where it cannot tell.</summary>
        public static float dpi { get { return 0; } }

        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        internal static bool mouseDown;
        internal static bool mouseHeld;
        internal static bool mouseUp;
        internal static KeyCode keyUp;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 can ever read as pressed; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && keyUp == key; }

        internal static void EndFrame()
        {
            mouseDown = mouseHeld = mouseUp = false;
            keyUp = KeyCode.None;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static NetworkReachability internetReachability
        {
            get { return reachability; }
        }

        /// <summary>Ends the host's frame loop; preferences are saved as on a real quit.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.QuitRequested = true;
        }

        /// <summary>No browser or store here: the URL is printed and kept for tests.</summary>
        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            string line = level + (message == null ? "Null" : message.ToString());
            Host.Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    /// <summary>Kept in one JSON file in the working folder, so settings outlive the program.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, JsonElement> prefs;

        static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = File.Exists(FileName)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FileName))
                        : new Dictionary<string, JsonElement>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void SetInt(string key, int value) { Prefs[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetString(string key, string value) { Prefs[key] = JsonSerializer.SerializeToElement(value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FileName, JsonSerializer.Serialize(Prefs));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Public properties are written and read too, and private fields marked SerializeField are
        /// left out. Unity's JsonUtility handles only public fields and SerializeField fields.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Reads the Resources folder beside the program: text files as TextAsset, images as Sprite.</summary>
    public static class Resources
    {
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            return Directory.Exists(dir)
                ? LoadFiles<T>(Directory.GetFiles(dir, Path.GetFileName(path) + ".*")).FirstOrDefault()
                : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            return Directory.Exists(dir) ? LoadFiles<T>(Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)).ToArray() : new T[0];
        }

        static IEnumerable<T> LoadFiles<T>(IEnumerable<string> files) where T : Object
        {
            foreach (string file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file);
                bool image = imageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
                if (typeof(T).IsAssignableFrom(typeof(Sprite)) && image)
                {
                    // Every image becomes a 100 by 100 pixel sprite at 100 pixels per unit, one
                    // unit square, whatever the file holds; Unity reads the image's real size.
                    Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
                    sprite.name = name;
                    yield return (T)(Object)sprite;
                }
                else if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && !image)
                    yield return (T)(Object)new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
