// Stands in for the Unity engine's audio: clips and the listener hold what is set; nothing plays.
namespace UnityEngine {
    public class AudioClip : Object {
    }

    public class AudioListener : Behaviour {
    }
}
