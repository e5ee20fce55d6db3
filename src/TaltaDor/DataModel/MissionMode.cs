/*
 * Mission kinds numbered from 1, so default(MissionMode) matches no member.
 */
namespace TaltaDor.DataModel
{
  public enum MissionMode
  {
    Assault = 1,
    Defend = 2,
    BossBattle = 3
  }
}
