using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

using Thrift.Protocol;

/// <summary>
/// A connection to one of the game's servers over TCP. Connect opens the socket; a thread of its
/// own receives each message through MessageFactory, and Update hands the received messages, in
/// order, to the handler given to Connect, on the frame loop. SendServerMessageAsync queues a
/// message for the sending thread and returns at once.
/// When the server goes away, SessionManager hears of it (HandleServerDisconnected) and the
/// connection tries again: HandleServerReconnection once it is back, HandleServerReconnectFailed
/// when the last try fails. Close ends the connection for good; a closed connection doesn't come
/// back by itself.
/// </summary>
public class ServerConnection : MonoBehaviour
{
	public enum ServerType
	{
		Lobby,
		Game,
		GameUdp,
	}

	/// <summary>
	/// How often connecting is tried before the server counts as unreachable, and the wait between
	/// two tries.
	/// </summary>
	public static int connectAttempts = 3;
	public static float retryDelay = 2f;

	public MessageFactory messageFactory { get; private set; }

	public ServerType serverType { get; private set; }

	public bool Connected
	{
		get { return socket != null && !lost; }
	}

	protected volatile Socket socket;
	private string address;
	private int port;
	private Action<MessageRegistry.Message> handler;

	private ConcurrentQueue<MessageRegistry.Message> received = new ConcurrentQueue<MessageRegistry.Message>();
	private BlockingCollection<TBase> outgoing;
	private volatile bool lost;
	private volatile string lostReason;
	private bool closed;
	private IEnumerator reconnect;
	private float connectedAt;

	protected virtual void Awake()
	{
		// The threads look the message classes up in the registry, which is made here, on the
		// frame loop.
		Singleton<MessageRegistry>.Instantiate();
		messageFactory = gameObject.AddComponent<MessageFactory>();
	}

	public IEnumerator Connect(ServerType type, string address, int port, Action<MessageRegistry.Message> handler)
	{
		Close();
		closed = false;
		this.serverType = type;
		this.address = address;
		this.port = port;
		this.handler = handler;

		for (int attempt = 1; attempt <= connectAttempts && !closed; attempt++)
		{
			IEnumerator open = Open();
			while (open.MoveNext())
			{
				yield return open.Current;
			}
			if (Connected || closed)
			{
				yield break;
			}
			if (attempt < connectAttempts)
			{
				yield return new WaitForSeconds(retryDelay);
			}
		}

		if (!closed)
		{
			Log.Error("{0} server {1}:{2} unreachable", serverType, address, port);
			SessionManager session = GetComponent<SessionManager>();
			if (session != null)
			{
				session.HandleServerReconnectFailed(serverType);
			}
		}
	}

	/// <summary>
	/// One try: the socket is opened off the frame loop; on success the receiving and sending
	/// threads start.
	/// </summary>
	private IEnumerator Open()
	{
		Socket s = CreateSocket();
		System.Threading.Tasks.Task connecting = s.ConnectAsync(address, port);
		while (!connecting.IsCompleted)
		{
			yield return null;
		}

		if (connecting.IsFaulted || closed)
		{
			string error = connecting.IsFaulted ? connecting.Exception.GetBaseException().Message : "closed";
			Log.Warning("{0} server {1}:{2}: could not connect: {3}", serverType, address, port, error);
			SetConnectionError(error);
			s.Close();
			yield break;
		}

		Log.Debug("{0} server connected: {1}:{2}", serverType, address, port);
		socket = s;
		lost = false;
		connectedAt = Time.realtimeSinceStartup;
		OnConnected();

		outgoing = new BlockingCollection<TBase>();
		BlockingCollection<TBase> queue = outgoing;
		new Thread(() => ReceiveLoop(s)) { IsBackground = true, Name = serverType + " receive" }.Start();
		new Thread(() => SendLoop(s, queue)) { IsBackground = true, Name = serverType + " send" }.Start();
	}

	protected virtual Socket CreateSocket()
	{
		return new Socket(SocketType.Stream, ProtocolType.Tcp);
	}

	protected virtual void OnConnected()
	{
	}

	public void SendServerMessageAsync(TBase message)
	{
		if (!Connected)
		{
			Log.Warning("{0} server not connected, {1} not sent", serverType, message.GetType().Name);
			return;
		}
		outgoing.Add(message);
	}

	private void ReceiveLoop(Socket s)
	{
		while (true)
		{
			try
			{
				received.Enqueue(messageFactory.Receive(s));
			}
			catch (Exception e)
			{
				if (s != socket || closed || !KeepGoingAfter(e))
				{
					return;
				}
			}
		}
	}

	private void SendLoop(Socket s, BlockingCollection<TBase> queue)
	{
		foreach (TBase message in queue.GetConsumingEnumerable())
		{
			try
			{
				messageFactory.Send(s, message);
			}
			catch (Exception e)
			{
				if (s != socket || closed || !KeepGoingAfter(e))
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// A stream that fails to read or write is a lost connection.
	/// </summary>
	protected virtual bool KeepGoingAfter(Exception e)
	{
		lostReason = e.Message;
		lost = true;
		return false;
	}

	protected virtual void Update()
	{
		MessageRegistry.Message m;
		while (received.TryDequeue(out m))
		{
			try
			{
				handler(m);
			}
			catch (Exception e)
			{
				Log.Error("{0} server: handling {1} failed: {2}", serverType, m.body, e);
			}
		}

		if (lost && reconnect == null && !closed)
		{
			reconnect = Reconnect();
			StartCoroutine(reconnect);
		}
	}

	private IEnumerator Reconnect()
	{
		Log.Warning("{0} server connection lost: {1}", serverType, lostReason);
		SetConnectionError(lostReason);
		Shut();

		SessionManager session = GetComponent<SessionManager>();
		if (session != null)
		{
			session.HandleServerDisconnected(serverType);
		}

		for (int attempt = 1; attempt <= connectAttempts && !closed && !Connected; attempt++)
		{
			yield return new WaitForSeconds(retryDelay);
			if (closed)
			{
				break;
			}
			IEnumerator open = Open();
			while (open.MoveNext())
			{
				yield return open.Current;
			}
		}
		reconnect = null;

		if (closed || session == null)
		{
			yield break;
		}
		if (Connected)
		{
			session.HandleServerReconnection(serverType);
		}
		else
		{
			session.HandleServerReconnectFailed(serverType);
		}
	}

	private void SetConnectionError(string error)
	{
		SessionManager session = GetComponent<SessionManager>();
		if (session != null)
		{
			session.LastConnectionError = error;
		}
	}

	/// <summary>
	/// Closes the socket and stops its threads; the statistics of the session go to the log.
	/// </summary>
	private void Shut()
	{
		Socket s = socket;
		socket = null;
		lost = false;
		if (s == null)
		{
			return;
		}
		outgoing.CompleteAdding();
		try
		{
			s.Shutdown(SocketShutdown.Both);
		}
		catch (SocketException)
		{
		}
		s.Close();
		messageFactory.DumpSummary(serverType.ToString(), Time.realtimeSinceStartup - connectedAt);
	}

	public void Close()
	{
		closed = true;
		if (reconnect != null)
		{
			StopCoroutine(reconnect);
			reconnect = null;
		}
		Shut();
	}

	protected virtual void OnDestroy()
	{
		Close();
	}
}
