namespace TaltaDor.Common
{
  /// <summary>
  /// Character stats as shown on screen, shared by the data model and the profile.
  /// </summary>
  public enum DisplayedCharacterStat
  {
    Level = 1,
    Experience = 2,
    MaxLevel = 3,
    ProgressToNextLevel = 4,
    Rarity = 5,
    Stamina = 6,
    Attack = 7,
    Speed = 8,
    DuplicateSkins = 9
  }
}
