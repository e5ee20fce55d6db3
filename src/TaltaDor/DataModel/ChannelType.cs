namespace TaltaDor.DataModel
{
  public enum ChannelType
  {
    RouteLocal = 1,
    RouteServer = 2
  }
}
