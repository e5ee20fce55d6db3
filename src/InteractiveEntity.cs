using System.Collections.Generic;
using TaltaDor.DataModel;
using Event = TaltaDor.Game.Event;

/// <summary>
/// World object the squad can go to and use, such as a console or a dropped pickup. Pickups are
/// the interactives that enemies' loot groups drop.
/// </summary>
public class InteractiveEntity : IntentEntity
{
    public string interactiveId { get; private set; }
    public bool isPickup { get; private set; }

    public override string suitId
    {
        get { return interactiveId; }
    }

    public override void Initialize(short _entityId, string _interactiveId, string _ownerId, int stamina, int maxStamina)
    {
        base.Initialize(_entityId, _interactiveId, _ownerId, stamina, maxStamina);
        type = Type.Interactive;
        interactiveId = _interactiveId;

        isPickup = false;
        foreach (List<Loot> lootGroup in SessionManager.Instance.DataModel.LootGroups.Values)
        {
            if (lootGroup.Exists(loot => loot.InteractiveId == interactiveId))
            {
                isPickup = true;
            }
        }
    }

    /// <summary>A tap on an interactive sends the character to use it.</summary>
    public override bool isPlayerTarget(CharacterEntity playerEntity)
    {
        return true;
    }

    protected override void HandleDespawnEvent(Event e)
    {
        base.HandleDespawnEvent(e);
        OnDespawnComplete(gameObject);
    }
}
