namespace TaltaDor.DataModel
{
  public enum EnemyTargetType
  {
    Enemy = 1,
    Ally = 2
  }
}
