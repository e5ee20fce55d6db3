/*
 * A yes/no flag kept as an enum; GachaOffer reads and writes it as an I32 field.
 */
namespace TaltaDor.DataModel
{
  public enum FirstGachaOffer
  {
    FALSE = 0,
    TRUE = 1
  }
}
