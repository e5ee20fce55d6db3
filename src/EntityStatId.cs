/// <summary>
/// The stats that an entity's EntityStats holds.
/// </summary>
public enum EntityStatId
{
    Stamina,
}
