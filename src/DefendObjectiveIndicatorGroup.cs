/*
 * Shows indicators for destructible objectives, anchored on the local player. Entity-creation
 * events set the anchor and give one indicator to each destructible while indicators remain in the
 * pool. Stamina changes recolor that indicator, and UpdateIndicators picks each indicator's follow
 * mode from its screen visibility and its distance to the anchor.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefendObjectiveIndicatorGroup : OwnedIndicatorGroup
{
    public DefendObjectiveIndicatorGroup(int count, TargetIndicator prefab) : base(count, prefab) { }

    private readonly List<IntentEntity> _destructibles = new List<IntentEntity>();

    public override void Initialize()
    {
        base.Initialize();
        // Subscribed before CreateIndicators so that later entity creations are caught; Dispose
        // removes the subscription.
        EntityManager.Instance.EntityCreated += HandleEntityCreated;
        CreateIndicators();
    }

    public override void Dispose()
    {
        EntityManager.Instance.EntityCreated -= HandleEntityCreated;

        base.Dispose();
    }

    public override void UpdateIndicators()
    {
        // Nothing updates until an anchor exists.
        if (_anchor == null)
        {
            return;
        }

        for (int i = 0, count = _destructibles.Count; i < count; i++)
        {
            var destructible = _destructibles[i];
            var indicator = GetIndicatorForOwner(destructible);
            if (indicator == null)
            {
                continue;
            }

            if (TargetIndicatorManager.Instance.IsEntityOnScreen(destructible) && TargetIndicatorManager.Instance.IsCloseEnoughToHideIndicators(_anchor.position, destructible.transform.position))
            {
                SetIndicatorModeForTarget(TargetIndicator.FollowMode.AboveTarget, indicator, destructible);
            }
            else if (indicator.origin != _anchor.transform)
            {
                SetIndicatorModeForTarget(TargetIndicator.FollowMode.OnGround, indicator, destructible);
            }
        }
    }

    private void HandleEntityCreated(short entityId, IntentEntity entity)
    {
        if (entity.isLocalPlayer)
        {
            AttachTo(entity.transform);
        }
        else if (entity is DestructibleEntity && _indicators.Count > 0)
        {
            AssignIndicatorToOwner(entity);
            ShowIndicator(entity);
            _destructibles.Add(entity);
            entity.StaminaChanged += HandleStaminaChanged;
        }
    }

    protected override void HandleEntityDestroyed(short entityId, IntentEntity entity)
    {
        // Only entities that received an indicator are cleaned up and unsubscribed.
        if (GetIndicatorForOwner(entity) != null)
        {
            _destructibles.Remove(entity);
            entity.StaminaChanged -= HandleStaminaChanged;
            HideIndicator(entity);
        }
    }

    private void HandleStaminaChanged(IntentEntity sender, float oldValue, float newValue, float maxValue)
    {
        var indicator = GetIndicatorForOwner(sender);
        if (indicator == null)
        {
            return;
        }

        if (oldValue > newValue)
        {
            // lost
            var anim = indicator.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                anim.SetTrigger("damage");
            }
        }

        var renderer = indicator.GetComponentInChildren<Renderer>();

        // Example: 30 of 100 is 0.3 and picks the critical material, 50 of 100 picks danger, and
        // 70 of 100 picks normal.
        float pct = newValue / maxValue;
        if (pct <= 0.3f)
        {
            renderer.material = TargetIndicatorManager.Instance.defendObjectiveCritical;
        }
        else if (pct <= 0.65f)
        {
            renderer.material = TargetIndicatorManager.Instance.defendObjectiveDanger;
        }
        else
        {
            renderer.material = TargetIndicatorManager.Instance.defendObjectiveNormal;
        }
    }

}
