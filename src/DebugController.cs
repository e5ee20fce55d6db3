/*
 * Debug menu controller that turns the current mode into a list of menu entries and runs whichever
 * entry is chosen. BuildTaskList dispatches on the mode field; the GoTo methods and
 * ShowCharacterMenu change that field and call RebuildList, so moving between lists is only a
 * matter of setting mode. An entry runs either proc with no argument or altProc with its altParam,
 * which carries a region URL, mission key, language index, character id or level count. Most
 * actions send a debug request to the lobby server without waiting for a reply, while others flip
 * static flags or player preferences.
 */
using System;
using System.Collections.Generic;
using TaltaDor;
using TaltaDor.Debug;
using TaltaDor.DataModel;
using System.Linq;
using UnityEngine;
using LCD;
using LCD.User;

public class DebugController : DebugBaseController
{
    /// <summary>
    /// Chooses which list BuildTaskList builds; only the GoTo methods and ShowCharacterMenu assign
    /// it, and it starts at Main as the enum default.
    /// </summary>
    enum Mode
    {
        Main,
        MissionList,
        CharacterList,
        CharacterMenu,
        LanguageList,
        ServerList,
    }

    struct LangSpec
    {
        public SystemLanguage sysLang;
        public string langKey;
        public string title;
        public string description;
    }



    Mode mode;
    string key;
    /// <summary>
    /// ListLanguages stores each entry's array index as altParam and ChangeLanguage reads it back,
    /// so both rely on the same order. The entry with SystemLanguage.Unknown is the one that turns
    /// on the made-up tester language.
    /// </summary>
    LangSpec[] langSpecs = new LangSpec[]
    {
        new LangSpec(){ sysLang = SystemLanguage.English,    langKey="L_enUS", title="English",           description="American English"  },
        new LangSpec(){ sysLang = SystemLanguage.German,     langKey="L_deDE", title="German",            description="German"            },
        new LangSpec(){ sysLang = SystemLanguage.French,     langKey="L_frFR", title="French",            description="French"            },
        new LangSpec(){ sysLang = SystemLanguage.Spanish,    langKey="L_esES", title="Spanish",           description="Spanish"           },
        new LangSpec(){ sysLang = SystemLanguage.Italian,    langKey="L_itIT", title="Italian",           description="Italian"           },
        new LangSpec(){ sysLang = SystemLanguage.Portuguese, langKey="L_ptBR", title="Portuguese",        description="Brazilian Portuguese"},
        new LangSpec(){ sysLang = SystemLanguage.Chinese,    langKey="L_zhCN", title="Chinese",           description="Simplified Chinese"},
        new LangSpec(){ sysLang = SystemLanguage.Japanese,   langKey="L_jaJP", title="Japanese",          description="Japanese"          },
        new LangSpec(){ sysLang = SystemLanguage.Korean,     langKey="L_koKR", title="Korean",            description="Korean"            },
        new LangSpec(){ sysLang = SystemLanguage.Unknown,    langKey="L_laNZ", title="Tester Language",   description="+++++++++++++++"   },
    };

    /// <summary>
    /// Character id set by ShowCharacterMenu and read by the per-character entries; it is null
    /// until a character has been picked.
    /// </summary>
    string selectedCharacter;

    #region build main list
    /// <summary>
    /// An unrecognized mode falls back to the main list, the same as Mode.Main.
    /// </summary>
    protected override Entry[] BuildTaskList()
    {
        switch (mode)
        {
            case Mode.Main:
                return TopLevelTaskList();
            case Mode.MissionList:
                return ListMissions();
            case Mode.CharacterList:
                return ListCharacters();
            case Mode.CharacterMenu:
                return CharacterMenuList();
            case Mode.LanguageList:
                return ListLanguages();
            case Mode.ServerList:
                return ListServers();
            default:
                return TopLevelTaskList();
        }
    }

