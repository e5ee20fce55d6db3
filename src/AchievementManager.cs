/*
 * Tracks a player's progress on each tracked stat from session profile updates and handles
 * claiming achievement rewards through lobby messages. On the first profile update that arrives
 * with a data model, it builds a map from each tracked stat to its achievement group. On later
 * updates it compares stat values with the previous ones and raises ProgressChanged for each
 * changed stat, along with the rank that stat is currently working toward. Rank lookup,
 * claimability checks and the claimable count all read the group definitions in list order,
 * together with the profile's list of claimed achievement ids. Only one claim runs at a time:
 * SendClaimRequest records the ids and marks the claim pending, and the response handler raises
 * ClaimResponse and resets the state to ready.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using TaltaDor.Profile;
using TaltaDor.DataModel;

public class AchievementManager : MonoBehaviour
{
	// -------------------------------------------------------------------------
	// types
	// -------------------------------------------------------------------------
	
	public enum ClaimResponseStatus { Disabled, Ready, Pending, InvalidGroupOrAchievementId, Busy }
	/// <summary>
	/// Raised with the ids held for the pending request, not ids read back from the response
	/// message.
	/// </summary>
	public delegate void ClaimResponseDelegate(string groupId, string rankId, bool claimSuccess);
	/// <summary>
	/// Here current is the stat's new value and max is the Value of the rank definition the stat is
	/// working toward.
	/// </summary>
	public delegate void ProgressChangedDelegate(string trackedStatId, string rankId, int current, int max);
	
	// -------------------------------------------------------------------------
	// public static properties
	// -------------------------------------------------------------------------
	
	public static AchievementManager Instance { get; private set; }
	
	// -------------------------------------------------------------------------
	// public events
	// -------------------------------------------------------------------------
	
	public event ProgressChangedDelegate ProgressChanged = delegate { };
	/// <summary>
	/// Both events start with an empty delegate, so Invoke can be called without a null check even
	/// when no one has subscribed.
	/// </summary>
	public event ClaimResponseDelegate ClaimResponse = delegate { };
	
	// -------------------------------------------------------------------------
	// private member variables
	// -------------------------------------------------------------------------
	
	private readonly Dictionary<string, string> _trackedStatIdToGroupId = new Dictionary<string, string>();
	/// <summary>
	/// Replaced by a fresh copy of the profile's stats on every update, so it holds the last values
	/// seen and is the baseline for the next delta.
	/// </summary>
	private Dictionary<string, int> _currentProgress = new Dictionary<string, int>();
	/// <summary>
	/// Pending blocks new requests until a response arrives. Disabled is set after CleanUp.
	/// </summary>
	private ClaimResponseStatus _claimResponseStatus;
	/// <summary>
	/// Remembered here because the response handler needs them to report which claim finished.
	/// </summary>
	private string _groupId, _achievementId;
	
	// -------------------------------------------------------------------------
	// Unity API
	// -------------------------------------------------------------------------

	private void Awake()
	{
		// The first instance to wake keeps Instance. A later one only logs and leaves the existing
		// reference in place.
		if(Instance != null)
		{
			Log.Error("Wahh! Too many {0} instances. The one on {1} failed.", GetType().Name, this.name);
			return;
		}
		
		Instance = this;
	}
	
	private void Start()
	{
		Initialize();
	}

	private void OnDestroy()
	{
		CleanUp();
	}

	// -------------------------------------------------------------------------
	// public methods
	// -------------------------------------------------------------------------

	private int numberUpdates = 0;

	protected virtual void Initialize()
	{
		// The profile handler drives all progress tracking. The lobby handler receives claim
		// results, which must be registered before any request is sent.
		SessionManager.Instance.ProfileUpdated += HandleProfileUpdated;
		SessionManager.Instance.lobbyResponseProcessor.AddHandler<TaltaDor.Profile.MessageType>(ProfileConstants.moduleId, TaltaDor.Profile.MessageType.ClaimAchievementRewardResponse, HandleClaimAchievementResponse);
		// Sets the status to Ready; until this runs, the enum default (Disabled) makes
		// SendClaimRequest refuse.
		ResetAchievementClaim();
	}
	
	protected virtual void CleanUp()
	{
		// Set first, so any claim attempted after teardown returns Disabled instead of sending a
		// message.
		_claimResponseStatus = ClaimResponseStatus.Disabled;
		SessionManager.Instance.lobbyResponseProcessor.RemoveHandler<TaltaDor.Profile.MessageType>(ProfileConstants.moduleId, TaltaDor.Profile.MessageType.ClaimAchievementRewardResponse, HandleClaimAchievementResponse);
		SessionManager.Instance.ProfileUpdated -= HandleProfileUpdated;
	}
	
	private void InitializeAchievements()
	{
		foreach (KeyValuePair<string, List<AchievementDefinition>> definitions in SessionManager.Instance.DataModel.Achievements)
		{
			foreach (AchievementDefinition definition in definitions.Value)
			{
				// When several definitions share a tracked stat, the first group met in
				// enumeration order wins.
				if (!_trackedStatIdToGroupId.ContainsKey(definition.TrackedStat))
				{
					_trackedStatIdToGroupId[definition.TrackedStat] = definition.GroupId;
				}
			}
		}
	}
	
	private void HandleProfileUpdated(Profile profile)
	{
		bool initial = false;
		
		if(SessionManager.Instance.DataModel == null)
		{
			return;
		}
		
		// An empty map means the data model has not been read yet. It gets filled lazily here
		// because profile updates can arrive before the data model exists.
		if(_trackedStatIdToGroupId.Count == 0)
		{
			InitializeAchievements();
			initial = true;
		}
		
		Dictionary<string, int> delta = CreateDelta(_currentProgress, profile.TrackedStats);
		// If the profile has no stats, the previous values are kept, so the next comparison still
		// has a baseline.
		_currentProgress = new Dictionary<string, int>(profile.TrackedStats ?? _currentProgress);
		
		// The first update only seeds the baseline. Otherwise every existing stat would be
		// reported as changed.
		if (initial == true) // ignore the very first tracked stat data
		{
		    return;
		}

		if (delta.Count > 0)
		{
			foreach (KeyValuePair<string, int> entry in delta)
			{
				string groupId = GetTrackedStatGroupId(entry.Key);
				if(string.IsNullOrEmpty(groupId))
				{
					continue;
				}
				string rankId = GetCurrentRankId(entry.Key);
				AchievementDefinition achievement = GetAchievementDefinition(groupId, rankId);
				ProgressChanged.Invoke(entry.Key, rankId, entry.Value, achievement.Value);
			}
		}
	}
	
	private Dictionary<string, int> CreateDelta(Dictionary<string, int> oldProgress, Dictionary<string, int> newProgress)
	{
		if (newProgress == null) // first time
		{
			// With no new data, the old values are treated as the full set. The else branch below
			// then copies them all into the delta.
			newProgress = oldProgress;
			oldProgress = null;
		}
		
		Dictionary<string, int> delta = new Dictionary<string, int>();

		if (oldProgress != null)
		{
			foreach (KeyValuePair<string, int> entry in newProgress)
			{
				int oldValue;
				if(!oldProgress.TryGetValue(entry.Key, out oldValue))
				{
					delta.Add (entry.Key, entry.Value);
				}
				else if (entry.Value != oldValue) // changed.
				{
					delta.Add (entry.Key, entry.Value);
				}
			}
		}
		else
		{
			// Example: old {kills:3}, new {kills:5, wins:1} takes the loop above and gives
			// {kills:5, wins:1}. New null with old {kills:3} gives {kills:3}.
			delta = newProgress != null ? new Dictionary<string, int>(newProgress) : new Dictionary<string, int>();
		}
		
		return delta;
	}

	public string GetTrackedStatGroupId(string trackedStatId)
	{
		string groupId = string.Empty;
		// On a miss, TryGetValue sets groupId to null, not string.Empty, so callers must test with
		// IsNullOrEmpty.
		_trackedStatIdToGroupId.TryGetValue(trackedStatId, out groupId);
		
		if(string.IsNullOrEmpty(groupId))
		{
			Log.Warning("Group id not found for '{0}'", trackedStatId);
		}
		
		return groupId;
	}
	
	public int GetTrackedStatProgress(string trackedStatId)
	{
		int progress = 0;
		// Returns 0 for a stat that has never been reported.
		_currentProgress.TryGetValue(trackedStatId, out progress);
		return progress;
	}
	
	public string GetCurrentRankId(string trackedStat)
	{
		string groupId = GetTrackedStatGroupId(trackedStat);
		
		if(string.IsNullOrEmpty(groupId))
		{
			Log.Warning("No group id found for tracked stat '{0}'", trackedStat);
			return string.Empty;
		}
		
		List<AchievementDefinition> definition = SessionManager.Instance.DataModel.Achievements[groupId];
		string lastAchievementId = string.Empty;
		
		// Definitions are assumed to be ordered from lowest to highest Value. Example with ranks
		// at 10, 50 and 100 and progress 60: if the 50 rank is unclaimed it is returned; if it is
		// claimed, the 100 rank is returned. An empty list yields string.Empty.
		foreach(AchievementDefinition achievement in definition)
		{
			lastAchievementId = achievement.AchievementId;
			
			if(!_currentProgress.ContainsKey(trackedStat) || _currentProgress[trackedStat] < achievement.Value) // user has not yet earned this rank
			{
				return achievement.AchievementId;
			}
			else
			{
				if (!SessionManager.Instance.UserProfile.AchievementProgress.Contains(achievement.AchievementId)) // user has earned this rank but not claimed it
				{
					return achievement.AchievementId;
				}
			}
		}
		
		// Reached only when every rank is both earned and claimed.
		return lastAchievementId; // at the top rank
	}
	
	public AchievementDefinition GetAchievementDefinition(string groupId, string rankId)
	{
		List<AchievementDefinition> definitions = SessionManager.Instance.DataModel.Achievements[groupId];
		
		foreach(AchievementDefinition definition in definitions)
		{
			if(definition.AchievementId == rankId)
			{
				return definition;
			}
		}
		
		// Returns null when no definition in the group matches the rank id.
		return null;
	}
	
	public bool CanAchievementBeClaimed(string trackedStatId)
	{
		if(string.IsNullOrEmpty(trackedStatId) || SessionManager.Instance == null || SessionManager.Instance.UserProfile == null)
		{
			return false;
		}
		
		string groupId = GetTrackedStatGroupId(trackedStatId);
		
		if(string.IsNullOrEmpty(groupId))
		{
			return false;
		}
		
		string currentRankId = GetCurrentRankId(trackedStatId);
		
		if(string.IsNullOrEmpty(currentRankId))
		{
			return false;
		}
		
		// This only matters at the top rank, where GetCurrentRankId returns the last rank even if
		// it is already claimed.
		if (HasAchievementBeenClaimed(currentRankId))
		{
			return false;
		}
		
		int progress = GetTrackedStatProgress(trackedStatId);
		AchievementDefinition achievement = GetAchievementDefinition(groupId, currentRankId);
		
		// Rejects a rank that is not yet earned. Example: progress 40 against a Value of 50
		// returns false.
		if(progress < achievement.Value)
		{
			return false;
		}
		
		return true;
	}
	
	public bool HasAchievementBeenClaimed(string achievementId)
	{
		if(string.IsNullOrEmpty(achievementId) || SessionManager.Instance == null || SessionManager.Instance.UserProfile == null)
		{
			return false;
		}
		
		return SessionManager.Instance.UserProfile.AchievementProgress.Contains(achievementId);
	}
	
	public int GetTotalClaimables()
	{
		int total = 0;
		
		// Counts at most one claimable rank per tracked stat, because each stat resolves to a
		// single current rank.
		foreach(KeyValuePair<string, int> entry in _currentProgress)
		{
			if(CanAchievementBeClaimed(entry.Key))
			{
				total++;
			}
		}
		
		return total;
	}
	
	public ClaimResponseStatus SendClaimRequest(string groupId, string achievementId)
	{
		if(string.IsNullOrEmpty(groupId) || string.IsNullOrEmpty(achievementId))
		{
			return ClaimResponseStatus.InvalidGroupOrAchievementId;
		}
		
		if(_claimResponseStatus != ClaimResponseStatus.Ready)
		{
			Log.Warning("{0} denied claim request for '{1}': {2}", GetType().Name, achievementId, _claimResponseStatus);
			// A pending request is reported to the caller as Busy. Disabled is passed through
			// unchanged.
			return _claimResponseStatus == ClaimResponseStatus.Pending ? ClaimResponseStatus.Busy : _claimResponseStatus;
		}
		
		_claimResponseStatus = ClaimResponseStatus.Pending;
		_groupId = groupId;
		_achievementId = achievementId;
		
		// The request is only sent after the state is set to Pending, so a second call made before
		// the response arrives is refused.
		SessionManager.Instance.SendLobbyMessage(new ClaimAchievementRewardRequest(groupId, achievementId));
		return _claimResponseStatus;
	}
	
	private void HandleClaimAchievementResponse(MessageRegistry.Message m)
	{
		ClaimAchievementRewardResponse response = m.body as ClaimAchievementRewardResponse;
		// A failure resets the state even if no claim was pending.
		if(!response.Success) 
		{
			Log.Error("{0}: {1} failed for '{2}'", GetType().Name, typeof(ClaimAchievementRewardResponse).Name, _achievementId);
			ClaimResponse.Invoke(_groupId, _achievementId, false);
			ResetAchievementClaim();
			return;
		}
		
		if(_claimResponseStatus != ClaimResponseStatus.Pending) 
		{
			return;
		}
		
		// Success means the returned profile now lists the achievement as claimed. Example: an
		// index of -1 reports false.
		int index = response.Profile.AchievementProgress.IndexOf(_achievementId);
		bool success = index >= 0;
		Log.Debug("qqq {0}: {1}/{2} success={3} CONGRATS!", GetType().Name, _groupId, _achievementId, success);
		
		ClaimResponse.Invoke(_groupId, _achievementId, success);		
		// Returning to Ready lets the next claim request through.
		ResetAchievementClaim();
	}
	
	private void ResetAchievementClaim()
	{
		_groupId = string.Empty;
		_achievementId = string.Empty;
		_claimResponseStatus = ClaimResponseStatus.Ready;
	}
}
