using TaltaDor;
using UnityEngine;

/// <summary>
/// The add-friend button beside a player on the results screen: shown only for another player who
/// is no friend yet; a click makes them a friend and hides it.
/// </summary>
public class AddFriendButtonController : MonoBehaviour
{
	long playerId;

	public void Initialize(long playerId)
	{
		this.playerId = playerId;
		gameObject.SetActive(playerId != Singleton<SessionManager>.Instance.localPlayerId
			&& FriendsManager.Instance.GetPlayerDetails(playerId) == null);
	}

	void OnClick()
	{
		FriendsManager.Instance.AddFriend(playerId);
		gameObject.SetActive(false);
	}
}
