/*
 * Keeps ally markers in step with the entity list. Initialize subscribes to entity creation,
 * builds the markers and hides them, and Dispose unsubscribes before the base cleanup. When the
 * local player is created, the group is attached to that player's transform, and each new ally
 * gets a marker whenever any markers exist. UpdateIndicators does nothing until an anchor is set,
 * and then shows or hides the markers of up to six allies on each call.
 */
using System.Linq;
using UnityEngine;
using CharacterId = TaltaDor.DataModel.CharacterId;

public class AllyIndicatorGroup : OwnedIndicatorGroup
{
    public AllyIndicatorGroup(int count, TargetIndicator prefab) : base(count, prefab)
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
        base.Dispose();
    }

    public override void UpdateIndicators()
    {
        if(_anchor == null)
            return;

        var indicatorManager = TargetIndicatorManager.Instance;
        var anchorPosition = _anchor.position;

        // ToArray copies the values, so the loop walks a snapshot of the active entities.
        var entities = EntityManager.Instance.activeEntities.Values.ToArray();
        var count = 0;
        for (int i = 0, l = entities.Length; i < l; i++)
        {
            var entity = entities[i];
            
            if(entity == null || entity.type != IntentEntity.Type.Ally) // not active or not an ally
                continue;
            
            if(entity.isDead || (indicatorManager.IsEntityOnScreen(entity) && indicatorManager.IsCloseEnoughToHideIndicators(anchorPosition, entity.transform.position)))
            {
                HideIndicator(entity);
            }
            else
            {
                ShowIndicator(entity);
            }
            
            // Only allies count toward the cap of six. Allies after the sixth in dictionary order
            // keep whatever marker state they already had.
            ++count;
            if(count >= 6)
                break;
        }
    }

    void HandleEntityCreated(short entityId, IntentEntity intentEntity)
    {
        if(intentEntity.isLocalPlayer)
        {
            AttachTo(intentEntity.transform);
        }
        else if(intentEntity.type == IntentEntity.Type.Ally && _indicators.Count > 0)
        {
            // always assign a new ally
            AssignIndicatorToOwner(intentEntity);
        }
    }
}
