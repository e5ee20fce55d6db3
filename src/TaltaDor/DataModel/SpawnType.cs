namespace TaltaDor.DataModel
{
  public enum SpawnType
  {
    Random = 1,
    Sequential = 2
  }
}
