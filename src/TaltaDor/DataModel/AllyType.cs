/*
 * Enumerates ally kinds; Player, numbered 1, is its only member.
 */
namespace TaltaDor.DataModel
{
  public enum AllyType
  {
    Player = 1
  }
}
