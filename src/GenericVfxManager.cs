using System.Collections.Generic;

/// <summary>
/// The generic effects (hit, defeat, knockback, swaps, status effects) by action: the default
/// one of each action, and the ones a skin, destructible or interactive brings for itself in its
/// VfxGeneric list. A generic effect id ends in its action id, as in "im0001_damage".
/// </summary>
public class GenericVfxManager
{
    public const string DamageAction = "damage";
    public const string DefeatAction = "defeat";
    public const string KnockbackAction = "knockback";
    public const string SwapInAction = "swapin";
    public const string SwapOutAction = "swapout";
    public const string HealEffect = "heal";
    public const string StunEffect = "stun";
    public const string BuffEffect = "buff";
    public const string DebuffEffect = "debuff";

    public static readonly GenericVfxManager Instance = new GenericVfxManager();

    private class Registration
    {
        public InstanceProxy proxy;
        public string vfxId;
    }

    private readonly Dictionary<string, InstanceProxy> defaults = new Dictionary<string, InstanceProxy>();
    // Keyed by owner (the entity's suitId), then by action.
    private readonly Dictionary<string, Dictionary<string, Registration>> byOwner = new Dictionary<string, Dictionary<string, Registration>>();

    public string GetActionIdFromVfxId(string vfxId)
    {
        return vfxId.Substring(vfxId.LastIndexOf('_') + 1);
    }

    public void RegisterDefaultVfxForAction(string actionId, InstanceProxy proxy)
    {
        defaults[actionId] = proxy;
    }

    public void RegisterVfxForAction(string ownerId, string actionId, InstanceProxy proxy, string vfxId)
    {
        Dictionary<string, Registration> actions;
        if (!byOwner.TryGetValue(ownerId, out actions))
        {
            actions = new Dictionary<string, Registration>();
            byOwner[ownerId] = actions;
        }

        Registration old;
        if (actions.TryGetValue(actionId, out old) && old.vfxId != vfxId)
        {
            Log.Warning("GenericVfxManager: {0} has two {1} effects, {2} replaces {3}", ownerId, actionId, vfxId, old.vfxId);
        }
        actions[actionId] = new Registration { proxy = proxy, vfxId = vfxId };
    }

    /// <summary>The owner's own effect for the action, else the default one; null if neither.</summary>
    public InstanceProxy GetVfxForAction(string ownerId, string actionId)
    {
        Dictionary<string, Registration> actions;
        Registration own;
        if (ownerId != null && byOwner.TryGetValue(ownerId, out actions) && actions.TryGetValue(actionId, out own) && own.proxy != null)
        {
            return own.proxy;
        }

        InstanceProxy fallback;
        defaults.TryGetValue(actionId, out fallback);
        return fallback;
    }
}
