namespace TaltaDor.DataModel
{
  public enum AllyType
  {
    Player = 1,
    Enemy = 2,
    Neutral = 3
  }
}
