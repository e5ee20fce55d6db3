/*
 * Builds the horizontally paged planet selection list for the current season: the mission unlock
 * table is flattened into one entry per planet plus a boss entry per mastery level, and rows are
 * built on demand through the RowPool data source. Start waits, in order, for the scroller layout,
 * the row pool, login and the player's mission progress before creating the entry list and
 * starting Reset. Reset is a looping coroutine that rebuilds the list, jumps the scroller to the
 * first planet the player has not beaten, then sleeps until the next season and repeats; HardReset
 * restarts it whenever the screen is enabled or the data model changes. Where server progress is
 * missing or stale, RowForIndex fabricates it from the player's mastery level.
 */
using System.Collections;
using System.Collections.Generic;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using UnityEngine;

public class ChoosePlanetController : MySubscreen<ChoosePlanetController>, RowPool.DataSource
{
    public Transform[] slots;
    public RowPool rows;
    public UIWidget pane;

    /// <summary>
    /// Pixel width of each row is pane width divided by this, e.g. a 900 wide pane with 3 per
    /// screen gives 300.
    /// </summary>
    public int itemsPerScreen = 3;
    /// <summary>
    /// Placeholder rows past the real entries repeat in groups of this size, with the last of each
    /// group drawn as a boss.
    /// </summary>
    public int defaultBossEach = 3;

    /// <summary>
    /// How many mastery levels above the player's own ParseDatamodel still lists.
    /// </summary>
    public int maxExtraLevels = 0;
    /// <summary>
    /// Maximum number of placeholder groups appended after the real entries.
    /// </summary>
    public int maxExtraBosses = 4;

    int playerMastery = 5;
    int itemSize;

    /// <summary>
    /// Stays null until Start has waited for the player's progress; RowForIndex returns no row and
    /// Reset waits while it is null.
    /// </summary>
    List<Entry> list;
    Dictionary<string, MissionProgress> playerProgress;
    /// <summary>
    /// Handle to the running Reset loop, kept so HardReset can stop it before starting another.
    /// </summary>
    Coroutine resetRoutine;

    public class NavEntry : BaseNavEntry
    {
        public NavEntry()
        {
            myScene = SceneRegistry.Scene.PlanetSelect;
        }
    }

    public virtual IEnumerator Start()
    {
        var scrollerCam = rows.scroller.camera;
        // The scroller camera stays off until Reset has jumped to the right page, so the first
        // layout is not drawn.
        scrollerCam.enabled = false;

        itemSize = pane.width/itemsPerScreen;
        yield return StartCoroutine(rows.scroller.ResizeAndExpandToFillParent(pane, pane.transform.parent.parent));
        rows.scroller.pageAt = itemSize;

        while(!rows.isReady)
        {
            yield return 0;
        }

        //Need to know our profile
        var loggedIn = false;
        // The flag is set from the startup callback and polled each frame, turning the callback
        // into a wait.
        StartupManager.Instance.Callback(()=>
            {
                loggedIn = true;
            });
        while(!loggedIn)
        {
            yield return 0;
        }

        if(SessionManager.Instance.UserProfile.MissionProgress == null)
        {
            Log.Debug("Waiting on MissionProgress info for local player");
            while(SessionManager.Instance.UserProfile.MissionProgress == null)
            {
                yield return 0;
            }
        }

        list = new List<Entry>();
        HardReset();
    }

    void HardReset()
    {
        Log.Debug("HardReset()");
        // Only one Reset loop may run; without stopping the old one, each enable or model update
        // would add another loop.
        if(resetRoutine != null)
        {
            StopCoroutine(resetRoutine);
        }
        resetRoutine = StartCoroutine(Reset());
    }

