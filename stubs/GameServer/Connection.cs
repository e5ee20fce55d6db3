// Game server stand-in: one client's TCP connection, framed as the client frames it, by the
// game's own MessageFactory (a factory of its own per connection, outside the engine's scene).
using System;
using System.Net.Sockets;

using Thrift.Protocol;

namespace GameServer
{
	public class Connection
	{
		public readonly Socket socket;
		public long playerId;
		private readonly MessageFactory factory = new MessageFactory();
		private readonly object sending = new object();

		public Connection(Socket socket)
		{
			this.socket = socket;
		}

		/// <summary>
		/// The next message (its body null when its type is unknown); false once the client has gone.
		/// </summary>
		public bool Receive(out TBase message)
		{
			try
			{
				message = factory.Receive(socket).body;
				return true;
			}
			catch (Exception)
			{
				message = null;
				return false;
			}
		}

		public void Send(TBase message)
		{
			lock (sending)
			{
				try
				{
					factory.Send(socket, message);
				}
				catch (Exception e)
				{
					Console.WriteLine("GameServer: send {0} to player {1} failed: {2}", message.GetType().Name, playerId, e.Message);
				}
			}
		}

		public void Close()
		{
			socket.Close();
		}
	}
}
