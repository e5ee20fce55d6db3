/*
 * Numbers three offer kinds: Free as 0, smallPaid as 1, largePaid as 2.
 */
namespace TaltaDor.Gacha
{
  public enum BasicGachaType
  {
    Free = 0,
    smallPaid = 1,
    largePaid = 2
  }
}
