namespace TaltaDor.DataModel
{
  /// <summary>
  /// Hero, Player and Playable name one kind, the characters a player can have and play: the
  /// debug menu lists Heroes, the squad screen Playables, and a mission plays a Player.
  /// </summary>
  public enum CharacterType
  {
    Hero = 1,
    Player = Hero,
    Playable = Hero,
    Bot = 4,
    NormalEnemy = 5,
    BossEnemy = 6
  }
}
