// Stands in for the Unity engine's Debug (written to the console) and Gizmos (drawing nothing).
using System;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        /// <summary>
        /// The context is ignored here. Unity links the message to that object.
        /// </summary>
        public static void Log(object message, Object context) {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message) {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args) {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message) {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception) {
            Console.Error.WriteLine("Exception: " + exception);
        }

        public static void Assert(bool condition) {
            if (!condition) LogError("Assertion failed");
        }

        /// <summary>
        /// Draws nothing, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) {
        }
    }

    public static class Gizmos {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
