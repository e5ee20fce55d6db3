using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

using Thrift.Protocol;

using TaltaDor.UdpHandshake;

/// <summary>
/// The game server's datagram channel, beside its TCP connection. After the join, the handshake
/// sends UdpHello until the server answers UdpReceived; from then on the channel is Available.
/// UdpFail from the server gives the channel up, and the game's messages go over TCP.
/// Messages whose transport rule routes them locally are sent again and again until the server
/// acknowledges them (UdpReceived) or a newer message of the same kind replaces them; each
/// repeat counts as a lost packet for analytics.
/// </summary>
public class UdpServerConnection : ServerConnection
{
	public static bool debugUseUdp = true;

	/// <summary>
	/// The wait between two repeats, of the hello and of unacknowledged messages, and how many
	/// hellos are sent before the channel is given up.
	/// </summary>
	public static float resendInterval = 0.2f;
	public static int helloAttempts = 25;

	public bool Available
	{
		get { return acknowledged && !failed && Connected; }
	}

	private bool acknowledged;
	private bool failed;
	private int lostPacketCount;
	private Dictionary<Type, TBase> unacknowledged = new Dictionary<Type, TBase>();

	protected override Socket CreateSocket()
	{
		return new Socket(SocketType.Dgram, ProtocolType.Udp);
	}

	protected override void OnConnected()
	{
		messageFactory.InitializeUdp();
		acknowledged = false;
		failed = false;
		unacknowledged.Clear();
	}

	/// <summary>
	/// A datagram that fails to go or arrive loses only itself.
	/// </summary>
	protected override bool KeepGoingAfter(Exception e)
	{
		Log.Warning("UDP: {0}", e.Message);
		return !(e is ObjectDisposedException);
	}

	public void StartUdpHandshake()
	{
		if (!Connected)
		{
			return;
		}
		StartCoroutine(Handshake());
	}

	private IEnumerator Handshake()
	{
		UdpHello hello = new UdpHello();
		hello.PlayerId = Singleton<SessionManager>.Instance.localPlayerId;
		for (int i = 0; i < helloAttempts && Connected && !Available && !failed; i++)
		{
			SendServerMessageAsync(hello);
			yield return new WaitForSeconds(resendInterval);
		}
		if (!Available && !failed)
		{
			Log.Warning("UDP handshake got no answer, the game goes over TCP only");
		}
	}

	/// <summary>
	/// The server checks the way back to us: its hello is acknowledged.
	/// </summary>
	public void HandleUdpHello(MessageRegistry.Message m)
	{
		SendServerMessageAsync(new UdpReceived());
	}

	public void HandleUdpReceived(MessageRegistry.Message m)
	{
		if (!acknowledged)
		{
			Log.Debug("UDP handshake complete");
		}
		acknowledged = true;
		unacknowledged.Clear();
	}

	public void HandleUdpFail(MessageRegistry.Message m)
	{
		Log.Warning("Server refused UDP, the game goes over TCP only");
		failed = true;
		unacknowledged.Clear();
	}

	public void RepeatSendUntilAcknowledgedOrSuperceded(TBase message)
	{
		bool repeating = unacknowledged.Count > 0;
		unacknowledged[message.GetType()] = message;
		SendServerMessageAsync(message);
		if (!repeating)
		{
			StartCoroutine(Repeat());
		}
	}

	private IEnumerator Repeat()
	{
		while (unacknowledged.Count > 0 && Connected)
		{
			yield return new WaitForSeconds(resendInterval);
			foreach (TBase message in new List<TBase>(unacknowledged.Values))
			{
				lostPacketCount++;
				SendServerMessageAsync(message);
			}
		}
	}

	public void sendLostUdpPacketCountToAnalytics()
	{
		if (lostPacketCount > 0)
		{
			Singleton<AnalyticsReporting>.Instance.UdpPacketDroppedEvent(lostPacketCount);
			lostPacketCount = 0;
		}
	}
}
