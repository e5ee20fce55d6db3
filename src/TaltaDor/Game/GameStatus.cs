namespace TaltaDor.Game
{
  /// <summary>
  /// Numbering starts at 1, so the default value 0 is not a member.
  /// </summary>
  public enum GameStatus
  {
    Joining = 1,
    WarmingUp = 2,
    WarmedUp = 3,
    Playing = 4
  }
}
