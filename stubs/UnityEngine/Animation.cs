// Stands in for the Unity engine's animation: Animation with its clips and states, and Animator.
// Nothing is posed; a playing state's time runs on the game clock, so a clip ends after its length.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum WrapMode {
        Default = 0,
        Loop = 2,
        PingPong = 4
    }

    public enum PlayMode {
        StopSameLayer = 0
    }

    public enum AnimatorCullingMode {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1
    }

    public class Motion : Object {
    }

    public class AnimationClip : Motion {
        public float length { get; set; }

        public WrapMode wrapMode { get; set; }
    }

    public class TrackedReference {
    }

    public class AnimationState : TrackedReference {
        readonly Animation owner;
        bool m_Enabled;
        float m_Speed = 1f;
        // The time at the last change and the game time then.
        float m_Time;
        float m_Stamp;

        internal AnimationState(Animation owner, AnimationClip clip, string name) {
            this.owner = owner;
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }

        public string name { get; private set; }

        public float weight { get; set; }

        public float time {
            get { return m_Enabled ? m_Time + (Time.time - m_Stamp) * m_Speed : m_Time; }
            set { m_Time = value; m_Stamp = Time.time; }
        }

        public float speed {
            get { return m_Speed; }
            set { time = time; m_Speed = value; }
        }

        public bool enabled {
            get { return m_Enabled; }
            set { time = time; m_Enabled = value; }
        }

        WrapMode Wrap {
            get { return owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip.wrapMode; }
        }

        // Enabled and, unless it loops, not yet past either end of the clip.
        internal bool playing {
            get {
                if (!m_Enabled) return false;
                if (Wrap == WrapMode.Loop || Wrap == WrapMode.PingPong) return true;
                float t = time;
                return m_Speed >= 0f ? t < clip.length : t > 0f;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] {
            get { return states.Find(s => s.name == name); }
        }

        public bool isPlaying {
            get { return states.Exists(s => s.playing); }
        }

        public void AddClip(AnimationClip clip, string newName) {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(this, clip, newName));
        }

        public AnimationClip GetClip(string name) {
            AnimationState state = this[name];
            return state == null ? null : state.clip;
        }

        public bool Play() {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation) {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode) {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState other in states) other.enabled = false;
            state.weight = 1f;
            state.time = state.speed >= 0f ? 0f : state.clip.length;
            state.enabled = true;
            return true;
        }

        /// <summary>
        /// Switches at once, like Play. Unity's CrossFade blends into the animation over 0.3
        /// seconds by default.
        /// </summary>
        public void CrossFade(string animation) {
            Play(animation);
        }

        public void Stop() {
            foreach (AnimationState state in states) {
                state.enabled = false;
                state.time = 0f;
            }
        }

        /// <summary>
        /// Empty here. Unity applies the current states' pose to the objects.
        /// </summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() {
            return states.ToArray().GetEnumerator();
        }
    }

    public class RuntimeAnimatorController : Object {
    }

    public struct AnimatorStateInfo {
        internal string name;

        public bool IsName(string name) { return this.name == name; }
    }

    // Keeps the state last played and the parameters set; no controller runs.
    public class Animator : Behaviour {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string state = "";

        public AnimatorCullingMode cullingMode { get; set; }

        /// <summary>
        /// Keeps only the name. The layer and normalizedTime are ignored, and any layerIndex then
        /// reports this name. Unity runs the controller's states and transitions instead.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) {
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return new AnimatorStateInfo { name = state };
        }

        public void SetBool(string name, bool value) { bools[name] = value; }

        /// <summary>
        /// Triggers are only collected here and never cleared. Unity resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
    }
}
