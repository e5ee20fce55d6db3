/*
 * Points a set of screen indicators at the live enemies nearest the local player, but only while
 * no enemy is both on screen and close. Initialize subscribes to entity creation and passes the
 * local player's transform to AttachTo; until an anchor exists, UpdateIndicators does nothing.
 * Each update rebuilds the candidate list of enemies and picks the nearest ones by repeated
 * selection in UpdateNearestMinions and FindNearest. It then shows one indicator per chosen enemy
 * and hides the rest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MinionIndicatorGroup : TargetIndicatorGroup
{
    private readonly List<IntentEntity> _offScreenMinions = new List<IntentEntity>();
    private readonly List<IntentEntity> _nearestMinions = new List<IntentEntity>();

    public MinionIndicatorGroup(int count, TargetIndicator prefab) : base(count, prefab) { }

    public override void Initialize()
    {
        base.Initialize();

        // Removed again in Dispose; otherwise the entity manager keeps a handler pointing at a
        // disposed group.
        EntityManager.Instance.EntityCreated += HandleEntityCreated;
        CreateIndicators();
        HideAll();
    }

    public override void Dispose()
    {
        EntityManager.Instance.EntityCreated -= HandleEntityCreated;

        base.Dispose();
    }

    public override void UpdateIndicators()
    {
        if (_anchor == null)
        {
            return;
        }

        // Remembers the previous update's state, so HideAll runs only on the change from having
        // targets to having none, not on every update.
        var hadOffScreenTargets = _offScreenMinions.Count > 0;

        _offScreenMinions.Clear();

        var manager = TargetIndicatorManager.Instance;

        // Takes a snapshot of the active entities, so the loop works on a fixed array.
        var entities = EntityManager.Instance.activeEntities.Values.ToArray();
        var entityCount = entities.Length;
        var more = true;
        for (int i = 0; more && i < entityCount; ++i)
        {
            var entity = entities[i];

            if (entity == null || entity.type != IntentEntity.Type.Enemy || entity.isDead)
            {
                continue;
            }

            // A single enemy that is both visible and near enough empties the list and ends the
            // scan, so no indicators are shown in that case.
            if (manager.IsEntityOnScreen(entity) &&
                manager.IsCloseEnoughToHideIndicators(_anchor.position, entity.transform.position))
            {
                if (_offScreenMinions.Count > 0)
                {
                    _offScreenMinions.Clear();
                }
                more = false;
            }
            else
            {
                _offScreenMinions.Add(entity);
            }
        }

        if (_offScreenMinions.Count > 0)
        {
            UpdateNearestMinions();
            UpdateIndicatorsForNearestMinions();
        }
        else if (hadOffScreenTargets)
        {
            HideAll();
        }
    }

    private void HandleEntityCreated(short entityId, IntentEntity intentEntity)
    {
        if (intentEntity.isLocalPlayer)
        {
            AttachTo(intentEntity.transform);
        }
    }

    private void UpdateIndicatorsForNearestMinions()
    {
        var indicatorCount = _indicators.Count;
        var closeMinionCount = _nearestMinions.Count;
        for (var i = 0; i < indicatorCount; i++)
        {
            if (i < closeMinionCount)
            {
                // If the entry has no TargetIndicator, slot i is neither shown nor hidden and
                // keeps its previous state.
                var indicator = _indicators[i].GetComponentInChildren<TargetIndicator>();

                if (indicator != null)
                {
                    indicator.target = _nearestMinions[i].transform;
                    ShowIndicator(i);
                }
            }
            else
            {
                HideIndicator(i, false);
            }
        }
    }

    private void UpdateNearestMinions()
    {
        if (_nearestMinions.Count > 0)
        {
            _nearestMinions.Clear();
        }

        // Picks at most _indicatorCount enemies, nearest first. For example, with candidates at
        // distances 8, 3, 12, 5 and 20 and three slots, the chosen order is 3, 5, 8.
        for (var i = 0; i < _indicatorCount; ++i)
        {
            var minionIndex = FindNearest();

            if (minionIndex < 0)
            {
                break;
            }

            var minion = _offScreenMinions[minionIndex];
            _nearestMinions.Add(minion);
            // Nulling the entry marks it as taken, so the next FindNearest skips it; the list is
            // cleared on the next update anyway.
            _offScreenMinions[minionIndex] = null;
        }
    }

    /// <summary>
    /// Returns the index of the non-null entry closest to the anchor, or -1 when none is left. On
    /// equal distances the lower index wins because the comparison is strict.
    /// </summary>
    private int FindNearest()
    {
        var offScreenCount = _offScreenMinions.Count;
        var nearest = -1;
        var shortestDistance = float.MaxValue;

        for (var i = 0; i < offScreenCount; ++i)
        {
            var minionOffScreen = _offScreenMinions[i];

            if (minionOffScreen == null)
            {
                continue;
            }

            var minionPosition = minionOffScreen.transform.position;
            var distance = Vector3.Distance(_anchor.position, minionPosition);
            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                nearest = i;
            }
        }

        return nearest;
    }
}
