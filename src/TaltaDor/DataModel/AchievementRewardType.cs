/*
 * Enumerates kinds of achievement reward; CURRENCY, numbered 1, is its only member.
 */
namespace TaltaDor.DataModel
{
  public enum AchievementRewardType
  {
    CURRENCY = 1
  }
}
