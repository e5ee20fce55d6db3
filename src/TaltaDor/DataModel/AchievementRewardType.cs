namespace TaltaDor.DataModel
{
  public enum AchievementRewardType
  {
    CURRENCY = 1,
    SUIT = 2
  }
}
