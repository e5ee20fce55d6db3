namespace TaltaDor.DataModel
{
  /// <summary>
  /// The messages of the module: each name is the name of its message class, each value its
  /// type id within the module (MessageRegistry pairs them).
  /// </summary>
  public enum MessageType
  {
    AnnounceDataModel = 1
  }
}
