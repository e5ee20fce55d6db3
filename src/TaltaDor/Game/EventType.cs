/*
 * Kinds of game events, numbered from 1 to 11 with no gaps.
 */
namespace TaltaDor.Game
{
  public enum EventType
  {
    Spawn = 1,
    Despawn = 2,
    Move = 3,
    Knockback = 4,
    InitiateSkill = 5,
    ActivateSkill = 6,
    Damage = 7,
    Effect = 8,
    Defeat = 9,
    InteractStart = 10,
    InteractComplete = 11
  }
}
