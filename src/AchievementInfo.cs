/*
 * Drives one achievement row: it resolves a tracked stat to its current rank and definition,
 * derives an in-progress, complete or claimed status, and shows exactly one of three state objects
 * to match. SetTrackedStatId must be called before anything renders, since Refresh and OnEnable do
 * nothing while the id is empty. Refresh runs again when the object is enabled, when the manager
 * reports a rank change for this stat, and after a successful claim. Claiming subscribes to the
 * manager's claim response, blocks the UI while the request is pending, and unblocks it when the
 * response arrives.
 */
using TaltaDor.DataModel;
using TaltaDor.Profile;
using UnityEngine;

public class AchievementInfo : MonoBehaviour
{
    //These labels are repeated in all three states
    //We only need one copy, though...
    //So here we are.
    public UILabel title;
    public UILabel description;

    /// <summary>
    /// Only one of these three objects is active at a time, chosen in ActivateStateBasedOnStatus.
    /// </summary>
    public GameObject inProgressState;
    public GameObject completedState;
    public GameObject claimedState;

    public AchievementRankIcon rankIcons;

    public enum AchievementStatus
    {
        InProgress,
        Complete,
        Claimed,
    }

    /// <summary>
    /// Cached result of the last Refresh; trackedStatId is the only field set from outside, and the
    /// rest is rebuilt from the manager each time.
    /// </summary>
    struct ProgressInfo
    {
        public string trackedStatId;
        public string groupId;
        public string rankId;
        public AchievementDefinition def;

        public AchievementStatus progress;
        public int current;
        public int max;
    }
    ProgressInfo _status;

    /// <summary>
    /// Handle returned by LoadingPopupManager.Block in ClaimButtonTap and passed back to Unblock
    /// when the claim response arrives.
    /// </summary>
    int _uiBlockingId;

    void Start()
    {
        // Subscribed for the component's whole lifetime rather than while enabled, so events can
        // also arrive while inactive; Refresh returns early in that case and OnEnable catches up.
        AchievementManager.Instance.ProgressChanged += HandleProgressChanged;
    }
    void OnDestroy()
    {
        AchievementManager.Instance.ProgressChanged -= HandleProgressChanged;
    }

    void OnEnable()
    {
        // Nothing to show until SetTrackedStatId has run; after that, each enable redraws to pick
        // up changes missed while inactive.
        if(string.IsNullOrEmpty(_status.trackedStatId))
        {
            return;
        }
        Refresh();
    }

    void HandleProgressChanged(string trackedStatId, string rankId, int current, int max)
    {
        if(trackedStatId != _status.trackedStatId)
        {
            return;
        }
        // Only a rank change triggers a redraw; a progress value change within the same rank does
        // not call Refresh here.
        if(_status.rankId != rankId)
        {
            //New rank, refresh.
            Refresh();
        }
    }

    /// <summary>
    /// Only stores the id; the caller must call Refresh, or enable the object, to draw it.
    /// </summary>
    public void SetTrackedStatId(string trackedStatId)
    {
        _status.trackedStatId = trackedStatId;
    }

    public void Refresh()
    {
        if (string.IsNullOrEmpty(_status.trackedStatId))
        {
            return;
        }
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // The rank must be stored first, because UpdateStatus looks up the definition by group and
        // rank and the rank icon uses the same pair.
        var rankId = AchievementManager.Instance.GetCurrentRankId(_status.trackedStatId);
        _status.rankId = rankId;

        UpdateStatus();

        rankIcons.SetRankForAchievement(_status.groupId, _status.rankId);

        ActivateStateBasedOnStatus();
    }

    void UpdateStatus()
    {
        _status.groupId = AchievementManager.Instance.GetTrackedStatGroupId(_status.trackedStatId);
        _status.def = AchievementManager.Instance.GetAchievementDefinition(_status.groupId, _status.rankId);

        var translate = PerSceneSingleton<TranslateScene>.Instance;
        title.text = translate.Get(_status.def.Name);
        // The description text is a format string whose {0} is filled with the rank's target
        // value.
        description.text = string.Format(translate.Get(_status.def.Description), _status.def.Value);

        _status.current = AchievementManager.Instance.GetTrackedStatProgress(_status.trackedStatId);
        _status.max = _status.def.Value;

        //Max==0: Special achievement that gets completed on the back end.
        //If the achievement isn't done?
        if(_status.max == 0 || _status.current < _status.max)
        {
            _status.progress = AchievementStatus.InProgress;
        }
            //If the threshold has been met but the claim hasn't been submitted OR if the server says it hasn't been claimed:
        else if(!AchievementManager.Instance.HasAchievementBeenClaimed(_status.rankId))
        {
            _status.progress = AchievementStatus.Complete;
        }
        else
        {
            _status.progress = AchievementStatus.Claimed;
        }
    }

