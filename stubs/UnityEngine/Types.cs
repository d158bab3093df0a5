// Stand-in for UnityEngine (the Unity engine): logging, application, resources, math, rendering,
// physics, audio and player prefs, as far as the game's scripts call them. A plain stand-in written
// from those calls, not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Debug writes each message to the console, marking errors, then passes it to
    /// Application.logMessageReceived; the other classes give fixed answers or keep in memory what
    /// they are given, in place of a device, screen, renderer or physics.
    /// </summary>
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English, Korean, Japanese, ChineseSimplified, French, German, Spanish, Unknown }

    public enum TextureFormat { RGBA32, RGBAHalf }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Error ? "ERROR: " + text : text);
            Application.RaiseLog(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Reachable unless a test sets it.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The language of the current culture, Unknown where it has no member.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                string languageName = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(languageName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>There is no browser here: prints the address.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        internal static void RaiseLog(string text, LogType type)
        {
            // The stack trace is always empty here, unlike Unity, which can pass the trace of the
            // logging call.
            logMessageReceived?.Invoke(text, string.Empty, type);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class AudioClip : Object { }

    public static class Resources
    {
        static readonly string[] soundExtensions = { ".wav", ".ogg", ".mp3" };

        /// <summary>Reads the file under Resources/ in the program's folder; null where there is none.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string directory = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(directory)
                ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file == null)
                return null;
            string extension = Path.GetExtension(file).ToLowerInvariant();
            // Only .json files load as text here, while Unity also loads .txt, .bytes, .xml, .csv
            // and other text files as a TextAsset; the AudioClip holds no sound data.
            if (systemTypeInstance == typeof(TextAsset) && extension == ".json")
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            if (systemTypeInstance == typeof(AudioClip) && soundExtensions.Contains(extension))
                return new AudioClip { name = Path.GetFileName(path) };
            return null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values, where Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    /// <summary>There is no renderer here: the texture keeps no pixels.</summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { return scales.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(1f, 1f); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(0f, 0f); }
    }

    public class Renderer : Component
    {
        public Material material { get; } = new Material();
    }

    public class Rigidbody : Component
    {
        public void MovePosition(Vector3 position)
        {
            // Moves at once, where Unity applies the move at the next physics step.
            transform.position = position;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        /// <summary>t is clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>From min, up to but not including max.</summary>
        public static int Range(int min, int max) { return generator.Next(min, max); }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) ? (string)v : string.Empty; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void Save() { }
    }

    /// <summary>There is no sound device here: the source keeps what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, where in Unity it also turns false when a clip that
        /// does not loop ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }
}
