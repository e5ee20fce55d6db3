/*
 * Gives each entity that has an owner id its own indicator from the group's shared set and tracks
 * them by owner. AssignIndicatorToOwner reuses the indicator already aimed at the entity, or
 * claims the first free one, records it under the owner and aims it at the entity.
 * ReleaseIndicatorForOwner hides the indicator, removes it from the owner's list and clears its
 * target, which makes it free again. Lookups go by owner id and then by the indicator's target
 * being the entity's transform.
 */
using System.Collections.Generic;
using UnityEngine;
using BridaFen;

public abstract class OwnedIndicatorGroup : TargetIndicatorGroup
{
    /// <summary>
    /// One owner can hold several indicators, one per entity. An indicator counts as free exactly
    /// when its target is null.
    /// </summary>
    protected readonly Dictionary<string, List<TargetIndicator>> _indicatorsByOwner = new Dictionary<string, List<TargetIndicator>>();

    public OwnedIndicatorGroup (int count, TargetIndicator prefab) : base (count, prefab)
    {
    }

    public override void Dispose ()
    {
        // The map is cleared before base Dispose destroys the indicator objects it refers to.
        _indicatorsByOwner.Clear ();
        base.Dispose ();
    }

    protected virtual void ShowIndicator (IntentEntity entity)
    {
        var indicator = GetIndicatorForOwner (entity);
        if (indicator != null) {
            base.ShowIndicator (indicator.gameObject);
        }
    }

    protected virtual void HideIndicator (IntentEntity entity)
    {
        var indicator = GetIndicatorForOwner (entity);
        if (indicator != null) {
            HideIndicator (entity.ownerId, indicator);
        }
    }

    protected void HideIndicator (string ownerId, TargetIndicator indicator)
    {
        Assert.True (!string.IsNullOrEmpty (ownerId), "Can't hide indicator with null ownerId");
        Assert.True (indicator != null, string.Format ("Can't hide null indicator (owner={0})", ownerId));
        // Passing false skips the trigger if the animator is already in its "hide" state.
        base.HideIndicator (indicator.gameObject, false);
    }

    protected TargetIndicator GetIndicatorForOwner (IntentEntity entity)
    {
        string ownerId = entity.ownerId;

        // A null or empty owner id logs a warning and finds nothing.
        if (string.IsNullOrEmpty (ownerId)) {
            Log.Warning ("{0}: Entity {1} has no valid ownerId", GetType ().Name, entity.name);
            return null;
        }

        TargetIndicator found = null;

        List<TargetIndicator> inditcators;
        _indicatorsByOwner.TryGetValue (ownerId, out inditcators);
        if (inditcators != null) {
            foreach (var indicator in inditcators) {
                // Matching is by transform reference, so an indicator aimed at another entity of
                // the same owner is not returned.
                if (indicator.target == entity.transform) {
                    found = indicator;
                    break;
                }
            }
        }
        return found;
    }

    protected void AssignIndicatorToOwner (IntentEntity entity)
    {
        if (string.IsNullOrEmpty (entity.ownerId)) {
            Log.Warning ("{0}: Entity {1} has no ownerId", GetType ().Name, entity.name);
            return;
        }

        // Calling this again for the same entity reuses its indicator instead of claiming a second
        // one.
        TargetIndicator indicator = GetIndicatorForOwner (entity);

        // If no existing indicator for this owner, find a free one
        if (indicator == null) {
            indicator = GetNextAvailableIndicator ();
            if (indicator == null) {
                Log.Warning ("Not enough {0} indicators to give one to {1}!", GetType ().Name, entity.name);
                return;
            }

            List<TargetIndicator> indicators;
            if (!_indicatorsByOwner.TryGetValue (entity.ownerId, out indicators)) {
                indicators = new List<TargetIndicator> ();
                _indicatorsByOwner [entity.ownerId] = indicators;
            }

            indicators.Add (indicator);
        }

        // A non-null target marks the indicator as taken, so GetNextAvailableIndicator skips it
        // from now on.
        indicator.target = entity.transform;
    }

    protected void ReleaseIndicatorForOwner (IntentEntity entity)
    {
        var indicator = GetIndicatorForOwner (entity);
        if (indicator != null) {
            HideIndicator (entity.ownerId, indicator);

            List<TargetIndicator> indicators;
            if (_indicatorsByOwner.TryGetValue (entity.ownerId, out indicators)) {
                // The owner's list stays in the map even when it becomes empty.
                indicators.Remove (indicator);
            }

            indicator.target = null;
        }
    }

    protected TargetIndicator GetNextAvailableIndicator ()
    {
        // Scans the clones in creation order and returns the first whose target is null.
        foreach (var gobj in _indicators) {
            var indicator = gobj.GetComponentInChildren<TargetIndicator> ();
            Assert.True (indicator != null, string.Format ("{0}: {1} has no TargetIndicator component?", GetType().Name, gobj.name));
            if (indicator != null && indicator.target == null) {
                return indicator;
            }
        }
        Log.Debug ("There are no {0} indicators available!", GetType().Name);
        return null;
    }

    protected override void HandleEntityDestroyed (short entityId, IntentEntity entity)
    {
        // The virtual HideIndicator(entity) runs first so a subclass override applies, then the
        // indicator is released. Base handling then detaches the group if this entity was its
        // anchor.
        if (GetIndicatorForOwner (entity) != null) {
            HideIndicator (entity);
            ReleaseIndicatorForOwner (entity);
        }

        base.HandleEntityDestroyed (entityId, entity);
    }
}
