using TaltaDor.DataModel;
using TaltaDor.Profile;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manages Cinematic Sequencing.
/// </summary>
public class CinemaManager : MonoBehaviour
{
	[Tooltip("Check this if you don't want any cinematics to trigger, ever.")]
	public bool disableAllSequencers = false;

	[Tooltip("First FTUE section id.")]
	public string FirstFtueSectionId = "ftue_01";

	[Tooltip("Last FTUE section id.")]
	public string LastFtueSectionId = "section_ftue_05";

	[Tooltip("The FTUE mission id.")]
	public string FirstFtueMissionId = "ftue_m01";

	public static readonly string cinematicsDisableKey = "__cinema_disable";

	static readonly string sectionListKey = "__cinematics";

	static readonly char sectionIdSeparator = ',';

	static readonly string ftueMasterCountKey = "__cinematics_ftue_count";

	static readonly string firstPlayKey = "__firstplay";

	/// <summary>
	/// Gets the singleton instance.
	/// </summary>
	/// <value>The instance.</value>
	public static CinemaManager Instance { get; private set; }

	/// <summary>
	/// Maps cinematic sections to scenes.
	/// </summary>
	[Header("Note that not all scenes are guaranteed to function with this system!")]
	public CinematicSectionScene[] sceneMap = new CinematicSectionScene[0];

	[Header("Debug Options")]

	[Tooltip("Don't save or load Sequencer state. Helpful for debugging.")]
	public bool disablePersistence = true;


	#region SCENE-ONLY INTERFACE

