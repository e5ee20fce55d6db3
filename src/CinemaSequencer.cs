using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Sequencer
/// 
/// Manages a chain of Steps.  Takes care of running them in the correct order,
/// setting the next one up after one finishes, and so on.
/// 
/// Each Step is assigned in the inspector as a prefab whose root object has a
/// script component derived from CinemaSequenceStep.  When a Step's turn comes,
/// it is instantiated from its prefab and placed under the Sequencer object.
/// When it completes, it is destroyed and the next Step is instantiated.
/// </summary>
public class CinemaSequencer : MonoBehaviour
{
	[Tooltip("A unique id for this Sequencer. It should be all lower case with underscores separating words.")]
	public string sequenceId;  // be sure to set this in the inspector

	[Tooltip("This determines who wins when multiple Sequences want to trigger at the same time. Higher beats lower.")]
	[Range(-25, 25)]
	public int priority;

	[Header("Each Step will run once, in the order listed here.")]
	public CinemaSequenceStep[] stepPrefabs = new CinemaSequenceStep[1];  // render useless space in the inspector until user edits

	public delegate void RequirementStatusChangedDelegate(CinemaSequencer sender);
	public event RequirementStatusChangedDelegate RequirementStatusChanged = (a) => {};

	public delegate void FinishedDelegate(CinemaSequencer sender);
	public event FinishedDelegate Finished = (a) => {};

	CinemaRequirement[] requirements;  // list of triggers that have to be met before we can play our Steps

	int currentIndex;  // e.g. 0->2
	CinemaSequenceStep currentStep;  // prefab instance
	bool isRunningSteps;
	readonly List<System.Action> runWhenFinished = new List<System.Action>();  // some kind of callback handlers

	protected virtual void Start()
	{
		if (string.IsNullOrEmpty(sequenceId))
		{
			Log.Error("{0} '{1}' must have a sequence id", GetType().Name, name);
			return;
		}

		// Runs before registration, so a finished or empty Sequencer never reaches the manager; it
		// still reports readiness to its group so siblings are not held back.
		if (stepPrefabs.Length == 0 || shouldDestroy)
		{
			Log.Debug("{0} '{1}' destroying at start", GetType().Name, name);
			if (group != null)
			{
				group.SequencerIsReady(this);
			}
			Destroy(gameObject);
			return;
		}

		// Requirements are gathered once here; requirements added as children later are never
		// subscribed.
		requirements = GetComponentsInChildren<CinemaRequirement>();
		if (requirements != null)
		{
			foreach (CinemaRequirement requirement in requirements)
			{
				requirement.StatusChanged += HandleStatusChanged;
			}
		}

		// Reporting readiness removes this Sequencer from the group's pending list; a Sequencer
		// that returned early for a missing id never reports, so its group never becomes ready.
		if (group != null)
		{
			group.SequencerIsReady(this);
		}
		CinemaManager.Instance.RegisterSequencer(this);
	}

	protected virtual void OnDestroy()
	{
		// A Step is destroyed only when it completes or is stopped, so a non-null reference here
		// means a Step still in progress.
		if (currentStep != null)  // careful! current Step already *was* destroyed
		{
			Log.Debug("{0} '{1}' destroying step '{2}' in progress", GetType().Name, name, currentStep.name);
			DestroyStep(currentStep);
			currentStep = null;
		}

		CinemaManager.Instance.UnregisterSequencer(this);

		if (requirements != null)
		{
			foreach (CinemaRequirement requirement in requirements)
			{
				requirement.StatusChanged -= HandleStatusChanged;
			}
		}

		Log.Debug("{0} '{1}' is DESTROYED", GetType().Name, name);
	}

	// ========================================================================
	/// <summary>
	/// True when this sequence has already been completed, so it shouldn't run again.
	/// </summary>
	protected virtual bool shouldDestroy
	{
		get
		{
			if (CinemaManager.Instance.IsSequenceCompleted(sequenceId))
			{
				return true;
			}
			return false;
		}
	}
	// ========================================================================

	public virtual bool areRequirementsMet
	{
		get
		{
			// A parent group holds back every child until all siblings have passed Start.
			if (group != null && !group.isReady)
			{
				Log.Debug("{0}'s group is not ready, reqs not met", name);
				return false;
			}

			if (!gameObject.activeSelf)
			{
				Log.Debug("{0} is disabled, reqs not met", name);
				return false;
			}

			// No requirements at all counts as met.
			if (requirements != null && requirements.Length > 0)
			{
				foreach (CinemaRequirement req in requirements)
				{
					if (! req.canTrigger)
					{
						Log.Debug("{0} req {1} not met", name, req.GetType().Name);
						return false;
					}
				}
			}

			return true;
		}
	}

	void HandleStatusChanged(CinemaRequirement sender)
	{
		RequirementStatusChanged(this);
	}

	public bool hasStarted
	{
		get { return isRunningSteps; }
	}

	public bool isFinished
	{
		// With three prefabs this turns true once currentIndex reaches 3, which is also the case
		// before Run if the array is empty.
		get { return currentIndex >= stepPrefabs.Length; }
	}

