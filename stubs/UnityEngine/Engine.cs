// Stand-in for Unity's engine services (Debug, Application, Time, Random, SystemInfo, PlayerPrefs,
// JsonUtility, yield instructions, attributes, math types, assets, audio and animation): not the
// engine. Audio and animation only remember what they were asked to do (no sound, no renderer).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Host.Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Host.Write("[error] " + message); }
        public static void LogException(Exception exception) { Host.Write("[exception] " + exception.GetType().Name + ": " + exception.Message); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "unity-stand-in-cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The device opening a link: printed and remembered in Host.Shown.</summary>
        public static void OpenURL(string url) { Host.Note("OpenURL " + url); }

        public static void Quit() { Host.Quit(); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        internal static float time;
        internal static int frameCount;
    }

    public static class Random
    {
        internal static System.Random rng = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem => Host.OperatingSystem;
    }

    /// <summary>Kept in a JSON file: the path given to Host.Reset, else UNITY_PLAYERPREFS, else none (memory only).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        internal static void Open(string path)
        {
            file = path ?? Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
            values = file != null && File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        static void Put(string key, string value)
        {
            values[key] = value;
            Save();
        }

        static void Save() { if (file != null) File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented)); }

        static string Read(string key, char type)
        {
            return values.TryGetValue(key, out string v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;
        }

        public static void SetString(string key, string value) { Put(key, "s:" + (value ?? "")); }
        public static void SetInt(string key, int value) { Put(key, "i:" + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Put(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Read(key, 's') ?? defaultValue; }
        public static int GetInt(string key, int defaultValue) { string v = Read(key, 'i'); return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue) { string v = Read(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }

        public static void DeleteKey(string key)
        {
            if (values.Remove(key)) Save();
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal int allowFrame;
        internal bool done;
        internal Func<bool> finished;
        bool allow = true;

        public bool allowSceneActivation
        {
            get { return allow; }
            set
            {
                if (value && !allow) allowFrame = Time.frameCount;
                allow = value;
            }
        }

        public bool isDone => done || (finished != null && finished());
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        public byte[] EncodeToPNG()
        {
            using (var png = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
                return png.ToArray();
            }
        }
    }

    /// <summary>Plays nothing: remembers its state, and each Play is noted in Host.Shown.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Host.Note("play " + (clip != null ? clip.name : name));
        }

        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Renders nothing: remembers the last clip played (host side: lastPlayed).</summary>
    public class Animation : Behaviour
    {
        public string lastPlayed { get; private set; }
        public bool Play(string animation) { lastPlayed = animation; return true; }
    }

    /// <summary>Renders nothing: remembers the last trigger set (host side: lastTrigger).</summary>
    public class Animator : Behaviour
    {
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class Collider : Component { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCount => Host.SceneCount;
        public static Scene GetActiveScene() { return new Scene { name = Host.active.name, buildIndex = Host.active.buildIndex }; }
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Host.LoadSceneAsync(sceneName); }
    }
}

namespace UnityEngine.Audio
{
    internal sealed class AudioNamespace { }
}

namespace UnityEngine.EventSystems
{
    internal sealed class EventSystemsNamespace { }
}
