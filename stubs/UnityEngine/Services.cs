// Stand-in for the engine's services (UnityEngine): time, random numbers, the log, prefs kept in a
// plain file, resources, the application, the screen and input passed in by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The host drives Time through Advance each frame and through BeginFixed and EndFixed around
    /// fixed steps, and it fills Input and Screen. Debug lines go to EngineHost.Log and to the
    /// host's output, each stamped with Time.time.
    /// </summary>
    public static class Time
    {
        static float s_SavedDelta;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = smoothDeltaTime = 0;
            timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            smoothDeltaTime = smoothDeltaTime * 0.8f + deltaTime * 0.2f;
            time += deltaTime;
        }

        internal static void BeginFixed() { s_SavedDelta = deltaTime; deltaTime = fixedDeltaTime; }
        internal static void EndFixed() { deltaTime = s_SavedDelta; }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();
        public static void InitState(int seed) { s_Random = new System.Random(seed); }
        public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
        /// <summary>
        /// Never returns max, unlike Unity, whose float Range includes it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)s_Random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        /// <summary>
        /// The context is ignored, whereas Unity uses it to link the message to that object in the
        /// console.
        /// </summary>
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        static void Write(string kind, object message)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "[{0,8:F2}] {1}{2}", Time.time, kind, message);
            EngineHost.Log.Add(line);
            EngineHost.Output?.WriteLine(line);
        }
    }

    /// <summary>Prefs as the engine keeps them between runs: in memory, and in FilePath when one is set.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        /// <summary>The plain file the prefs are read from and saved to (lines "int NAME=VALUE");
        /// null keeps them in memory only.</summary>
        public static string FilePath { get; set; }

        public static void Load(string path)
        {
            FilePath = path;
            s_Values.Clear();
            if (!File.Exists(path)) return;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int space = line.IndexOf(' '), eq = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || space < 0 || eq < space) continue;
                string kind = line.Substring(0, space), key = line.Substring(space + 1, eq - space - 1).Trim(), value = line.Substring(eq + 1).Trim();
                if (kind == "int") s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        public static void Save()
        {
            if (FilePath == null) return;
            var lines = new List<string>();
            foreach (var pair in s_Values)
                lines.Add("int " + pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            lines.Sort(StringComparer.Ordinal);
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => s_Values[key] = value;
        public static void DeleteAll() => s_Values.Clear();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>The folder text resources are read from: Resources beside the build.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path, Type type)
        {
            Object asset = EngineHost.FindAsset(path);
            if (asset != null) return type.IsInstanceOfType(asset) ? asset : null;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Always true: the stand-in has no editor, so scripts run only in play.</summary>
        public static bool isPlaying => true;
        public static int loadedLevel { get; private set; } = -1;
        public static string loadedLevelName { get; private set; } = "";
        /// <summary>NotReachable on these machines unless the host says otherwise.</summary>
        public static NetworkReachability internetReachability { get; set; }

        internal static void Reset() { loadedLevel = -1; loadedLevelName = ""; internetReachability = NetworkReachability.NotReachable; }
        internal static void SetLoaded(int index, string name) { loadedLevel = index; loadedLevelName = name; }

        public static void LoadLevel(int index) => EngineHost.RequestScene(index);
        public static void LoadLevel(string name) => EngineHost.RequestScene(name);
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here and 960 by 640 by default, unlike Unity, where width and height are
        /// read-only and follow the window.
        /// </summary>
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
    }

    public enum KeyCode
    {
        L
    }

    /// <summary>Keys and axes as the host passes them in.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        internal static void Reset() { s_Keys.Clear(); s_Axes.Clear(); }
        public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }
        public static void SetAxis(string axis, float value) => s_Axes[axis] = Mathf.Clamp(value, -1, 1);

        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        /// <summary>
        /// An axis never set gives 0 here, unlike Unity, which throws for an axis that is not set
        /// up.
        /// </summary>
        public static float GetAxis(string axis) => s_Axes.TryGetValue(axis, out float v) ? v : 0;
    }
}