    /// <summary>
    /// A new array is built on every call; each proc is a parameterless action, and several
    /// subtitles restate amounts that are hard-coded in the actions below.
    /// </summary>
    Entry[] TopLevelTaskList()
    {
        return new Entry[]
        {
            new Entry() { title="BE replenish",        subtitle="Add 3 battle energy",            proc=ReplenishBE   },
            new Entry() { title="BE Refill replenish", subtitle="Add 5 battle energy refills",    proc=ReplenishBERefill },
            new Entry() { title="iso8 replenish",      subtitle="Add 100 iso8",                   proc=ReplenishISO  },
            new Entry() { title="Low Ram Simulate",    subtitle="Sends message to clear caches where possible", proc=SimulateLowRam },
            new Entry() { title="Reset Account",       subtitle="Requires App Restart",           proc=ResetAccount  },
            new Entry() { title="Increase Mission Mastery",       subtitle="Unlocks next mission mastery level",           proc=AddMissionMastryLevel  },
            new Entry() { title="Play Last Mission",   subtitle="Doesn't check if you've played one.",proc=PlayLastMission },
            new Entry() { title="Select Mission",      subtitle="Shows all missions",             proc=GoToListMissions  },
            new Entry() { title="Character List",      subtitle="Edit playable characters for this account",  proc=GoToListCharacters },
            new Entry() { title="Language List",       subtitle="Switch localization language",   proc=GoToListLanguages },
            new Entry() { title="Toggle Latency Masking",       subtitle="Predictive motion for local player",           proc=ToggleLatencyMasking  },
            new Entry() { title="Toggle Skill Aim",    subtitle="Cycle between Options D, E and F", proc=ToggleSkillAimBehavior },
            new Entry() { title="Version Info",        subtitle="Shows versions, build hash, etc.", proc=ToggleBuildInformation },
            new Entry() { title="Toggle UDP",          subtitle="Takes effect on next game start",proc=ToggleUdp  },
            new Entry() { title="Toggle Pooling",      subtitle="Toggle pooling for entities", proc=ToggleEntityPooling   },
            new Entry() { title="Toggle Music Mode",   subtitle="Music or ambience?",             proc=ToggleMusicMode },
            new Entry() { title="Reset Tutorials",     subtitle="Wipe all data and restart",      proc=ResetCinematics },
            new Entry() { title="Toggle Tutorials",    subtitle="Enable/disable all tutorials",   proc=ToggleCinematics },
            new Entry() { title="Toggle Player AutoAttack Vis",subtitle="Debug tool showing player attack volumes", proc=TogglePlayerAutoAttackVolumes },
            new Entry() { title="Show Trigger Volumes",subtitle="Debug tool showing trigger volumes", proc=ShowTriggerVolumes },
            new Entry() { title="Claim Cheevo",        subtitle="Add 1 character to team",        proc=ClaimCheevo },
            new Entry() { title="LCD Friend Invite",        subtitle="Invite external user to play",        proc=this.LCDFriendInvite },
            new Entry() { title="LCD Link Account",    subtitle="Link one account across two devices", proc=LCDLinkAccount },
            new Entry() { title="LCD Load Account",    subtitle="Link one account across two devices", proc=LCDLoadAccount },
            new Entry() { title="Select Region",   subtitle="Select from available regions",                  proc=GoToListServers },
            new Entry() { title="Next Login Bonus",   subtitle="Cheat your way to fabulous prizes",            proc=NextLoginBonus },
        };
    }

    /// <summary>
    /// The request is sent without waiting for an answer and the menu closes straight away, so the
    /// status text is only briefly visible.
    /// </summary>
    void NextLoginBonus()
    {
        ShowStatus("Requesting next login bonus from server");
        var msg = new TaltaDor.Debug.ResetLoginBonusTimeRequest();
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
        Close();
    }
    /// <summary>
    /// Sends a message to the server to add BE to the players account
    /// </summary>
    void ReplenishBE()
    {
        ShowStatus("Sending BE replenish request");
        var msg = new TaltaDor.Debug.CurrencyCreditRequest();
        msg.CurrencyId = "BE";
        // Three matches the "Add 3 battle energy" subtitle in the main list, so the two must
        // change together.
        msg.Amount = 3;
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
    }

    /// <summary>
    /// Sends a message to the server to add BE Refills to the players account
    /// </summary>
    void ReplenishBERefill()
    {
        ShowStatus("Sending BE Refill replenish request");
        // This uses a different request type from ReplenishBE, though it carries the same currency
        // id "BE".
        var msg = new TaltaDor.Debug.CurrencyCreditRefillRequest();
        msg.CurrencyId = "BE";
        msg.Amount = 5;
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
    }

    /// <summary>
    /// Sends a message to the server to add ISO to the players account
    /// </summary>
    void ReplenishISO()
    {
        ShowStatus("Sending ISO replenish request");
        var msg = new TaltaDor.Debug.CurrencyCreditRequest();
        msg.CurrencyId = "iso8";
        // 100 matches the "Add 100 iso8" subtitle in the main list.
        msg.Amount = 100;
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
    }

