// Game server stand-in: the game port. A player joins the match that the lobby made for them with
// its game id and token, and gets the match's game info; heartbeats are answered with the server's
// clock. The rest is mission play (Missions, MissionPlay).
using System;
using System.Collections.Generic;

using Thrift.Protocol;

using TaltaDor.Clock;
using TaltaDor.Game;
using TaltaDor.Matchmaking;

namespace GameServer
{
	public class GamePort
	{
		// How long a mission may last, in seconds.
		public const int missionSeconds = 300;

		private readonly Server server;
		private readonly List<Connection> connections = new List<Connection>();
		public readonly Missions missions;

		public GamePort(Server server)
		{
			this.server = server;
			missions = new Missions(server);
		}

		/// <summary>
		/// The server's clock: milliseconds since 1970, UTC.
		/// </summary>
		public static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		public void Serve(Connection connection)
		{
			lock (connections)
			{
				connections.Add(connection);
			}
			TBase message;
			while (connection.Receive(out message))
			{
				if (message is JoinGameRequest)
				{
					Join(connection, (JoinGameRequest)message);
				}
				else if (message is HeartbeatRequest)
				{
					connection.Send(new HeartbeatResponse { ClientTime = ((HeartbeatRequest)message).ClientTime, ServerTime = Now() });
				}
				else if (!missions.Handle(connection, message))
				{
					Server.Log("game: no answer to {0}", message);
				}
			}
			missions.Leave(connection);
			lock (connections)
			{
				connections.Remove(connection);
			}
			connection.Close();
		}

		/// <summary>
		/// The player's game port connection (the last that it joined a game on), or null.
		/// </summary>
		public Connection Joined(long playerId)
		{
			lock (connections)
			{
				return connections.FindLast(it => it.playerId == playerId);
			}
		}

		public void CloseAll()
		{
			lock (connections)
			{
				foreach (Connection connection in connections)
				{
					connection.Close();
				}
			}
		}

		/// <summary>
		/// The join holds when the game is one the lobby made, the token is its token and the player
		/// is one of its players.
		/// </summary>
		private void Join(Connection connection, JoinGameRequest request)
		{
			MatchResult match;
			lock (server.matches)
			{
				server.matches.TryGetValue(request.GameId, out match);
			}
			bool success = match != null && match.Token == request.Token && match.Players.Contains(request.PlayerId);
			Server.Log("game: player {0} joins game {1}: {2}", request.PlayerId, request.GameId, success ? "accepted" : "refused");
			connection.playerId = request.PlayerId;
			connection.Send(new JoinGameResponse { Success = success });
			if (success)
			{
				long start = Now() / 1000;
				missions.Join(connection, match, start + missionSeconds);
			}
		}
	}
}
