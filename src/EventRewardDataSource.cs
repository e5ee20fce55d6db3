/*
 * Supplies rows to a RowPool that lists the current season's event rewards, grouped into point
 * ranges that the player picks through toggle entries. Once the pool connects and startup
 * finishes, it copies the season's reward list and waits a few frames for the player's leaderboard
 * score. It then sorts the rewards, builds the ranges, and selects the range the score has
 * reached. That range is flattened into an array of WidgetSpec rows, a header for each distinct
 * EpMax followed by its rewards, which RowForIndex turns into widgets on demand. OnEnable and
 * ScrollToIndex rebuild or swap that array and reposition the scroll.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TaltaDor.DataModel;
using TaltaDor.Profile;

public class EventRewardDataSource : MonoBehaviour, RowPool.DataSource {
  public enum RowType {
    Header,
    Currency,
    Suit,
    CurrencyItem
  }

  /// <summary>
  /// Handle of the loading popup shown while waiting for the score; -1 means no popup is open.
  /// </summary>
  private int loadingId = -1;
  /// <summary>
  /// One entry per selectable range; SetupRanges divides the distinct thresholds among them, so the
  /// list must not be empty.
  /// </summary>
  public List<EventRewardRangeEntry> rangeEntries;

  RowPool rowPool;
  TaltaDor.DataModel.Model database;
  TaltaDor.Profile.Profile player;
  WidgetSpec[] widgetSpecs;

  /// <summary>
  /// A copy of the season's rewards, so sorting leaves the database list untouched; it stays null
  /// until the startup callback runs, and OnEnable checks for that.
  /// </summary>
  List<TaltaDor.DataModel.EventReward> source;


  void OnConnectedToPool(RowPool pool) {

    Log.Debug("Connected to pool {0}", pool.gameObject.PathName());

    // Deferred until startup finishes so the database, the session profile and the current season
    // are available.
    StartupManager.Instance.Callback(() => {
      database = TaltaDor.DataModel.Model.Instance;
      player = SessionManager.Instance.UserProfile;
      string seasonId = Season.Current.SeasonId;

      if (!database.EventRewards.TryGetValue(seasonId, out source)) {
        Log.Error("No event data available for {0}", seasonId);
        return;
      }

      source = new List<EventReward>(source); // Clone list so we can do some manipulations

      rowPool = pool;
      // The coroutine is started by its name string, so that string must match the
      // WaitForPolledStat method name.
      StartCoroutine("WaitForPolledStat");
    });

  }

  /// <summary>
  /// Static, so the last known score is shared by every instance and kept between enables; it stays
  /// 0 until a leaderboard position arrives.
  /// </summary>
  static double score = 0;
  IEnumerator WaitForPolledStat() {

    // The loading popup appears only when the position isn't known yet.
    if (PolledStatsManager.Instance.myLeaderboardPos == null) {
      loadingId = LoadingPopupManager.Show();
    }


    // Waits at most five frames; if the position is still null, the score keeps its previous
    // value.
    int retry = 5;
    while (PolledStatsManager.Instance.myLeaderboardPos == null
      && retry > 0) {
      --retry;
      yield return null;
    }

    if (loadingId >= 0) {
      LoadingPopupManager.Hide(loadingId);
    }
    loadingId = -1;

    if (PolledStatsManager.Instance.myLeaderboardPos != null) {
      score = PolledStatsManager.Instance.myLeaderboardPos.Score;
    }

    // sort by Ep, then bring suit rewards to top
    source.Sort((x, y) => {
      // Orders by EpMax ascending; for equal EpMax, suit rewards come first, then larger
      // RewardValue first. For example, at EpMax 500 a suit sorts before a currency worth 100,
      // which sorts before one worth 50.
      int i = x.EpMax.CompareTo(y.EpMax);
      if (i != 0) {
        return i;
      }

      i = (x.RewardType == RewardType.Suit ? 0 : 1) - (y.RewardType == RewardType.Suit ? 0 : 1);
      if (i != 0) {
        return i;
      }

      return y.RewardValue.CompareTo(x.RewardValue);
    });

    //clear out EpMax duplicate values and initialize ranges
    SetupRanges();

    // Scrolls with animation on first load; OnEnable and range changes jump instead.
    ScrollToNextReward(true);
  }

  void OnEnable() {
    // Before the startup callback has set source, the coroutine does this setup instead.
    if (source != null) {
      if (PolledStatsManager.Instance != null && PolledStatsManager.Instance.myLeaderboardPos != null) {
        score = PolledStatsManager.Instance.myLeaderboardPos.Score;
      }

      SetupRanges();

      ScrollToNextReward();
    }
  }

  /// <summary>
  /// Builds the range toggles from the distinct EpMax thresholds and shows the range holding the
  /// score. It relies on source already being sorted, because duplicates are removed only when they
  /// are adjacent.
  /// </summary>
  private void SetupRanges() {
    List<EventReward> newSource = new List<EventReward> ();
    newSource = source.GetRange(0, source.Count);

    // Removes the earlier item of each equal adjacent pair, so one reward per EpMax remains:
    // thresholds 100, 100, 250 become 100, 250.
    for (int i = 0; i < newSource.Count - 1;) {
      if (newSource[i].EpMax == newSource[i+1].EpMax) {
        newSource.RemoveAt(i);
      } else {
        i++;
      }

    }

    int totalRows = newSource.Count;
    // Integer division: with 10 thresholds and 3 entries, delta is 3, so the ranges start at
    // indexes 0, 3 and 6, and the last range also takes index 9.
    int delta = totalRows / rangeEntries.Count;
    int initialSelectedIdx = 0;

    //construct ranges and find closest
    rangeEntries[0].ChangeRange(newSource[0].EpMax, newSource[delta].EpMax - 1);
    for (int i = 1; i < rangeEntries.Count; i++) {
      if (i+1 < rangeEntries.Count) {
        rangeEntries[i].ChangeRange(newSource[delta*i].EpMax, newSource[delta*(i+1) - 1].EpMax);
      }
      else {
        rangeEntries[i].ChangeRange(newSource[delta*i].EpMax, newSource[newSource.Count -1].EpMax);
      }
      // The selected range is the last one whose preceding threshold is below the score; with a
      // score of 0 and positive thresholds, the first range stays selected.
      if (score > newSource[delta*i-1].EpMax) {
        initialSelectedIdx = i;
      }
    }

    // Rows are built from the full sorted source rather than the deduplicated copy, so every
    // reward inside the chosen range appears.
    widgetSpecs = CreateWidgetSpecsList(source, rangeEntries, rangeEntries[initialSelectedIdx].minRange, rangeEntries[initialSelectedIdx].maxRange);

    rowPool.Refresh();
    //set blue box on proper range
    rangeEntries[initialSelectedIdx].GetComponent<UIToggle>().value = true;

  }

  /// <summary>
  /// Moves to the first row whose threshold is above the score, but only when the score lies within
  /// the EpMax span of the displayed rows; otherwise it jumps to the top. Because a header comes
  /// before its rewards, the row found is usually the header of the next threshold. scroll picks an
  /// animated ScrollToRow over JumpToRow.
  /// </summary>
  private void ScrollToNextReward(bool scroll = false) {
    if (source != null && widgetSpecs != null) {
      if (score >= source[widgetSpecs[0].index].EpMax && score <= source[widgetSpecs[widgetSpecs.Length - 1].index].EpMax) {
        for (int i = 0; i < widgetSpecs.Length; ++i) {
          int idx = widgetSpecs[i].index;

          if (source[idx].EpMax > score) {
            // When that row points at the first reward in source, the view is left where it is.
            if (idx == 0){
              break;
            }
            if (scroll) {
              rowPool.ScrollToRow(i);
            }
            else {
              rowPool.JumpToRow(i);
            }
            break;
          }
        }
      }
      else {
        rowPool.JumpToRow(0, RowPool.ScrollPosition.Leading);
      }
    }
  }

  /// <summary>
  /// Called by the pool for each row index; returns null until the data and specs are ready, or
  /// when the index is past the end of the spec array.
  /// </summary>
  public UIWidget RowForIndex(int index, RowPool caller) {
    if (database == null ||
        widgetSpecs == null) {
      return null;
    }

    UIWidget widget = null;

    if (index < widgetSpecs.Length) {
      widget = CreateWidget(widgetSpecs[index], caller);
    }

    return widget;
  }

  /// <summary>
  /// Takes the pool's template for the row type and fills it from the reward at wS.index.
  /// </summary>
  UIWidget CreateWidget(WidgetSpec wS, RowPool caller) {

    UIWidget widget = null;
    EventReward e = source[wS.index];
    TranslateScene T = TranslateScene.Instance;

    switch(wS.type) {
      case RowType.Header:
        widget = caller.InstanceForType((int)wS.type);
        RewardsEntry entryController = widget.GetComponent<RewardsEntry>();

        // Formats the threshold with the translated number format, passing {0:#,###0} as the
        // default; under that format 12500 shows as 12,500.
        string num = string.Format(T.Get("number_comma_format", "{0:#,###0}"), e.EpMax);
        entryController.GetEventPoints().text = string.Format(T.Get("gallery_event_points"), num);
        break;

      case RowType.Currency:
      case RowType.CurrencyItem:
        widget = caller.InstanceForType((int)wS.type);
        entryController = widget.GetComponent<RewardsEntry>();

        Currency curr;
        // Only the Asc currency passes its currency name as a second format argument; other
        // currencies get only the amount.
        if (e.RewardId == DataModelConstants.Asc && database.Currencies.TryGetValue(e.RewardId, out curr)) {

          entryController.GetCurrencyTitle().text = string.Format(
            T.Get(string.Format("gallery_currency_{0}_title", e.RewardId)),
            e.RewardValue, curr.name);
        } else {
          entryController.GetCurrencyTitle().text = string.Format(
            T.Get(string.Format("gallery_currency_{0}_title", e.RewardId)),
            e.RewardValue);
        }

        entryController.GetCurrencyDesc().text = T.Get(string.Format("gallery_currency_{0}_desc", e.RewardId));
        entryController.SetReward(e.RewardId, e.RewardType);

        // Only the first reward row under a header shows the threshold number.
        if (wS.epLabelRequired) {
          entryController.GetEventPoints().text = e.EpMax.ToString();
        }
        else {
          entryController.GetEventPoints().text = string.Empty;
        }

        // The claimed marker shows once the score has reached the reward's threshold.
        entryController.GetClaimedReward().enabled = (e.EpMax <= score);

        break;

      case RowType.Suit:
        // For suit rewards, RewardId is read as a suit id.
        CharacterSuitId suitId = (CharacterSuitId)e.RewardId;

        widget = caller.InstanceForType((int)RowType.Suit);
        entryController = widget.GetComponent<RewardsEntry>();
        entryController.SetSuit(player, suitId);

        if (wS.epLabelRequired) {
          entryController.GetEventPoints().text = e.EpMax.ToString();
        }
        else {
          entryController.GetEventPoints().text = string.Empty;
        }

        entryController.GetClaimedReward().enabled = (e.EpMax <= score);

        break;

      default:
        Log.Error("Not a defined RewardType {0}", wS.type);
        break;

    }

    return widget;
  }

  // Using two WidgetSpec per reward (header + reward) results in headers
  // being redrawn when reward goes off the top of the RowPool.
  struct WidgetSpec {
    /// <summary>
    /// For Header rows, the reward at index supplies only the EpMax.
    /// </summary>
    public RowType type;
    public int index; // Index into source list of rewards
    /// <summary>
    /// True only on the first reward row after each header.
    /// </summary>
    public bool epLabelRequired;
  }

  /// <summary>
  /// Walks the sorted rewards and keeps those with min &lt;= EpMax &lt;= max, adding a header
  /// whenever EpMax differs from the previous kept reward. Rewards at 100, 100, 250 give Header(0),
  /// reward(0, labelled), reward(1), Header(2), reward(2, labelled).
  /// </summary>
  private static WidgetSpec[] CreateWidgetSpecsList(List<EventReward> eventRewardList, List<EventRewardRangeEntry> rangeEnteriesLocal, int min, int max) {
    //narrow events based on Eps Range
    List<WidgetSpec> widgetSpecs = new List<WidgetSpec>();

    int headerEp = 0;
    WidgetSpec wS;
    bool epLabelRequired = false;

    for (int i = 0; i < eventRewardList.Count; i++) {
      if (eventRewardList[i].EpMax >= min && eventRewardList[i].EpMax <= max) {
        if (headerEp != eventRewardList[i].EpMax) {
          wS = new WidgetSpec();
          wS.type = RowType.Header;
          wS.index = i;
          widgetSpecs.Add(wS);

          headerEp = eventRewardList[i].EpMax;
          epLabelRequired = true;

        }
        else {
          epLabelRequired = false;
        }

        wS = new WidgetSpec();
        wS.index = i;
        wS.epLabelRequired = epLabelRequired;

        try {
          // The row type is parsed from the reward type's name; any name that doesn't exactly
          // match a RowType, including a difference in casing, falls back to Currency.
          wS.type = (RowType)Enum.Parse(typeof(RowType), eventRewardList[i].RewardType.ToString());
        }
        catch(Exception) { // Oops - the JSON says RewardType: currency not RewardType: Currency
          wS.type = RowType.Currency;
        }

        widgetSpecs.Add(wS);
      }
    }

    return widgetSpecs.ToArray();
  }

  /// <summary>
  /// Handler for a range toggle. It rebuilds the rows for that entry's bounds, resets the scroller
  /// to its start, refreshes the pool, then jumps to the next reward not yet reached. A GameObject
  /// without an EventRewardRangeEntry is ignored.
  /// </summary>
  public void ScrollToIndex(GameObject go) {
    EventRewardRangeEntry entry = go.GetComponent<EventRewardRangeEntry>();
    if (entry != null) {
      //on change ranges refresh
      widgetSpecs = CreateWidgetSpecsList(source, rangeEntries, entry.minRange, entry.maxRange);

      rowPool.scroller.JumpToValue(0);
      rowPool.Refresh();

      ScrollToNextReward();
    }
  }

}
