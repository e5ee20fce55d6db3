/*
 * Names the one spawn kind, Random, with value 1.
 */
namespace TaltaDor.DataModel
{
  public enum SpawnType
  {
    Random = 1
  }
}
