// Stands in for the Unity engine's Application, Time, Screen, Input, SystemInfo and
// TouchScreenKeyboard: the game runs as a desktop player with a fixed screen and no input.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage {
        Afrikaans = 0,
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Spanish = 34,
        Unknown = 42
    }

    public static class Application {
        static string dataFolder;

        public static bool isPlaying { get { return true; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static int targetFrameRate { get; set; } = -1;

        public static string loadedLevelName { get; internal set; } = "";

        // The address that the game opened last; null when it has opened none.
        public static string openedURL { get; private set; }

        // A folder of its own under the temporary folder, made on first use.
        public static string persistentDataPath {
            get {
                if (dataFolder == null) {
                    dataFolder = Path.Combine(Path.GetTempPath(), "game-persistent-" + Process.GetCurrentProcess().Id);
                    Directory.CreateDirectory(dataFolder);
                }
                return dataFolder;
            }
        }

        // The player's read-only data folder, beside the program (the game ships its fallback strings there).
        public static string streamingAssetsPath {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static void LoadLevel(int index) { Engine.QueueLevel(null, index, false); }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) {
            return Engine.QueueLevel(levelName, 0, true);
        }

        // No browser: the address is only kept and logged.
        public static void OpenURL(string url) {
            openedURL = url;
            Console.WriteLine("Application.OpenURL: " + url);
        }

        // The frame loop ends after the current frame.
        public static void Quit() {
            Engine.RequestQuit();
        }

        internal static void Reset() {
            loadedLevelName = "";
            openedURL = null;
            targetFrameRate = -1;
        }
    }

    public static class Time {
        // The longest step one frame may take, as the engine caps it.
        const float maximumDeltaTime = 1f / 3f;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance() {
            double now = clock.Elapsed.TotalSeconds;
            float step = frameCount == 0 ? 0f : (float)Math.Min(now - lastFrame, maximumDeltaTime);
            lastFrame = now;
            deltaTime = step * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset() {
            time = 0f;
            deltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
        internal const int SystemSetting = -2;
    }

    public static class Screen {
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static float dpi { get { return 96f; } }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum KeyCode {
        Escape = 27
    }

    public struct Touch {
        public Vector2 position { get; internal set; }
    }

    // No keyboard, mouse, touch or motion reaches the game.
    public static class Input {
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) {
            throw new ArgumentOutOfRangeException("index", "There are no touches.");
        }

        public static bool GetKeyDown(KeyCode key) { return false; }

        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public static class SystemInfo {
        public static string deviceModel { get { return Environment.MachineName; } }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public class TouchScreenKeyboard {
        public static bool hideInput { get; set; }
    }
}
