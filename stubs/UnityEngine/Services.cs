// Stand-in for the Unity engine's services (PlayerPrefs, QualitySettings, Application, Debug,
// AudioListener, GUILayout, Social), the inspector attributes, and the namespaces that the game names
// in a using and takes nothing from. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>Values in memory; where the host names a file, loaded from it and written on each change.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        /// <summary>
        /// Does nothing in this stub, since Set already writes the file once one is loaded, unlike
        /// Unity, where Save writes the changed values to disk.
        /// </summary>
        public static void Save() { }

        static void Set(string key, object value)
        {
            values[key] = value;
            if (file != null)
                File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int i ? "i\t" + i : "s\t" + p.Value)));
        }

        internal static void Reset()
        {
            values.Clear();
            file = null;
        }

        internal static void Load(string path)
        {
            Reset();
            if (File.Exists(path))
                foreach (string[] f in File.ReadAllLines(path).Select(l => l.Split('\t', 3)).Where(f => f.Length == 3))
                    values[f[0]] = f[1] == "i" ? int.Parse(f[2], CultureInfo.InvariantCulture) : f[2];
            file = path;
        }
    }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Application
    {
        /// <summary>
        /// Fixed here, unlike Unity, which returns the version set in the project.
        /// </summary>
        public static string version => "1.0";
        public static void OpenURL(string url) => EngineHost.Print("OpenURL: " + url);
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Print(message?.ToString());
        public static void LogError(object message) => EngineHost.Print("Error: " + message);
    }

    public static class GUILayout
    {
        public static void Label(string text) => EngineHost.labels.Add(text);
    }

    public static class Social
    {
        /// <summary>
        /// Null until assigned in this stub, so the members below throw before then, unlike Unity,
        /// which supplies a default platform.
        /// </summary>
        public static ISocialPlatform Active;
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class Space : Attribute { }

    public class Header : Attribute
    {
        public Header(string header) { }
    }

    public class Range : Attribute
    {
        public Range(float min, float max) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.Audio { }
namespace UnityEngine.EventSystems { }
namespace UnityEngine.SocialPlatforms.GameCenter { }
namespace VehicleBehaviour { }
