// Stands in for the Unity engine's player loop. EngineLoop is this stand-in's own entry point (not
// Unity API): the start program and the tests run frames with it. Each frame advances Time, sends
// Start, FixedUpdate, Update and LateUpdate, runs invokes and coroutines, destroys what was
// destroyed during the frame and loads the levels that were asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine {
    public static class EngineLoop {
        public static void RunFrame() {
            Engine.RunFrame();
        }

        // Returns how many frames ran: fewer than count if the game quit.
        public static int RunFrames(int count) {
            int ran = 0;
            while (ran < count && !IsQuitting) {
                Engine.RunFrame();
                ran++;
            }
            return ran;
        }

        // Runs frames until the condition holds, the game quits or the real-time limit passes.
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds) {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition()) {
                if (IsQuitting || clock.Elapsed.TotalSeconds >= timeoutSeconds) return condition();
                Engine.RunFrame();
                Thread.Sleep(1);
            }
            return true;
        }

        public static bool IsQuitting { get { return Engine.quitting; } }

        // Destroys every object and clears the engine's state, for tests; a relaunch on the same
        // device keeps the PlayerPrefs.
        public static void Reset(bool keepPlayerPrefs = false) {
            Engine.Reset(keepPlayerPrefs);
        }
    }

    internal static class Engine {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Child, Until }

        class Invocation {
            public MonoBehaviour target;
            public string methodName;
            public float time;
        }

        class LevelLoad {
            public string name;
            public int index;
            public bool additive;
            public AsyncOperation operation;
        }

        internal static GameObject constructingFor;
        internal static bool quitting;
        static bool quitRequested;
        static bool inFrame;
        static bool inEndOfFrame;

        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<LevelLoad> levelLoads = new List<LevelLoad>();
        static readonly List<string> levels = new List<string>();
        // Message methods by type and name: [0] takes no argument, [1] takes one.
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> messages = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // ---- the frame ----

        internal static void RunFrame() {
            if (quitting) return;
            inFrame = true;
            try {
                Time.Advance();
                StartPending();
                foreach (MonoBehaviour script in Running()) {
                    // Sent exactly once per frame here. Unity calls FixedUpdate on a fixed
                    // timestep, 0.02 seconds by default, so it can run zero or more times in one
                    // frame.
                    if (script.running) Call(script, "FixedUpdate", null);
                }
                foreach (MonoBehaviour script in Running()) {
                    if (script.running && script.started) Call(script, "Update", null);
                }
                RunInvokes();
                ResumeCoroutines(false);
                foreach (MonoBehaviour script in Running()) {
                    if (script.running && script.started) Call(script, "LateUpdate", null);
                }
                inEndOfFrame = true;
                ResumeCoroutines(true);
                inEndOfFrame = false;
                FlushDestroy();
                LoadLevels();
            } finally {
                inFrame = false;
                inEndOfFrame = false;
            }
            if (quitRequested) Quit();
        }

        static MonoBehaviour[] Running() {
            return scripts.Where(s => s.running).ToArray();
        }

        // Start goes to each enabled script once, before its first Update.
        static void StartPending() {
            while (true) {
                MonoBehaviour[] pending = scripts.Where(s => s.running && !s.started).ToArray();
                if (pending.Length == 0) return;
                foreach (MonoBehaviour script in pending) {
                    if (!script.running || script.started) continue;
                    script.started = true;
                    Call(script, "Start", null);
                }
            }
        }

        internal static void Reset(bool keepPlayerPrefs) {
            inFrame = false;
            // OnDestroy may make new objects; what is still left after a few rounds is dropped.
            for (int round = 0; round < 5 && scene.Count > 0; round++) {
                foreach (GameObject go in scene.ToArray()) {
                    if ((object)go.transform.parent == null) DestroyNow(go);
                }
            }
            foreach (GameObject go in scene) {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            scene.Clear();
            scripts.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            levelLoads.Clear();
            levels.Clear();
            quitting = false;
            quitRequested = false;
            Time.Reset();
            Application.Reset();
            if (!keepPlayerPrefs) PlayerPrefs.DeleteAll();
            Resources.Reset();
        }

        internal static void RequestQuit() {
            quitRequested = true;
            if (!inFrame) Quit();
        }

        static void Quit() {
            if (quitting) return;
            quitRequested = false;
            foreach (MonoBehaviour script in Running()) Call(script, "OnApplicationQuit", null);
            quitting = true;
            foreach (GameObject go in scene.ToArray()) {
                if ((object)go.transform.parent == null) DestroyNow(go);
            }
        }

        // ---- objects and scripts ----

        internal static void Register(GameObject go) {
            scene.Add(go);
        }

        internal static GameObject[] SceneObjects() {
            return scene.ToArray();
        }

        // Builds a component for a GameObject, whatever the access of its constructor.
        internal static Component Construct(Type type, GameObject go) {
            GameObject previous = constructingFor;
            constructingFor = go;
            try {
                return (Component)Activator.CreateInstance(type, true);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfoThrow(e.InnerException);
                throw;
            } finally {
                constructingFor = previous;
            }
        }

        static void ExceptionDispatchInfoThrow(Exception e) {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
        }

        internal static void Added(Component component) {
            MonoBehaviour script = component as MonoBehaviour;
            if ((object)script == null || component.gameObject.isAsset) return;
            scripts.Add(script);
            Sync(script);
        }

        // Sends Awake, OnEnable and OnDisable as the script's object and the script itself turn on
        // and off; a script's coroutines stop when its object goes inactive.
        internal static void Sync(MonoBehaviour script) {
            GameObject go = script.gameObject;
            if (script.destroyed || go.isAsset) return;
            if (go.activeInHierarchy && !script.awoken) {
                script.awoken = true;
                Call(script, "Awake", null);
            }
            if (!go.activeInHierarchy) StopCoroutines(script, c => true);
            bool run = go.activeInHierarchy && script.m_Enabled;
            if (run == script.running) return;
            script.running = run;
            Call(script, run ? "OnEnable" : "OnDisable", null);
        }

        internal static void RefreshActive(GameObject go) {
            if (go.isAsset || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour script = c as MonoBehaviour;
                if ((object)script != null) Sync(script);
            }
            foreach (Transform child in go.transform.children.ToArray()) RefreshActive(child.gameObject);
        }

        static List<GameObject> Tree(GameObject go) {
            List<GameObject> all = new List<GameObject> { go };
            for (int i = 0; i < all.Count; i++) {
                foreach (Transform child in all[i].transform.children) all.Add(child.gameObject);
            }
            return all;
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj) {
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void FlushDestroy() {
            while (toDestroy.Count > 0) {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject) {
                DestroyGameObject((GameObject)obj);
            } else if (obj is Transform) {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            } else if (obj is Component) {
                Component component = (Component)obj;
                MonoBehaviour script = component as MonoBehaviour;
                if ((object)script != null) Disable(script);
                if ((object)script != null && script.awoken) Call(script, "OnDestroy", null);
                Forget(component);
                component.gameObject.components.Remove(component);
            } else {
                obj.destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go) {
            List<GameObject> all = Tree(go);
            foreach (GameObject g in all) {
                foreach (MonoBehaviour script in g.components.OfType<MonoBehaviour>().ToArray()) Disable(script);
            }
            foreach (GameObject g in all) {
                foreach (MonoBehaviour script in g.components.OfType<MonoBehaviour>().ToArray()) {
                    if (script.awoken && !script.destroyed) Call(script, "OnDestroy", null);
                }
            }
            foreach (GameObject g in all) {
                foreach (Component c in g.components.ToArray()) Forget(c);
                g.destroyed = true;
                scene.Remove(g);
            }
            Transform parent = go.transform.parent;
            if ((object)parent != null) parent.children.Remove(go.transform);
        }

        static void Disable(MonoBehaviour script) {
            if (!script.running) return;
            script.running = false;
            Call(script, "OnDisable", null);
        }

        static void Forget(Component component) {
            component.destroyed = true;
            MonoBehaviour script = component as MonoBehaviour;
            if ((object)script == null) return;
            scripts.Remove(script);
            StopCoroutines(script, c => true);
            invokes.RemoveAll(i => (object)i.target == script);
        }

        // ---- messages ----

        internal static MethodInfo FindMessage(Type type, string name) {
            MethodInfo[] found = Messages(type, name);
            return found[0] ?? found[1];
        }

        static MethodInfo[] Messages(Type type, string name) {
            Dictionary<string, MethodInfo[]> byName;
            if (!messages.TryGetValue(type, out byName)) messages[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            found = new MethodInfo[2];
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (MethodInfo method in t.GetMethods(flags)) {
                    if (method.Name != name || method.IsGenericMethodDefinition) continue;
                    int count = method.GetParameters().Length;
                    if (count < 2 && found[count] == null) found[count] = method;
                }
            }
            byName[name] = found;
            return found;
        }

        // Calls the script's method of that name, if it has one; a method that returns an
        // IEnumerator starts as a coroutine. What the method throws is logged, as the engine does.
        internal static bool Call(MonoBehaviour script, string name, object value) {
            MethodInfo[] found = Messages(script.GetType(), name);
            MethodInfo method = value != null ? (found[1] ?? found[0]) : (found[0] ?? found[1]);
            if (method == null) return false;
            try {
                object result = method.Invoke(script, method.GetParameters().Length == 1 ? new object[] { value } : null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null) StartCoroutine(script, routine, null);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            } catch (ArgumentException e) {
                Debug.LogError("Failed to call " + script.GetType().Name + "." + name + ": " + e.Message);
            }
            return true;
        }

        internal static bool Send(GameObject go, string name, object value) {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToArray()) {
                if (!script.destroyed) received |= Call(script, name, value);
            }
            return received;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            if (routine == null) {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine) {
            if (coroutine.done) return;
            bool more;
            try {
                more = coroutine.routine.MoveNext();
            } catch (Exception e) {
                Debug.LogException(e);
                Finish(coroutine, false);
                return;
            }
            if (coroutine.done) return;
            if (!more) {
                Finish(coroutine, true);
                return;
            }
            WaitFor(coroutine, coroutine.routine.Current);
        }

        static void WaitFor(Coroutine coroutine, object current) {
            if (current is IEnumerator) {
                current = StartCoroutine(coroutine.owner, (IEnumerator)current, null);
                if (coroutine.done) return;
            }
            if (current is WaitForSeconds) {
                coroutine.wait = Wait.Seconds;
                coroutine.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
            } else if (current is WaitForEndOfFrame) {
                coroutine.wait = Wait.EndOfFrame;
                coroutine.resumeFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            } else if (current is Coroutine && !((Coroutine)current).done) {
                coroutine.wait = Wait.Child;
                ((Coroutine)current).waiters.Add(coroutine);
            } else if (current is AsyncOperation) {
                AsyncOperation operation = (AsyncOperation)current;
                coroutine.wait = Wait.Until;
                coroutine.until = () => operation.isDone;
            } else if (current is WWW) {
                WWW www = (WWW)current;
                coroutine.wait = Wait.Until;
                coroutine.until = () => www.isDone;
            } else {
                // null, 0 or anything else: the next frame.
                coroutine.wait = Wait.NextFrame;
                coroutine.resumeFrame = Time.frameCount + 1;
            }
        }

        static void Finish(Coroutine coroutine, bool wakeWaiters) {
            coroutine.done = true;
            coroutines.Remove(coroutine);
            if (!wakeWaiters) return;
            foreach (Coroutine waiter in coroutine.waiters.ToArray()) Step(waiter);
        }

        static void ResumeCoroutines(bool endOfFrame) {
            foreach (Coroutine coroutine in coroutines.ToArray()) {
                if (coroutine.done) continue;
                bool ready;
                switch (coroutine.wait) {
                    case Wait.NextFrame: ready = !endOfFrame && Time.frameCount >= coroutine.resumeFrame; break;
                    case Wait.Seconds: ready = !endOfFrame && Time.time >= coroutine.resumeTime; break;
                    case Wait.EndOfFrame: ready = endOfFrame && Time.frameCount >= coroutine.resumeFrame; break;
                    case Wait.Until: ready = !endOfFrame && coroutine.until(); break;
                    default: ready = false; break;
                }
                if (ready) Step(coroutine);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
            foreach (Coroutine coroutine in coroutines.ToArray()) {
                if ((object)coroutine.owner == owner && which(coroutine)) {
                    coroutine.done = true;
                    coroutines.Remove(coroutine);
                }
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay) {
            invokes.Add(new Invocation { target = target, methodName = methodName, time = Time.time + delay });
        }

        static void RunInvokes() {
            foreach (Invocation invocation in invokes.ToArray()) {
                if (Time.time < invocation.time || !invokes.Remove(invocation)) continue;
                MonoBehaviour target = invocation.target;
                if (!target.gameObject.activeInHierarchy) continue;
                if (Messages(target.GetType(), invocation.methodName)[0] == null) {
                    Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + invocation.methodName + " couldn't be called.");
                    continue;
                }
                Call(target, invocation.methodName, null);
            }
        }

        // ---- levels ----

        internal static AsyncOperation QueueLevel(string name, int index, bool additive) {
            // A name not seen before gets the next free index, so indexes follow the order in
            // which levels are first asked for, not Unity's build settings. Unity refuses a level
            // that is missing from the build settings, but any name loads here.
            if (name != null) {
                index = levels.IndexOf(name);
                if (index < 0) {
                    levels.Add(name);
                    index = levels.Count - 1;
                }
            } else {
                // An index that was never named loads under its digits as its name, so index 3
                // gives "3". Unity reports an index outside the build settings as an error.
                name = index < levels.Count ? levels[index] : index.ToString();
            }
            LevelLoad load = new LevelLoad { name = name, index = index, additive = additive, operation = new AsyncOperation() };
            levelLoads.Add(load);
            return load.operation;
        }

        // No scene content exists: a level load records the level and tells the scripts.
        static void LoadLevels() {
            while (levelLoads.Count > 0) {
                LevelLoad load = levelLoads[0];
                levelLoads.RemoveAt(0);
                if (!load.additive) {
                    foreach (GameObject go in scene.ToArray()) {
                        if ((object)go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
                    }
                }
                Application.loadedLevelName = load.name;
                // The operation finishes at the end of the frame that queued it, with no progress
                // in between. Unity's asynchronous load runs on over later frames.
                load.operation.done = true;
                foreach (MonoBehaviour script in Running()) Call(script, "OnLevelWasLoaded", load.index);
            }
        }

        // ---- copying (Instantiate) ----

        internal static GameObject Clone(GameObject original) {
            Dictionary<Object, Object> map;
            return Clone(original, out map);
        }

        // Copies the object, its children and their components. Fields are copied as the engine's
        // serializer would (public or [SerializeField] fields of the scripts; every field of the
        // engine's own components); references into the copied hierarchy point at the copies.
        internal static GameObject Clone(GameObject original, out Dictionary<Object, Object> map) {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            copy.transform.localRotation = original.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            foreach (GameObject go in Tree(copy)) {
                go.isAsset = false;
                Register(go);
                scripts.AddRange(go.components.OfType<MonoBehaviour>());
            }
            RefreshActive(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject go = new GameObject(source.name, true);
            go.activeFlag = source.activeFlag;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if ((object)parent != null) go.transform.Attach(parent);
            foreach (Component component in source.components) {
                if (component is Transform) continue;
                Component copy = Construct(component.GetType(), go);
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
            if (from is Behaviour) ((Behaviour)to).m_Enabled = ((Behaviour)from).m_Enabled;
            CopyFields(from.GetType(), from, to, map, 0);
        }

        static void CopyFields(Type type, object from, object to, Dictionary<Object, Object> map, int depth) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
                bool engineType = t.Namespace == "UnityEngine";
                foreach (FieldInfo field in t.GetFields(flags)) {
                    if (!engineType && !Serialized(field)) continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
                }
            }
        }

        static bool Serialized(FieldInfo field) {
            if (field.IsInitOnly || field.IsNotSerialized) return false;
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) return false;
            return SerializableType(field.FieldType);
        }

        static bool SerializableType(Type t) {
            // A list, or a one-rank array, whose elements are themselves lists or arrays counts as
            // serialized here. Unity's serializer skips such nested containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
            return t.Namespace == "UnityEngine" ? t.IsValueType : t.IsSerializable;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
            // A null field stays null in the copy. Unity's serializer gives a null field of a
            // serializable plain class a new empty instance instead.
            if (value == null) return null;
            Object obj = value as Object;
            if ((object)obj != null) {
                Object copy;
                return map.TryGetValue(obj, out copy) ? copy : obj;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            Array array = value as Array;
            if (array != null) {
                Array copy = (Array)array.Clone();
                if (array.Rank == 1) {
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth));
                return list;
            }
            // Past depth 7 the copy keeps a reference to the original's object. Unity stops
            // serializing at its depth limit and logs a warning.
            if (depth < 7 && t.IsSerializable && t.Assembly != typeof(object).Assembly && t.Namespace != "UnityEngine" && !typeof(Delegate).IsAssignableFrom(t)) {
                object copy;
                try {
                    copy = Activator.CreateInstance(t, true);
                } catch (MissingMethodException) {
                    copy = RuntimeHelpers.GetUninitializedObject(t);
                }
                CopyFields(t, value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
