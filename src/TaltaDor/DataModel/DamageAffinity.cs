/*
 * Numbers damage affinities from one; zero has no named member.
 */
namespace TaltaDor.DataModel
{
  public enum DamageAffinity
  {
    Physical = 1,
    Elemental = 2,
    Tech = 3,
    Magic = 4,
    Cosmic = 5
  }
}
