namespace TaltaDor.DataModel
{
  public enum CharacterType
  {
    Hero = 1,
    Player = 2,
    Playable = 3,
    Bot = 4,
    NormalEnemy = 5,
    BossEnemy = 6
  }
}
