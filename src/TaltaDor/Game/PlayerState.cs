/*
 * Player states; PlayerStatus sends each one as its int value.
 */
namespace TaltaDor.Game
{
  public enum PlayerState
  {
    Waiting = 1,
    Playing = 2,
    Alive = 3,
    Dead = 4,
    Observing = 5
  }
}