    IEnumerator Reset()
    {
        var scrollerCam = rows.scroller.camera;
        scrollerCam.enabled = false;

        // OnEnable can call HardReset before Start has created the list, so the loop waits for it.
        while(list == null)
        {
            yield return 0;
        }

        while(true)
        {
            scrollerCam.enabled = false;

            list.Clear();
            // Reloads progress and mastery first, because ParseDatamodel and the scan below both
            // depend on playerMastery.
            HandleProfileUpdated(SessionManager.Instance.UserProfile);

            ParseDatamodel();

            rows.Refresh();

            var dbMissions = Model.Instance.MissionUnlocks;

            var firstUnbeatenIdx = 0;
            // Finds the page to open on: entries below the player's mastery count as beaten, and
            // the scan stops at the first entry with no progress or too few wins. Example with
            // mastery 5: entries at levels 4, 4, 5 (won), 5 (no progress) give index 3.
            for(var i = 0; i < list.Count; ++i)
            {
                var e = list[i];
                var mission = dbMissions[e.row];
                if(mission.MasteryLevel < playerMastery)
                {
                    firstUnbeatenIdx = i + 1;
                    continue;
                }
                var planet = PlanetIdFor(e);
                MissionProgress status;
                if(!playerProgress.TryGetValue(planet, out status))
                {
                    //We haven't played this one yet
                    firstUnbeatenIdx = i;
                    break;
                }
                if(status.PlayerWins < status.WinsRequired)
                {
                    //Player hasn't completed this at the required level
                    firstUnbeatenIdx = i;
                    break;
                }

                firstUnbeatenIdx = i + 1;
            }
            rows.scroller.SetPage(firstUnbeatenIdx);

            //Make sure scroller has jumped to new level before enabling her
            scrollerCam.enabled = true;
            // After showing the list, sleeps until the next season starts and then rebuilds it for
            // that season.
            yield return new WaitForSeconds(Season.SecondsToNext());
        }
    }

    void OnEnable()
    {
        HardReset();
        SessionManager.Instance.DatamodedUpdated += DBUpdated;
        SessionManager.Instance.ProfileUpdated += HandleProfileUpdated;
        HomeController.ShowSubscreenTitle(HomeController.SubscreenName.MissionSelect);
        RateUsController.ShowRateUsPopup();
    }
    public override void OnDestroy()
    {
        SessionManager.Instance.DatamodedUpdated -= DBUpdated;
        SessionManager.Instance.ProfileUpdated -= HandleProfileUpdated;
        base.OnDestroy();
    }
    /// <summary>
    /// Handlers are detached here and again in OnDestroy; removing a handler that is not attached
    /// leaves a C# event unchanged.
    /// </summary>
    void OnDisable()
    {
        SessionManager.Instance.DatamodedUpdated -= DBUpdated;
        SessionManager.Instance.ProfileUpdated -= HandleProfileUpdated;
    }

    void DBUpdated(Model model)
    {
        HardReset();
    }
    void HandleProfileUpdated(TaltaDor.Profile.Profile profile)
    {
        // A profile without mission progress is ignored, keeping the last known progress and
        // mastery.
        if(profile.MissionProgress == null)
        {
            return;
        }
        playerProgress = profile.MissionProgress;

        playerMastery = profile.MissionMasteryLevel;
        Log.Debug("Player mastery is {0}", playerMastery);

        rows.Refresh();
    }