    void ResetAccount()
    {
        ShowStatus("Resetting user account");
        // The menu closes before the reset request is sent.
        Close();
        var msg = new TaltaDor.Debug.ForceResetAccount();
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
    }

    void PlayLastMission()
    {
        Close();
        // The popup is shown with a zero value and empty text and is hidden, by the id Show
        // returned, as soon as PushToScene returns.
        var id = LoadingPopupManager.Show(0, string.Empty);
        SceneHelper.PushToScene(SceneRegistry.Scene.CoreGameScene);
        LoadingPopupManager.Hide(id);
    }

    void ToggleLatencyMasking()
    {
        // This is a static flag, and the status prints its new value as True or False.
        EntityManager.useLatencyMasking = !EntityManager.useLatencyMasking;
        ShowStatus("Latency masking: {0}", EntityManager.useLatencyMasking);
    }

    void ToggleUdp()
    {
        UdpServerConnection.debugUseUdp = !UdpServerConnection.debugUseUdp;
        ShowStatus("Use Udp: {0}", UdpServerConnection.debugUseUdp);
    }

    void ToggleEntityPooling()
    {
       EntityPoolManager.usePooling = ! EntityPoolManager.usePooling;
       ShowStatus("Use entity pooling: {0}", EntityPoolManager.usePooling);
    }

    void SimulateLowRam()
    {
        MemoryUtils.SendLowMemoryMessage();
        ShowStatus("Sent low memory warning to all objects.");
    }

    void ToggleSkillAimBehavior()
    {
        // Cycles OptionD to OptionE to OptionF and back to OptionD; any other value is left as it
        // is and only reported.
        switch (EntityManager.skillAimMethodOption)
        {
        case EntityManager.SkillAimMethod.OptionD:
            EntityManager.skillAimMethodOption = EntityManager.SkillAimMethod.OptionE;
            break;
        case EntityManager.SkillAimMethod.OptionE:
            EntityManager.skillAimMethodOption = EntityManager.SkillAimMethod.OptionF;
            break;
        case EntityManager.SkillAimMethod.OptionF:
            EntityManager.skillAimMethodOption = EntityManager.SkillAimMethod.OptionD;
            break;
        }

        ShowStatus("Skill aim behavior: Option {0}", EntityManager.skillAimMethodOption.ToString());
    }

    void TogglePlayerAutoAttackVolumes()
    {
        EntityManager.debugShowAutoAttackVolumes =
                !EntityManager.debugShowAutoAttackVolumes;
        ShowStatus("Show debug auto attack volumes: {0}",
                EntityManager.debugShowAutoAttackVolumes);
    }

    void GoToMainMenu()
    {
        // This is the back target for the mission, language, server and character lists, and it
        // clears the status line.
        mode = Mode.Main;
        RebuildList();
        ShowStatus(string.Empty);
    }

    #endregion

    #region server lister
    void GoToListServers()
    {
        mode = Mode.ServerList;
        RebuildList();
        ShowStatus(string.Empty);
    }

    Entry[] ListServers()
    {
        List<Entry> entries = new List<Entry>();

        // add the option to back out
        entries.Add(new Entry() { proc = GoToMainMenu, title = "Back to Main Menu", sortOrder = "." });

        var regions = AppConfig.serverEnvironment.RegionUrls;
        // With no region list, only the back entry is returned.
        if ( regions == null )
        {
            return entries.ToArray();
        }

        for ( int i = 0; i < regions.Count; ++i )
        {
            // The title is the text before the first '.', and a URL with no dot becomes its own
            // title; the full URL serves as subtitle, sort key and parameter.
            entries.Add( new Entry() { 
                altProc    = UseServer,
                altParam   = regions[i], 
                title      = regions[i].Split('.')[0], 
                subtitle   = regions[i], 
                sortOrder  = regions[i]
            });
        }

        return entries.ToArray();
    }

    void UseServer( object param )
    {
        // The cast throws if the parameter is not a string; ListServers always passes one.
        string regionUrl = (string)param;

        // Existing connections close first. The Initialize coroutine then runs on the session
        // manager, so it does not depend on this menu staying alive.
        SessionManager.Instance.CloseAllConnections();
        SessionManager.Instance.StartCoroutine(SessionManager.Instance.Initialize(regionUrl));

        ShowStatus( "Connecting to {0}", regionUrl );
    }
    #endregion

