/*
 * Names seven reward outcomes with codes 1 to 7. Zero, the enum's default value, has no name.
 */
namespace TaltaDor.Profile
{
  public enum RewardSituation
  {
    NewChar = 1,
    NewSuitHigherRarity = 2,
    NewSuitLowerRarity = 3,
    DuplicateNoUpgrade = 4,
    ConvertedToISO8 = 5,
    SkillLevelUp = 6,
    CharMaxLevelInc = 7
  }
}
