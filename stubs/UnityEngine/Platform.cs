// Stand-in for Unity's platform layer: input (set by the host each frame), screen, time, application,
// PlayerPrefs (persisted to a file in persistentDataPath) and Resources (read from a folder of files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition => mouse;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static float dpi { get; internal set; } = 420;
        /// <summary>
        /// Always the whole screen here, whereas in Unity the safe area can be smaller on devices
        /// with notches or rounded corners.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public static class Time
    {
        public static float deltaTime => Host.DeltaTime;
        public static float time { get; internal set; }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18,
        Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
        Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
        Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, Unknown = 42
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = ".";
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        /// <summary>
        /// Only logs the URL, whereas Unity opens it in a browser or another app.
        /// </summary>
        public static void OpenURL(string url) => Host.Log("open URL " + url);
        /// <summary>
        /// Only sets a flag for the host to read, whereas Unity closes the player.
        /// </summary>
        public static void Quit() => Host.quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString());
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Each set writes the whole file at once, whereas Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key) => key != null && Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        internal static void Forget() => values = null;
    }

    public static class Resources
    {
        public static string folder = Path.Combine("src", "Assets", "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.GetDirectoryName(Path.Combine(folder, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : LoadFile<T>(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(folder, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(LoadFile<T>).Where(o => o != null).ToArray();
        }

        static T LoadFile<T>(string file) where T : Object
        {
            string key = typeof(T).Name + ":" + Path.GetFullPath(file);
            if (cache.TryGetValue(key, out var hit)) return (T)hit;
            string name = Path.GetFileNameWithoutExtension(file), ext = Path.GetExtension(file).ToLowerInvariant();
            Object result = null;
            if (ext == ".png" && (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Sprite)))
            {
                Texture2D tex = LoadPng(file, name);
                // Any PNG loads as a sprite over the whole texture, with a centered pivot and 100
                // pixels per unit, whereas Unity gives a sprite only if the file is imported as
                // one and then uses its import settings.
                result = typeof(T) == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else if (ext == ".wav" && typeof(T) == typeof(AudioClip))
            {
                byte[] wav = File.ReadAllBytes(file);
                int byteRate = BitConverter.ToInt32(wav, 28);
                result = new AudioClip { name = name, length = (wav.Length - 44) / (float)byteRate };
            }
            else if (typeof(T) == typeof(TextAsset) && ext != ".png" && ext != ".wav")
                result = new TextAsset { name = name, text = File.ReadAllText(file) };
            if (result != null) cache[key] = result;
            return (T)result;
        }

        static Texture2D LoadPng(string file, string name)
        {
            using var stream = File.OpenRead(file);
            var image = StbImageSharp.ImageResult.FromStream(stream, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            var tex = new Texture2D(image.Width, image.Height) { name = name };
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    tex.SetPixel(x, y, new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]));
                }
            return tex;
        }

        internal static void Clear() => cache.Clear();
    }
}
