namespace TaltaDor.Matchmaking
{
  /// <summary>
  /// moduleId is the upper 16 bits of the type id of every message of the module.
  /// </summary>
  public static class MatchmakingConstants
  {
    public static int moduleId = 1005;
  }
}
