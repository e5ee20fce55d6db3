// Stands in for the Unity engine's PlayerPrefs: the settings are kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine {
    public static class PlayerPrefs {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key) { values.Remove(key); }

        internal static void DeleteAll() { values.Clear(); }

        /// <summary>
        /// Writes nothing, unlike Unity, which writes the preferences to disk, so here the values
        /// last only while the process runs.
        /// </summary>
        public static void Save() { }

        public static void SetInt(string key, int value) { values[key] = value; }

        public static void SetFloat(string key, float value) { values[key] = value; }

        public static void SetString(string key, string value) { values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f) {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }
    }
}
