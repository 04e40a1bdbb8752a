// Stand-in for Unity's Application, Time, Debug, Resources, WWW, QualitySettings, RenderSettings and
// LayerMask: plain replacements for the example host, not Unity's code.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        Japanese
    }

    public static class Application
    {
        /// <summary>The host's data folder.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");

        /// <summary>The built StreamingAssets folder beside the program.</summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string loadedLevelName { get; internal set; } = string.Empty;

        /// <summary>The load happens at the end of the frame, as in Unity.</summary>
        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }
    }

    public static class Time
    {
        internal static double time_;

        /// <summary>Fixed: every frame lasts 0.02 s of game time.</summary>
        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static float time
        {
            get { return (float)time_; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log(message?.ToString() ?? "Null");
        }

        public static void LogError(object message)
        {
            Engine.Log("Error: " + message);
        }
    }

    public static class Resources
    {
        /// <summary>The asset the host registered under that name, or null.</summary>
        public static Object Load(string path)
        {
            return Engine.resources_.TryGetValue(path, out Object asset) ? asset : null;
        }
    }

    /// <summary>Reads a local path or a file:// URL at once.</summary>
    public class WWW
    {
        public byte[] bytes { get; }

        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.Ordinal) ? url.Substring("file://".Length) : url;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                bytes = new byte[0];
            }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }
    }

    public static class QualitySettings
    {
        private static int level_ = 2;

        public static void SetQualityLevel(int index)
        {
            level_ = index;
        }

        public static int GetQualityLevel()
        {
            return level_;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class LayerMask
    {
        /// <summary>"Spin", the one layer the scripts name, is layer 8.</summary>
        public static int NameToLayer(string layerName)
        {
            return layerName == "Spin" ? 8 : -1;
        }
    }
}
