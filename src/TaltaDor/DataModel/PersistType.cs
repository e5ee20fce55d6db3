/*
 * Four named persistence kinds with explicit values 1 through 4.
 */
namespace TaltaDor.DataModel
{
  public enum PersistType
  {
    Normal = 1,
    Aura = 2,
    Glyph = 3,
    Trap = 4
  }
}
