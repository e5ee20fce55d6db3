// Stands in for the Unity engine's yield instructions: Coroutine, WaitForSeconds,
// WaitForEndOfFrame and AsyncOperation, which the frame loop (EngineLoop) waits on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction {
    }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        // What the coroutine waits for, set each time it yields.
        internal Engine.Wait wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal System.Func<bool> until;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }

    public class AsyncOperation : YieldInstruction {
        internal bool done;

        public bool isDone { get { return done; } }
    }
}
