namespace TaltaDor.Debug
{
  /// <summary>
  /// The messages of the module: each name is the name of its message class, each value its
  /// type id within the module (MessageRegistry pairs them).
  /// </summary>
  public enum MessageType
  {
    CurrencyCreditRequest = 1,
    CurrencyCreditRefillRequest = 2,
    ForceResetAccount = 3,
    AddCharacterDefaults = 4,
    ResetCharacterDefaults = 5,
    ForceCharacterLevel = 6,
    ResetLoginBonusTimeRequest = 7,
    AdvanceMissionMasteryLevelRequest = 8
  }
}
