namespace TaltaDor.DataModel
{
  /// <summary>
  /// Effect kinds; None is zero, so a default value reads as None.
  /// </summary>
  public enum EffectType
  {
    None = 0,
    Heal = 1,
    Stun = 2,
    BuffAttack = 3
  }
}
