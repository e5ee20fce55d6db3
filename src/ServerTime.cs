using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using BridaFen;
using TaltaDor.Clock;

/// <summary>
/// A server's clock, kept by heartbeats over its connection. Every heartbeatInterval seconds a
/// HeartbeatRequest carries the local time (milliseconds since 1970, UTC); its HeartbeatResponse
/// gives the round trip (CurrentLatency) and the server's time, which Now() carries forward on the
/// local clock, half a round trip ahead. Before the first answer Now() is 0.
/// While sampling for analytics, the round trips are gathered and reported every sampleInterval
/// seconds as their least, mean and greatest.
/// </summary>
public class ServerTime : MonoBehaviour
{
	public static float heartbeatInterval = 5f;
	public static float sampleInterval = 60f;

	public ServerConnection serverConnection;

	/// <summary>
	/// The round trip of the last answered heartbeat, in milliseconds.
	/// </summary>
	public float CurrentLatency { get; private set; }

	/// <summary>
	/// How long the heartbeat in flight has waited so far, in milliseconds: the least that the
	/// next latency can be. 0 when none is waiting.
	/// </summary>
	public float NextLatency
	{
		get { return waitingSince == 0 ? 0f : LocalTime() - waitingSince; }
	}

	private long serverOffset;
	private bool synchronized;
	private long waitingSince;
	private IEnumerator heartbeat;

	private IEnumerator sampler;
	private AnalyticsReporting.EventId sampleEvent;
	private List<float> samples = new List<float>();
	private int sampleIndex;

	private static long LocalTime()
	{
		return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
	}

	public Timestamp Now()
	{
		return (Timestamp)(synchronized ? LocalTime() + serverOffset : 0L);
	}

	public void StartHeartbeat()
	{
		StopHeartbeat();
		heartbeat = Heartbeat();
		StartCoroutine(heartbeat);
	}

	public void StopHeartbeat()
	{
		if (heartbeat != null)
		{
			StopCoroutine(heartbeat);
			heartbeat = null;
		}
		waitingSince = 0;
	}

	private IEnumerator Heartbeat()
	{
		WaitForSeconds wait = new WaitForSeconds(heartbeatInterval);
		while (true)
		{
			if (serverConnection.Connected)
			{
				HeartbeatRequest request = new HeartbeatRequest();
				request.ClientTime = LocalTime();
				if (waitingSince == 0)
				{
					waitingSince = request.ClientTime;
				}
				serverConnection.SendServerMessageAsync(request);
			}
			yield return wait;
		}
	}

	public void HandleHeartbeatResponse(MessageRegistry.Message m)
	{
		HeartbeatResponse response = m.body as HeartbeatResponse;
		long now = LocalTime();
		long roundTrip = now - response.ClientTime;

		CurrentLatency = roundTrip;
		serverOffset = response.ServerTime + roundTrip / 2 - now;
		synchronized = true;
		waitingSince = 0;

		if (sampler != null)
		{
			samples.Add(CurrentLatency);
		}
	}

	public void StartInGameSampling(AnalyticsReporting.EventId eventId)
	{
		StopInGameSampling();
		sampleEvent = eventId;
		sampleIndex = 0;
		sampler = Sample();
		StartCoroutine(sampler);
	}

	public void StopInGameSampling()
	{
		if (sampler == null)
		{
			return;
		}
		StopCoroutine(sampler);
		sampler = null;
		ReportSamples();
	}

	private IEnumerator Sample()
	{
		WaitForSeconds wait = new WaitForSeconds(sampleInterval);
		while (true)
		{
			yield return wait;
			ReportSamples();
		}
	}

	private void ReportSamples()
	{
		if (samples.Count == 0)
		{
			return;
		}
		float least = float.MaxValue, greatest = 0f, sum = 0f;
		foreach (float latency in samples)
		{
			least = Mathf.Min(least, latency);
			greatest = Mathf.Max(greatest, latency);
			sum += latency;
		}
		Singleton<AnalyticsReporting>.Instance.LatencyEvent(sampleEvent, sampleIndex++, least, sum / samples.Count, greatest, samples.Count);
		samples.Clear();
	}
}
