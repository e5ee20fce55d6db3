// Stands in for the Unity engine's GameObject: a named node of the scene that holds a Transform
// and components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Only two of Unity's primitive shapes exist here, but their values 1 and 3 are the same as
    /// Unity's for Capsule and Cube.
    /// </summary>
    public enum PrimitiveType {
        Capsule = 1,
        Cube = 3
    }

    public enum SendMessageOptions {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        // A loaded resource (a prefab): outside the scene, it gets no messages.
        internal bool isAsset;
        internal bool keepOnLoad;
        Transform m_Transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset) {
            this.name = name;
            isAsset = asset;
            m_Transform = (Transform)AddComponent(typeof(Transform));
            if (!asset) Engine.Register(this);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy {
            get {
                if (isAsset || destroyed || !activeFlag) return false;
                Transform parent = m_Transform.parent;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (activeFlag == value) return;
            activeFlag = value;
            Engine.RefreshActive(this);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType) {
            Component component = Engine.Construct(componentType, this);
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponents<T>() {
            List<T> found = new List<T>();
            foreach (Component c in components) {
                if (c is T) found.Add((T)(object)c);
            }
            return found.ToArray();
        }

        // Only active objects are searched, as the engine does.
        public T GetComponentInChildren<T>() {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type) {
            if (!activeInHierarchy) return null;
            foreach (Component c in components) {
                if (type.IsInstanceOfType(c)) return c;
            }
            foreach (Transform child in m_Transform.children) {
                Component found = child.gameObject.GetComponentInChildren(type);
                if ((object)found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.children) {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>() {
            for (Transform t = m_Transform; (object)t != null; t = t.parent) {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) {
            SendMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) {
            BroadcastMessage(methodName, null, options);
        }

        bool Broadcast(string methodName, object parameter) {
            if (!activeInHierarchy) return false;
            bool received = Engine.Send(this, methodName, parameter);
            foreach (Transform child in m_Transform.children.ToArray()) {
                received |= child.gameObject.Broadcast(methodName, parameter);
            }
            return received;
        }

        /// <summary>
        /// Only an exact match on the whole name is found here, among objects active in the
        /// hierarchy. Unity's Find also reads a name containing '/' as a path and walks down the
        /// hierarchy along it.
        /// </summary>
        public static GameObject Find(string name) {
            foreach (GameObject go in Engine.SceneObjects()) {
                if (go.activeInHierarchy && go.name == name) return go;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type) {
            GameObject go = new GameObject(type.ToString());
            // The mesh here is a new, empty Mesh, unlike Unity, which assigns the built-in mesh of
            // the chosen shape.
            go.AddComponent<MeshFilter>().mesh = new Mesh();
            go.AddComponent<MeshRenderer>();
            switch (type) {
                case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
            }
            return go;
        }
    }
}
