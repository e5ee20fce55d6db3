/*
 * Asks CinemaManager on every read of canTrigger whether a cinematics section has completed. No
 * value is stored and nothing here raises StatusChanged.
 */
using UnityEngine;

public class CinemaPrerequisiteSectionRequirement : CinemaRequirement
{
	public enum SectionStatus
	{
		HasCompleted,
		HasNotCompleted
	}

	public SectionStatus requiredStatus;

	[Tooltip("Id of the cinematics Section (not Sequencer!) whose status must match our requirement.")]
	public string sectionId = string.Empty;

	void Start()
	{
		Log.Debug("{0} '{1}' requires section '{2}'={3}", GetType().Name, name, sectionId, requiredStatus);
	}

	public override bool canTrigger
	{
		get
		{
			bool has = CinemaManager.Instance.IsSectionCompleted(sectionId);
			// HasNotCompleted inverts the lookup, so a completed section makes canTrigger return
			// false.
			return requiredStatus == SectionStatus.HasCompleted ? has : !has;
		}
	}
}
