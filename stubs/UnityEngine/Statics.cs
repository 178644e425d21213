// Stand-in for the Unity engine's static services: time, input, logging, the application, saved preferences,
// resources, random numbers and the maths types, with only the members that the project and its host use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time;
        public static float deltaTime;
        public static float unscaledDeltaTime;
    }

    public enum KeyCode
    {
        Escape
    }

    // The host sets what the device would report: the keys pressed this frame and the axes held.
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>
        /// An axis the host has not set reads 0 here, whereas Unity throws ArgumentException for an
        /// axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public static class Application
    {
        public static event Action quitting;

        public static string loadedLevelName => Engine.Levels[Engine.Level].Key;

        public static void LoadLevelAsync(int index) => Engine.requested = index;

        public static void LoadLevelAsync(string name) => Engine.requested = Engine.Levels.FindIndex(l => l.Key == name);

        /// <summary>
        /// Prints the address in this stub, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("opens " + url);

        /// <summary>
        /// Only raises quitting here, so the process ends only if a handler exits, whereas Unity
        /// quits the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    // Kept in a file, so that a second run finds what the first saved.
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "TrafficRacer", "PlayerPrefs.txt");
        static string loadedPath;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values()
        {
            if (loadedPath != path)
            {
                loadedPath = path;
                values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return values;
        }

        public static string GetString(string key, string defaultValue) => Values().TryGetValue(key, out string value) ? value : defaultValue;

        /// <summary>
        /// Writes the whole file on every set here; Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue) => int.Parse(GetString(key, defaultValue.ToString()));

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static float GetFloat(string key, float defaultValue) => float.Parse(GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

        public static void SetFloat(string key, float value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    // Sprites from the Resources folders, copied beside the program; a sprite is named by its path.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => LoadAll<T>(Path.GetDirectoryName(path)).FirstOrDefault(s => s.name == path);

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)new Sprite { name = path + "/" + Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    // Holds a rotation by its Euler angles, which is all that the project's tweens turn.
    public struct Quaternion
    {
        /// <summary>
        /// Returned exactly as set here; Unity's eulerAngles come back from the quaternion
        /// normalised to 0 to 360, so -90 reads as 270.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }
}
