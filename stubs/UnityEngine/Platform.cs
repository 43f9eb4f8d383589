// Stand-in for Unity's platform services (no Unity engine here): Time, Application, Screen, SystemInfo, Input, Debug, Android bridge classes and their enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Simulated clock: each Engine.Frame() advances 0.02 s.</summary>
    public static class Time
    {
        public static float deltaTime => Engine.s_DeltaTime;
        public static float fixedDeltaTime => Engine.FrameSeconds;
        public static float realtimeSinceStartup => (float)Engine.s_Realtime;
        public static int frameCount => Engine.s_FrameCount;
    }

    public static class Application
    {
        /// <summary>
        /// These values start fixed and can be set by the host; in Unity most of them are read-only
        /// and come from the device and the build.
        /// </summary>
        public static bool isEditor { get; set; } = false;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.company.game";
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            Engine.QuitRequested = true;
            Console.Error.WriteLine("Application.Quit");
        }

        /// <summary>
        /// Only logs the URL, where Unity opens it with the handler for its scheme.
        /// </summary>
        public static void OpenURL(string url) => Console.Error.WriteLine("OpenURL: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 unless the host sets them; Unity's width and height are read-only
        /// and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The same fixed string on every run, unlike Unity's per-device value.
        /// </summary>
        public static string deviceUniqueIdentifier { get; set; } = "stand-in-device-0001";
    }

    /// <summary>Keys and mouse buttons pressed by the host are down during the next frame only.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly HashSet<int> s_PendingButtons = new HashSet<int>();
        static readonly HashSet<int> s_Buttons = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => s_Buttons.Contains(button);

        public static void PressKey(KeyCode key) => s_PendingKeys.Add(key);
        public static void PressMouseButton(int button) => s_PendingButtons.Add(button);

        internal static void BeginFrame()
        {
            s_Keys.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
            s_Buttons.UnionWith(s_PendingButtons);
            s_PendingButtons.Clear();
        }

        internal static void EndFrame()
        {
            s_Keys.Clear();
            s_Buttons.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            s_PendingKeys.Clear();
            s_PendingButtons.Clear();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Writes to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>There is no Java VM here: constructing one throws, as on a machine without the Android plug-in.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new AndroidJavaException("No Java VM here: cannot create " + className);
        }

        protected AndroidJavaObject() { throw new AndroidJavaException("No Java VM here"); }

        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public enum RuntimePlatform
    {
        Android = 11,
        WebGLPlayer = 17,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
    }

    public enum KeyCode
    {
        Escape = 27,
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Named by a `using` in src (PopupShare); nothing from it is used.
}
