/*
 * Six reward kinds with explicit values 1 through 6.
 */
namespace TaltaDor.DataModel
{
  public enum RewardType
  {
    Currency = 1,
    CurrencyItem = 2,
    Suit = 3,
    Experience = 4,
    EventPoints = 5,
    XpCharacterItem = 6
  }
}
