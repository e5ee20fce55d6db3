/*
 * Promotion state of a leaderboard row, sent as its int value.
 */
namespace TaltaDor.Division
{
  public enum PromotionStatus
  {
    None = 0,
    Promote = 1,
    Demote = 2
  }
}
