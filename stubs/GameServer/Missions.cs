// Game server stand-in: the missions being played on the game port, one per game that the lobby
// made, and which of them each joined connection plays in.
using System.Collections.Generic;

using Thrift.Protocol;

using TaltaDor.Matchmaking;

namespace GameServer
{
	public class Missions
	{
		private readonly Server server;
		private readonly Dictionary<long, MissionPlay> byGame = new Dictionary<long, MissionPlay>();
		private readonly Dictionary<Connection, MissionPlay> byConnection = new Dictionary<Connection, MissionPlay>();

		public Missions(Server server)
		{
			this.server = server;
		}

		/// <summary>The player plays in its game's mission, which starts with its first player.</summary>
		public void Join(Connection connection, MatchResult match, long endTime)
		{
			MissionPlay mission;
			lock (this)
			{
				if (!byGame.TryGetValue(match.GameId, out mission) || mission.ended)
				{
					mission = new MissionPlay(server, match);
					byGame[match.GameId] = mission;
				}
				byConnection[connection] = mission;
			}
			mission.Join(connection, endTime);
		}

		/// <summary>False for a message that isn't about the connection's mission.</summary>
		public bool Handle(Connection connection, TBase message)
		{
			MissionPlay mission;
			lock (this)
			{
				byConnection.TryGetValue(connection, out mission);
			}
			return mission != null && mission.Handle(connection, message);
		}

		public void Leave(Connection connection)
		{
			MissionPlay mission;
			lock (this)
			{
				if (!byConnection.TryGetValue(connection, out mission))
				{
					return;
				}
				byConnection.Remove(connection);
			}
			mission.Leave(connection);
		}
	}
}