    /// <summary>
    /// Appends entries for current-season rows in table order, stopping at the first row whose
    /// mastery is above the player's plus maxExtraLevels. Each planet gets an entry whose offset is
    /// its index in PlanetIds, or -1 when it is the boss planet; a separate boss entry follows
    /// unless the boss planet is already listed in this row or a later row of the same mastery.
    /// </summary>
    void ParseDatamodel()
    {
        var dbModel = Model.Instance;
        var dbMissions = dbModel.MissionUnlocks;
        var currentSeasonId = Season.Current.SeasonId;

        var lastMastery = 0;
        short startFrom = 0;
        // When entries already exist, parsing starts again from the row of the last entry.
        if(list.Count > 0)
        {
            startFrom = list[list.Count-1].row;
        }

        for(short i = startFrom; i < dbMissions.Count; ++i)
        {
            var mission = dbMissions[i];
            if(mission.SeasonId != currentSeasonId)
            {
                //Server should be filtering out old stuff
                continue;
            }
            lastMastery = mission.MasteryLevel;
            if(lastMastery  > playerMastery + maxExtraLevels)
            {
                //All done
                break;
            }
            short sub = 0;
            foreach(var planet in mission.PlanetIds)
            {
                list.Add(new Entry { row = i, offset = mission.PlanetIds[sub] == mission.BossPlanetId ? (short)-1 : sub });
                ++sub;
            }

            //Append one to represent the end-of-mastery boss
            var bossPlanet = mission.BossPlanetId;
            var bossRepeat = false;
            // Starts at the current row itself, so a boss that is also one of this row's planets
            // is caught as well.
            for(var j = i; j < dbMissions.Count; ++j)
            {
                var check = dbMissions[j];
                if(check.MasteryLevel != lastMastery)
                {
                    //Past all the normals
                    break;
                }
                if(check.PlanetIds.Contains(bossPlanet))
                {
                    //The boss is randomly also a normal, don't make a dupe entry
                    bossRepeat = true;
                    break;
                }
            }
            if(bossRepeat)
            {
                continue;
            }
            list.Add(new Entry { row = i, offset = -1 });
        }
    }

    /// <summary>
    /// Offset -1 selects the row's boss planet; any other offset indexes the row's PlanetIds.
    /// </summary>
    string PlanetIdFor(Entry e)
    {
        var dbMissions = Model.Instance.MissionUnlocks;
        return e.offset == -1 ? dbMissions[e.row].BossPlanetId : dbMissions[e.row].PlanetIds[e.offset];
    }

    enum RowType
    {
        Normal,
        Boss,
        NormalLocked,
        BossLocked,
    }
    /// <summary>
    /// row indexes Model.Instance.MissionUnlocks and offset indexes that row's PlanetIds, with -1
    /// meaning its boss planet.
    /// </summary>
    struct Entry
    {
        public short row;
        public short offset;
    }

    #region RowPool.DataSource

