// Stands in for the Unity engine's physics: colliders and rigidbodies hold what is set on them; no
// simulation runs.
namespace UnityEngine {
    public enum ForceMode {
        VelocityChange = 2
    }

    public class Collider : Component {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider {
    }

    public class CapsuleCollider : Collider {
    }

    public class Rigidbody : Component {
        public Vector3 velocity { get; set; }

        public bool isKinematic { get; set; }

        public bool detectCollisions { get; set; } = true;

        public void AddForce(Vector3 force, ForceMode mode) {
            if (!isKinematic) velocity += force;
        }
    }

    public struct RaycastHit {
        public Collider collider { get; internal set; }

        public Vector3 point { get; internal set; }
    }
}
