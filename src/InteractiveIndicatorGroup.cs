/*
 * Points indicators at the nearest interactive, non-pickup, living entities around an anchor, and
 * attaches the local player's transform when that entity is created. Each UpdateIndicators pass
 * collects candidates, then picks up to _indicatorCount of them by repeated nearest search and
 * gives each to an indicator, hiding the remaining slots. If any interactive is on screen and
 * close enough to the anchor, the pass keeps no candidates and shows nothing.
 */
using System.Collections.Generic;
using System.Linq;
using TaltaDor.Game;
using UnityEngine;

public class InteractiveIndicatorGroup : TargetIndicatorGroup
{
    /// <summary>
    /// Entries picked as nearest are set to null rather than removed, so the indexes that
    /// FindNearest returns stay valid.
    /// </summary>
    private readonly List<IntentEntity> _offScreenInteractives = new List<IntentEntity>(); 
    private readonly List<IntentEntity> _nearestInteractives = new List<IntentEntity>();

    public InteractiveIndicatorGroup(int count, TargetIndicator prefab)
    : base(count, prefab)
    {
    }

    /// <summary>
    /// Indicators are created and then hidden, so none shows before the first pass finds
    /// candidates.
    /// </summary>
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
        base.Dispose();
    }
	
	public override void UpdateIndicators ()
	{
		// Without an anchor there is no position to measure distances from.
		if (_anchor == null)
            return;

        // Remembers whether the previous pass had candidates, so HideAll runs once when they
        // disappear instead of every frame.
        var hiddenInteractives = _offScreenInteractives.Count > 0;
        _offScreenInteractives.Clear();

        var manager = TargetIndicatorManager.Instance;
       
        var entities = EntityManager.Instance.activeEntities.Values.ToArray();
        var n = entities.Length;
        for (var i = 0; i < n; ++i)
        {
            var entity = entities[i];
            if (entity == null 
                || entity.type != IntentEntity.Type.Interactive
                || entity.isDead)
                continue;

            var interactive = entity.GetComponent<InteractiveEntity>();
            if (interactive == null || interactive.isPickup)
                continue;

            // One nearby on-screen interactive suppresses all indicators: the list is emptied and
            // the scan stops.
            if (manager.IsEntityOnScreen(entity) 
                && manager.IsCloseEnoughToHideIndicators(_anchor.position, entity.transform.position))
            {
                if (_offScreenInteractives.Count > 0)
                    _offScreenInteractives.Clear();
                break;
            }

            _offScreenInteractives.Add(entity);
        }

        if (_offScreenInteractives.Count > 0)
        {
            UpdateNearestInteractives();
            UpdateIndicatorsForNearestInteractives();
        }
        else if (hiddenInteractives)
        {
            HideAll();
        }
	}

    private void HandleEntityCreated(short entityId, IntentEntity intentEntity)
    {
        if(intentEntity.isLocalPlayer)
        {
            AttachTo(intentEntity.transform);
        }
    }

    private void UpdateIndicatorsForNearestInteractives()
    {
        var maxIndicators = _indicators.Count;
        var nn = _nearestInteractives.Count;
        // Indicator i gets the i-th nearest entity; slots past the found count are hidden, and an
        // indicator with no TargetIndicator child is left unchanged.
        for (int i = 0; i < maxIndicators; ++i)
        {
            if (i < nn)
            {
                var beacon = _indicators[i].GetComponentInChildren<TargetIndicator>();
                if (beacon != null)
                {
                    beacon.target = _nearestInteractives[i].transform;
                    ShowIndicator(i);
                }
            }
            else
            {
                HideIndicator(i, false);
            }
        }
    }

    private void UpdateNearestInteractives()
    {
        if (_nearestInteractives.Count > 0)
        {
            _nearestInteractives.Clear();
        }

        // A selection by distance capped at _indicatorCount rounds: with 5 candidates and 3
        // indicators, three FindNearest calls take the three closest in order.
        for (int i = 0; i < _indicatorCount; ++i)
        {
            // -1 means every candidate has already been taken.
            var n = FindNearest();
            if (n < 0)
                break;

            var nearestEntity = _offScreenInteractives[n];
            _nearestInteractives.Add(nearestEntity);
            _offScreenInteractives[n] = null;
        }
    }

    private int FindNearest()
    {
        var n = _offScreenInteractives.Count;
        var nearestIndex = -1;
        var nearestDistance = float.MaxValue;
        for (int i = 0; i < n; ++i)
        {
            var interactive = _offScreenInteractives[i];
            if (interactive == null)
                continue;

            var position = interactive.transform.position;
            var distance = Vector3.Distance(_anchor.position, position);
            // The strict comparison keeps the earlier index when two distances are equal.
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestIndex = i;
            }
        }
        return nearestIndex;
    }
}
