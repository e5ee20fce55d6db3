namespace TaltaDor.UdpHandshake
{
  /// <summary>
  /// moduleId is the upper 16 bits of the type id of every message of the module.
  /// </summary>
  public static class UdpHandshakeConstants
  {
    public static int moduleId = 1006;
  }
}
