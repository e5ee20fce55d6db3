// Game server stand-in: the lobby's parties, as PartyMatchMakingManager sends and handles their
// messages. A party is its leader's, for one planet (the messages' PlanetId, which the client keeps
// as its missionId), with the players who accepted the leader's invites. The stand-in keeps no
// friends, so an invite to all friends goes to every other player in the lobby. The leader's start
// tells every member that the game is starting and matches them all into the planet's mission.
using System.Collections.Generic;
using System.Linq;

using TaltaDor.FriendsMatchmaking;
using TaltaDor.Profile;

namespace GameServer
{
	public partial class LobbyPort
	{
		// As many as PartyMatchMakingManager.MaxMemberCount lets a party hold.
		private const int partySize = 4;

		private class Party
		{
			public string planetId;
			public long leaderId;
			public readonly List<long> members = new List<long>();
			public readonly List<long> invited = new List<long>();
		}

		// The parties by their leader's id.
		private readonly Dictionary<long, Party> parties = new Dictionary<long, Party>();

		/// <summary>A party on a planet that the player has open; one it led before is gone.</summary>
		private bool CreateParty(long playerId, Profile profile, string planetId)
		{
			MissionProgress progress;
			if (!profile.MissionProgress.TryGetValue(planetId, out progress) || progress.Locked)
			{
				return false;
			}
			Party party = new Party { planetId = planetId, leaderId = playerId };
			party.members.Add(playerId);
			lock (parties)
			{
				parties[playerId] = party;
			}
			return true;
		}

		/// <summary>The leader's party on the planet, if the player is in it; else null.</summary>
		private Party PartyOf(long leaderId, string planetId, long playerId)
		{
			Party party;
			lock (parties)
			{
				parties.TryGetValue(leaderId, out party);
			}
			return party != null && party.planetId == planetId && party.members.Contains(playerId) ? party : null;
		}

		/// <summary>The party's members, each confirmed; a failure for no party.</summary>
		private Status StatusOf(Party party)
		{
			if (party == null)
			{
				return new Status { Success = false };
			}
			return new Status
			{
				Success = true,
				Party = party.members.ConvertAll(id => new FriendStatus { Player = Details(ProfileOf(id)), Status = Status.StatusValue.CONFIRMED }),
			};
		}

		private PlayerDetails Details(Profile profile)
		{
			List<CharacterState> squad = profile.Squad.ConvertAll(id => profile.Characters[id]);
			return new PlayerDetails
			{
				PlayerId = profile.PlayerId, GamerTag = profile.GamerTag ?? string.Empty, Squad = new List<string>(profile.Squad),
				ActiveSkinIds = squad.ConvertAll(it => it.ActiveSkinId), Experience = squad.ConvertAll(it => it.Experience),
				MaxSkinRarities = squad.ConvertAll(it => it.Skins.ConvertAll(skin => model.Skins[skin].Rarity).Max()),
			};
		}

		/// <summary>
		/// The invited player, or with none named every other player in the lobby, gets the
		/// leader's invite; false when the sender leads no such party.
		/// </summary>
		private bool Invite(long playerId, Invite request)
		{
			Party party = PartyOf(request.LeaderId, request.PlanetId, playerId);
			if (party == null || party.leaderId != playerId)
			{
				return false;
			}
			List<Connection> invited;
			lock (connections)
			{
				invited = connections.FindAll(it => it.playerId != 0 && !party.members.Contains(it.playerId)
					&& (!request.__isset.playerId || it.playerId == request.PlayerId));
			}
			foreach (Connection c in invited)
			{
				party.invited.Add(c.playerId);
				c.Send(new PartyInvite { PlanetId = party.planetId, LeaderId = party.leaderId });
			}
			return true;
		}

		/// <summary>
		/// An invited player joins the party while it has room; every member then has the party's
		/// new status.
		/// </summary>
		private void AcceptInvite(Connection c, AcceptInvite request)
		{
			Party party;
			lock (parties)
			{
				parties.TryGetValue(request.LeaderId, out party);
			}
			if (party == null || party.planetId != request.PlanetId || !party.invited.Remove(c.playerId) || party.members.Count >= partySize)
			{
				c.Send(new AcceptInviteResponse { Success = false });
				return;
			}
			party.members.Add(c.playerId);
			c.Send(new AcceptInviteResponse { Success = true, Status = StatusOf(party) });
			SendToMembers(party, c.playerId, StatusOf(party));
		}

		private void DeclineInvite(long playerId, DeclineInvite request)
		{
			Party party;
			lock (parties)
			{
				parties.TryGetValue(request.LeaderId, out party);
			}
			if (party != null)
			{
				party.invited.Remove(playerId);
			}
		}

		/// <summary>
		/// A leader who leaves ends the party, which its members are told; another member leaves
		/// it, and the others have its new status.
		/// </summary>
		private void LeaveParty(long playerId, LeaveParty request)
		{
			Party party = PartyOf(request.LeaderId, request.PlanetId, playerId);
			if (party == null)
			{
				return;
			}
			party.members.Remove(playerId);
			if (playerId == party.leaderId)
			{
				lock (parties)
				{
					parties.Remove(party.leaderId);
				}
				SendToMembers(party, playerId, new PartyDestroyed { LeaderId = party.leaderId });
			}
			else
			{
				SendToMembers(party, playerId, StatusOf(party));
			}
		}

		/// <summary>
		/// The leader's start: the party ends, each member hears that the game is starting, and
		/// they are matched together as a MatchmakingRequest is.
		/// </summary>
		private void StartGame(Connection c, StartGame request)
		{
			Party party = PartyOf(request.LeaderId, request.PlanetId, c.playerId);
			if (party == null || party.leaderId != c.playerId)
			{
				Server.Log("lobby: player {0} starts no party of its own", c.playerId);
				return;
			}
			lock (parties)
			{
				parties.Remove(party.leaderId);
			}
			c.Send(new StartGameResponse());
			List<Connection> members = new List<Connection> { c };
			lock (connections)
			{
				members.AddRange(connections.FindAll(it => it.playerId != c.playerId && party.members.Contains(it.playerId)));
			}
			members.ForEach(it => it.Send(new GameStarting()));
			Match(members, party.planetId, null, planetBattleEnergy);
		}

		/// <summary>The message to each member's lobby connections but the sender's.</summary>
		private void SendToMembers(Party party, long senderId, Thrift.Protocol.TBase message)
		{
			lock (connections)
			{
				connections.FindAll(it => it.playerId != senderId && party.members.Contains(it.playerId)).ForEach(it => it.Send(message));
			}
		}
	}
}
