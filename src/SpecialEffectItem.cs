/*
 * Base class for one part of a composite special effect. Play records where and for whom the part
 * runs; subclasses then run their own coroutine and report back through EffectStarted and
 * EffectCompleted, which raise the two events a parent listens to. Persistence is a flag set
 * through SetPersistent and cleared through StopPersistentEffect, which subclasses may poll to
 * decide how long to keep running.
 */
using UnityEngine;

public class SpecialEffectItem : MonoBehaviour
{
    #region type-delegates
    public delegate void SpecialEffectItemStartedDelegate(SpecialEffectItem specialEffectItem);
    public delegate void SpecialEffectItemDoneDelegate(SpecialEffectItem specialEffectItem);
    #endregion

    /// <summary>
    /// Both events start with an empty handler, so raising them never needs a null check.
    /// </summary>
    public event SpecialEffectItemStartedDelegate SpecialEffectItemStarted = (specialEffectItem) =>
    {
    };

    public event SpecialEffectItemDoneDelegate SpecialEffectItemDone = (specialEffectItem) =>
    {
    };

    // PUBLIC
    public float delay;

    public Transform entityTransform { get; private set; }
    public Transform gameModelTransform { get; private set; }
    public Transform originalParent { get; private set; }
    public bool detachedFromHost { get; private set; }

    [HideInInspector]
    public Vector3 facingDirection { get; private set; } //which direction is effect facing?

    [HideInInspector]
    public bool isPersistent { get; private set; }

    [HideInInspector]
    public float persistentEffectDuration { get; private set; }

    [HideInInspector]
    public float persistentEffectStartTime { get; private set; }

    [HideInInspector]
    public bool isOnCharacter { get; private set; } //is effect attached to character? "Projectiles" are not attached to character.

    /// <summary>
    /// Swaps each event back to a lone empty handler, dropping every subscriber added before; call
    /// it before subscribing for a new run.
    /// </summary>
    public void Reset()
    {
        SpecialEffectItemStarted = (specialEffectItem) =>
        {
        };
        SpecialEffectItemDone = (specialEffectItem) =>
        {
        };
    }

    public void SetPersistent()
    {
        isPersistent = true;
    }

    public virtual void Play(Transform newEntityTransform, Transform newGameModelTransform, bool isLocalPlayer, Vector3 newFacingDirection)
    {
        detachedFromHost = false;
        facingDirection = newFacingDirection;
        // The position and rotation are zeroed against whatever the parent is at this moment, and
        // that parent is kept as originalParent.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        originalParent = transform.parent;
        entityTransform = newEntityTransform;
        gameModelTransform = newGameModelTransform;
        // No game model transform means the part is not on a character.
        isOnCharacter = (gameModelTransform != null);
        // Real time since startup, which ignores Time.timeScale.
        persistentEffectStartTime = Time.realtimeSinceStartup;
        persistentEffectDuration = 0.0f;
    }

    #region events
    public virtual void EffectStarted()
    {
        SpecialEffectItemStarted(this);
    }
    /// <summary>
    /// Done is raised only while an entity transform is set or after the part was detached; with
    /// neither, completion is silent.
    /// </summary>
    public virtual void EffectCompleted()
    {
        // prevent being called after detached
        if ((entityTransform != null) || (detachedFromHost))
        {
            SpecialEffectItemDone(this);
        }
    }
    #endregion

    #region event-handlers
    /// <summary>
    /// Stops the named coroutine, then reports completion through EffectCompleted, so it inherits
    /// that method's condition.
    /// </summary>
    public void StopEffect()
    {
        StopCoroutine("PlayEffect");
        EffectCompleted();
    }
    public virtual void DetachFromHost()
    {
        detachedFromHost = true;
    }
    #endregion

    public bool IsEnabled()
    {
        // activeSelf reads only this object's own flag, not whether a parent is inactive.
        return gameObject.activeSelf;
    }

    public void StopPersistentEffect()
    {
        isPersistent = false;
    }

    public void SetPersistentEffectDuration(float duration)
    {
        persistentEffectDuration = duration;
    }
}
