// Stands in for the Unity engine's Resources and AssetBundle. The project ships no art or
// prefabs, so a load gives a blank placeholder: an empty GameObject outside the scene.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public static class Resources {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // The same path gives the same asset each time.
        public static Object Load(string path) {
            Object asset;
            if (!loaded.TryGetValue(path, out asset)) {
                asset = new GameObject(Path.GetFileName(path), true);
                loaded[path] = asset;
            }
            return asset;
        }

        // Every object of the type, inactive ones and loaded assets included.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object {
            List<T> found = new List<T>();
            List<GameObject> all = new List<GameObject>(Engine.SceneObjects());
            foreach (Object asset in loaded.Values) {
                if (asset is GameObject) all.Add((GameObject)asset);
            }
            foreach (GameObject go in all) {
                if (go is T) found.Add((T)(Object)go);
                foreach (Component c in go.components) {
                    if (c is T) found.Add((T)(Object)c);
                }
            }
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() {
            return new AsyncOperation { done = true };
        }

        internal static void Reset() {
            loaded.Clear();
        }
    }

    public class AssetBundleRequest : AsyncOperation {
        public Object asset { get; internal set; }
    }

    // A bundle file that exists opens; what is loaded from it is a placeholder of the asked type.
    // A GameObject holds the components that the file names, one a line (as a prefab holds its
    // components): the engine's by their name in UnityEngine, others by their full name in a loaded
    // assembly (the game's scripts); a line that names none adds nothing.
    public sealed class AssetBundle : Object {
        string[] lines;

        public static AssetBundle CreateFromFile(string path) {
            return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path), lines = File.ReadAllLines(path) } : null;
        }

        public Object Load(string name, Type type) {
            if (type == typeof(GameObject) || type == typeof(Object)) {
                GameObject go = new GameObject(name, true);
                foreach (string line in lines) {
                    Type component = typeof(Component).Assembly.GetType("UnityEngine." + line);
                    foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) component = component ?? assembly.GetType(line);
                    if (component != null && typeof(Component).IsAssignableFrom(component)) go.AddComponent(component);
                }
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name, true).AddComponent(type);
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        public AssetBundleRequest LoadAsync(string name, Type type) {
            return new AssetBundleRequest { asset = Load(name, type), done = true };
        }

        public void Unload(bool unloadAllLoadedObjects) {
        }
    }
}
