/*
 * Runs the home scene: the global and hamburger navigation bars, the reward, achievement and
 * party-invite badges, the advert scroller, animated tab switches and a throttled scan that can
 * play the intro movie and check for a login bonus. Code outside this scene reaches the live
 * instance through static helpers that look it up with FindObjectOfType and return quietly when
 * Home is absent. Start sets up navigation state and the NavStack, then defers adverts,
 * party-invite listeners and badges to a StartupManager callback. ShowSubscreenTitleImp decides
 * whether the global nav, the hamburger nav or a titled header is visible. ShowTabImp sends
 * transition messages to every scene-controller root, and OnDestroy unsubscribes events and
 * destroys the subscreen singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

using TaltaDor;
using TaltaDor.DataModel;
using TaltaDor.Profile;

public class HomeController : SceneControllerBase
{
    /// <summary>
    /// Message names sent with BroadcastMessage and DontRequireReceiver. OnReady goes to
    /// shiftingContent in Start and to the incoming tab at the end of ShowTabImp; OnWillHide goes
    /// to the outgoing tab when ShowTabImp begins.
    /// </summary>
    const string kOnReady = "OnReady";
    const string kOnWillHide = "OnWillHide";

    /// <summary>
    /// PlayerPrefs key that Start writes each time Home starts.
    /// </summary>
    public static readonly string kEULA_Agreed = "EULA_Agreed";

    // Adverts
    public UIWidget advertPane;
    public CamScroller advertScroller;
    public GameObject advertTemplate;
    public UIWidget advertContainer;

    /// <summary>
    /// Only the first FillAdverts run on this instance resizes the scroller to fill its parent;
    /// later timed refreshes skip that step.
    /// </summary>
    bool advertFirstTime = true;
    /// <summary>
    /// Used when neither the active season nor the data-model setting supplies adverts; each entry
    /// becomes "Assets/Asset Bundles/Events/{entry}.prefab".
    /// </summary>
    public string[] defaultAdverts = new string[] { "event000_ta01/advert_team",  "event000_ta01/advert_event", "event000_ta01/advert_support" };

    // Navigation elements
    public GameObject shiftingContent;
    /// <summary>
    /// Only its toggle group matters: Start lets every toggle in that group be switched off, so the
    /// navigation bar can have no selected tab.
    /// </summary>
    public UIToggle navigationToggle;

    public GameObject haveRewardsIndicator;
    public UILabel claimableRewards;

    public GameObject haveAchievementIndicator;
    public UILabel claimableAchievement;

    public GameObject haveAchievementIndicatorHamburger;
    public UILabel claimableAchievementHamburger;

    /// <summary>
    /// The badge shows the count of pending party invites; the card shows the first pending invite.
    /// </summary>
    public GameObject partyInviteBadge;
    public UILabel partyInviteBadgeText;
    public PartyInviteInfoDisplay partyInviteCard;

    public UILabel subscreenTitleLabel;
    public GameObject subscreenTitle;

    public GameObject globalNav;
    public GameObject hamburgerNav;

    public GameObject currencyHud;

    // Subscreens
    public enum SubscreenName
    {
        None,
        Home,
        Team,
        Store,
        MemberSelect,
        SuitSelect,
        MissionSelect,
        RewardsGallery,
        RewardsDisplay,
        Leaderboards,
        Website,
        EventDetail,
        Friends,
        PartyMatchMaking,
    };

    public enum Tab
    {
        Home,
        Team,
        Store,
    };

    [Serializable]
    public class TabButton
    {
        public Tab tab;
        public UIToggle button;
    }
    /// <summary>
    /// When this array is empty, ShowSubscreenTitleImp uses another mapping in which Store and Team
    /// get a titled header instead of the global nav.
    /// </summary>
    public TabButton[] tabButtons;

    [Serializable]
    public class HamburgerButton
    {
        public SceneRegistry.Scene tab;
        public UIToggle button;
    }
    /// <summary>
    /// Matched by scene in ShowHamburgerTabImp to select the toggle for the shown hamburger
    /// subscreen.
    /// </summary>
    public HamburgerButton[] hamburgerButtons;

    /// <summary>
    /// NavStack handler for the home screen. It does not keep a controller reference; each call
    /// looks up the live HomeController, so the entry stays usable when Home is gone.
    /// </summary>
    public class NavEntry : NavStack.Handler
    {
        public string Name() { return String.Format("Home"); }
        public void Show(NavStack.Situation situation)
        {
            // In the Pass situation Show does nothing.
            if (situation == NavStack.Situation.Pass)
            {
                return;
            }

            // If we are coming up from another scene entirely, be sure and clear the stack.
            if (NavStack.previous != null)
            {
                // Arriving from another scene resets the stack to a single fresh home entry.
                NavStack.Clear();
                NavStack.Push(new NavEntry(), false);
            }

            HomeController hc = FindObjectOfType<HomeController>();
            if (hc == null)
            {
                return;
            }
            // Passing Home also calls OnShowedHome and shows the global nav with the Home tab
            // selected.
            hc.StartCoroutine(hc.ShowSubscreenTitleImp(SubscreenName.Home));

            if (hc.GetCurrentTab() != null)
            {
                hc.GetCurrentTab().SetActive(true);
            }
        }
        public void Hide(NavStack.Situation situation)
        {
            HomeController hc = FindObjectOfType<HomeController>();
            if (hc == null)
            {
                return;
            }
            // GetCurrentTab falls back to shiftingContent when no tab has been shown yet.
            hc.GetCurrentTab().SetActive(false);
        }

        public void RequestPush()
        {
            NavStack.Push(this);
        }

        public bool IsPopValid()
        {
            // With no Home controller a pop is always allowed; otherwise it is refused while a
            // cinema sequencer runs or UI input is blocked.
            HomeController hc = FindObjectOfType<HomeController>();
            if (hc == null)
            {
                return true;
            }

            return hc.IsPopValid();
        }

        public void RequestPop()
        {
            // Popping the home entry removes nothing: it asks for confirmation, and OK quits the
            // app.
            PopupManager.Show(Modals.CancelOk("quit_app", () => { QuitUtility.Quit(); }));
        }
    }

    // Subscreens utilize static methods to find a live Home screen and control it.
    // These methods can be called no matter where the subscreen is called from.
    // These functions should be used primarily for navigation to the subscreen and subscreen state setting.
    public static void GotoPlanetSelect()
    {
        // Same as pressing Play on Home; from any other scene it only logs an error.
        HomeController hc = FindObjectOfType<HomeController>();
        if (hc == null)
        {
            Log.Error("Trying to go to planets from somewhere other than Home screen.");
            return;
        }

        hc.OnPlayButton();
    }

    public static void ShowSubscreenTitle(SubscreenName titleCode)
    {
        HomeController hc = FindObjectOfType<HomeController>();
        if (hc == null)
        {
            return;
        }

        // The coroutine runs on the Home controller, not on the caller, so it continues if the
        // caller is destroyed.
        hc.StartCoroutine(hc.ShowSubscreenTitleImp(titleCode));
    }

    public static void HideGlobalNavigation()
    {
        HomeController hc = FindObjectOfType<HomeController>();
        if (hc == null)
        {
            return;
        }

        // SubscreenName.None hides the global nav, hamburger nav, title and currency HUD under
        // either tab-button mapping.
        hc.StartCoroutine(hc.ShowSubscreenTitleImp(SubscreenName.None));
    }

    public static void ShowHamburgerTab(SceneRegistry.Scene target)
    {
        HomeController hc = FindObjectOfType<HomeController>();
        if (hc == null)
        {
            return;
        }

        // Does nothing when Home is not loaded.
        hc.ShowHamburgerTabImp(target);
    }

    // Start is called before the first frame update
    void Start()
    {
        Log.Debug("Home Starting!");

        // Reaching Home records in PlayerPrefs the EULA version agreed to: the data model's, where
        // OpeningSplash counts a missing or zero setting as version 1.
        PlayerPrefs.SetInt(kEULA_Agreed, Mathf.Max(1, Model.Instance.GetIntSetting(Model.Setting.eulaVersion, 0)));

        // Applies to every toggle sharing navigationToggle's group, not just navigationToggle.
        if (UIToggle.list != null && navigationToggle != null)
        {
            foreach (UIToggle toggle in UIToggle.list)
            {
                if (toggle.group != navigationToggle.group)
                {
                    continue;
                }
                toggle.optionCanBeNone = true;
            }
        }

        // shiftingContent is the first entry in tabObjects and the starting current tab, so
        // ShowTabImp can switch it off and back on like any other tab root.
        tabObjects.Add(shiftingContent);
        currentTab = shiftingContent;

        // Receivers get the same OnReady that ShowTabImp sends to a tab after it becomes active.
        shiftingContent.BroadcastMessage(kOnReady, SendMessageOptions.DontRequireReceiver);

        ShowGlobalNav(Tab.Home);

        // Removed again in OnDestroy; every profile update refreshes the badges.
        SessionManager.Instance.ProfileUpdated += OnProfileUpdate;

        // The stack is emptied before the check below, so a home entry is normally pushed right
        // after.
        NavStack.Clear();
        BackButtonWatcher.Instantiate();

        // Let the SceneTransitionManager know that Home made it.
        SceneTransitionManager.ClearHistory();

        // Always start off on the home screen when launching the app!
        HamburgerSubscreen.lastUsedSubscreen = SceneRegistry.Scene.QuestsScene;

        // Push another home entry to help with certain back-stack scenarios.
        if ((NavStack.current as NavEntry) == null)
        {
            NavStack.RequestPush(new NavEntry());
        }

        // Demand red badge (then fill adverts) shortly thereafter
        StartupManager.Instance.Callback(() =>
        { 
            // Fill in the adverts from a season if present or default datamodel setting
            StartCoroutine(FillAdverts());

            // Listen for when we get party invites
            PartyMatchMakingManager.Instance.ReceivedPartyInvite += HandleReceivedPartyInvite;
            // Accepted and declined invites share one handler, because the badge is recomputed
            // from the pending list each time.
            PartyMatchMakingManager.Instance.AcceptedPartyInvite += HandleAnsweredPartyInvite;
            PartyMatchMakingManager.Instance.DeclinedPartyInvite += HandleAnsweredPartyInvite;
            // First badge pass, before any ProfileUpdated event arrives.
            UpdateBadges(SessionManager.Instance.UserProfile);

            // Starts the home scan right away at launch; later calls are throttled by
            // secsBetweenHomeScans.
            OnShowedHome();
            return;
        });
    }

    void OnDestroy()
    {
        // Removing a handler that was never added is a no-op for C# events, so this is harmless if
        // the startup callback never ran.
        SessionManager.Instance.ProfileUpdated -= OnProfileUpdate;

        PartyMatchMakingManager.Instance.ReceivedPartyInvite -= HandleReceivedPartyInvite;
        PartyMatchMakingManager.Instance.AcceptedPartyInvite -= HandleAnsweredPartyInvite;
        PartyMatchMakingManager.Instance.DeclinedPartyInvite -= HandleAnsweredPartyInvite;

        // Each subscreen singleton still alive is destroyed with Home, along with shiftingContent
        // and every hamburger subscreen.
        if (Subscreen<StoreController>.Instance != null)
        {
            Destroy(Subscreen<StoreController>.Instance.gameObject);
        }

        if (Subscreen<CharacterSelectController>.Instance != null)
        {
            Destroy(Subscreen<CharacterSelectController>.Instance.gameObject);
        }

        if (Subscreen<ChoosePlanetController>.Instance != null)
        {
            Destroy(Subscreen<ChoosePlanetController>.Instance.gameObject);
        }

        if (Subscreen<LeaderboardController>.Instance != null)
        {
            Destroy(Subscreen<LeaderboardController>.Instance.gameObject);
        }

        if (Subscreen<RewardsController>.Instance != null)
        {
            Destroy(Subscreen<RewardsController>.Instance.gameObject);
        }

        if (Subscreen<GalleryController>.Instance != null)
        {
            Destroy(Subscreen<GalleryController>.Instance.gameObject);
        }

        if (Subscreen<EventDetailController>.Instance != null)
        {
            Destroy(Subscreen<EventDetailController>.Instance.gameObject);
        }

        if (shiftingContent != null)
        {
            Destroy(shiftingContent);
        }

        if (Subscreen<SiteController>.Instance != null)
        {
            Destroy(Subscreen<SiteController>.Instance.gameObject);
        }

        if (Subscreen<GachaRevealController>.Instance != null)
        {
            Destroy(Subscreen<GachaRevealController>.Instance.gameObject);
        }

        if (Subscreen<PartyMatchMakingController>.Instance != null)
        {
            Destroy(Subscreen<PartyMatchMakingController>.Instance.gameObject);
        }

        HamburgerSubscreen.DestroyAll();
    }

    void OnProfileUpdate(Profile profile)
    {
        UpdateBadges(profile);

        Log.Debug("Updating profile - we have {0} notifications", profile.Notifications != null ? profile.Notifications.Count : 0);
    }

    void UpdateBadges(Profile profile)
    {
        // The rewards badge shows the number of profile notifications; for example, three
        // notifications give the text "3". With none, or a null dictionary, the badge is hidden.
        Dictionary<string, Notification> notifications = profile.Notifications;
        if (notifications != null && notifications.Count > 0)
        {
            haveRewardsIndicator.SetActive(true);
            claimableRewards.text = notifications.Count.ToString();
        }
        else
        {
            haveRewardsIndicator.SetActive(false);
        }

        int totalClaimableAchievements = 0;

        if (AchievementManager.Instance != null)
        {
            // The same total feeds both the tab-bar and the hamburger achievement badges. Each
            // badge is set only when both its object and its label are assigned.
            totalClaimableAchievements = AchievementManager.Instance.GetTotalClaimables();

            if (haveAchievementIndicator != null && claimableAchievement != null)
            {
                haveAchievementIndicator.SetActive(totalClaimableAchievements > 0);
                claimableAchievement.text = totalClaimableAchievements.ToString();
            }

            if (haveAchievementIndicatorHamburger != null && claimableAchievementHamburger != null)
            {
                haveAchievementIndicatorHamburger.SetActive(totalClaimableAchievements > 0);
                claimableAchievementHamburger.text = totalClaimableAchievements.ToString();
            }
        }
        else
        {
            // Without an AchievementManager only the tab-bar indicator is hidden; the hamburger
            // indicator is left as it was.
            haveAchievementIndicator.SetActive(false);
        }
    }

    void HandleReceivedPartyInvite(PartyMatchMakingManager.PartyInviteInfo invite)
    {
        // The invite argument is not used; the badge is rebuilt from the manager's pending list.
        UpdatePartyInviteBadge();
    }

    void HandleAnsweredPartyInvite(long leaderId)
    {
        UpdatePartyInviteBadge();
    }

    void UpdatePartyInviteBadge()
    {
        // With no manager the badge is hidden and the card is left unchanged.
        if (PartyMatchMakingManager.Instance == null)
        {
            if (partyInviteBadge != null)
            {
                partyInviteBadge.SetActive(false);
            }

            return;
        }

        var invites = PartyMatchMakingManager.Instance.GetPendingPartyInvites();
        int count = invites.Count;
        Log.Debug("qqq Got {0} party invites waiting, bro!", count);
        // The invite card shows the first pending invite, to join or decline.
        if (partyInviteCard != null)
        {
            partyInviteCard.gameObject.SetActive(count > 0);
            if (count > 0)
            {
                partyInviteCard.Initialize(invites[0]);
            }
        }
        if (partyInviteBadge != null)
        {
            partyInviteBadge.SetActive(count > 0);

            // The text is set only for a non-zero count. At zero the badge is hidden, so old text
            // is never visible.
            if (count > 0 && partyInviteBadgeText != null)
            {
                partyInviteBadgeText.text = count.ToString();
            }
        }
    }

    private IEnumerator FillAdverts()
    {
        // Temporarily disable each camera when they're scaled 
        // using local viewport since they'll interfere with each other...
        Camera cam = advertScroller.camera;
        // Switched back on near the end of this coroutine, after the adverts are built and one
        // frame has passed.
        cam.enabled = false;

        // Choosing advertisments to put on the home screen
        string[] adverts;
        Season season = Season.Current;
        long now = TimeUtility.ServerTs;
        // A season's adverts win only if it is not the "default" season, the server time is inside
        // its window (StartTime <= now < EndTime), and it has a list. Otherwise the data-model
        // setting is used, and if that is null or empty, defaultAdverts is used.
        if (season.SeasonId != "default" && season.StartTime <= now && season.EndTime > now && season.Advertisements != null)
        {
            adverts = season.Advertisements.ToArray();
        }
        else
        {
            // Grab them from the datamodel
            adverts = Model.Instance.GetStringArraySetting(Model.Setting.homeAdvertisements);
        }

        if (adverts == null || adverts.Length == 0)
        {
            adverts = defaultAdverts;
        }

        // Comparing references is enough to detect the fallback, since it is the very same array
        // as defaultAdverts.
        Log.Debug("Using{1} advert list of {0}", string.Join(", ", adverts), adverts == defaultAdverts ? " default" : string.Empty);

        // Filling in the advertisments
        int i = 0;
        Transform parent = advertScroller.contents;

        // Template instances are created only once the scroller contents are active in the
        // hierarchy.
        while (!parent.gameObject.activeInHierarchy)
        {
            yield return 0;
        }

        foreach (GameObject go in advertTemplate.CreateOrInstantiateAsTemplate(adverts.Length))
        {
            // Assumes the first prefab we find in setting is the important one to replace.
            PrefabProxy[] proxies = go.GetComponentsInChildren<PrefabProxy>(true);
            if (proxies.Length > 0)
            {
                proxies[0].ChangeAsset((AssetId)string.Format("Assets/Asset Bundles/Events/{0}.prefab", adverts[i]));

                i += 1;

                // Each advert prefab finishes loading before the next one is started, so loads run
                // one at a time.
                yield return StartCoroutine(proxies[0].WaitForLoad());
            }
        }

        // Must make sure every object has at least resized one time before we take a look at what the nice from parent size should be.
        while (!parent.gameObject.activeInHierarchy)
        {
            yield return 0;
        }

        // This will shrink to fit the parent, so we need to repeat on the second time home scene is loaded too...
        if (advertFirstTime)
        {
            if (advertContainer != null)
            {
                yield return StartCoroutine(advertScroller.ResizeAndExpandToFillParent(advertContainer, advertPane.transform.parent));
            }
            else
            {
                advertScroller.SyncBounds();
            }
        }
        advertFirstTime = false;

        advertScroller.ResizeContentsForScroller(advertPane);
        advertScroller.SetPage(0);

        // Advert buttons with no target send their messages to this controller, so they can call
        // handlers here such as OnEventDetails by name.
        foreach (UIButtonMessage msg in parent.GetComponentsInChildren<UIButtonMessage>())
        {
            if (msg.target == null)
            {
                msg.target = gameObject;
            }
        }

        foreach (ScrollerLink link in parent.GetComponentsInChildren<ScrollerLink>())
        {
            // Links inside the adverts drag this scroller's camera.
            link.draggableCamera = advertScroller;
        }

        // It seems as though DX11 issues commands on the same frame as SetActive(true)?
        yield return 0;

        // make sure it is safe to re-enable the scroller camera.
        cam.enabled = true;

        // Let a frame past before we start downloading content.
        yield return 0;

        // Initialize the mission download based on current users rank
        if (CinemaManager.Instance.IsFtueCompleted())
        {
            // Missions are downloaded in the background only after the first-time tutorial is
            // finished.
            MissionLoadManager.Instance.BackgroundDownloadAllMissions();
        }

        // Schedule an advertisments refresh when it is appropriate.
        StartCoroutine(ScheduleAdvertUpdate());
    }

    private IEnumerator ScheduleAdvertUpdate()
    {
        // Choose the timer duration based upon if we are within an active season.
        Season season = Season.Current;
        long now = TimeUtility.ServerTs;
        float delay;
        // This uses the same season window as FillAdverts but ignores whether the season has
        // adverts. Inside an active season the wait is until its next boundary; outside, until the
        // next season start.
        if (season.SeasonId != "default" && season.StartTime <= now && season.EndTime > now)
        {
            delay = Season.SecondsToNext();
        }
        else
        {
            delay = Season.SecondsToNextStart();
        }

        // Wait that long, then try to update the adverts
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
            StartCoroutine(FillAdverts());
        }
    }

    private IEnumerator ShowSubscreenTitleImp(SubscreenName titleCode)
    {
        if (titleCode == SubscreenName.Home)
        {
            OnShowedHome();
        }

        Log.Debug("ShowSubscreenTitleImp {0}", titleCode);
        // With tab buttons, Home, Store and Team select their tab in the global nav and None hides
        // it. Without them, only Home shows the global nav, while RewardsDisplay and None hide it.
        // Every other case, such as Store when tabButtons is empty, falls through to the titled
        // header below.
        if (tabButtons.Length > 0)
        {
            switch (titleCode)
            {
                case SubscreenName.Home: ShowGlobalNav(Tab.Home); yield break;
                case SubscreenName.Store: ShowGlobalNav(Tab.Store); yield break;
                case SubscreenName.Team: ShowGlobalNav(Tab.Team); yield break;
                case SubscreenName.None: HideGlobalNav(); yield break;
                default: break;
            }
        }
        else
        {
            switch (titleCode)
            {
                case SubscreenName.Home: ShowGlobalNav(Tab.Home); yield break;
                case SubscreenName.RewardsDisplay: HideGlobalNav(); yield break;
                case SubscreenName.None: HideGlobalNav(); yield break;
                default: break;
            }
        }

        // Input is blocked for the frame it takes to set the header. IsPopValid refuses back
        // navigation while it is blocked.
        UICamera.StartBlockingInput();
        Log.Debug("ShowSubscreenTitle({0})", titleCode);

        // The Immersive scenes just wants their back button and name displayed.
        globalNav.SetActive(false);
        hamburgerNav.SetActive(false);

        // The currency HUD is hidden for RewardsDisplay, Friends and PartyMatchMaking, and shown
        // for every other titled subscreen.
        switch (titleCode)
        {
            case SubscreenName.RewardsDisplay:
            case SubscreenName.Friends:
            case SubscreenName.PartyMatchMaking:
                currencyHud.SetActive(false);
                break;

            default:
                currencyHud.SetActive(true);
                break;
        }

        yield return 0;

        // The translation key is the enum name passed through CamelCaseToUnderscore, with
        // "_scene_title" appended; the result is shown in upper case.
        subscreenTitleLabel.text = PerSceneSingleton<TranslateScene>.Instance.Get(titleCode.ToString().CamelCaseToUnderscore() + "_scene_title").ToUpper();
        subscreenTitle.SetActive(true);

        UICamera.StopBlockingInput();
    }

    private void ShowGlobalNav(Tab which)
    {
        Log.Debug("ShowGlobalNav");
        subscreenTitle.SetActive(false);
        hamburgerNav.SetActive(false);
        currencyHud.SetActive(true);
        globalNav.SetActive(true);

        // If no button is mapped to the tab, no toggle changes.
        TabButton button = Array.Find(tabButtons, (it) => it.tab == which);
        if (button != null)
        {
            button.button.value = true;
        }

        // The invite badge and card are refreshed whenever the global nav appears.
        UpdatePartyInviteBadge();
    }

    private void HideGlobalNav()
    {
        Log.Debug("HideGlobalNav");
        subscreenTitle.SetActive(false);
        globalNav.SetActive(false);
        hamburgerNav.SetActive(false);
        currencyHud.SetActive(false);
    }

    IEnumerator HandHoldWidgetAnim(GameObject parent)
    {
        // Get a widget on it.
        UIWidget w = parent.GetComponentInChildren<UIWidget>();
        // Ends at once if the object has no widget below it.
        if (w == null)
        {
            yield break;
        }

        // Spam refreshes until things get right.
        UIPanel panel = w.panel;
        int count = 0;
        // Marks every widget in the panel as changed and refreshes the panel once per frame, for
        // at most 30 frames. It stops early if the panel goes missing or becomes inactive.
        while (count < 30)
        {
            if (panel == null || panel.widgets == null)
            {
                break;
            }

            foreach (UIWidget child in panel.widgets)
            {
                child.MarkAsChanged();
            }
            panel.Refresh();

            yield return 0;

            if (!panel.gameObject.activeInHierarchy)
            {
                break;
            }
            ++count;
        }
    }


    #region Buttons

    public void OnHamburgerMenu()
    {
        // Acts as a toggle: from a non-hamburger entry it opens the last-used hamburger subscreen
        // (QuestsScene after Start); from a hamburger entry it goes back to Home.
        if (!HamburgerSubscreen.IsAHamburgerSubscreen(NavStack.current))
        {
            NavStack.RequestPush(HamburgerSubscreen.Alloc(HamburgerSubscreen.lastUsedSubscreen));
        }
        else
        {
            NavStack.RequestPush(new NavEntry());
        }
    }

    private void ShowHamburgerTabImp(SceneRegistry.Scene target)
    {
        subscreenTitle.SetActive(false);
        globalNav.SetActive(false);

        switch (target)
        {
            // Only the quests scene keeps the currency HUD visible in the hamburger layout.
            case SceneRegistry.Scene.QuestsScene: currencyHud.SetActive(true); break;
            default: currencyHud.SetActive(false); break;
        }

        hamburgerNav.SetActive(true);

        HamburgerButton button = Array.Find(hamburgerButtons, (it) => it.tab == target);
        if (button != null)
        {
            button.button.value = true;
        }
    }

    public bool IsPopValid()
    {
        if (CinemaManager.Instance.isAnySequencerRunning)
        {
            return false;
        }

        if (UICamera.IsBlockingInput())
        {
            return false;
        }

        return true;
    }

    void OnTeamTab()
    {
        Singleton<AnalyticsReporting>.Instance.NavigationEvent(AnalyticsReporting.NavigationScenes.TeamScene);
        NavStack.RequestPush(new CharacterSelectController.NavEntry());
    }
    void OnStoreTab()
    {
        NavStack.RequestPush(new StoreController.NavEntry());
    }
    void OnFriendsTab()
    {
        NavStack.RequestPush(new FriendsController.NavEntry());
    }
    void OnEventTab()
    {
        OnEventDetails();
    }
    void OnAscStore()
    {
        // Ugly special case.
        if (!this.currencyHud.activeSelf)
        {
            return;
        }

        NavStack.RequestPush(new StoreController.NavEntry() { tab = StoreController.Tab.Asc });
    }

    public void OnPlayButton()
    {
        Singleton<AnalyticsReporting>.Instance.NavigationEvent(AnalyticsReporting.NavigationScenes.PlanetSelect);
        NavStack.RequestPush(new ChoosePlanetController.NavEntry());
    }

    public void OnLeaderboardButton()
    {
        Singleton<AnalyticsReporting>.Instance.NavigationEvent(AnalyticsReporting.NavigationScenes.LeaderboardScene);
        NavStack.RequestPush(new LeaderboardController.NavEntry());
    }

    public void OnRewards()
    {
        // With pending notifications the rewards display opens; otherwise the gallery opens.
        Dictionary<string, Notification> notifications = SessionManager.Instance.UserProfile.Notifications;
        if (notifications != null && notifications.Count > 0)
        {
            OnRewardsDisplay();
        }
        else
        {
            OnRewardsGallery();
        }
    }
    public void OnRewardsDisplay()
    {
        NavStack.RequestPush(new RewardsController.NavEntry());
    }
    public void OnRewardsGallery()
    {
        Singleton<AnalyticsReporting>.Instance.NavigationEvent(AnalyticsReporting.NavigationScenes.RewardsScene);
        NavStack.RequestPush(new GalleryController.NavEntry());
    }

    void OnGlueBackButton()
    {
        // Goes through the NavStack, so from the home entry this leads to the quit confirmation.
        NavStack.RequestPop();
    }

    void OnEventDetails()
    {
        Singleton<AnalyticsReporting>.Instance.NavigationEvent(AnalyticsReporting.NavigationScenes.EventSubscreen);
        NavStack.RequestPush(new EventDetailController.NavEntry());
    }

    IEnumerator OnTestDialogs()
    {
        int loading = 0;
        int ret= 0;
        PopupManager.Show(ImagePopupController.One(
            "Frog Blast the Vent Core",
            "There was a problem pushing up the daisies.",
            "OK",
            new UISpriteProxy.SpriteId()
            {
                assetName = (AssetId)"Assets/Asset Bundles/Blurb Images/Blurb Atlas.prefab",
                spriteName = "badge_eventbonus",
            },
            () => { ret = 1; }));

        // Polls every frame until the popup's callback sets ret.
        while (ret == 0)
        {
            yield return 0;
        }

        Log.Debug("Image dialog returned {0}", ret);

        if (loading != 0)
        {
            LoadingPopupManager.Hide(loading);
        }
    }


    #endregion

    #region Transitions

    /// <summary>
    /// Seconds between the Begin and End transition broadcasts; zero or less skips the wait. The
    /// WaitForSeconds is built on first use, so later changes to this value do not affect it.
    /// </summary>
    public float transitionDelay = 0.3f;
    /// <summary>
    /// Every tab root seen so far. At the end of a transition only the new tab stays active.
    /// </summary>
    List<GameObject> tabObjects = new List<GameObject>();
    /// <summary>
    /// Backgrounds keyed by the tab object's GetHashCode and filled through AddBackground. Only the
    /// background of the current tab is active.
    /// </summary>
    Dictionary<int, GameObject> backgrounds = new Dictionary<int, GameObject>();

    GameObject currentTab;
    WaitForSeconds transitionDelayTimer;
    /// <summary>
    /// Outgoing roots of the transition in progress, used to keep them out of the incoming set. It
    /// is cleared once the End messages are sent.
    /// </summary>
    GameObject[] transitionRoots;

    GameObject GetCurrentTab()
    {
        GameObject current = currentTab;
        if (current == null)
        {
            current = shiftingContent;
        }

        return current;
    }

    void ShowTab(GameObject newParent)
    {
        StartCoroutine(ShowTabImp(newParent));
    }

    IEnumerator ShowTabImp(GameObject newParent)
    {
        UICamera.StartBlockingInput();

        // Time.timeScale is restored at the end, undoing any change made by transition receivers.
        float saveTimeScale = Time.timeScale;

        GameObject oldParent = GetCurrentTab();
        oldParent.BroadcastMessage(kOnWillHide, SendMessageOptions.DontRequireReceiver);

        // This (new) root of the transition ourself.
        currentTab = newParent;
        transitionRoots = GetTransitionRoots(false);
        foreach (GameObject go in transitionRoots)
        {
            go.BroadcastMessage("OnPrepareTransitionOut", SceneTransitionManager.Type.Push, SendMessageOptions.DontRequireReceiver);
        }

        foreach (GameObject go in transitionRoots)
        {
            go.BroadcastMessage("OnBeginTransitionOut", SendMessageOptions.DontRequireReceiver);
        }

        // switch backgrounds
        int hash = newParent.GetHashCode();
        // Entries whose background was destroyed are dropped, then only the new tab's background
        // is left active.
        backgrounds.RemoveIf((it) => it.Value == null);
        foreach (var it in backgrounds)
        {
            it.Value.SetActive(it.Key == hash);
        }
        GameObject background = null;
        backgrounds.TryGetValue(hash, out background);

        // if this is not a preinstantiated object, add it to the list.
        if (!tabObjects.Contains(newParent))
        {
            tabObjects.Add(newParent);
        }

        newParent.SetActive(true);

        Transform[] pieces = newParent.transform.GetAllChildrenRecursively();
        // Ten passes update the anchors of every widget below the new tab, then every panel is
        // refreshed, all before the incoming transition messages are sent.
        for (int i = 0; i < 10; ++i)
        {
            foreach (Transform t in pieces)
            {
                UIWidget w = t.GetComponent<UIWidget>();
                if (w != null)
                {
                    w.UpdateAnchors();
                }
            }
        }
        foreach (UIPanel panel in newParent.GetComponentsInChildren<UIPanel>())
        {
            panel.Refresh();
        }

        GameObject[] newTransitionRoots = GetTransitionRoots(true);
        foreach (GameObject go in newTransitionRoots)
        {
            go.BroadcastMessage("OnPrepareTransitionIn", SceneTransitionManager.Type.Push, SendMessageOptions.DontRequireReceiver);
        }

        foreach (GameObject go in newTransitionRoots)
        {
            go.BroadcastMessage("OnBeginTransitionIn", SendMessageOptions.DontRequireReceiver);
        }

        if (transitionDelay > 0f)
        {
            if (transitionDelayTimer == null)
            {
                transitionDelayTimer = new WaitForSeconds(transitionDelay);
            }

            yield return transitionDelayTimer;
        }

        // Outgoing roots get OnEndTransitionOut before incoming roots get OnEndTransitionIn, and
        // both only after the delay.
        foreach (GameObject go in transitionRoots)
        {
            go.BroadcastMessage("OnEndTransitionOut", SendMessageOptions.DontRequireReceiver);
        }

        foreach (GameObject go in newTransitionRoots)
        {
            go.BroadcastMessage("OnEndTransitionIn", SendMessageOptions.DontRequireReceiver);
        }

        transitionRoots = null;

        foreach (GameObject parent in tabObjects)
        {
            parent.SetActive(parent == newParent);
        }
        newParent.BroadcastMessage(kOnReady, SendMessageOptions.DontRequireReceiver);

        Time.timeScale = saveTimeScale;
        UICamera.StopBlockingInput();
    }

    void AddBackground(GameObject newParent, GameObject background)
    {
        backgrounds[newParent.GetHashCode()] = background;
    }

    // Broadcast happens recursively through children, so this is just finding roots.
    GameObject[] GetTransitionRoots(bool forTransitionIn)
    {
        // Every scene controller's object is a candidate except Home itself. Removing an object
        // that is not in the list leaves it unchanged.
        List<GameObject> roots = new List<GameObject>(Array.ConvertAll(FindObjectsOfType<SceneControllerBase>(), it => it.gameObject));

        // Always "in" if not this
        roots.Remove(gameObject);

        if (forTransitionIn)
        {
            if (currentTab != null && !roots.Contains(currentTab))
            {
                roots.Add(currentTab);
            }
        }
        else
        {
            roots.Remove(currentTab);
        }

        // Exempt any scene controllers that do not wish automatic transitions.
        roots.RemoveAll((it) => {
            SceneControllerBase controller = it.GetComponent<SceneControllerBase>();
            if (controller != null && !controller.DestroyDuringTransition())
            {
                return true;
            }

            return false;
        });

        // Skip any scene roots that are already broadcasting transition.
        if (forTransitionIn && transitionRoots != null)
        {
            // A root already in the outgoing set is not sent incoming messages. For example, with
            // scene controllers A and B and new tab T, the outgoing set is [A, B] and the incoming
            // set is [A, B, T] minus [A, B], which is [T].
            roots.RemoveAll((a) => Array.FindIndex(transitionRoots, (b) => a == b) >= 0);
        }

        Log.Debug("Transition roots for transition {0} are {1}", forTransitionIn ? "in" : "out", string.Join(", ", roots.ConvertAll((it) => it.name).ToArray()));
        return roots.ToArray();
    }

    #endregion

    #region Scanning the home screen...

    /// <summary>
    /// The login-bonus check in ScanHomeStuff runs only once this cinema section is completed.
    /// </summary>
    public string lastTutorialSectionId = "section_ftue_05";

    /// <summary>
    /// Starting at float.MinValue means the first call always passes the throttle check.
    /// </summary>
    private float lastScan = float.MinValue;
    public float secsBetweenHomeScans = 10.0f;

    /// <summary>
    /// Not null while a scan is running, which stops a second scan from starting; ScanHomeStuff
    /// clears it when it finishes.
    /// </summary>
    Coroutine scanningStuff = null;

    // If we are not already scanning for sequence opportunities, make it so.
    // If we just played/showed, don't bother...
    void OnShowedHome()
    {
        if (scanningStuff != null)
        {
            return;
        }

        // The throttle counts from the start of the previous scan. For example, with a 10-second
        // gap and a scan at 5 s, a call at 12 s is skipped and a call at 16 s starts a new scan.
        if (Time.time - lastScan < secsBetweenHomeScans)
        {
            return;
        }

        lastScan = Time.time;
        scanningStuff = StartCoroutine(ScanHomeStuff());
    }

    IEnumerator ScanHomeStuff()
    {
        Log.Debug("[Scan] Scanning for Home presentation items");

        // Play the intro movie if more or less new
        if (Model.Instance.CheckActionTaken(Model.Setting.introMovieVersion))
        {
            // The intro movie plays when CheckActionTaken reports true for introMovieVersion;
            // PlayAppIntro marks it only if playback succeeds.
            yield return StartCoroutine(PlayAppIntro());
        }

        // Wait until the home screen is up before playing tutorial or whatnot
        while (!shiftingContent.activeSelf)
        {
            yield return 0;
        }

        // After the tutorial is over, start checking for daily or achievement bonuses.
        if (CinemaManager.Instance.IsSectionCompleted(lastTutorialSectionId))
        {
            // The scan waits for the login bonus check to finish before it moves on.
            yield return StartCoroutine(LoginBonusController.CheckForBonus().WaitForCompletion());
        }
        else
        {
            Log.Debug("[Scan] sequence still running");
        }

        // We still might not be on the home screen, so wait for it again.
        while (!shiftingContent.activeSelf)
        {
            yield return 0;
        }

        Log.Debug("[Scan] Scanning for Home presentation is complete");
        scanningStuff = null;
        yield return 0;
    }

    public IEnumerator PlayAppIntro()
    {
        Future<bool> future = PresentVideo.Present("appIntro");
        // On success the done callback marks the intro version and reports the movie start. On
        // error it only logs, so the movie stays unmarked and can be offered again on a later
        // scan.
        future.SetDoneProc((promise) =>
        {
            if (promise.isError) 
            {
                Log.Error("movie error {0}", promise.error.ToString());
            }
            else
            {
                Model.Instance.MarkActionTaken(Model.Setting.introMovieVersion);

                // Let analytics know when starting the movie.
                Singleton<AnalyticsReporting>.Instance.MovieStartEvent();
            }
        });

        // Polls until the future is done, then also waits on WaitForCompletion. The end event is
        // sent only when no error occurred.
        while (!future.isDone)
        {
            yield return 0;
        }

        yield return future.WaitForCompletion();

        if (!future.isError)
        {
            // Let analytics know when the user has completed the movie.
            Singleton<AnalyticsReporting>.Instance.MovieEndEvent();
        }

        yield return 0;
    }

    #endregion
}
