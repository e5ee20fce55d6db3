/*
 * Premium spin kinds; SpinPremiumGacha sends one as an i32.
 */
namespace TaltaDor.Gacha
{
  public enum PremiumGachaType
  {
    stepup = 1
  }
}