    #region mission lister
    void GoToListMissions()
    {
        mode = Mode.MissionList;
        RebuildList();
        ShowStatus(string.Empty);
    }

    Entry[] ListMissions()
    {
        List<Entry> entries = new List<Entry>();

        // add the option to back out
        entries.Add(new Entry() { proc = GoToMainMenu, title = "Back to Main Menu", sortOrder = "." });

        var model = TaltaDor.DataModel.Model.Instance;
        if (model != null)
        {
            foreach (var pair in model.Missions)
            {
                Mission mission = pair.Value;

                // The title falls back to MissionId when Name is null. The sort key is PlanetId
                // followed by MissionId, so missions of one planet sort together. The dictionary
                // key becomes the parameter PlayMission receives.
                entries.Add(new Entry()
                {
                    title = mission.Name ?? mission.MissionId,
                    subtitle = "Planet " + mission.PlanetId,
                    sortOrder = mission.PlanetId + mission.MissionId,
                    altProc = PlayMission,
                    altParam = pair.Key
                });
            }
        }

        return entries.ToArray();
    }
    #endregion

    #region char lister
    void GoToListCharacters()
    {
        mode = Mode.CharacterList;
        RebuildList();
        ShowStatus("Listing Characters.");
    }

    Entry[] ListCharacters()
    {
        List<Entry> entries = new List<Entry>();

        // add the option to back out
        entries.Add(new Entry() { proc = GoToMainMenu, title = "Back to Main Menu", sortOrder = "." });
        // "zzzzz" places Reset All Characters after character ids that sort before it.
        entries.Add(new Entry() { proc = ResetAllCharacters, title = "Reset All Characters", sortOrder = "zzzzz" });

        var model = TaltaDor.DataModel.Model.Instance;
        if (model != null)
        {
            foreach (var pair in model.Characters)
            {
                Character character = pair.Value;

                // Only characters of type Hero are listed.
                if (character.CharacterType == CharacterType.Hero)
                {
                    entries.Add(new Entry()
                    {
                        title = character.name,
                        subtitle = character.CharacterClass.ToString(),
                        sortOrder = character.CharacterId,
                        altProc = ShowCharacterMenu,
                        altParam = character.CharacterId
                    });
                }
            }
        }

        return entries.ToArray();
    }

    /// <summary>
    /// This list is reached only through ShowCharacterMenu, which sets selectedCharacter first; the
    /// "Add" and "Reset" titles read it while the list is built.
    /// </summary>
    Entry[] CharacterMenuList()
    {
        List<Entry> entries = new List<Entry>();

        // add the option to back out
        entries.Add(new Entry() { proc = GoToListCharacters, title = "Back to Character List", sortOrder = "." });

        // Level counts travel as strings, and AddCharacterLevels parses them with int.Parse.
        entries.Add(new Entry() { altProc = AddCharacterLevels, altParam = "1", title = "Add 1 Level", sortOrder = "1" });
        entries.Add(new Entry() { altProc = AddCharacterLevels, altParam = "5", title = "Add 5 Levels", sortOrder = "5" });
        entries.Add(new Entry() { altProc = AddCharacterLevels, altParam = "10", title = "Add 10 Levels", sortOrder = "10" });

        entries.Add(new Entry() { proc = AddCharacter, title = "Add " + selectedCharacter, sortOrder = "z" });
        entries.Add(new Entry() { proc = ResetCharacter, title = "Reset " + selectedCharacter, sortOrder = "zz" });

        return entries.ToArray();
    }
    #endregion

    #region language lister
    void GoToListLanguages()
    {
        mode = Mode.LanguageList;
        RebuildList();
        ShowStatus(string.Empty);
    }

    Entry[] ListLanguages()
    {
        List<Entry> entries = new List<Entry>();

        // add the option to back out
        entries.Add(new Entry() { proc = GoToMainMenu, title = "Back to Main Menu", sortOrder = "." });

        for (int i=0; i<langSpecs.Length; ++i)
        {
            // altParam is the index i boxed as an int, which ChangeLanguage unboxes with a direct
            // cast.
            entries.Add(new Entry()
            {
                title = langSpecs[i].title,
                subtitle = langSpecs[i].description,
                sortOrder = langSpecs[i].title,
                altProc = ChangeLanguage,
                altParam = i
            });
        }

        return entries.ToArray();
    }

