using UnityEngine;

/// <summary>
/// The add-friend button beside a player on the mission results. It shows only beside other
/// players, never beside the local player.
/// </summary>
public class AddFriendButtonController : MonoBehaviour
{
    public long playerId { get; private set; }

    public void Initialize(long _playerId)
    {
        playerId = _playerId;
        gameObject.SetActive(playerId != Singleton<SessionManager>.Instance.localPlayerId);
    }
}
