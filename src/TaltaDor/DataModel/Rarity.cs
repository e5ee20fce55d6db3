/*
 * Five rarity tiers, R1 to R5, valued 1 to 5.
 */
namespace TaltaDor.DataModel
{
  public enum Rarity
  {
    R1 = 1,
    R2 = 2,
    R3 = 3,
    R4 = 4,
    R5 = 5
  }
}
