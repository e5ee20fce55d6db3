/*
 * Hero view that keeps the entity and skin ids it is given, logs every other call and always
 * reports itself as enabled.
 */
using System.Collections;
using TaltaDor.DataModel;
using UnityEngine;

/// <summary>
/// Monitor.
/// </summary>
public class TestHeroImp : GUIHeroInterface
{
	private CharacterSuitId skinId;
	private short entityId;
	
	public override void SetEntityId(short entityId)
	{
		this.entityId = entityId;
	}
	
	public override short GetEntityId()
	{
		return this.entityId;
	}

	public override void SetSkinId(CharacterSuitId skinId)
	{
		this.skinId = skinId;
	}
	
	public override CharacterSuitId GetSkinId()
	{
		return this.skinId;
	}

	public override void StartPlay()
	{
		Log.Debug("{0}.StartPlay()", this);
	}

	public override bool IsEnabled()
	{
		return true;
	}

	public override void SetHealth(float current, float max)
	{
		Log.Debug("{0}.SetHealth({1},{2})", this, current, max);
	}

	public override void StartTimer(float seconds)
	{
		Log.Debug("{0}.StartTimer({1})", this, seconds);
		StartCoroutine(WaitForTimer(seconds));
	}

	public override void AbortTimer()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Logs a disable, waits `seconds` of scaled game time and then logs an enable. AbortTimer
	/// stops the coroutine, so the enable after the wait never runs.
	/// </summary>
	IEnumerator WaitForTimer(float seconds)
	{
		this.SetEnabled(false);
		yield return new WaitForSeconds(seconds);
		this.SetEnabled(true);
	}

	public override void SetEnabled(bool active)
	{
		Log.Debug("{0}.SetEnabled({1})", this, active);
	}
}
