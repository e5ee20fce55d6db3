/*
 * Represents a destructible map object backed by a Destructible record. Initialize loads the
 * record, and prefab instantiation and model delivery locate the DestructibleStates component and
 * subscribe it to stamina changes. A dead destructible fades out in the enemy style on despawn,
 * and the record's ally type decides whether it counts as a player target.
 */
using UnityEngine;
using TaltaDor.DataModel;
using Event = TaltaDor.Game.Event;

public class DestructibleEntity : IntentEntity
{
    private DestructibleStates destructibleStates;
    private Destructible dataModel;

    [HideInInspector]
    public string destructibleId { get; private set; }

    public override string suitId
    {
        get { return destructibleId; }
    }

    public override void Initialize(short _entityId, string _destructibleId, string _ownerId, int stamina, int maxStamina)
    {
        base.Initialize(_entityId, _destructibleId, _ownerId, stamina, maxStamina);

        destructibleId = _destructibleId;
        // Kept for isPlayerTarget.
        dataModel = SessionManager.Instance.DataModel.Destructibles[destructibleId];
    }

    public override void OnPrefabInstantiated()
    {
        destructibleStates = GetComponentInChildren<DestructibleStates>();
        // A missing component is logged and the model object is left unset.
        if (destructibleStates == null)
        {
            Log.Error("Destructible component not found on _in_game_model.prefab for {0}", typeId);
        }
        else
        {
            // modelObject is set before the base call, as CharacterEntity also does.
            modelObject = destructibleStates.gameObject;
        }

        base.OnPrefabInstantiated();
    }

    protected override void OnModelDelivered()
    {
        base.OnModelDelivered();

        // The component is looked up again beneath the delivered modelObject.
        destructibleStates = modelObject.GetComponentInChildren<DestructibleStates>();

        if (destructibleStates == null)
        {
            Log.Error("Destructible component not found on _in_game_model.prefab for {0}", typeId);
        }
        else
        {
            destructibleStates.OnModelDelivered();

            // The subscription is made on every model delivery that finds the component.
            StaminaChanged += destructibleStates.OnStaminaChanged;
        }
    }

    private void HandleStateChanged(GameObject oldObject, GameObject newObject)
    {

    }

    protected override void HandleDespawnEvent(Event e)
    {
        base.HandleDespawnEvent(e);

        if (isDead)
        {
            despawnController.Despawn(EntityDespawnController.DespawnStyle.FadeOutEnemy, OnDespawnComplete);
        }
    }

    protected override void HandleDamageEvent(Event e)
    {
        base.HandleDamageEvent(e);
        StartGenericVfx(GenericVfxManager.DamageAction);
    }

    public override bool isPlayerTarget(CharacterEntity playerEntity)
    {
        // Any ally type other than Player makes this object a target.
        return (dataModel.AllyType != TaltaDor.DataModel.AllyType.Player);
    }
}
