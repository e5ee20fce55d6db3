/*
 * Two trigger targets: WinMission as 1 and LoseMission as 2.
 */
namespace TaltaDor.DataModel
{
  public enum TriggerTargetType
  {
    WinMission = 1,
    LoseMission = 2
  }
}
