using System.Collections.Generic;
using TaltaDor.Profile;

namespace TaltaDor
{
	/// <summary>
	/// The player's friends, kept for this run of the game: party invites go to them, and an invite's
	/// leader is shown from their details. No server message lists friends, so the list starts empty
	/// and grows by AddFriend.
	/// </summary>
	public class FriendsManager : Singleton<FriendsManager>
	{
		public readonly List<PlayerDetails> friends = new List<PlayerDetails>();

		/// <summary>The friend's details, or null for a player who is no friend.</summary>
		public PlayerDetails GetPlayerDetails(long playerId)
		{
			return friends.Find(it => it.PlayerId == playerId);
		}

		/// <summary>Adds the player, named by the session's gamertag for the id; a friend already there stays as is.</summary>
		public void AddFriend(long playerId)
		{
			if (GetPlayerDetails(playerId) != null)
			{
				return;
			}
			friends.Add(new PlayerDetails
			{
				PlayerId = playerId,
				GamerTag = Singleton<SessionManager>.Instance.GetGamerTag(playerId),
				Squad = new List<string>(),
				ActiveSkinIds = new List<string>(),
			});
		}
	}
}
