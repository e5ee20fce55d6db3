namespace TaltaDor.Gacha
{
  /// <summary>
  /// The messages of the module: each name is the name of its message class, each value its
  /// type id within the module (MessageRegistry pairs them).
  /// </summary>
  public enum MessageType
  {
    GetStoreOffers = 1,
    StoreOffersResponse = 2,
    SpinGacha = 3,
    SpinPremiumGacha = 4,
    GachaRewards = 5
  }
}
