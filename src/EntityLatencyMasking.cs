using System.Collections;
using UnityEngine;

/// <summary>
/// Hides the round trip to the server on the local player's character: a move the player asks
/// for turns the character and starts its run at once, before the server's move arrives. Any
/// server event for the character stops the masking.
/// </summary>
public class EntityLatencyMasking : MonoBehaviour
{
    // An attack that started this recently is left to play out rather than masked over.
    private const float attackHoldSeconds = 0.5f;
    // The run stops by itself if the server has not answered by then.
    private const float maskSeconds = 1f;

    public float lastAttackTime = float.MinValue;

    public void MaskMove(Vector3 target)
    {
        if (Time.time - lastAttackTime < attackHoldSeconds)
        {
            return;
        }
        StopAllLatencyMaskCoroutines();
        StartCoroutine(MaskedMove(target));
    }

    public void StopAllLatencyMaskCoroutines()
    {
        StopAllCoroutines();
    }

    private IEnumerator MaskedMove(Vector3 target)
    {
        EntityAnimController animController = GetComponent<EntityAnimController>();
        Vector3 direction = target - transform.position;
        direction.y = 0f;
        if (direction.magnitude > 0.1f)
        {
            GetComponent<EntityMovementController>().RotateTo(Quaternion.LookRotation(direction), 0.2f);
        }
        animController.SetRunning(true);
        yield return new WaitForSeconds(maskSeconds);
        animController.SetRunning(false);
    }
}
