// Game server stand-in: the game port's datagram channel (the client's UdpServerConnection). A
// UdpHello names its player: while that player has a connection on the game port, the hello's
// address is the player's and the hello is acknowledged (UdpReceived), else refused (UdpFail).
// Every other datagram from a player's address is acknowledged and goes to the player's mission as
// if it had come over the player's game connection; one from an unknown address is refused. The
// datagrams are framed by the game's own MessageFactory, as the client frames them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

using Thrift.Protocol;

using TaltaDor.UdpHandshake;

namespace GameServer
{
	public class UdpPort
	{
		private readonly GamePort game;
		private readonly Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
		private readonly MessageFactory factory = new MessageFactory();
		private readonly Dictionary<EndPoint, long> players = new Dictionary<EndPoint, long>();
		private readonly byte[] peeked = new byte[65536];
		private volatile bool closed;

		public UdpPort(GamePort game, int port)
		{
			this.game = game;
			socket.Bind(new IPEndPoint(IPAddress.Parse(Server.host), port));
			factory.InitializeUdp();
		}

		public int Port
		{
			get { return ((IPEndPoint)socket.LocalEndPoint).Port; }
		}

		public void Serve()
		{
			while (true)
			{
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				TBase message;
				try
				{
					// The sender is peeked at; the factory then reads the datagram itself.
					socket.ReceiveFrom(peeked, SocketFlags.Peek, ref from);
					message = factory.Receive(socket).body;
				}
				catch (Exception e)
				{
					if (closed)
					{
						return;
					}
					Server.Log("udp: datagram from {0} not read: {1}", from, e.Message);
					continue;
				}

				if (message is UdpHello)
				{
					players[from] = ((UdpHello)message).PlayerId;
				}
				long playerId;
				Connection connection = players.TryGetValue(from, out playerId) ? game.Joined(playerId) : null;
				Send(connection != null ? (TBase)new UdpReceived() : new UdpFail(), from);
				if (connection != null && !(message is UdpHello) && !game.missions.Handle(connection, message))
				{
					Server.Log("udp: no answer to {0}", message);
				}
			}
		}

		private void Send(TBase message, EndPoint to)
		{
			try
			{
				MemoryStream frame = factory.GetMemoryStreamForMessage(socket, message);
				socket.SendTo(frame.GetBuffer(), 0, (int)frame.Length, SocketFlags.None, to);
			}
			catch (Exception e)
			{
				Server.Log("udp: send {0} to {1} failed: {2}", message.GetType().Name, to, e.Message);
			}
		}

		public void Close()
		{
			closed = true;
			socket.Close();
		}
	}
}
