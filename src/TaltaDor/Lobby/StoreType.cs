/*
 * Store kinds, sent as I32 numbers in JoinLobbyRequest field 2.
 */
namespace TaltaDor.Lobby
{
  public enum StoreType
  {
    Unity_Editor = 0,
    Apple = 1,
    Google = 2,
    Amazon = 3
  }
}
