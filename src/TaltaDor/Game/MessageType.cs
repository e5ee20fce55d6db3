namespace TaltaDor.Game
{
  /// <summary>
  /// The messages of the module: each name is the name of its message class, each value its
  /// type id within the module (MessageRegistry pairs them).
  /// </summary>
  public enum MessageType
  {
    GameInfo = 1,
    JoinGameResponse = 2,
    Snapshot = 3,
    EventList = 4,
    MissionEnds = 5,
    PlayerStatus = 6,
    ReviveSquadResponse = 7,
    SpectateGameResponse = 8,
    ArenaReadyResponse = 9,
    WarmUpStarted = 10,
    WarmUpEnded = 11,
    WaveAnnounce = 12,
    JoinGameRequest = 20,
    ReviveSquadRequest = 21,
    SpectateGameRequest = 22,
    PlayerResumeRequest = 23,
    PlayerBoostRequest = 24,
    PlayerSelectEntity = 25,
    ArenaReadyRequest = 26,
    PlayerIntent = 27
  }
}
