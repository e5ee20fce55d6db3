namespace TaltaDor.XpRewards
{
  /// <summary>
  /// The messages of the module: each name is the name of its message class, each value its
  /// type id within the module (MessageRegistry pairs them).
  /// </summary>
  public enum MessageType
  {
    XpCharItemsRequest = 1,
    XpCharItemsResponse = 2,
    XpCharItemsSpend = 3,
    XpCharItemsSpendResult = 4
  }
}
