/*
 * Skill view that keeps its skill id and only logs the other calls. Its timer disables the view,
 * then enables it again after a wait in scaled time. AbortTimer ignores resumeOnEnable and just
 * stops that wait.
 */
using System.Collections;
using TaltaDor.DataModel;
using UnityEngine;

/// <summary>
/// Monitor.
/// </summary>
public class TestSkillImp : GUISkillInterface
{
	private string skillId;
	
	public override void SetSkillId(string skillId)
	{
		this.skillId = skillId;
	}

	public override string GetSkillId()
	{
		return this.skillId;
	}

	public override void StartPlay()
	{
		Log.Debug("{0}.StartPlay()", this);
	}

	public override void StartTimer(float seconds)
	{
		Log.Debug("{0}.StartTimer({1})", this, seconds);
		StartCoroutine(WaitForTimer(seconds));
	}

	public override void AbortTimer(bool resumeOnEnable = true)
	{
		StopAllCoroutines();
	}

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
