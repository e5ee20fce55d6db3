/*
 * Holds back its child CinemaSequencers until each has reported in. Awake collects them as
 * pending, each child's SequencerIsReady call removes it, and isReady turns true only when none
 * remain. The group registers with CinemaManager while enabled, and the debugging flag forces
 * isReady to false.
 */
using System.Collections.Generic;
using UnityEngine;

public class CinemaSequencerGroup : MonoBehaviour
{
	[Tooltip("Handy to skip stuff while testing, but bad if you forget to re-enable it after you are done!")]
	public bool disableForDebugging;  // careful--this can turn off a lot!
	/// <summary>
	/// Filled only in Awake, so a sequencer added to the hierarchy later is never pending. count
	/// keeps the original size.
	/// </summary>
	List<CinemaSequencer> sequencersPending;
	int count;

	private void Awake()
	{
		sequencersPending = new List<CinemaSequencer>(GetComponentsInChildren<CinemaSequencer>());
		count = sequencersPending.Count;
		Log.Debug("{0} '{1}' awake, has {2} sequencers", GetType().Name, name, count);
	}

	private void Start()
	{
		if (disableForDebugging)
		{
			Log.Warning("{0} '{1}' is disabled for debugging (remember to turn it back on!)", GetType().Name, name);
			name = name + " [DISABLED]";
		}
	}

	private void OnEnable()
	{
		CinemaManager.Instance.RegisterSequencerGroup(this);
	}

	private void OnDisable()
	{
		CinemaManager.Instance.UnregisterSequencerGroup(this);
	}

	/// <summary>
	/// When all of our child sequencers become ready, we are ready.
	/// </summary>
	public bool isReady
	{
		get
		{
			if (disableForDebugging)
			{
				Log.Warning("{0} '{1}' is disabled for debugging (remember to turn it back on!)", GetType().Name, name);
				return false;
			}
			return sequencersPending.Count == 0;
		}
	}

	public void SequencerIsReady(CinemaSequencer sequencer)
	{
		// Removing a sequencer that is not pending, or one reporting twice, leaves the list
		// unchanged.
		sequencersPending.Remove(sequencer);
		Log.Debug("{0}: {1} '{2}' ready, {3} remaining", GetType().Name, typeof(CinemaSequencer).Name, sequencer.name, sequencersPending.Count);
	}
}