	public CinemaSequencerGroup group
	{
		get
		{
			return transform.parent == null ? null : transform.parent.GetComponent<CinemaSequencerGroup>();
		}
	}

	/// <summary>
	/// A Sequencer that has finished may be run again from the first Step; only one still in
	/// progress refuses.
	/// </summary>
	public void Run()
	{
		if (hasStarted && !isFinished)
		{
			Log.Warning("{0} has already started, so won't start now.", name);
			return;
		}

		isRunningSteps = true;
		currentIndex = 0;
		StartNextStep();
	}

	/// <summary>
	/// Leaves currentIndex where it was, so isFinished stays false after an interruption.
	/// </summary>
	public void Stop()
	{
		if (currentStep == null)
		{
			return;
		}

		Log.Debug("{0} '{1}' was interrupted! -------------> 8^/", GetType().Name, name);
		currentStep.Stop();
		DestroyStep(currentStep);
		isRunningSteps = false;
	}

	// ========================================================================

	protected void StartNextStep()
	{
		// Finishing happens here rather than in HandleStepCompleted, so the zero-step and
		// last-step cases share one path.
		if (currentIndex >= stepPrefabs.Length)
		{
			SequenceIsFinished();
			return;
		}
		Log.Debug("{0} '{1}' starting step {2}/{3}........", GetType().Name, name, currentIndex+1, stepPrefabs.Length);
		currentStep = CreateStep(currentIndex);

		// A Step that fails to build halts the chain: nothing subscribes to Completed, so Finished
		// is never raised.
		if (currentStep == null)
		{
			Log.Error("{0} '{1}' step is null?! (Did a component script disappear or get renamed?)", GetType().Name, name);
			return;
		}

		// inside the sequencer's game object ... keeps our hierarchy nice
		currentStep.transform.parent = transform;

		// when that thing is done, we go on to the next thing
		currentStep.Completed += HandleStepCompleted;
	}

	void DestroyStep(CinemaSequenceStep step)
	{
		if (step == null)
		{
			Log.Warning("{0} can't destroy step--it's null", name);
			return;
		}
		// Unsubscribed before destruction so a late Completed from this Step cannot advance the
		// chain.
		step.Completed -= HandleStepCompleted;
		Log.Debug("{0} '{1}' destroying step '{2}'", GetType().Name, name, step.name);
		Destroy(step.gameObject);
	}

	CinemaSequenceStep CreateStep(int index)
	{
		if (index < 0 || index >= stepPrefabs.Length)
		{
			Log.Error("{0} '{1}' can't create step {2}: that index is out of range", GetType().Name, name, index);
			return null;
		}

		CinemaSequenceStep prefab = stepPrefabs[index];
		if (prefab == null)
		{
			Log.Error("{0} '{1}' has no prefab for Step index {2}", GetType().Name, name, index);
			return null;
		}

		// Each run gets a fresh instance; the prefab itself is never changed.
		GameObject stepInstance = Instantiate(prefab.gameObject) as GameObject;
		if (stepInstance == null)
		{
			Log.Error("{0} '{1}' couldn't create Step {2} instance with prototype '{3}'", GetType().Name, name, index, prefab.name);
			return null;
		}

		CinemaSequenceStep step = stepInstance.GetComponent<CinemaSequenceStep>();
		if (step == null)
		{
			Log.Error("{0} '{1}' step {2} ({3}) has no Step component", GetType().Name, name, index, stepInstance.name);
			return null;
		}

		return step;
	}

	protected virtual void HandleStepCompleted(CinemaSequenceStep step)
	{
		// Ignores completions from any Step but the current one, so one Step cannot advance the
		// chain twice.
		if (step != currentStep)
		{
			Log.Error("{0} '{1}' current step '{2}' isn't '{3}' 8^O", GetType().Name, name, currentStep.name, step == null ? "null" : step.name);
			return;
		}
		DestroyStep(currentStep);
		currentStep = null;
		++currentIndex;
		StartNextStep();
	}

	protected void SequenceIsFinished()
	{
		// Finisher callbacks run before the Finished event, and isRunningSteps is still true while
		// both run.
		CallFinishMethods();
		Log.Debug("{0} '{1}' is all done -------------> X^Q", GetType().Name, name);
		Finished(this);
		isRunningSteps = false;
	}

	public void AddFinisher(System.Action callback)
	{
		if (callback == null)
		{
			return;
		}
		runWhenFinished.Add(callback);
	}

	public void RemoveFinisher(System.Action callback)
	{
		if (callback == null)
		{
			return;
		}
		runWhenFinished.Remove(callback);
	}

	protected void CallFinishMethods()
	{
		if (runWhenFinished.Count == 0)
		{
			return;
		}

		// Callbacks must not add or remove finishers while this loop runs, since that changes the
		// list being enumerated.
		foreach (System.Action callback in runWhenFinished)
		{
			callback();
		}
		// Finishers are one-shot; a later run must register them again.
		runWhenFinished.Clear();
	}
}
