/*
 * Three wave kinds numbered 1 to 3: enemy, destructible, interactive.
 */
namespace TaltaDor.DataModel
{
  public enum WaveType
  {
    EnemyWave = 1,
    DestructibleWave = 2,
    InteractiveWave = 3
  }
}
