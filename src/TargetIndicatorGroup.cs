/*
 * A set of indicator clones made from one prefab and tied to one anchor transform. The constructor
 * only stores the prefab and count. Initialize subscribes to entity destruction, CreateIndicators
 * instantiates the clones, and Dispose unsubscribes, detaches and destroys them. AttachTo sets the
 * anchor and makes it every indicator's origin, and Detach clears both. Showing and hiding go
 * through the clone's Animator with "show" and "hide" triggers.
 */
using System.Collections.Generic;
using UnityEngine;
using BridaFen;

public abstract class TargetIndicatorGroup : ITargetIndicatorGroup
{
    /// <summary>
    /// These are the clone root objects. Their TargetIndicator may sit on a child, so it is looked
    /// up with GetComponentInChildren each time.
    /// </summary>
    protected readonly List<GameObject> _indicators = new List<GameObject> ();
    protected readonly TargetIndicator _prototype;
    protected readonly int _indicatorCount;

    /// <summary>
    /// A value of -1 means there is no anchor entity. It is set by Initialize, AttachTo and Detach.
    /// </summary>
    protected short _anchorEntityId { get; private set; }
    protected Transform _anchor { get; private set; }

    public TargetIndicatorGroup (int count, TargetIndicator prefab)
    {
        Assert.True (prefab != null, string.Format ("{0} has to have a valid prefab to clone!", GetType().Name));
        // A count of zero or less still yields one indicator.
        _indicatorCount = count > 0 ? count : 1;
        _prototype = prefab;
    }

    public virtual void Initialize ()
    {
        // The subscription happens here, not in the constructor, so Initialize must be called
        // before destroyed anchors are handled.
        EntityManager.Instance.EntityDestroyed += HandleEntityDestroyed;
        _anchorEntityId = -1;
    }

    public virtual void Dispose ()
    {
        EntityManager.Instance.EntityDestroyed -= HandleEntityDestroyed;
        Detach ();
        DestroyIndicators ();
    }

    public abstract void UpdateIndicators ();

    public virtual void ShowAll ()
    {
        for (int i = 0, count = _indicators.Count; i < count; i++) {
            ShowIndicator (i);
        }
    }

    public virtual void HideAll ()
    {
        for (int i = 0, count = _indicators.Count; i < count; i++) {
            HideIndicator (i, true);
        }
    }

    protected void CreateIndicators ()
    {
        if (_prototype == null) {
            Log.Warning ("{0} prefab prototype is null", GetType().Name);
            return;
        }

        // Each call adds another _indicatorCount clones. A clone without a TargetIndicator is left
        // out of the list, so the list can hold fewer than the count.
        for (int i = 0; i < _indicatorCount; i++) {
            GameObject indicator = GameObject.Instantiate (_prototype.gameObject) as GameObject;
            TargetIndicator targetIndicator = indicator.GetComponentInChildren<TargetIndicator> ();
            if (targetIndicator != null) {
                _indicators.Add (indicator);
            } else {
                Log.Warning ("{0} has no TargetIndicator component", indicator.name);
            }
        }
    }

    protected void DestroyIndicators ()
    {
        foreach (var indicator in _indicators) {
            Object.Destroy (indicator);
        }
        _indicators.Clear ();
    }

    protected void AttachTo (Transform origin)
    {
        _anchor = origin;

        // The anchor's entity id comes from an IntentEntity on it or its children. Otherwise it
        // stays -1, and HandleEntityDestroyed will never match it.
        var entity = _anchor.gameObject.GetComponentInChildren<IntentEntity>();
        if (entity != null) {
            _anchorEntityId = entity.entityId;
        } else {
            _anchorEntityId = -1;
        }

        foreach (var gobj in _indicators) {
            // Clones start at the anchor's position before their indicators take over positioning.
            gobj.transform.position = _anchor.position;
            var indicator = gobj.GetComponentInChildren<TargetIndicator> ();
            if (indicator != null) {
                indicator.origin = _anchor;
            } else {
                Log.Warning ("{0} can't attach: {1} has no TargetIndicator component", GetType().Name, gobj.name);
            }
        }
    }

    protected void Detach ()
    {
        // Remove the origin of the indicator so it stops following its target
        foreach (var gobj in _indicators) {
            var indicator = gobj.GetComponentInChildren<TargetIndicator> ();
            if (indicator != null) {
                indicator.origin = null;
            }
        }
        _anchor = null;
        _anchorEntityId = -1;
    }

    protected void SetIndicatorModeForTarget(TargetIndicator.FollowMode mode, TargetIndicator indicator, IntentEntity target)
    {
        if (indicator == null) {
            return;
        }

        // AboveTarget makes the target entity the origin, and only reassigns when the origin
        // differs. Any other mode goes back to the anchor, so _anchor must be set for that branch.
        if (mode == TargetIndicator.FollowMode.AboveTarget) {
            if (target == null) {
                return;
            }
            if (indicator.origin != target.gameObject.transform) {
                indicator.origin = target.gameObject.transform;
                indicator.followMode = TargetIndicator.FollowMode.AboveTarget;
            }
        } else {
            indicator.origin = _anchor.transform;
            indicator.followMode = TargetIndicator.FollowMode.OnGround;
        }
    }
    
    protected void ShowIndicator (int index)
    {
        TargetIndicator indicator = GetIndicatorAtIndex (index);
        if (indicator != null) {
            ShowIndicator (indicator.gameObject);
        }
    }
    
    protected virtual void ShowIndicator (GameObject indicator)
    {
        if (indicator == null) {
            return;
        }
        var animator = indicator.GetComponentInChildren<Animator> ();
        if (animator != null) {
            // The show trigger fires only when layer 0 is in neither "show" nor "idle", so
            // repeated calls do not restart the animation.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("show")) {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("idle")) {
                    animator.SetTrigger ("show");
                }
            }
        }
    }
    
    protected virtual void HideIndicator (int index, bool forceHide)
    {
        TargetIndicator indicator = GetIndicatorAtIndex (index);
        if (indicator != null) {
            HideIndicator (indicator.gameObject, forceHide);
        }
    }
    
    protected virtual void HideIndicator (GameObject indicator, bool forceHide)
    {
        // Unlike ShowIndicator, this has no null guard, so indicator must be non-null.
        var animator = indicator.GetComponentInChildren<Animator> ();
        if (animator != null) {
            // forceHide sets the trigger even when the animator is already in "hide".
            if (forceHide || !animator.GetCurrentAnimatorStateInfo (0).IsName ("hide")) {
                animator.SetTrigger ("hide");
            }
        } else {
            Log.Warning ("{0} can't hide: {1} is HAS NO ANIMATOR", GetType ().Name, indicator.name);
        }
    }

    protected TargetIndicator GetIndicatorAtIndex (int index)
    {
        // An out-of-range index or a destroyed clone, which Unity's == treats as null, returns
        // null.
        if (index < 0 || index >= _indicators.Count) {
            return null;
        }
        var gobj = _indicators [index];
        if (gobj == null) {
            return null;
        }
        return gobj.GetComponentInChildren<TargetIndicator> ();
    }

    protected virtual void HandleEntityDestroyed (short entityId, IntentEntity entity)
    {
        // Only the anchor's own entity causes a detach here. Subclasses extend this for other
        // entities.
        if (_anchorEntityId == entityId) {
            Detach ();
        }
    }
}
