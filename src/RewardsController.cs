/*
 * Lists the player's reward notifications in a pooled scroll view, grouped by sender. OnReady
 * waits until the profile has notifications. Reload then copies them into a list sorted by
 * timestamp and builds a flat array of row specs: a header whenever the sender changes, then one
 * row per reward. The pool asks RowForIndex for each visible row, which fills a pooled widget from
 * its spec and notification. Confirming or destroying the screen clears the notifications on the
 * server and reports them to analytics, once per load.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using UnityEngine;

public class RewardsController : MySubscreen<RewardsController>, RowPool.DataSource
{
    public RowPool scroller;

    public class NavEntry : BaseNavEntry
    {
        public NavEntry()
        {
            myScene = SceneRegistry.Scene.RewardsScene;
        }
    }

    /// <summary>
    /// A copy of one notification, with its dictionary key kept as Id for the clear request.
    /// </summary>
    private struct NotificationData
    {
        public string Id;
        public string From;
        public Reward Reward;
        public long Timestamp;
    }

    public enum RowType
    {
        Header,
        Currency,
        Suit,
        CurrencyItem,
    }
    
    /// <summary>
    /// One visible row: its kind and the index in source of the notification it draws from.
    /// </summary>
    private struct WidgetSpec
    {
        public RowType type;
        public int sourceIndex;
    };
    private WidgetSpec[] widgetSpecs;

    void Start()
    {
        // Pushes a nav entry only when the current entry is not already this screen's, so arriving
        // through the stack does not add a duplicate.
        if (!(NavStack.current is NavEntry)) 
            NavStack.RequestPush(new NavEntry());
    }

    private List<NotificationData> source;

    /// <summary>
    /// Reload resets this flag, so the clear request and the analytics events go out once per
    /// loaded list.
    /// </summary>
    private bool markedAsRead;

    private Profile player;

    public IEnumerator OnReady()
    {
        HomeController.ShowSubscreenTitle(HomeController.SubscreenName.RewardsDisplay);
        // Polls once per frame until the profile has at least one notification.
        while (Singleton<SessionManager>.Instance.UserProfile.Notifications.Count == 0)
            yield return 0;
        Reload();
    }

    private void Reload()
    {
        Model model = Model.Instance;
        if (null == model) return;
        player = Singleton<SessionManager>.Instance.UserProfile;

        var messages = player.Notifications;
        if (null == messages || messages.Count == 0) return;

        source = new List<NotificationData>(messages.Count);
        markedAsRead = false;

        foreach (var message in messages)
        {
            source.Add(new NotificationData()
                       {
                           Id = message.Key,

                           From = message.Value.From,
                           Reward = message.Value.Reward,
                           Timestamp = message.Value.Timestamp
                       });
        }
        // Oldest first. Headers depend on this order, so a sender whose notifications are
        // interleaved with another sender's gets a header for each run.
        source.Sort((x,y)=> x.Timestamp.CompareTo(y.Timestamp));

        var widgetSpecList = new List<WidgetSpec>(source.Count);

        string currentHeader = string.Empty;
        for (int i = 0; i < source.Count; i++)
        {
            var notification = source[i];
            var reward = notification.Reward;
            if (currentHeader != notification.From)
            {
                // The type is left at its default, Header, which is the first enum value. E.g.
                // senders A, A, B give Header, row, row, Header, row.
                widgetSpecList.Add(new WidgetSpec() {sourceIndex = i});
                currentHeader = notification.From;
            }

            switch (reward.RewardType)
            {
                case RewardType.Currency:
                    widgetSpecList.Add(new WidgetSpec() {sourceIndex = i, type = RowType.Currency});
                    break;
                case RewardType.CurrencyItem:
                    widgetSpecList.Add(new WidgetSpec() { sourceIndex = i, type = RowType.CurrencyItem});
                    break;
                case RewardType.Suit:
                    widgetSpecList.Add(new WidgetSpec() {sourceIndex = i, type = RowType.Suit});
                    break;
                default:
                    widgetSpecList.Add(new WidgetSpec() { sourceIndex = i, type = RowType.Currency }); // Default to currency so we don't have an empty block...
                    break;
            }
        }
        widgetSpecs = widgetSpecList.ToArray();

        scroller.Refresh();
        // The scroller's collider, and with it the scroller's input, is enabled only when its
        // maxValue exceeds 0.5.
        scroller.scroller.collider.enabled = scroller.scroller.maxValue > 0.5;
    }
    
    private static string SkillForSuit(string suitId, List<string> rewardedSkills, Model database)
    {
        return null;
    }

    private static string SuitForSkill(string skillId, Profile player, Model database)
    {
        return null;
    }

    /// <summary>
    /// Clears all shown notifications on the server in one request and reports each reward to
    /// analytics; runs on confirm or on destroy, and sends only on the first of these.
    /// </summary>
    void MarkAllAsRead()
    {
        if (source == null || markedAsRead) return;
        markedAsRead = true;

        Singleton<SessionManager>.Instance.SendLobbyMessage(new ClearNotificationsRequest(source.ConvertAll(i => i.Id)));

        foreach (NotificationData datum in source)
        {
            Singleton<AnalyticsReporting>.Instance.ItemReceivedEvent("event_reward", datum.From, datum.Reward);
        }
    }

    public override void OnDestroy()
    {
        MarkAllAsRead();
    }

    void OnConfirm()
    {
        MarkAllAsRead();
        Singleton<AnalyticsReporting>.Instance.NavigationEvent(AnalyticsReporting.NavigationScenes.RewardsScene);
        NavStack.Swap(new GalleryController.NavEntry());
    }
    
    public UIWidget RowForIndex(int index, RowPool caller)
    {
        if (null == widgetSpecs)
            return null;

        // Returns null for any index outside the spec array, or before Reload has built the array,
        // so the pool gets no widget for it.
        if (index < 0 || index >= widgetSpecs.Length)
            return null;

        WidgetSpec spec = widgetSpecs[index];

        if (spec.sourceIndex > source.Count) 
            return null;

        NotificationData sourceData = source[spec.sourceIndex];
        Reward reward = sourceData.Reward;
        TranslateScene translate = PerSceneSingleton<TranslateScene>.Instance;

        // The row type's int value selects which pooled prefab the pool returns.
        var widget = caller.InstanceForType((int)spec.type);
        switch (spec.type)
        {
            case RowType.Header:
                // The sender string serves as the translation key for the header text.
                widget.GetComponentInChildren<UILabel>().text = translate.Get(sourceData.From).ToUpper();
                break;
            case RowType.Currency:
            case RowType.CurrencyItem:
                RewardsEntry rowData = widget.GetComponent<RewardsEntry>();
                Currency currency;
                // Only the Asc currency passes its name as a second format argument; other
                // currencies get just the amount, e.g. a '{0} gems' title becomes '500 gems'.
                if (reward.RewardId == DataModelConstants.Asc && Model.Instance.Currencies.TryGetValue(reward.RewardId, out currency))
                {
                    rowData.GetCurrencyTitle().text = string.Format(translate.Get(string.Format("gallery_currency_{0}_title", reward.RewardId)), reward.RewardValue, currency.name);
                }
                else
                {
                    rowData.GetCurrencyTitle().text = string.Format(translate.Get(string.Format("gallery_currency_{0}_title", reward.RewardId)), reward.RewardValue);
                }
                rowData.GetCurrencyDesc().text = translate.Get(string.Format("gallery_currency_{0}_desc", reward.RewardId));
                rowData.SetReward(reward.RewardId, reward.RewardType);
                break;
            case RowType.Suit:
                RewardsEntry suitData = widget.GetComponent<RewardsEntry>();
                // Suit rows cast the reward id to a suit id and let the entry build itself from
                // the player's profile.
                suitData.SetSuit(player, (CharacterSuitId) reward.RewardId);
                break;
        }
        return widget;
    }
}