    /// <summary>
    /// Builds the row widget for a list index, from server progress when it matches the row's
    /// mastery level and season, otherwise from progress faked from the player's mastery; indexes
    /// past the list become locked placeholders. Returns null when the list or model is not ready
    /// or the index is past the last placeholder group.
    /// </summary>
    public UIWidget RowForIndex(int index, RowPool caller)
    {
        if(list == null)
        {
            return null;
        }

        var model = Model.Instance;
        if(model == null)
        {
            return null;
        }

        var dbMissions = model.MissionUnlocks;

        var e = new Entry();

        MissionProgress mInfo;
        if(index < list.Count)
        {
            e = list[index];
            var planetId = PlanetIdFor(e);
            var dbMission = dbMissions[e.row];

            mInfo = null;
            if(playerProgress.TryGetValue(planetId, out mInfo))
            {
                if (mInfo.MasteryLevel != dbMission.MasteryLevel || mInfo.SeasonId != dbMission.SeasonId)
                {
                    //Old info: discard
                    mInfo = null;
                }
            }
            if(mInfo == null)
            {
                //Fake it
                mInfo = new MissionProgress
                {
                    PlanetId = planetId,
                    IsBossPlanet = planetId == dbMission.BossPlanetId,
                    EpMultiplier = dbMission.EpMultiplier,
                    MasteryLevel = dbMission.MasteryLevel,
                    WinsRequired = dbMission.WinsRequired,
                    PlayerWins = playerMastery > dbMission.MasteryLevel ? dbMission.WinsRequired : 0,
                    Locked = playerMastery < dbMission.MasteryLevel
                };
                // A boss at the player's own level is unlocked only if every earlier same-level
                // entry has progress with enough wins; the walk goes back until the level changes,
                // and locks the boss at the first failure.
                if(playerMastery == dbMission.MasteryLevel && mInfo.IsBossPlanet)
                {
                    //We might have the neccessary non-boss info, and lto fake a boss-complete indicator, 
                    //search for previous planets
                    for(var i = index - 1; i >= 0; --i)
                    {
                        var prev = list[i];
                        var prevMission = dbMissions[prev.row];
                        if(prevMission.MasteryLevel != playerMastery)
                        {
                            //Different level, stop
                            break;
                        }
                        var prevPlanetId = PlanetIdFor(prev);

                        MissionProgress pInfo;
                        if(!playerProgress.TryGetValue(prevPlanetId, out pInfo))
                        {
                            //We ran into a planet we haven't played, we're done faking boss progress
                            mInfo.Locked = true;
                            break;
                        }
                        if(pInfo.PlayerWins < pInfo.WinsRequired)
                        {
                            //We ran into a planet we haven't won enough, we're done faking boss progress
                            mInfo.Locked = true;
                            break;
                        }
                    }
                    Log.Debug("Entry {0} - {1} is boss with faked progress {2}", index, planetId, mInfo.Locked ? "locked" : "available");
                }
                else
                {
                    Log.Debug("Entry {0} - {1} is faked progress", index, planetId);
                }
            }
            else
            {
                Log.Debug("Entry {0} - {1} has server progress", index, planetId);
            }
        }
        else
        {   //Non-data, time to fake it
            // Placeholder numbering: with defaultBossEach 3, offsets 0 and 1 are normal and 2 is a
            // boss; offset 12 gives repeat 4, which equals maxExtraBosses 4 and ends the list.
            var offsetIndex = index-list.Count;
            var repeat = offsetIndex / defaultBossEach;
            if(repeat >= maxExtraBosses)
            {
                //Out of range
                return null;
            }
            mInfo = new MissionProgress
            {
                Locked = true,
                IsBossPlanet = offsetIndex % defaultBossEach == defaultBossEach-1
            };
        }

        var type = RowType.Normal;
        if(mInfo.Locked)
        {
            type = mInfo.IsBossPlanet ? RowType.BossLocked : RowType.NormalLocked;
        }
        else
        {
            type = mInfo.IsBossPlanet ? RowType.Boss : RowType.Normal;
        }

        var scene = PerSceneSingleton<TranslateScene>.Instance;

        // The row template is picked by RowType's integer value, so the enum order has to match
        // the template types the pool was set up with.
        var newRow = caller.InstanceForType((int)type);
        newRow.width = itemSize;

        var display = newRow.FindComponent<PlanetInfoDisplay>();
        if(display != null)
        {
            display.SetMission(mInfo);
            var buttonCtrl = newRow.FindComponent<ButtonController>();
            if (mInfo.Locked)
            {
                string locked;
                // Players below the row's mastery get the generic mastery message; otherwise the
                // text comes from a per-planet key built from the planet id.
                if (playerMastery < mInfo.MasteryLevel)
                {
                    locked = string.Format(scene.Get("planet_locked_mastery"), playerMastery);
                }
                else
                {
                    locked = string.Format(scene.Get(string.Format("planet_{0}_unlock", mInfo.PlanetId)),
                                           playerMastery);
                }

                display.SetLocked(locked);
            }

            if(buttonCtrl != null)
            {
                // The button calls OnChoosePlanet on this object by name and finds the planet
                // through the ReferenceKey added to the button object.
                buttonCtrl.target = gameObject;
                buttonCtrl.functionName = "OnChoosePlanet";

                var planetKey = buttonCtrl.gameObject.AddMissingComponent<ReferenceKey>();
                planetKey.key = PlanetIdFor(e);
            }
        }

        return newRow;
    }

    void OnChoosePlanet(GameObject sender)
    {
        // The planet id is read from the sender's ReferenceKey inside the callback; a created
        // party pushes the matchmaking screen, a failure only logs an error.
        BattleEnergyChoice.ShowingNotEnoughPopup(1, () =>
           {
               var planetKey = sender.GetComponent<ReferenceKey>();
               Log.Debug("User selected planet {0}", planetKey.key);

               PartyMatchMakingManager.Instance.CreateParty(planetKey.key, () =>
                   {
                       NavStack.RequestPush(new PartyMatchMakingController.NavEntry());
                   }, () =>
                   {
                       Log.Error("Failed to create party.");
                   });
               RateUsController.SetRateUsPlayCount();
           }, null);
    }
    #endregion
}