    void ActivateStateBasedOnStatus()
    {
        if(_status.progress == AchievementStatus.InProgress)
        {
            inProgressState.SetActive(true);
            completedState.SetActive(false);
            claimedState.SetActive(false);

            UpdateInProgressState();
        }
        else if(_status.progress == AchievementStatus.Complete)
        {
            inProgressState.SetActive(false);
            completedState.SetActive(true);
            claimedState.SetActive(false);

            UpdateCompleteState();
        }
        else if(_status.progress == AchievementStatus.Claimed)
        {
            inProgressState.SetActive(false);
            completedState.SetActive(false);
            claimedState.SetActive(true);
        }
    }

    void UpdateInProgressState()
    {
        var totalLabel = inProgressState.GetComponentInChildren<UILabel>();
        // Clamps the shown count to the target, and uses 1 as the shown target when max is 0 so
        // the division below cannot be by zero; current 12 and max 10 show "12/10" as "10/10", and
        // max 0 shows "0/1" with an empty bar.
        int currentDisplayValue = _status.current > _status.max ? _status.max : _status.current;
        int maxDisplayValue = _status.max > 0 ? _status.max : 1;
        if(totalLabel != null)
        {
            // "#,###0" adds group separators with at least one digit, so 12345 shows as "12,345"
            // and 0 as "0".
            totalLabel.text = string.Format("{0:#,###0}/{1:#,###0}", currentDisplayValue, maxDisplayValue);
        }

        var progress = inProgressState.GetComponentInChildren<UIProgressBar>();
        if (progress != null)
        {
            var val = ((float)currentDisplayValue/(float)maxDisplayValue);
            progress.value = val;
        }
        else
        {
            Log.Warning("No progress bar found for {0}", _status.rankId);
        }

        var costDisplay = inProgressState.GetComponentInChildren<CurrencyCostDisplay>();
        // The reward cost is only filled in for currency rewards; other reward types leave the
        // display as it was.
        if(costDisplay != null && _status.def.RewardType == AchievementRewardType.CURRENCY)
        {
            costDisplay.SetCost((CurrencyId)_status.def.RewardId, _status.def.RewardValue);
        }
    }

    void UpdateCompleteState()
    {
        if(_status.def.RewardType == AchievementRewardType.CURRENCY)
        {
            var costDisplay = completedState.GetComponentInChildren<CurrencyCostDisplay>();
            if(costDisplay == null)
            {
                Log.Error("{0} has no {1} component on the claim button", completedState.name, typeof(CurrencyCostDisplay).Name);
                return;
            }
            costDisplay.SetCost((CurrencyId)_status.def.RewardId, _status.def.RewardValue);
        }
        else
        {
            Log.Warning("{0} doesn't support {1} yet", name, _status.def.RewardType);
        }
    }

    public void ClaimButtonTap()
    {
        // The handler is attached before sending so a response raised during SendClaimRequest is
        // not missed.
        AchievementManager.Instance.ClaimResponse += HandleClaimResponse;
        var response = AchievementManager.Instance.SendClaimRequest(_status.groupId, _status.rankId);
        if(response != AchievementManager.ClaimResponseStatus.Pending)
        {
            Log.Warning("{0} claim not sent: status={1}", _status.rankId, response);
        }
        else
        {
            // The UI is blocked only when the request is actually pending.
            _uiBlockingId = LoadingPopupManager.Block();
        }
    }

    void HandleClaimResponse(string groupId, string rankId, bool claimSuccess)
    {
        Log.Debug("qqq {0} got claim response: {1}/{2}={3}", GetType().Name, groupId, rankId, claimSuccess);
        // The handler is detached on its first call, so each tap handles one response.
        AchievementManager.Instance.ClaimResponse -= HandleClaimResponse;
        LoadingPopupManager.Unblock(_uiBlockingId);
        if(claimSuccess)
        {
            Refresh();
        }
    }
}
