// Stand-in for UnityEngine (Unity engine): Application, Debug (log to stderr and Player.log), PlayerPrefs (a file), Profiler, Assert.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Application
    {
        // The folder comes from the environment variable PERSISTENT_DATA_PATH, read at each use so
        // that tests can point it at a temporary folder; default ~/.local/share/Program.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Program");
                return path;
            }
        }

        /// <summary>
        /// This stub always gives false, as a built player does; Unity gives true when running in
        /// the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }

        // Nothing to close here: Quit raises quitting, which the host may listen to.
        public static event Action quitting;
        public static void Quit() { quitting?.Invoke(); }
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        /// <summary>
        /// The context argument is ignored here; in Unity it is the object the Console highlights
        /// when the message is selected.
        /// </summary>
        static void Write(string kind, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            string line = kind == null ? text : kind + ": " + text;
            lock (s_Lock)
            {
                Console.Error.WriteLine(line);
                try
                {
                    string folder = Path.Combine(Application.persistentDataPath, "Logs");
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, "Player.log"), line + Environment.NewLine);
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }

        public static void Log(object message) { Write(null, message, null); }
        public static void Log(object message, Object context) { Write(null, message, context); }
        public static void LogWarning(object message) { Write("Warning", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
        public static void LogError(object message) { Write("Error", message, null); }
        public static void LogError(object message, Object context) { Write("Error", message, context); }
        public static void LogException(Exception exception) { Write("Exception", exception, null); }
        public static void Assert(bool condition) { if (!condition) Write("Error", "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Error", "Assertion failed: " + message, null); }
    }

    // Values live in <persistentDataPath>/PlayerPrefs.json, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> s_Values;
        static string s_File;

        static Dictionary<string, JToken> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || s_File != file)
                {
                    s_File = file;
                    s_Values = new Dictionary<string, JToken>();
                    if (File.Exists(file))
                        foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties()) s_Values[p.Name] = p.Value;
                }
                return s_Values;
            }
        }

        internal static void Clear() { s_Values = null; }

        static void Set(string key, JToken value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Values) o[kv.Key] = kv.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllText(s_File, o.ToString(Formatting.Indented));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetString(string key, string value) { Set(key, new JValue(value)); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JToken v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Both calls are empty here, so nothing is recorded, whereas Unity's Profiler records
        /// named samples.
        /// </summary>
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// This stub is empty; Unity's Assertions.Assert offers methods such as IsTrue and AreEqual.
    /// </summary>
    public static class Assert
    {
    }
}
