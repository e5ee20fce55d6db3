/*
 * Single-member enum whose only value is one; zero stays unnamed.
 */
namespace TaltaDor.DataModel
{
  public enum EnemyTargetType
  {
    Enemy = 1
  }
}
