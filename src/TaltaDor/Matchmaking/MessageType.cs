namespace TaltaDor.Matchmaking
{
  /// <summary>
  /// The messages of the module: each name is the name of its message class, each value its
  /// type id within the module (MessageRegistry pairs them).
  /// </summary>
  public enum MessageType
  {
    MatchmakingRequest = 1,
    MatchmakingResponse = 2,
    ForcedMatchRequest = 3,
    SinglePlayerMatch = 4,
    MatchResult = 5
  }
}
