/*
 * Feeds a RowPool with rows listing the current season's event leaderboard rewards for one tier.
 * Once the pool connects, a startup callback loads the model, the profile and a copy of the
 * season's rewards, then selects the player's own tier. Selecting a tier rebuilds an array of row
 * specs: one header per rank band, each followed by its reward rows. It then refreshes the pool
 * and scrolls to the top. RowForIndex builds widgets from those specs on demand, and tier buttons
 * call TierButtonSwitch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TaltaDor.DataModel;
using TaltaDor.Profile;

public class LeaderboardRewardDataSource : MonoBehaviour, RowPool.DataSource
{
    /// <summary>
    /// This field is static, so every instance shares the selected tier. CreateWidgetSpecsList uses
    /// it to filter rows, and header rows use it for the tier name.
    /// </summary>
    private static Tier curTier;

    public enum RowType {
        Header,
        Currency,
        Suit,
        CurrencyItem
    }

    /// <summary>
    /// One row: the prefab type, and the position in source of the reward it shows. A header row
    /// points at the first reward of its band.
    /// </summary>
    private struct WidgetSpec {
        public RowType type;
        public int index;
    }

    private Model database;
    private Profile player;
    private WidgetSpec[] widgetSpecs;
    private List<EventLeaderboardReward> source;
    /// <summary>
    /// True while TierButton rebuilds widgetSpecs, so rows requested during the rebuild come back
    /// null.
    /// </summary>
    private bool reloading = false;

    public CamScroller scroller;
    public List<GameObject> tierButtons;
    public UILabel tierLabel;

    private void OnConnectedToPool(RowPool pool)
    {
        Log.Debug("Connected to pool {0}", pool.gameObject.PathName());
        // Nothing loads until StartupManager invokes this delegate. Until then database stays
        // null, and both RowForIndex and UserTierSwitch do nothing.
        Singleton<StartupManager>.Instance.Callback(delegate () {
            database = Model.Instance;
            player = Singleton<SessionManager>.Instance.UserProfile;
            string seasonId = Season.Current.SeasonId;
            if(!database.EventLeaderboardRewards.TryGetValue(seasonId, out source)) {
                Log.Error("No event data available for {0}", seasonId);
                return;
            }
            source = new List<EventLeaderboardReward>(source); // copy the list so we can sort it.
            UserTierSwitch();
        });
    }

    private void OnEnable()
    {
        UserTierSwitch();
    }

    // Give the data for each element
    public UIWidget RowForIndex(int index, RowPool caller)
    {
        // No widget is returned before loading, while specs are absent or rebuilding, or when
        // index is at or past widgetSpecs.Length.
        if(database == null) {
            return null;
        }
        if(widgetSpecs == null || reloading) {
            return null;
        }
        UIWidget tr = null;
        if(index < widgetSpecs.Length) {
            tr = CreateWidget(widgetSpecs[index], caller);
        }
        return tr;
    }

    private UIWidget CreateWidget(WidgetSpec wS, RowPool caller)
    {
        UIWidget tr = null;
        EventLeaderboardReward entry = source[wS.index];

        TranslateScene ts = PerSceneSingleton<TranslateScene>.Instance;
        switch(wS.type) {
            case RowType.Header:
                tr = caller.InstanceForType((int)wS.type);
                tr.GetComponentInChildren<UILabel>().text = string.Format(ts.Get("gallery_level_header"), curTier.TierName, entry.MinRank, entry.MaxRank);
                break;
            case RowType.Currency:
            case RowType.CurrencyItem:
                tr = caller.InstanceForType((int)wS.type);
                RewardsEntry rE = tr.GetComponent<RewardsEntry>();
                Currency currency;
                // Only the Asc currency, when found in the model, passes its name as a second
                // format argument. Every other title gets the amount alone.
                if(entry.RewardId == DataModelConstants.Asc && database.Currencies.TryGetValue(entry.RewardId, out currency)) {
                    rE.GetCurrencyTitle().text = string.Format(ts.Get(string.Format("gallery_currency_{0}_title", entry.RewardId)), 
                        entry.RewardValue, currency.name);
                } else {
                    rE.GetCurrencyTitle().text = string.Format(ts.Get(string.Format("gallery_currency_{0}_title", entry.RewardId)), 
                        entry.RewardValue);
                }
                rE.GetCurrencyDesc().text = ts.Get(string.Format("gallery_currency_{0}_desc", entry.RewardId));
                rE.SetReward(entry.RewardId, entry.RewardType);
                break;
            case RowType.Suit:
                CharacterSuitId suitId = (CharacterSuitId)entry.RewardId;

                tr = caller.InstanceForType((int)wS.type);
                tr.GetComponent<RewardsEntry>().SetSuit(player, suitId);
                break;
            default:
                Log.Error("Not a defined RewardType {0}", wS.type);
                break;
        }
        return tr;
    }

    private static WidgetSpec[] CreateWidgetSpecsList(Model database, Profile player, List<EventLeaderboardReward> eventRewardList)
    {
        List<WidgetSpec> list = new List<WidgetSpec>();

        // process widget-specs
        int lastmax = 0;
        // Sorts by ascending MaxRank, then suits first within a band, then larger RewardValue
        // first. Example: (10, Currency 50), (10, Suit) and (5, Currency 20) sort to (5, 20), (10,
        // Suit), (10, 50).
        eventRewardList.Sort((EventLeaderboardReward x, EventLeaderboardReward y) => {
            var tmp = x.MaxRank.CompareTo(y.MaxRank);
            if(tmp != 0) return tmp;
            tmp = (x.RewardType == RewardType.Suit ? 0 : 1) - (y.RewardType == RewardType.Suit ? 0 : 1);
            if(tmp != 0) return tmp;
            return y.RewardValue.CompareTo(x.RewardValue);
        });

        for(int i = 0; i < eventRewardList.Count; i++) {
            // Rows are kept when their tier's TierRank equals the selected tier's.
            if(database.Tiers[eventRewardList[i].TierId].TierRank != curTier.TierRank) {
                continue;
            }
            // A header is added whenever MaxRank differs from the previous kept row. Because
            // lastmax starts at 0, a band with MaxRank 0 gets no header.
            if(lastmax != eventRewardList[i].MaxRank) {
                var header = new WidgetSpec();
                header.type = RowType.Header;
                header.index = i;
                list.Add(header);
                lastmax = eventRewardList[i].MaxRank;
            }
            var spec = new WidgetSpec();
            spec.index = i;
            try {
                // Picks the RowType named like the reward's RewardType. Any name RowType lacks
                // makes Enum.Parse throw and falls back to Currency.
                spec.type = (RowType)Enum.Parse(typeof(RowType), eventRewardList[i].RewardType.ToString());
            } catch (Exception) {
                spec.type = RowType.Currency;
            }
            list.Add(spec);
        }

        return list.ToArray();
    }

    // Refresh the leaderboard for the player's current tier
    public void UserTierSwitch()
    {
        if(database != null) {
            // Update the tierlabel and grab the newest tier reward progress
            if(!database.Tiers.TryGetValue(player.DivisionInfo.TierId, out curTier)) {
                Log.Error("Cannot find Tier for TierID: {0}", player.DivisionInfo.TierId);
            }

            // Only the button whose GameObject name equals the tier id is toggled on.
            foreach (GameObject tierButton in tierButtons) {
                // mark the correct tier button
                if(tierButton.name == curTier.TierId) {
                    tierButton.GetComponent<UIToggle>().Set(true);
                } else {
                    tierButton.GetComponent<UIToggle>().Set(false);
                }
            }
            TierButton(curTier.TierId);
        }
    }

    private void TierButton(string tierId) {
        // Clearing the specs first keeps mid-rebuild row requests from using stale specs.
        reloading = true;

        widgetSpecs = null;
        if(!database.Tiers.TryGetValue(tierId, out curTier)) {
            Log.Error("Cannot find Tier for TierID: {0}", tierId);
        }
        if(tierLabel != null) {
            if(PerSceneSingleton<TranslateScene>.Instance != null) {
                string tierName = PerSceneSingleton<TranslateScene>.Instance.Get(
                    string.Format("tier_name_{0}", curTier.TierName.ToLower()));
                tierLabel.text = string.Format(PerSceneSingleton<TranslateScene>.Instance.Get("gallery_selected_tier"), tierName.ToUpper());
            } else {
                // Used when no TranslateScene exists: the upper-cased tier name followed by
                // REWARDS.
                tierLabel.text = string.Format("{0} REWARDS" , curTier.TierName.ToUpper());
            }
        }

        // Specs are rebuilt before the pool refreshes, and the scroller is reset for the new list.
        widgetSpecs = CreateWidgetSpecsList(database, player, source);
        gameObject.GetComponent<RowPool>().Refresh();
        scroller.JumpToValue(0);
        scroller.AnimateValue(0);

        reloading = false;
    }


    // Called when player clicks on  tier button
    public void TierButtonSwitch(string tierId)
    {
        // Selecting the tier that is already shown does nothing.
        if(tierId != curTier.TierId) {
            TierButton(tierId);
        }
    }
}
