namespace TaltaDor.Profile
{
  /// <summary>
  /// moduleId is the upper 16 bits of the type id of every message of the module.
  /// </summary>
  public static class ProfileConstants
  {
    public static int moduleId = 1002;
  }
}
