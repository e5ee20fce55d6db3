/*
 * Asks CinemaManager on every read of canTrigger whether a Sequencer has completed. No value is
 * stored and nothing here raises StatusChanged.
 */
using UnityEngine;

public class CinemaPrerequisiteSequenceRequirement : CinemaRequirement
{
	public enum SequenceStatus
	{
		HasCompleted,
		HasNotCompleted
	}

	public SequenceStatus requiredStatus;

	[Tooltip("Id of the Sequencer whose status must match our requirement.")]
	public string sequenceId = string.Empty;

	void Start()
	{
		Log.Debug("{0} '{1}' requires sequence '{2}'={3}", GetType().Name, name, sequenceId, requiredStatus);
	}

	public override bool canTrigger
	{
		get
		{
			bool has = CinemaManager.Instance.IsSequenceCompleted(sequenceId);
			// HasNotCompleted inverts the lookup, so a completed sequence makes canTrigger return
			// false.
			return requiredStatus == SequenceStatus.HasCompleted ? has : !has;
		}
	}
}
