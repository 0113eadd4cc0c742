// Stand-in for the Unity engine (not Unity's code): time, input fed by the host, PlayerPrefs kept in a
// file, the application, cursor, screen and quality settings, logging and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : Engine.deltaTime; } }
        /// <summary>
        /// fixedDeltaTime is fixed at 0.02 here and has no setter, unlike Unity, where it can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        LeftShift = 304,
        LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        /// <summary>
        /// Gives the raw axis value with no smoothing, unlike Unity, whose GetAxis applies the
        /// input manager's sensitivity and gravity to keyboard axes.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        // Presses and mouse movement last one frame.
        internal static void EndFrame()
        {
            down.Clear();
            axes.Clear();
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            values[parts[0]] = parts[1];
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Rewrites the whole file on every set, unlike Unity, which writes prefs to disk only on
        /// PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }

        static bool TryGet(string key, char type, out string value)
        {
            value = null;
            if (!Values.TryGetValue(key, out string stored) || stored[0] != type)
                return false;
            value = stored.Substring(2);
            return true;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }

        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }

        public static int GetInt(string key)
        {
            return TryGet(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return TryGet(key, 'f', out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }
    }

    public static class Application
    {
        public static bool isEditor { get; internal set; }
        public static string persistentDataPath { get; internal set; }

        /// <summary>
        /// Only prints the URL, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.Output("[OpenURL] " + url);
        }

        public static void Quit()
        {
            EngineHost.Output("[Quit]");
            Engine.Quit();
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        static Resolution current;

        /// <summary>
        /// A fixed list of three modes, unlike Unity, which reports the modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                    new Resolution { width = 2560, height = 1440, refreshRate = 60 }
                };
            }
        }

        public static Resolution currentResolution { get { return current; } }
        public static FullScreenMode fullScreenMode { get; set; }
        public static int width { get { return current.width; } }
        public static int height { get { return current.height; } }

        /// <summary>
        /// Only stores the values, unlike Unity, which changes the real window or display mode.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreenMode = fullscreenMode;
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, FullScreenMode.FullScreenWindow, 60);
        }
    }

    public enum ShadowResolution
    {
        Low,
        Medium,
        High,
        VeryHigh
    }

    public enum AnisotropicFiltering
    {
        Disable,
        Enable,
        ForceEnable
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static int vSyncCount { get; set; }
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }

        internal static void Reset()
        {
            antiAliasing = 2;
            shadowResolution = ShadowResolution.High;
            vSyncCount = 1;
            masterTextureLimit = 0;
            anisotropicFiltering = AnisotropicFiltering.Enable;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Output(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { EngineHost.Output("[Warning] " + message); }
        public static void LogError(object message) { EngineHost.Output("[Error] " + message); }

        internal static void LogException(Exception e)
        {
            EngineHost.Output("[Exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Engine.LoadResource(path) as T;
        }
    }
}