	// valid while scene is loaded
	private CinemaSequencer currentSequencer = null;
	private int pauseRequestCount = 0;
	private bool isWaitingForMissionResume = false;
	private bool isMissionPausedOnServer = false;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		Instance = this;
	}

	private bool cinematicsShouldEnable = true;

	private bool isFirstPlay = true;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// The key is only ever written when a section is first completed, so its absence means no
		// section has been finished on this device.
		isFirstPlay = !PlayerPrefs.HasKey(CinemaManager.firstPlayKey);
		Log.Debug("{0} FIRSTPLAY={1}", this.GetType().Name, isFirstPlay);

		currentSectionId = string.Empty;

		// A stored value of 1 disables sequencing; any other stored value, or no key at all,
		// leaves it enabled.
		disableAllSequencers = PlayerPrefs.HasKey(cinematicsDisableKey) ? PlayerPrefs.GetInt(cinematicsDisableKey) == 1 : false;

		if (!AppConfig.useTutorial)
		{
			disableAllSequencers = true;
		}

		// Persistence follows the disable flag, overriding the inspector value, so a disabled
		// tutorial neither loads nor saves progress.
		disablePersistence = disableAllSequencers;

		LoadFromLocal();

		if (disablePersistence || disableAllSequencers)
		{
			var str = string.Format("Persistence={0}, Sequencing={1}", !disablePersistence, !disableAllSequencers);
			Log.Warning("{0}: {1}", this.GetType().Name, str);
		}

		// Subscribed here and removed only by the pause-timeout path, so a resume arriving with no
		// pending wait triggers nothing.
		Singleton<SessionManager>.Instance.gameResponseProcessor.MissionPauseStatus += this.HandleMissionPauseStatus;
	}

	public void ValidateCinematicsShouldEnable()
	{
		if (Model.Instance == null)
		{
			cinematicsShouldEnable = false;
			return;
		}

		// The skin check applies only to first play; returning players keep cinematicsShouldEnable
		// as it was.
		var localValue = isFirstPlay;

		#region Disable cinematics if squad in profile doesn't match starting skins from master data

		if (localValue == true)
		{
			var startingSkinsSetting = Model.Instance.ArraySettings["startingSkins"];
			var squad = Singleton<SessionManager>.Instance.UserProfile.Squad;
			if (startingSkinsSetting != null
				&& startingSkinsSetting.Count > 0
				&& squad != null
				&& squad.Count > 0)
			{
				// Starting skins are matched against squad slots by position, comparing at most
				// the first three entries.
				var index = 0;
				foreach (var starterSkinId in startingSkinsSetting)
				{
					var characterId = squad[index];
					var characterState = Singleton<SessionManager>.Instance.UserProfile.Characters[characterId];
					if (characterState == null
						|| characterState.ActiveSkinId != starterSkinId)
					{
						cinematicsShouldEnable = false;
						disableAllSequencers = true;
						// Persisting the flag makes Start disable sequencing on every later launch
						// until ResetAll sets it back to 0.
						PlayerPrefs.SetInt(CinemaManager.cinematicsDisableKey, 1);
						break;
					}
					index++;
					if (index > 2)
					{
						break;
					}
				}
			}
			else
			{
				Log.Error("{0} master data and/or profile data is missing!", this.GetType().Name);
			}
		}

		#endregion
	}

	#region PAUSE / RESUME API

	/// <summary>
	/// Pauses sequencing. Supports nested paused/resume requests.
	/// </summary>
	public void PauseSequencing()
	{
		// Each pause must be matched by one ResumeSequencing; sequencers start only while the
		// count is zero or below.
		pauseRequestCount += 1;
		Log.Debug("{0} pause count={1}", this.name, pauseRequestCount);
	}


	/// <summary>
	/// Resumes sequencing. Supports nested paused/resume requests.
	/// </summary>
	public void ResumeSequencing()
	{
		pauseRequestCount -= 1;
		Log.Debug("{0} pause count={1}", this.name, pauseRequestCount);
	}

	private void HandleMissionPauseStatus(bool isPaused)
	{
		if (isPaused)
		{
			// Repeated pause notices are ignored, so the wait flag is set once per server pause.
			if (!isMissionPausedOnServer)
			{
				isMissionPausedOnServer = true;
				isWaitingForMissionResume = true;
			}
		}
		else
		{
			isMissionPausedOnServer = false;
			// Reaching here with the flag still set means the server resumed before ResumeMission
			// cleared the wait, so the session is abandoned.
			if (isWaitingForMissionResume)
			{
				// Server bug means our message is not always delivered... so emergency quit
				Log.Warning("{0} was waiting for mission resume but mission is not paused", this.GetType().Name);
				// The extra pause keeps any sequencer from starting while the quit is under way.
				PauseSequencing();
				Singleton<AnalyticsReporting>.Instance.TutorialProgressEvent(0, "FTUE_999_mission_pause_timeout", "FTUE_999_mission_pause_timeout", "FTUE_999_mission_pause_timeout");
				// Unsubscribing first keeps a later resume notice from running this quit path a
				// second time.
				Singleton<SessionManager>.Instance.gameResponseProcessor.MissionPauseStatus -= HandleMissionPauseStatus;
				Singleton<GameManager>.Instance.QuitGame();
				PopupManager.Show(Modals.One("game_mission_timeout_title", "game_mission_timeout_message", "game_quit_label", () =>
				{
					Application.Quit();
					return;
				}));
			}
		}
	}

	public void ResumeMission()
	{
		if (isWaitingForMissionResume)
		{
			isWaitingForMissionResume = false;
		}
	}

	#endregion


	#region SEQUENCER API

	/// <summary>
	/// Determines whether the specified sectionId is completed.
	/// </summary>
	/// <returns>True</returns>
	/// <c>false</c>
	/// <param name="sectionId">The section id to check.</param>
	public bool IsSectionCompleted(string sectionId)
	{
		// While disabled, every section reports complete, so callers skip tutorial content.
		if (disableAllSequencers)
		{
			return true;
		}

		if (string.IsNullOrEmpty(sectionId))
		{
			// A null or empty id counts as complete, so content without a section id never blocks.
			return true;
		}

		return completedSectionIds.Contains(sectionId);
	}

	/// <summary>
	/// Determines whether a sequence with the specified sequenceId is completed.
	/// </summary>
	/// <returns>True</returns>
	/// <c>false</c>
	/// <param name="sequenceId">The sequence id to check.</param>
	public bool IsSequenceCompleted(string sequenceId)
	{
		if (disableAllSequencers)
		{
			return true;
		}

		if (string.IsNullOrEmpty(sequenceId))
		{
			return true;
		}

		return completedSequenceIds.Contains(sequenceId);
	}

	/// <summary>
	/// Determines whether this FTUE is completed.
	/// </summary>
	/// <returns></returns>
	public bool IsFtueCompleted()
	{
		// The whole FTUE counts as complete once its last section is done, whichever earlier
		// sections were recorded.
		return disableAllSequencers || IsSectionCompleted(LastFtueSectionId);
	}

	/// <summary>
	/// Stops the current sequencer
	/// </summary>
	void StopCurrentSequencer()
	{
		if (currentSequencer == null) { return; }
		currentSequencer.Stop();
		RemoveSequencer(currentSequencer);
		currentSequencer = null;
		// Restarting is delayed two seconds so the stopped sequencer can settle before the next
		// one is picked.
		Singleton<GameManager>.Instance.DelayedCallback(2, () => TryToStartSequencer());
	}

	/// <summary>
	/// Keeps track of which action is being run, in case we have to manually quit the tutorial.
	/// </summary>
	public void SequencerActionHasBegun(string sequencerName, string stepName, string actionId)
	{
		// Calls missing any name are dropped without advancing the counter, so analytics indices
		// stay contiguous.
		if (string.IsNullOrEmpty(sequencerName) || string.IsNullOrEmpty(stepName) || string.IsNullOrEmpty(actionId)) { return; }

		// The counter increases once per reported action and is saved with section progress, so
		// numbering continues across launches.
		ftueMasterCount += 1;
		Singleton<AnalyticsReporting>.Instance.TutorialProgressEvent(ftueMasterCount, sequencerName, stepName, actionId);
	}

	#region SEQUENCER GROUPS

	/// <summary>
	/// Registers the sequencer group.
	/// </summary>
	/// <param name="group">Group.</param>
	public void RegisterSequencerGroup(CinemaSequencerGroup group)
	{
		if (group == null)
		{
			Log.Warning("{0} can't register null {1}", this.GetType().Name, typeof(CinemaSequencerGroup).Name);
			return;
		}

		if (sequencerGroups.Contains(group))
		{
			Log.Warning("{0} already registered {1} '{2}'", this.GetType().Name, typeof(CinemaSequencerGroup).Name, group.name);
			return;
		}

		var didAppend = sequencerGroups.Add(group);
		Log.Debug("{0} registered {1} '{2}' (added={3})", this.GetType().Name, typeof(CinemaSequencerGroup).Name, group.name, didAppend);
	}

	/// <summary>
	/// Unregisters the sequencer group.
	/// </summary>
	/// <param name="group">Group.</param>
	public void UnregisterSequencerGroup(CinemaSequencerGroup group)
	{
		if (group == null)
		{
			Log.Warning("{0} can't UNregister null {1}", this.GetType().Name, typeof(CinemaSequencerGroup).Name);
			return;
		}

		var didRemove = sequencerGroups.Remove(group);
		Log.Debug("{0} UNregistered {1} '{2}' (removed={3})", this.GetType().Name, typeof(CinemaSequencerGroup).Name, group.name, didRemove);
	}

	void TryToStartSequencer()
	{
		var sequencerGroupsInScene = UnityEngine.GameObject.FindObjectsOfType<CinemaSequencerGroup>();
		// Sequencers start only after every group in the scene has registered; until the counts
		// match, the choice of best sequencer could miss candidates.
		if (sequencerGroups.Count == sequencerGroupsInScene.Length)
		{
			Log.Debug("{0} thinks all {1} groups have registered, so can try to start a sequencer", this.GetType().Name, sequencerGroupsInScene.Length);
			StartNextSequencer();
		}
		else
		{
			Log.Debug("{0} thinks there are {1} groups total, {2} registered, so won't start any sequencers yet", this.GetType().Name, sequencerGroupsInScene.Length, sequencerGroups.Count);
		}
	}

	#endregion

	/// <summary>
	/// This happens automatically when a CinemaSequencer starts.
	/// </summary>
	/// <param name="sequencer">Sequencer.</param>
	public void RegisterSequencer(CinemaSequencer sequencer)
	{
		if (sequencer == null || string.IsNullOrEmpty(sequencer.sequenceId))
		{
			Log.Error("{0}: A sequencer was not registered since it was null or had no sequence id", this.GetType().Name);
			return;
		}

		// Ids must be unique; a second sequencer with the same id is rejected and never runs.
		if (sequencers.ContainsKey(sequencer.sequenceId))
		{
			Log.Error("{0} '{1}' already has a sequencer with id '{2}' (is it a child of a scene object so it will clean up with the scene?)", this.GetType().Name, this.name, sequencer.sequenceId);
			return;
		}

		sequencers[sequencer.sequenceId] = sequencer;

		sequencer.Finished += HandleSequencerFinished;
		sequencer.RequirementStatusChanged += HandleRequirementStatusChanged;

		Log.Debug("{0} registered {1} '{2}' with sequence id '{3}'", this.GetType().Name, sequencer.GetType().Name, sequencer.name, sequencer.sequenceId);

		// Each registration retries the start, so the last group or sequencer to arrive is what
		// actually begins sequencing.
		TryToStartSequencer();
	}

	/// <summary>
	/// This happens automatically when a CinemaSequencer ends or its gameObject is destroyed.
	/// </summary>
	/// <param name="sequencer">Sequencer.</param>
	public void UnregisterSequencer(CinemaSequencer sequencer)
	{
		if (sequencer == null || string.IsNullOrEmpty(sequencer.sequenceId))
		{
			Log.Debug("{0} won't unregister invalid (destroyed?) sequencer", this.GetType().Name);
			return;
		}

		// Clearing the current reference first lets the next start attempt proceed after a running
		// sequencer is destroyed.
		if (sequencer == currentSequencer)
		{
			currentSequencer = null;
		}

		if (sequencers.Remove(sequencer.sequenceId))
		{
			sequencer.Finished -= HandleSequencerFinished;
			sequencer.RequirementStatusChanged -= HandleRequirementStatusChanged;

			Log.Debug("{0} UNregistered sequencer '{1}'", this.GetType().Name, sequencer.sequenceId);
		}
	}

	void HandleRequirementStatusChanged(CinemaSequencer sender)
	{
		if (sender.areRequirementsMet)
		{
			// A sequencer whose requirements become met never interrupts one already running.
			if (!this.isAnySequencerRunning)
			{
				TryToStartSequencer();
			}
		}
	}

	/// <summary>
	/// Gets the best available sequencer.
	/// </summary>
	/// <returns>The best available sequencer.</returns>
	CinemaSequencer GetBestAvailableSequencer()
	{
		if (disableAllSequencers)
		{
			Log.Debug("{0} '{1}' suppressing sequencers because the disable option is set!", this.GetType().Name, this.name);
			return null;
		}

		var list = new List<CinemaSequencer>(sequencers.Values);
		var sequencer = GetHighestPrioritySequencer(list);
		Log.Debug("{0} looking for available Sequencer: first candidate is {1}", this.GetType().Name, sequencer != null ? sequencer.name : "null");
		// Candidates are tried in priority order, dropping any whose requirements are unmet, until
		// one qualifies or none remain.
		while (sequencer != null && !sequencer.areRequirementsMet)
		{
			list.Remove(sequencer);
			sequencer = GetHighestPrioritySequencer(list);
			Log.Debug("{0} ...next candidate is {1}", this.GetType().Name, sequencer != null ? sequencer.name : "null");
		}

		return sequencer;
	}

	/// <summary>
	/// Gets the highest priority sequencer.
	/// </summary>
	/// <returns>The highest priority sequencer.</returns>
	/// <param name="list">List.</param>
	CinemaSequencer GetHighestPrioritySequencer(List<CinemaSequencer> list)
	{
		if (list.Count == 0) { return null; }
		var sequencer = list[0];
		foreach (var e in list)
		{
			// A strict comparison means that on equal priority the earliest entry in the list
			// wins.
			if (e.priority > sequencer.priority)
			{
				sequencer = e;
			}
		}
		return sequencer;
	}

	/// <summary>
	/// Determines whether any sequencer is running.
	/// </summary>
	/// <value><c>true</c> if this instance is any sequencer running; otherwise, <c>false</c>.</value>
	public bool isAnySequencerRunning
	{
		get { return currentSequencer != null; }
	}

	/// <summary>
	/// Determines whether the hw back button should work.
	/// </summary>
	/// <value><c>true</c> if allow hardware back button; otherwise, <c>false</c>.</value>
	public bool allowHardwareBackButton
	{
		get
		{
			return !isAnySequencerRunning;
		}
	}

	/// <summary>
	/// Starts the next sequencer, if there is one available.
	/// </summary>
	void StartNextSequencer()
	{
		if (isAnySequencerRunning)
		{
			Log.Debug("{0} won't start a sequencer: '{1}' is already running", this.name, currentSequencer.sequenceId);
			return;
		}

		if (pauseRequestCount > 0)
		{
			Log.Debug("{0} won't start a sequencer: sequencing is paused", this.name);
			return;
		}

		var sequencer = GetBestAvailableSequencer();
		// A completed sequence is never rerun, even if it is the best available candidate.
		if (sequencer != null
			&& !IsSequenceCompleted(sequencer.sequenceId))
		{
			Log.Debug("{0} best available sequencer is {1}...", this.GetType().Name, sequencer != null ? sequencer.name : "null");
			currentSequencer = sequencer;
			currentSequencer.Run();
		}
		else
		{
			Log.Debug("{0} ...no available sequencer", this.GetType().Name);
		}
	}

	/// <summary>
	/// Marks a sequencer as complete.
	/// </summary>
	/// <param name="sequence">Sequence.</param>
	void MarkSequencerAsCompleted(CinemaSequencer sequencer)
	{
		if (sequencer == null)
		{
			return;
		}

		var id = sequencer.sequenceId;

		// Returning early for an already completed id keeps the cleanup below from running twice.
		if (string.IsNullOrEmpty(id) || IsSequenceCompleted(id))
		{
			return;
		}

		completedSequenceIds.Add(id);
		RemoveSequencer(sequencer);
		currentSequencer = null;
		Log.Debug("{0} '{1}' marked '{2}' as completed", this.GetType().Name, this.name, id);

		// Input stays blocked for the two-second delay, and the object is destroyed only after
		// that delay.
		UICamera.StartBlockingInput();
		Singleton<GameManager>.Instance.DelayedCallback(2, () =>
		{
			// give any tweens time to finish
			if (sequencer != null && sequencer.gameObject != null)
			{
				GameObject.Destroy(sequencer.gameObject);
			}
			UICamera.StopBlockingInput();
			TryToStartSequencer();
		});
	}

	/// <summary>
	/// Removes the sequencer.
	/// </summary>
	/// <param name="sequencer">Sequencer.</param>
	void RemoveSequencer(CinemaSequencer sequencer)
	{
		if (sequencer == null)
		{
			return;
		}

		sequencers.Remove(sequencer.sequenceId);
	}

	/// <summary>
	/// Handles the sequencer finished.
	/// </summary>
	/// <param name="sequence">Sequence.</param>
	void HandleSequencerFinished(CinemaSequencer sender)
	{
		// Finished events from anything other than the running sequencer are ignored, so only the
		// current one can mark completion.
		if (sender != currentSequencer)
		{
			Log.Error("{0} '{1}' got finished event from {2} but {3} is current?!", this.GetType().Name, this.name, sender.GetType().Name, currentSequencer.GetType().Name);
			return;
		}

		MarkSequencerAsCompleted(sender);
	}

	#endregion

	/// <summary>
	/// Sequencers that have not yet been run, or completed and destroyed.
	/// Each sequencer has its own id.
	/// </summary>
	private readonly Dictionary<string, CinemaSequencer> sequencers = new Dictionary<string, CinemaSequencer>();
	private readonly HashSet<CinemaSequencerGroup> sequencerGroups = new HashSet<CinemaSequencerGroup>();


	/// <summary>
	/// Gets the ftue master count.
	/// </summary>
	/// <value>The ftue master count.</value>
	[HideInInspector]
	public int ftueMasterCount { get; private set; }


	#endregion


	#region SCENE-CAN-SURVIVE INTERFACE

	// valid while instance exists


	/// <summary>
	/// Used to track which Sections are completed.
	/// </summary>
	private readonly HashSet<string> completedSectionIds = new HashSet<string>();

	/// <summary>
	/// Used to track which Sequences are completed.
	/// For a single section there may be several sequences, but a Section is only complete
	/// when its 'base' Sequence is completed.
	/// </summary>
	private readonly HashSet<string> completedSequenceIds = new HashSet<string>();


	/// <summary>
	/// Resets all completed Sections and Sequences and the related local values.
	/// </summary>
	public void ResetAll()
	{
		completedSequenceIds.Clear();
		completedSectionIds.Clear();
		ftueMasterCount = 0;

		// isFirstPlay is restored only when the key existed; otherwise it keeps its current value.
		if (PlayerPrefs.HasKey(CinemaManager.firstPlayKey))
		{
			PlayerPrefs.DeleteKey(CinemaManager.firstPlayKey);
			isFirstPlay = true;
		}

		if (PlayerPrefs.HasKey(cinematicsDisableKey))
		{
			// The flag is set to 0 rather than deleted; Start treats 0 the same as a missing key.
			PlayerPrefs.SetInt(cinematicsDisableKey, 0);
		}
		SaveToLocal();

		Log.Debug("'{0}' {1} reset all cinematic sequences and cleared local values (note that characters in your squad cannot be changed on the client, so you should also 'reset account' to ensure correct default characters)", this.name, this.GetType().Name);
	}


	/// <summary>
	/// Redirects the scene to the start of the (first) Tutorial, if necessary.
	/// </summary>
	public bool RedirectScene()
	{
		if (disableAllSequencers)
		{
			Log.Debug("{0} sequencers are disabled, not redirecting scene", this.GetType().Name);
			return false;
		}

		// A true result here means no unfinished FTUE section remains in sceneMap, so no redirect
		// is made.
		if (ShouldRedirectToFtue())
		{
			Log.Debug("{0} FTUE is completed, not redirecting scene", this.GetType().Name);
			return false;
		}

		if (!cinematicsShouldEnable)
		{
			Log.Debug("{0} FTUE should not enable, not redirecting scene", this.GetType().Name);
			return false;
		}

		// Until the first FTUE section is done, the player goes straight into the forced mission
		// rather than a mapped scene.
		if (!IsSectionCompleted(FirstFtueSectionId))
		{
			var settings = new MinigameSceneController.Model();
			settings.useMatchmakingDisplay = false;
			settings.useUpsellDisplay = false;
            settings.isMultiplayer = false;
			Log.Debug("{0} redirecting to FTUE mission '{1}'", this.GetType().Name, FirstFtueMissionId);
			MinigameSceneController.GotoForcedMission(FirstFtueMissionId, settings, 1, true);
		}
		else
		{
			var sectionScene = GetNextAvailableFtueSection();
			Log.Debug("{0} redirecting to scene '{1}'", this.GetType().Name, sectionScene.sceneId);
			SceneHelper.PushToScene(sectionScene.sceneId, null, true);
		}

		return true;
	}

	/// <summary>
	/// Determines whether we should redirect.
	/// </summary>
	/// <returns></returns>
	bool ShouldRedirectToFtue()
	{
		// An empty section id is what default(CinematicSectionScene) holds, so it means no
		// unfinished FTUE entry was found.
		return string.IsNullOrEmpty(GetNextAvailableFtueSection().sectionId);
	}

	/// <summary>
	/// Gets the next available section.
	/// </summary>
	/// <returns>The next available section.</returns>
	CinematicSectionScene GetNextAvailableFtueSection()
	{
		CinematicSectionScene retVal = default(CinematicSectionScene);
		foreach (var e in sceneMap)
		{
			// sceneMap order sets the FTUE order; the first unfinished FTUE entry wins.
			if (e.sectionType == CinematicSectionScene.Type.FTUE && !IsSectionCompleted(e.sectionId))
			{
				retVal = e;
				break;
			}
		}
		return retVal;
	}

	/// <summary>
	/// The current section id, or null.
	/// </summary>
	[HideInInspector]
	public string currentSectionId { get; private set; }

	/// <summary>
	/// Signals to the CimenaManager that a Section is starting.
	/// </summary>
	/// <param name="sectionId">Section id.</param>
	public void StartSection(string sectionId)
	{
		// Only one section can run at a time; a second start is rejected until the current one
		// ends.
		if (!string.IsNullOrEmpty(currentSectionId))
		{
			Log.Error("{0} can't start Section '{1}' since '{2}' is in progress", this.GetType().Name, sectionId, currentSectionId);
			return;
		}

		currentSectionId = sectionId;
		Log.Debug("{0} started Section '{1}'...", this.GetType().Name, sectionId);
	}

	/// <summary>
	/// Signals to the CimenaManager that a Section is finished,
	/// and that its modal prompt should be displayed (note that
	/// the modal is not created by this class.)
	/// </summary>
	/// <param name="sectionId">Section id.</param>
	public void EndSection(string sectionId)
	{
		if (string.IsNullOrEmpty(sectionId))
		{
			Log.Error("{0} requested to stop a Section with invalid (empty) id", this.GetType().Name);
			return;
		}

		if (string.IsNullOrEmpty(currentSectionId))
		{
			Log.Error("{0} requested to stop Section '{1}' but no Section is in progress", this.GetType().Name, sectionId);
			return;
		}

		// Ending must name the section in progress; a mismatch leaves state unchanged.
		if (sectionId != currentSectionId)
		{
			Log.Error("{0} requested to stop Section '{1}' but '{2}' is in progress", this.GetType().Name, sectionId, currentSectionId);
			return;
		}

		MarkSectionAsCompleted(sectionId);
	}

	/// <summary>
	/// Ends the current section now.
	/// </summary>
	void EndCurrentSectionNow()
	{
		if (string.IsNullOrEmpty(currentSectionId))
		{
			Log.Debug("{0} says there is no Section in progress", this.GetType().Name);
			return;
		}

		Log.Debug("{0} is ending '{1}' now", this.GetType().Name, currentSectionId);
		StopCurrentSequencer();
		MarkSectionAsCompleted(currentSectionId);
	}

	void MarkSectionAsCompleted(string sectionId)
	{
		if (string.IsNullOrEmpty(sectionId))
		{
			return;
		}

		if (IsSectionCompleted(sectionId))
		{
			return;
		}
		// Completing any section ends first play and saves the marker, which Start reads on later
		// launches.
		if (isFirstPlay)
		{
			isFirstPlay = false;
			PlayerPrefs.SetInt(firstPlayKey, 1);
		}

		completedSectionIds.Add(sectionId);

		currentSectionId = string.Empty;

		SaveToLocal();

		Log.Debug("{0} marked Section '{1}' as completed", this.GetType().Name, sectionId);
	}

	/// <summary>
	/// Loads local Section data from Unity Player Prefs.
	/// </summary>
	public void LoadFromLocal()
	{
		if (disablePersistence)
		{
			return;
		}

		if (!PlayerPrefs.HasKey(sectionListKey))
		{
			return;
		}

		var encodedIds = PlayerPrefs.GetString(sectionListKey);
		DecodeSectionIds(encodedIds);
		// Assumes the count key was saved together with the section list; int.Parse throws if it
		// is missing or malformed.
		ftueMasterCount = int.Parse(PlayerPrefs.GetString(ftueMasterCountKey));
		Log.Debug("'{0}' {1} LOADED from local data: FTUE master count={2}, encoded='{3}'", this.name, this.GetType().Name, ftueMasterCount, encodedIds);
	}


	/// <summary>
	/// Saves the section data to Unity Player Prefs.
	/// </summary>
	public void SaveToLocal()
	{
		if (disablePersistence)
		{
			return;
		}

		var encodedIds = EncodeSectionIdsToString();
		PlayerPrefs.SetString(sectionListKey, encodedIds);
		PlayerPrefs.SetString(ftueMasterCountKey, ftueMasterCount.ToString());
		Log.Debug("'{0}' {1} SAVED to local data: FTUE master count={2}, encoded='{3}'", this.name, this.GetType().Name, ftueMasterCount, encodedIds);
	}


	public void LoadFromRemote()
	{
	}

	public void SaveToRemote()
	{
	}

	/// <summary>
	/// Encodes the section ids into a string for local storage.
	/// </summary>
	/// <returns>The section ids to string.</returns>
	string EncodeSectionIdsToString()
	{
		// No completed sections encode to an empty string, which DecodeSectionIds turns back into
		// an empty set.
		if (completedSectionIds.Count == 0) { return string.Empty; }
		var array = new string[completedSectionIds.Count];
		completedSectionIds.CopyTo(array);

		// Ids must not contain the separator, or they split into separate ids on load.
		var retVal = string.Join(sectionIdSeparator.ToString(), array);

		Log.Debug("'{0}' {1} encoded to '{2}'", this.name, this.GetType().Name, retVal);

		return retVal;
	}

	/// <summary>
	/// Decodes a completed Section data string from local storage.
	/// </summary>
	/// <param name="encoded">Encoded.</param>
	void DecodeSectionIds(string encoded)
	{
		completedSectionIds.Clear();
		// Decoding replaces the set entirely and does not merge with sections already held in
		// memory.
		if (string.IsNullOrEmpty(encoded)) { return; }
		completedSectionIds.UnionWith(encoded.Split(sectionIdSeparator));

		Log.Debug("'{0}' {1} decoded from '{2}'", this.name, this.GetType().Name, encoded);
		foreach (var str in completedSectionIds)
		{
			Log.Debug("Completed: {0}", str);
		}
	}

	#endregion

	/// <summary>
	/// Maps a cinematic section to the scene it runs in.
	/// </summary>
	[Serializable]
	public struct CinematicSectionScene
	{
		public Type sectionType;
		public string sectionId;
		public SceneRegistry.Scene sceneId;

		public enum Type
		{
			FTUE = 0,
			Tutorial = 1,
			Cutscene = 2,
		}
	}
}
