namespace TaltaDor.Debug
{
  /// <summary>
  /// moduleId is the upper 16 bits of the type id of every message of the module.
  /// </summary>
  public static class DebugConstants
  {
    public static int moduleId = 1009;
  }
}
