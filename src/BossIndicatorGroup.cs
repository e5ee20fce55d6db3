/*
 * Tracks boss entities from creation until defeat or destruction, binding each to one marker slot.
 * The creation handler admits a boss only while there is room. It then records the boss in _bosses
 * and in the instance-ID map together, and subscribes to its Defeated event. DisposeBoss removes
 * both records, so the two collections gain and lose bosses together. UpdateIndicators switches
 * each tracked boss's marker between hovering above it and the ground mode.
 */
using System.Collections.Generic;
using TaltaDor.DataModel;
using UnityEngine;

/// <summary>
/// Gives each boss its own marker, up to the number of markers. Markers are reused in round-robin
/// order, skipping any still held by a live boss.
/// </summary>
public class BossIndicatorGroup : TargetIndicatorGroup
{
    /// <summary>
    /// Next slot to try. It advances modulo _indicatorCount after each assignment.
    /// </summary>
    int _indicatorIndex;
    readonly List<IntentEntity> _bosses = new List<IntentEntity>();
    /// <summary>
    /// Maps a boss's Unity instance ID to its marker slot. Any slot present as a value is in use.
    /// </summary>
    readonly Dictionary<int, int> _indicatorIndexByInstanceId = new Dictionary<int, int>();

    public BossIndicatorGroup(int count, TargetIndicator prefab) : base(count, prefab)
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        EntityManager.Instance.EntityCreated += HandleEntityCreated;
        CreateIndicators();
        HideAll();
    }

    public override void Dispose()
    {
        EntityManager.Instance.EntityCreated -= HandleEntityCreated;
        _bosses.Clear();
        _indicatorIndexByInstanceId.Clear();
        base.Dispose();
    }

    public override void UpdateIndicators()
    {
        if(_anchor == null)
            return;

        var indicatorManager = TargetIndicatorManager.Instance;
        var count = _bosses.Count;
        for (var i = 0; i < count; i++)
        {
            var boss = _bosses[i];
            // This lookup finds its key because a boss enters _bosses only together with its map
            // entry, and both are removed together.
            var indicatorIndex = _indicatorIndexByInstanceId[boss.GetInstanceID()];
            var indicator = GetIndicatorAtIndex(indicatorIndex);

            if(indicatorManager.IsEntityOnScreen(boss) && indicatorManager.IsCloseEnoughToHideIndicators(_anchor.position, boss.transform.position))
            {
                SetIndicatorModeForTarget(TargetIndicator.FollowMode.AboveTarget, indicator, boss);
            }
            else if(indicator.origin != _anchor.transform)
            {
                // Reached only when the marker's origin is not already the anchor transform.
                // Otherwise the mode is left as it is.
                SetIndicatorModeForTarget(TargetIndicator.FollowMode.OnGround, indicator, boss);
            }
        }
    }

    void HandleEntityCreated(short entityId, IntentEntity intentEntity)
    {
        if(intentEntity.isLocalPlayer)
        {
            AttachTo(intentEntity.transform);
        }
        else if(intentEntity.type == IntentEntity.Type.BossEnemy && _indicators.Count >= _bosses.Count + 1)
        {
            // Probes forward past slots already held by a boss, wrapping around. With three slots,
            // 0 and 1 held and the cursor at 0, it lands on 2, and the cursor then wraps to 0.
            while(_indicatorIndexByInstanceId.ContainsValue(_indicatorIndex))
                _indicatorIndex = (_indicatorIndex + 1) % _indicatorCount;
            var indicator = _indicators[_indicatorIndex].GetComponentInChildren<TargetIndicator>();
            if(indicator != null)
            {
                indicator.target = intentEntity.transform;
            }
            _bosses.Add(intentEntity);
            _indicatorIndexByInstanceId[intentEntity.GetInstanceID()] = _indicatorIndex;

            intentEntity.Defeated += HandleBossDefeated;
            ShowIndicator(_indicatorIndex);
            _indicatorIndex = (_indicatorIndex + 1) % _indicatorCount;
        }
    }

    protected override void HandleEntityDestroyed(short entityId, IntentEntity intentEntity)
    {
        // Destruction of a non-boss returns before the base handler runs.
        if (intentEntity.type != IntentEntity.Type.BossEnemy)
        {
            return;
        }

        DisposeBoss(intentEntity);
        base.HandleEntityDestroyed(entityId, intentEntity);
    }

    void HandleBossDefeated(IntentEntity sender)
    {
        sender.Defeated -= HandleBossDefeated;
        DisposeBoss(sender);
    }

    void DisposeBoss(IntentEntity boss)
    {
        if(boss == null)
            return;

        var intentEntityInstanceId = boss.GetInstanceID();
        // The key check and List.Remove both tolerate a second call, so a defeat followed by
        // destruction is handled without error.
        if(_indicatorIndexByInstanceId.ContainsKey(intentEntityInstanceId))
        {
            var indicatorIndex = _indicatorIndexByInstanceId[intentEntityInstanceId];
            HideIndicator(indicatorIndex, false);
            _indicatorIndexByInstanceId.Remove(intentEntityInstanceId);
        }

        _bosses.Remove(boss);
    }
}
