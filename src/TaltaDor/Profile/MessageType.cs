namespace TaltaDor.Profile
{
  /// <summary>
  /// The messages of the module: each name is the name of its message class, each value its
  /// type id within the module (MessageRegistry pairs them).
  /// </summary>
  public enum MessageType
  {
    Profile = 1,
    ProfileSubscriptionRequest = 2,
    ProfileSubscriptionResponse = 3,
    CurrencyValue = 5,
    UpdateCharacterRequest = 6,
    UpdateCharacterResponse = 7,
    SetSquadRequest = 8,
    SetSquadResponse = 9,
    UpdateSquadResponse = 10,
    PurchaseCharacterSkillLevelRequest = 11,
    PurchaseCharacterSkillLevelResponse = 12,
    GamerTagSetRequest = 13,
    GamerTagSetResponse = 14,
    ClaimAchievementRewardRequest = 15,
    ClaimAchievementRewardResponse = 16,
    ClearNotificationsRequest = 17,
    PurchaseStoreItemRequest = 18
  }
}
