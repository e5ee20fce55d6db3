namespace TaltaDor.DataModel
{
  public enum TargetType
  {
    Enemy = 1,
    Ally = 2,
    Self = 3
  }
}
