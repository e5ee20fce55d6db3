namespace TaltaDor.FriendsMatchmaking
{
  /// <summary>
  /// moduleId is the upper 16 bits of the type id of every message of the module.
  /// </summary>
  public static class FriendsMatchmakingConstants
  {
    public static int moduleId = 1012;
  }
}
