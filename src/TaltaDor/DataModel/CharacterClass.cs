/*
 * Enumerates character classes: Any is 0, followed by four named classes numbered 1 to 4.
 */
namespace TaltaDor.DataModel
{
  public enum CharacterClass
  {
    Any = 0,
    Blaster = 1,
    Bruiser = 2,
    Generalist = 3,
    Tactician = 4
  }
}
