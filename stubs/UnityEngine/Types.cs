// Stand-in for the Unity engine (UnityEngine): values, attributes and the static services the
// game's scripts call (Time, Input, Screen, Random, Debug, Application, PlayerPrefs). The host
// sets what a device or the player would (see Host.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Rotations are stored, not applied.
    /// </summary>
    public struct Quaternion
    {
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b) : this(r, g, b, 1)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
    }

    /// <summary>
    /// Unity's Assert (1) and Warning (2) are missing here; the values that are kept match Unity's.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Log = 3,
        Exception = 4,
    }

    /// <summary>
    /// Unity numbers these members differently, so only their names agree with Unity's.
    /// </summary>
    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    /// <summary>
    /// The pointer as the host sets it; the touch is the same point.
    /// </summary>
    public static class Input
    {
        private static bool down;
        private static bool up;
        private static Vector3 pointer;

        public static Vector3 mousePosition
        {
            get { return pointer; }
        }

        /// <summary>
        /// Only button 0 is ever reported pressed here; Unity also reports the right (1) and middle
        /// (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && down;
        }

        /// <summary>
        /// True in the frame the button goes up.
        /// </summary>
        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        /// <summary>
        /// The index is ignored and every call gives the pointer, whereas Unity throws for an index
        /// with no touch.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            Touch touch = new Touch();
            touch.position = new Vector2(pointer.x, pointer.y);
            return touch;
        }

        internal static void Set(float x, float y, bool pressed)
        {
            up = up || (down && !pressed);
            down = pressed;
            pointer = new Vector3(x, y, 0);
        }

        internal static void EndFrame()
        {
            up = false;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// max is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return min >= max ? min : random.Next(min, max);
        }

        /// <summary>
        /// Here max is never reached, since NextDouble stays below 1; Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// A null message throws on ToString here, whereas Unity logs "Null".
        /// </summary>
        public static void Log(object message)
        {
            Application.Log(message.ToString(), Environment.StackTrace, LogType.Log);
        }

        public static void LogError(object message)
        {
            Application.Log(message.ToString(), Environment.StackTrace, LogType.Error);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get; internal set; }
        public static string dataPath { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static string streamingAssetsPath { get; internal set; }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null)
            {
                logMessageReceived(condition, stackTrace, type);
            }
        }

        internal static void ClearLogHandlers()
        {
            logMessageReceived = null;
        }
    }

    /// <summary>
    /// Kept in a file in Application.persistentDataPath, written by Save (the host saves on quit)
    /// and read when the host starts.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        /// <summary>
        /// Here one key can hold a string and an int at once; in Unity a key holds one value of one
        /// type.
        /// </summary>
        private static Dictionary<string, string> strings = new Dictionary<string, string>();
        private static Dictionary<string, int> ints = new Dictionary<string, int>();

        private class Stored
        {
            public Dictionary<string, string> Strings { get; set; }
            public Dictionary<string, int> Ints { get; set; }
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            strings[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        internal static void Save()
        {
            Stored stored = new Stored();
            stored.Strings = strings;
            stored.Ints = ints;
            File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonSerializer.Serialize(stored));
        }

        internal static void Load()
        {
            string path = Path.Combine(Application.persistentDataPath, FileName);
            Stored stored = File.Exists(path) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(path)) : new Stored();
            strings = stored.Strings ?? new Dictionary<string, string>();
            ints = stored.Ints ?? new Dictionary<string, int>();
        }
    }
}
