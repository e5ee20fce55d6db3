/*
 * Enumerates four message kinds numbered 0 to 3, with generic as 0.
 */
namespace TaltaDor.DataModel
{
  public enum BoostSkinsMessageTypes
  {
    generic = 0,
    gachaPremium = 1,
    eventPrizes = 2,
    eventLB = 3
  }
}
