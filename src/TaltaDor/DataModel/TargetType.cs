/*
 * Names the one target kind, Enemy, with value 1.
 */
namespace TaltaDor.DataModel
{
  public enum TargetType
  {
    Enemy = 1
  }
}
