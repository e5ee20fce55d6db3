using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Moves and turns its entity toward the places the server sends, over the time given. A new move
/// replaces the one running; MoveComplete fires when a move reaches its end.
/// </summary>
public class EntityMovementController : MonoBehaviour
{
    public event Action<EntityMovementController> MoveComplete = delegate { };

    private Tweener moveTween;
    private Tweener rotateTween;

    public void GoTo(Vector3 target, double duration)
    {
        GoTo(target, duration, EaseType.Linear);
    }

    /// <summary>A duration of 0 or less puts the entity there at once, which also stops it.</summary>
    public void GoTo(Vector3 target, double duration, EaseType ease)
    {
        if (moveTween != null)
        {
            moveTween.Kill();
            moveTween = null;
        }

        if (duration <= 0f)
        {
            transform.position = target;
            MoveComplete(this);
            return;
        }

        moveTween = HOTween.To(transform, (float)duration, new TweenParms()
            .Prop("position", target)
            .Ease(ease)
            .OnComplete(delegate()
            {
                moveTween = null;
                MoveComplete(this);
            }));
    }

    public void RotateTo(Quaternion rotation, float duration)
    {
        if (rotateTween != null)
        {
            rotateTween.Kill();
        }
        rotateTween = HOTween.To(transform, duration, new TweenParms().Prop("rotation", rotation.eulerAngles).Ease(EaseType.Linear));
    }
}
