namespace TaltaDor.XpRewards
{
  /// <summary>
  /// moduleId is the upper 16 bits of the type id of every message of the module.
  /// </summary>
  public static class XpRewardsConstants
  {
    public static int moduleId = 1013;
  }
}