    void ChangeLanguage( object param )
    {
        int index = (int)param;

        // The forced language is stored for every choice; useMadeUpTesterLanguage is assigned only
        // when the Unknown entry is chosen, and only to true.
        AppConfig.forceLanguage = langSpecs[index].sysLang;
        if (langSpecs[index].sysLang == SystemLanguage.Unknown)
        {
            AppConfig.useMadeUpTesterLanguage = true;
        }
        
        // The base URL is the data model URL with "data_model.bin" removed, so a URL ending in
        // "/data_model.bin" ends in "/" afterwards; Replace removes every occurrence, not just the
        // last.
        TranslateManager.Instance.DownloadStringsFromCDN(MajorErrorManager.GetValue(StartupManager.SharedDataKey.DataModelUrl).Replace("data_model.bin", string.Empty));
        
    }
    #endregion


    #region request rewards
    void PlayMission(object param)
    {
        // With as, a non-string parameter arrives as null instead of throwing.
        string missionId = param as string;
        Close();
        MinigameSceneController.GotoForcedMission(missionId);
    }

    void ShowCharacterMenu(object param)
    {
        string characterId = param as string;
        mode = Mode.CharacterMenu;
        // selectedCharacter must be set before RebuildList, because CharacterMenuList reads it
        // while building titles.
        selectedCharacter = characterId;
        RebuildList();
        ShowStatus("Edit character: " + selectedCharacter);
    }

    void AddCharacter()
    {
        ShowStatus("Attempting to add " + selectedCharacter);

        Close();
        // The request takes a list, so the selected id goes in as a single-item list.
        var msg = new TaltaDor.Debug.AddCharacterDefaults(new List<string>() { selectedCharacter });
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
    }

    void ResetCharacter()
    {
        ShowStatus("Attempting to reset " + selectedCharacter);

        Close();
        var msg = new TaltaDor.Debug.ResetCharacterDefaults(new List<string>() { selectedCharacter });
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
    }

    void ResetAllCharacters()
    {
        // The ids come from the keys of CharacterDefaults, not from the hero list shown on screen,
        // and are joined with commas for the status line.
        var list = TaltaDor.DataModel.Model.Instance.CharacterDefaults.Keys.ToList();
        ShowStatus("Attempting to reset " + string.Join(",", list.ToArray()));

        Close();
        var msg = new TaltaDor.Debug.ResetCharacterDefaults(list);
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
    }

    void AddCharacterLevels(object param)
    {
        // For example, the "Add 5 Levels" entry passes "5", which parses to 5.
        int levels = int.Parse( param as string );

        ShowStatus("Attempting to add " + levels + " levels to character " + selectedCharacter);

        Close();
        var msg = new TaltaDor.Debug.ForceCharacterLevel( selectedCharacter, levels );
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
    }

