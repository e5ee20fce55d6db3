// Stands in for the Unity engine's Object: the base of everything the engine holds, with
// Instantiate, Destroy (at the end of the frame), DontDestroyOnLoad and FindObjectOfType(s). A
// destroyed object compares equal to null, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        static int nextInstanceId = 1;

        int instanceId = nextInstanceId++;
        string m_Name = "";
        internal bool destroyed;

        public virtual string name {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID() { return instanceId; }

        public static Object Instantiate(Object original) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject) return Engine.Clone((GameObject)original);
            Component component = original as Component;
            if (component != null) {
                Dictionary<Object, Object> map;
                Engine.Clone(component.gameObject, out map);
                return map[component];
            }
            Object copy = (Object)original.MemberwiseClone();
            copy.instanceId = nextInstanceId++;
            copy.destroyed = false;
            copy.m_Name = original.m_Name + "(Clone)";
            return copy;
        }

        // The object goes at the end of the current frame.
        public static void Destroy(Object obj) {
            if ((object)obj == null || obj.destroyed) return;
            Engine.QueueDestroy(obj);
        }

        /// <summary>
        /// The child's whole root is kept here; Unity keeps only root objects and just warns when
        /// given a child or a component on one.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            if ((object)go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return (T)FindObjectOfType(typeof(T));
        }

        // Objects in the scene that are active; no assets, nothing inactive.
        public static Object[] FindObjectsOfType(Type type) {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects()) {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) {
                    if (type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }

        public static bool operator ==(Object x, Object y) {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return exists != null; }

        public override bool Equals(object other) {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }
}
