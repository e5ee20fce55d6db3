// Stands in for the Unity engine's MonoBehaviour: a script component. The engine finds its
// messages (Awake, Start, Update, ...) by name, runs its coroutines and its invokes.
using System.Collections;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        // The engine's bookkeeping of the messages already sent.
        internal bool awoken;
        internal bool started;
        internal bool running;

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value) {
            System.Reflection.MethodInfo method = Engine.FindMessage(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType)) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 1 ? new object[] { value } : null);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        // Stops only the coroutines that were started by this name.
        public void StopCoroutine(string methodName) {
            Engine.StopCoroutines(this, c => c.methodName == methodName);
        }

        public void StopCoroutine(IEnumerator routine) {
            Engine.StopCoroutines(this, c => c.routine == routine);
        }

        public void StopCoroutine(Coroutine routine) {
            Engine.StopCoroutines(this, c => c == routine);
        }

        public void StopAllCoroutines() {
            Engine.StopCoroutines(this, c => true);
        }

        public void Invoke(string methodName, float time) {
            Engine.AddInvoke(this, methodName, time);
        }

        public static void print(object message) {
            Debug.Log(message);
        }
    }
}