    void ToggleBuildInformation()
    {
        // The flag flips first, so the status block below appears when the flag turns off; the
        // version display is refreshed in both cases.
        AppConfig.displayVersionInfo = !AppConfig.displayVersionInfo;
        if (!AppConfig.displayVersionInfo)
        {
            // The trailing comments give each argument's placeholder index, from {0} to {10}.
            ShowStatus("UserId: {0}\n" +
                       "Client: {1}\n" + 
                       "DataModel: {2}\n" +
                       "AssetBundles: {3}\n" +
                       "Server: {4}\n" +
                       "Spec: {5}\n" +
                       "BuildHash: {6}\n" +
                       "BuildDate: {7}\n" +
                       "SeasonId: {8}\n" +
                       "TierId: {9}\n" +
                       "DivisionId: {10}",
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.UserId),   // 0
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.ClientVersion),    // 1
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.DataModelVersion),    // 2
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.AssetsVersion),    // 3
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.ServerVersion),    // 4
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.SpecName), // 5
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.BuildHash),       // 6
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.BuildDate),        // 7
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.SeasonId),     // 8
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.TierId),     // 9
                       MajorErrorManager.GetValue(StartupManager.SharedDataKey.DivisionId));     // 10
        }
        PerSceneSingleton<VersionDisplay>.Instance.UpdateDisplay();
    }

    void ToggleMusicMode()
    {
        // Toggles between MusicOnly and AmbienceOnly; any current mode other than MusicOnly
        // becomes MusicOnly.
        AudioManager.MusicMode curMode = AudioManager.Instance.musicMode;
        AudioManager.MusicMode newMode = AudioManager.MusicMode.MusicOnly;
        
        AudioManager.MusicMode otherMode = AudioManager.MusicMode.AmbienceOnly;
        
        AudioManager.Instance.musicMode = 
            (curMode == newMode) ? otherMode : newMode;
    }

    void ResetCinematics()
    {
        // With no CinemaManager instance, the reset is skipped and an error is logged instead.
        if (CinemaManager.Instance != null)
        {
            CinemaManager.Instance.ResetAll();
        }
        else
        {
            Log.Error("{0} doesn't exist! "+
                    "Make sure it is a component on a GameObject (ie, add it to " +
                    "GlobalPrefabs).", typeof(CinemaManager).Name);
        }
    }
    
    void ToggleCinematics()
    {
        // A missing key counts as 0, meaning enabled. For example, with no key the value is 0,
        // which flips to 1 and disables every sequencer.
        int disabled = PlayerPrefs.HasKey(CinemaManager.cinematicsDisableKey) ?
            PlayerPrefs.GetInt(CinemaManager.cinematicsDisableKey) : 0;
        
        disabled = (disabled == 0) ? 1 : 0;
        // The value is stored in PlayerPrefs so the choice persists across launches, and then
        // applied to the live instance.
        PlayerPrefs.SetInt(CinemaManager.cinematicsDisableKey, disabled);
        
        CinemaManager.Instance.disableAllSequencers = disabled == 1;
        
        string msg = string.Format("{0} is now {1}", typeof(CinemaManager).Name,
                CinemaManager.Instance.disableAllSequencers ? "DISABLED" : "ENABLED");
        
        ShowStatus(msg);
        Log.Debug(msg);
    }


    /// <summary>
    /// Enables trigger volume debug visualization.
    /// Check <see cref="MinigameSceneController.debugShowTriggerVolumes"/>
    /// for details on how to use this.
    /// </summary>
    void ShowTriggerVolumes()
    {
        // Only sets the flag to true; nothing here turns it off.
        MinigameSceneController.debugShowTriggerVolumes = true;
    }
    #endregion
    

    void ClaimCheevo()
    {
        Log.Debug("qqq {0} sending cheevo claim request", GetType().Name);
        // The handler is attached before the request goes out, so a quick response is not missed;
        // HandleClaimResponse detaches itself on the first response.
        AchievementManager.Instance.ClaimResponse += HandleClaimResponse;
        // The same string is passed for both arguments, and any status other than Pending is
        // logged straight away.
        AchievementManager.ClaimResponseStatus claimRequestStatus = AchievementManager.Instance.SendClaimRequest("lifetimeRecruit_1", "lifetimeRecruit_1");
        if (claimRequestStatus != AchievementManager.ClaimResponseStatus.Pending)
        {
            Log.Debug("qqq Cheevo claim status={0}", claimRequestStatus);
        }
        else
        {
            Log.Debug("qqq Request to claim cheevo sent...");
        }
    }

    void HandleClaimResponse(string groupId, string achievementId, bool claimSuccess)
    {
        Log.Debug("qqq {0} got claim response: {1}/{2}={3}", GetType().Name, groupId, achievementId, claimSuccess);
        AchievementManager.Instance.ClaimResponse -= HandleClaimResponse;
    }

    void AddMissionMastryLevel()
    {
        var msg = new AdvanceMissionMasteryLevelRequest();
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(msg);
        // The status is shown right after sending, before any server answer.
        ShowStatus("Moved mission mastry level up one.");
    }

    void LCDFriendInvite()
    {
        // Each account action below follows the same pattern: a callback that logs the error
        // message when an error is returned and a debug line otherwise.
        LCDManager.Instance.User.OpenInvitationUI((LCDError error) =>
        {
            if (error != null)
            {
                Log.Error("Error occured during OpenInvitationUI() : {0}", error.errorMessage);
                return;
            }

            Log.Debug("OpenInvitationUI() success");
        });
    }

    void LCDLinkAccount()
    {
        LCDManager.Instance.User.LinkAccount((LCDError error) =>
        {
            if (error != null)
            {
                Log.Error("Error occured during LinkAccount() : {0}", error.errorMessage);
                return;
            }

            Log.Debug("LinkAccount() success");
        });
    }

    void LCDLoadAccount()
    {
        // This callback also receives the new and old user ids, which are logged on success.
        LCDManager.Instance.User.LoadAccount((long newUserId, long oldUserId, LCDError error) =>
        {
            if (error != null)
            {
                Log.Error("Error occured during LoadAccount() : {0}", error.errorMessage);
                return;
            }

            Log.Debug("LoadAccount() success newUserId = {0}, oldUserId = {1}", newUserId, oldUserId);
        });
    }
}
