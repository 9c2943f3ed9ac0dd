// Stand-in for the Unity engine: time, input, screen and camera, logging, saved values, random
// numbers, language, resources, JSON, and the asset and sound types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape, Q, W, E, R }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public class Camera : Component
    {
        public static Camera main => Object.FindObjectOfType(typeof(Camera)) as Camera;

        // The stand-in's screen is in world units.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> _values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => _values[key] = value;

        public static void DeleteAll() => _values.Clear();
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        public static float value => (float)_random.NextDouble();
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
    }

    public static class Resources
    {
        /// <summary>
        /// A TextAsset comes from Resources/path.json beside the assembly; anything else is a prefab
        /// that the host registered under the path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
            }
            return EngineHost.prefabs.TryGetValue(path, out GameObject prefab) ? prefab as T : null;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        // There is no sound device here: a clip played is heard by nobody.
        public void PlayOneShot(AudioClip clip) { }
    }
}
