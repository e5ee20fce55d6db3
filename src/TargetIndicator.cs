/*
 * Positions and turns an indicator in LateUpdate, which runs after the frame's Update calls,
 * whenever both origin and target are set. OnGround places it at distanceFromOrigin from the
 * origin, toward the target, facing the target horizontally. AboveTarget hovers it 4 units above
 * the target, looking down at it, rolled toward the main camera.
 */
using UnityEngine;

public class TargetIndicator : MonoBehaviour
{
    public enum FollowMode
    {
        OnGround = 0,
        AboveTarget = 1
    }

    public Transform origin;
    public Transform target;
    public float distanceFromOrigin;
    public FollowMode followMode;

    private void LateUpdate ()
    {
        if (origin == null || target == null) {
            return;
        }

        if (followMode == FollowMode.OnGround) {
            OrientFromGround ();
        } else if (followMode == FollowMode.AboveTarget) {
            OrientFromAbove ();
        }
    }

    private void OrientFromGround ()
    {
        Vector3 direction = target.position - origin.position;
        // Fixing y at 0.5 before normalizing tilts the placement slightly upward. For a target 3
        // units east, the direction (3, 0.5, 0) normalizes to about (0.986, 0.164, 0).
        direction.y = 0.5f;

        transform.position = origin.position + direction.normalized * distanceFromOrigin;

        // y is zeroed so the indicator faces level. The zero check skips LookRotation when the
        // target is straight above or below the origin.
        direction.y = 0;
        if (direction != Vector3.zero) {
            transform.rotation = Quaternion.LookRotation (direction);
        }
    }

    private void OrientFromAbove ()
    {
        transform.position = (target.position + Vector3.up * 4.0f);
        transform.LookAt (target.position);
        Vector3 diff = Camera.main.transform.position - transform.position;
        // Atan2 gives the camera's direction in the XZ plane. It is converted to degrees and
        // offset by -90 to roll the indicator around its local forward axis.
        float angle = Mathf.Atan2 (diff.z, diff.x);
        transform.Rotate (Vector3.forward, angle * Mathf.Rad2Deg - 90.0f);
    }
}
