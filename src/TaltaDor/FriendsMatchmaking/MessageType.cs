namespace TaltaDor.FriendsMatchmaking
{
  /// <summary>
  /// The messages of the module: each name is the name of its message class, each value its
  /// type id within the module (MessageRegistry pairs them).
  /// </summary>
  public enum MessageType
  {
    CreateParty = 1,
    CreatePartyResponse = 2,
    Invite = 3,
    InviteResponse = 4,
    PartyInvite = 5,
    AcceptInvite = 6,
    AcceptInviteResponse = 7,
    DeclineInvite = 8,
    GetStatus = 9,
    Status = 10,
    LeaveParty = 11,
    StartGame = 12,
    StartGameResponse = 13,
    GameStarting = 14,
    PartyDestroyed = 15
  }
}
