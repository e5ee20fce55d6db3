/*
 * Enumerates channel kinds; RouteLocal, numbered 1, is its only member.
 */
namespace TaltaDor.DataModel
{
  public enum ChannelType
  {
    RouteLocal = 1
  }
}
