/*
 * Collects gameplay, store, profile and device analytics and sends each event through
 * LCD.LCDSDK.ReportEvent as two JSON objects: an event payload and a player-state object. A
 * mission run is tracked as a chain of calls: play button, matchmaking start and end, level load
 * start and end, level start, then level end or quit. These calls share fields such as instanceId,
 * timestamp, planet, matchResult and the per-run counters, so they need to arrive in that order.
 * Profile updates are compared with snapshots kept from the previous update to emit team, skill,
 * character level, tier and mission-unlock events, and the same handler rebuilds the player state
 * attached to most events. Entity counts are tracked between level start and end to give
 * time-weighted averages for FPS reports. Start wires all the handlers to the session, stats,
 * asset-bundle and achievement sources.
 */
using System.Collections.Generic;

using TaltaDor.Profile;
using TaltaDor.DataModel;
using TaltaDor.Game;
using TaltaDor.Gacha;
using TaltaDor.Matchmaking;

using System;
using System.Collections;
using UnityEngine;
using LitJson;
using LCD;

/// <summary>
/// Class that gathers all of our analytics and reports it through the LCD SDK
/// If the analytics provider changes, change it here and nowhere else
/// </summary>
public class AnalyticsReporting : Singleton<AnalyticsReporting> {
    /// <summary>
    /// Each member's name is sent as the category string through ToString in ReportGameEvent, so
    /// renaming a member changes the text the analytics backend receives.
    /// </summary>
    public enum CategoryId {
        COREGAME,
        STORE,
        LIVEEVENT,
        OTHER,
        PLAYER,
    }

    /// <summary>
    /// Member names become the event name string sent to the SDK. TCPLATENCY and UDPLATENCY are
    /// also passed to the server-time samplers in LevelStartEvent, and LatencyEvent uses them to
    /// route samples back to the matching report method.
    /// </summary>
    public enum EventId {
        GAMELOADSTART,
        GAMELOADEND,
        ASSETBUNDLELOADSTART,
        ASSETBUNDLELOADEND,
        PLAYBUTTONPRESSED,
        MATCHMAKINGSTART,
        MATCHMAKINGEND,
        LOADLEVELSTART,
        LOADLEVELEND,
        LEVELSTART,
        LEVELEND,
        LEVELQUIT,
        SQUADREVIVE,
        CHARACTERDEATH,
        SWAPUSED,
        SKILLUSED,
        UDPLATENCY,
        TCPLATENCY,
        FPSUPDATE,
        UDPPACKETDROPPED,
        NAVIGATION,
        TUTORIALPROGRESS,
        TEAMEDIT,
        SKILLLEVELUP,
        CHARACTERLEVELUP,
        GACHA,
        AUTOFUSE,
        ITEMRECEIVED,
        TIEREVENTRESULT,
        ASCIMPRESSION,
        ASCPURCHASEOPP,
        ASCPURCHASEOPPACT,
        ASCPURCHASECONFIRM,
        ASCPURCHASERESULT,
        ACHIEVEMENTRECEIVED,
        ACHIEVEMENTCOLLECTED,
        MISSIONUNLOCK,
        MOVIESTART,
        MOVIEEND
    }

    /// <summary>
    /// The names are sent as the "from" and "to" strings of navigation events. Because currentScene
    /// is never initialised, it starts as the member with value 0, HomeScene, so the first
    /// navigation reports from HomeScene.
    /// </summary>
    public enum NavigationScenes {
        HomeScene, TeamScene, LeaderboardScene, RewardsScene, PlanetSelect, Play, Tutorial, EventSubscreen
    }

    /// <summary>
    /// As false, ReportGameEvent hands each event to the SDK once without a callback. As true,
    /// every event would go through the ReportGameEventWithRetries coroutine instead.
    /// </summary>
    public static readonly bool retryOnFailure = false;

    /// <summary>
    /// Set in PlayButtonPressedEvent and attached to every mission event and to the latency, FPS
    /// and packet-drop events, so all events of one run share the same id.
    /// </summary>
    private string instanceId = string.Empty;
    
    /// <summary>
    /// Unix time in milliseconds taken at the play button press and sent as created_at; it stays
    /// fixed for the rest of the run.
    /// </summary>
    private long timestamp;

    /// <summary>
    /// Reset to 1 at each play button press. beBoostSpent is set from outside through
    /// SetBattleEnergyBoost, and beReviveSpent grows by each revive's cost in SquadReviveEvent.
    /// </summary>
    private int beSpent = 1;
    private int beBoostSpent = 0;
    private int beReviveSpent = 0;

    /// <summary>
    /// Baseline for swap events, set by ForceNewSuit or by a reported swap. While it is still
    /// empty, the first swap reports an empty from_suit_1.
    /// </summary>
    private string currentSuit = string.Empty;

    /// <summary>
    /// Cleared per run and seeded with the local player id. MatchMakingEndEvent then appends match
    /// players that are not already present.
    /// </summary>
    private List<long> playerIds = new List<long>();

    /// <summary>
    /// Run context filled step by step: planetId and planet at matchmaking start, matchResult at
    /// matchmaking end, mission at level load start. Later events read planet and mission with the
    /// "none" or "unknown" fallbacks, but dereference planetId and matchResult directly.
    /// </summary>
    private PlanetId planetId = null;
    private Planet planet = null;
    private Mission mission = null;
    private MatchResult matchResult = null;

    /// <summary>
    /// All start and end times are Time.realtimeSinceStartup values in seconds. Each time_taken
    /// field is the end time minus the start time.
    /// </summary>
    private float gameLoadStartTime;
    private float gameLoadEndTime;

    private float matchmakingStartTime;
    private float matchmakingEndTime;

    private float loadLevelStartTime;
    private float loadLevelEndTime;

    private float levelStartTime;
    private float levelEndTime;

    /// <summary>
    /// Per-run counters reset in PlayButtonPressedEvent and raised through the public Increment
    /// methods. They are reported in LEVELEND and LEVELQUIT.
    /// </summary>
    private int numberCharacterDeaths;
    private int numberRevives;
    private int numberSkills;
    private int numberCharacterSwaps;
    private int numberDodges;
    private string skillLevelMethod = string.Empty;
    
    /// <summary>
    /// Set by each PlayButtonPressedEvent call. While it is true, the mission event methods return
    /// before building a payload, so a forced run reports nothing and leaves the previous run's ids
    /// and counters untouched.
    /// </summary>
    private bool isForcedMission = false;

    //Variables to track team member, skills and level changes
    private List<string> oldSuitList = null;
    /// <summary>
    /// A null snapshot means no baseline exists yet. OnProfileUpdated then fills it from the
    /// incoming profile, so the first update after Start emits no change events.
    /// </summary>
    private Dictionary<string, Dictionary<string, int>> oldSkillLevels = null;
    private Dictionary<string, int> oldCharacterLevels = null;

    // Variables to track skill level ups and character level ups sources
    private int skillLevelCost = 0;

    // Variables to track Gacha rewards
    private string lastGachaType;
    /// <summary>
    /// Captured by SetGacha or SetPremiumGacha before a pull. GachaEvent copies the id and type
    /// into every reward event.
    /// </summary>
    private string lastGachaId;
    private int lastGachaIso8Balance;
    private bool gachaInProgress = false;

    // Variable to track tier promotions or demotions
    private string oldTierId = null;
    /// <summary>
    /// Tier baseline for promotion and demotion events. It is initialised from the first profile
    /// update that arrives while it is null, and replaced at the end of each update.
    /// </summary>
    private Tier oldTier = null;
    
    // Variable to track mission unlocks
    private List<string> oldUnlockedMissionsList = null;

    // Variables to track impression and buy conversions
    private string ascPurchaseFrom = string.Empty;

    // Player state JSON, updated with each profile refresh
    private JsonData latestPlayerState;
    
    // Last scene, where you navigated from
    private NavigationScenes currentScene;
    
    // Variables to track analytics requests and retries
    private int totalAnalyticsCalls = 0;
    /// <summary>
    /// Diagnostic totals touched only by ReportGameEventWithRetries and printed in its final log
    /// line.
    /// </summary>
    private int totalAnalyticsSuccessful = 0;
    private int totalAnalyticsFailed = 0;
    private int totalAnalyticsInProgress = 0;
    private int totalAnalyticsDuplicates = 0;
    private int totalAnalyticsId = 0;

    // Entity counter to estimate avg number of entities while on mission
    private int numberEntities = 0;
    /// <summary>
    /// Running count of live entities plus the bounds and time integral for the current FPS window.
    /// GetAvgNumberEntities turns them into a time-weighted average.
    /// </summary>
    private int minNumberEntities = 0;
    private int maxNumberEntities = 0;
    private float totalNumberEntityTime = 0;
    private float firstEntityTime = 0;
    private float lastEntityTime = 0;

    /// <summary>
    /// Marks the start of game loading; GameLoadEndEvent subtracts this time to get the load
    /// duration.
    /// </summary>
    public void GameLoadStartEvent() {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        gameLoadStartTime = Time.realtimeSinceStartup;

        eventData["time_since_startup"] = Time.realtimeSinceStartup;

        ReportGameEvent(CategoryId.OTHER, EventId.GAMELOADSTART, eventData, false);
    }

    /// <summary>
    /// time_taken is the elapsed real time since GameLoadStartEvent, for example 12.5 - 3.0 = 9.5
    /// seconds. If the start event never ran, the start time is 0 and the value equals the time
    /// since startup.
    /// </summary>
    public void GameLoadEndEvent() {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        gameLoadEndTime = Time.realtimeSinceStartup;

        eventData["time_since_startup"] = Time.realtimeSinceStartup;
        eventData["time_taken"] = gameLoadEndTime - gameLoadStartTime;

        ReportGameEvent(CategoryId.OTHER, EventId.GAMELOADEND, eventData, false);
    }

    public void AssetBundleLoadStartEvent(string assetBundleName) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["asset_bundle_name"] = assetBundleName;

        ReportGameEvent(CategoryId.OTHER, EventId.ASSETBUNDLELOADSTART, eventData, false);
    }
    
    /// <summary>
    /// Subscribed in Start to the asset-bundle download-ended event. The elapsed milliseconds are
    /// converted to seconds, for example 2500 ms gives 2.5.
    /// </summary>
    public void AssetBundleLoadEndEvent(string assetBundleName, bool successful, long elapsedTimeMs) {
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        eventData["asset_bundle_name"] = assetBundleName;
        eventData["time_taken"] = 0.001f * elapsedTimeMs;

        ReportGameEvent(CategoryId.OTHER, EventId.ASSETBUNDLELOADEND, eventData, false);
    }

    /// <summary>
    /// Begins a run. It records the forced flag, and for a normal run creates a fresh instance id
    /// and timestamp, resets the player list and all per-run spending and action counters, then
    /// reports the press.
    /// </summary>
    public void PlayButtonPressedEvent (bool newIsForcedMission = false) {
        isForcedMission = newIsForcedMission;

        if (isForcedMission) {
            return;
        }
        
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        // Two-digit year through seconds in UTC, giving 12 digits. The player id is appended below
        // when it is known, so two players pressing in the same second still get different ids.
        instanceId = DateTime.UtcNow.ToString("yyMMddHHmmss");
        timestamp = GetMillisecondsSinceEpoch();
        
        playerIds.Clear();

        playerIds.Add(Singleton<SessionManager>.Instance.UserProfile.PlayerId);
        
        beSpent = 1;
        beBoostSpent = 0;
        beReviveSpent = 0;
        
        numberCharacterDeaths = 0;
        numberRevives = 0;
        numberSkills = 0;
        numberCharacterSwaps = 0;
        numberDodges = 0;

        // The id is appended only when the session, profile and a non-zero player id are all
        // present; otherwise the instance id is just the 12-digit time.
        if (Singleton<SessionManager>.Instance != null && Singleton<SessionManager>.Instance.UserProfile != null && Singleton<SessionManager>.Instance.UserProfile.PlayerId != 0) {
            instanceId += Singleton<SessionManager>.Instance.UserProfile.PlayerId;
        }
        
        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.PLAYBUTTONPRESSED, eventData);
    }

    /// <summary>
    /// Needs a non-null newPlanetId, since its Value is read directly. A planet missing from the
    /// model leaves planet null, and later events then report "none" as planet_name.
    /// </summary>
    public void MatchMakingStartEvent(PlanetId newPlanetId) {
        if (isForcedMission) {
            return;
        }
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        matchmakingStartTime = Time.realtimeSinceStartup;

        planetId = newPlanetId;

        if( !TaltaDor.DataModel.Model.Instance.Planets.TryGetValue(planetId.Value, out planet)) {
            planet = null;
        }

        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["be_spent"] = beSpent;
        
        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.MATCHMAKINGSTART, eventData);
    }

    /// <summary>
    /// Takes the match result from the session's current game token response. Players not seen yet
    /// are merged into playerIds, and the match details are reported along with the time spent
    /// matchmaking.
    /// </summary>
    public void MatchMakingEndEvent() {
        if (isForcedMission) {
            return;
        }
        
        int playersNum = 1;
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        matchmakingEndTime = Time.realtimeSinceStartup;
        
        matchResult = Singleton<SessionManager>.Instance.CurrGameTokenResponse;
        
        // Contains keeps playerIds free of duplicates, so the local player already added at the
        // play button press is not added again.
        if(matchResult != null && matchResult.Players != null) {
            foreach( long player in matchResult.Players) {
                if(!playerIds.Contains(player)) {
                    playerIds.Add(player);
                }
            }

            // player_num counts every player in the match result, duplicates included. It stays 1
            // when the result or its player list is missing.
            playersNum = matchResult.Players.Count;
        }
        
        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        if (matchResult != null) {
            eventData["game_id"] = matchResult.GameId;
        }

        eventData["be_spent"] = beSpent;

        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;

        eventData["time_taken"] = matchmakingEndTime - matchmakingStartTime;

        if (matchResult != null) {
            eventData["mission_id"] = matchResult.MissionId;
        }
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        if (matchResult != null) {
            eventData["mission_level"] = matchResult.MissionLevel;
            eventData["bucket_level"] = matchResult.BucketLevel;
            eventData["group_level_min"] = matchResult.GroupLevelMin;
            eventData["group_level_max"] = matchResult.GroupLevelMax;
            eventData["group_level_avg"] = matchResult.GroupLevelAvg;
        }
        eventData["player_num"] = playersNum;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.MATCHMAKINGEND, eventData);
    }

    /// <summary>
    /// Looks up the mission for matchResult.MissionId. This relies on MatchMakingEndEvent having
    /// stored a non-null matchResult, because GameId and MissionId are read without a null check.
    /// </summary>
    public void LoadLevelStartEvent() {
        if (isForcedMission) {
            return;
        }
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        loadLevelStartTime = Time.realtimeSinceStartup;

        if( !Model.Instance.Missions.TryGetValue(matchResult.MissionId, out mission)) {
            mission = null;
        }

        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["game_id"] = matchResult.GameId;
        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;

        eventData["map_name"] = mission == null ? "unknown" : mission.Name;
        eventData["mission_id"] = matchResult.MissionId;
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        eventData["mission_level"] = matchResult.MissionLevel;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.LOADLEVELSTART, eventData);
    }

    public void LoadLevelEndEvent() {
        if (isForcedMission) {
            return;
        }
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        loadLevelEndTime = Time.realtimeSinceStartup;
        
        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["game_id"] = matchResult.GameId;
        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;

        eventData["map_name"] = mission == null ? "unknown" : mission.Name;
        eventData["mission_id"] = matchResult.MissionId;
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        eventData["mission_level"] = matchResult.MissionLevel;

        eventData["time_taken"] = loadLevelEndTime - loadLevelStartTime;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.LOADLEVELEND, eventData);
    }

    /// <summary>
    /// Latency and FPS sampling starts before the forced-mission check, so it runs for forced
    /// missions too, even though no LEVELSTART event is sent for them.
    /// </summary>
    public void LevelStartEvent() {
        // tells ServerTime class to start sampling for TCP latency
        Singleton<SessionManager>.Instance.ServerTime.StartInGameSampling(EventId.TCPLATENCY);
        Singleton<SessionManager>.Instance.UdpGameServerTime.StartInGameSampling(EventId.UDPLATENCY);

        // tells FPS class to start sampling for FPS
        FPS fpsInstance = PerSceneSingleton<FPS>.Instance;
        if (fpsInstance != null) {
            fpsInstance.StartSampling();
        }

        if (isForcedMission) {
            return;
        }
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        levelStartTime = Time.realtimeSinceStartup;
        
        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["game_id"] = matchResult.GameId;
		eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;

        eventData["map_name"] = mission == null ? "unknown" : mission.Name;
        eventData["mission_id"] = matchResult.MissionId;
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        eventData["mission_level"] = matchResult.MissionLevel;

        eventData["be_spent"] = beSpent;
        eventData["be_boost_spent"] = beBoostSpent;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.LEVELSTART, eventData);

        // Entity tracking starts after the event is sent. From here until LevelEndEvent or
        // LevelQuitEvent, entity creation and destruction feed the FPS window statistics.
        StartTrackingEntities();
    }

    /// <summary>
    /// Stops sampling, then for a normal run reports the result with damage, experience and
    /// event-point figures drawn from the mission-end message and from the change between the
    /// cached and current profiles.
    /// </summary>
    public void LevelEndEvent(TaltaDor.Game.MissionEnds message) {
        // tells ServerTime class to stop sampling for TCP latency
        Singleton<SessionManager>.Instance.ServerTime.StopInGameSampling();
        Singleton<SessionManager>.Instance.UdpGameServerTime.StopInGameSampling();

        // tells FPS class to stop sampling for FPS
        FPS fpsInstance = PerSceneSingleton<FPS>.Instance;
        if (fpsInstance != null) {
            fpsInstance.StopSampling();
        }

        if (isForcedMission) {
            return;
        }

        long playerId = Singleton<SessionManager>.Instance.UserProfile.PlayerId;

        int damageDone = 0;
        int autoDamageDone = 0;
        int skillDamageDone = 0;
        int damageRank = 1;

        // damageRank starts at 1 and rises once for each other player who dealt strictly more
        // damage. With the player at 500 and others at 700, 700 and 300, the rank is 3; ties do
        // not lower it. If the player has no damage entry, all figures stay 0 and the rank stays
        // 1.
        if (message.DamageDone.ContainsKey(playerId)) {
            damageDone = message.DamageDone[playerId];
            if (message.AutoDamageDone != null && message.AutoDamageDone.ContainsKey(playerId)) {
                autoDamageDone = message.AutoDamageDone[playerId];
            }
            if (message.SkillDamageDone != null && message.SkillDamageDone.ContainsKey(playerId)) {
                skillDamageDone = message.SkillDamageDone[playerId];
            }
            foreach (KeyValuePair<long, int> entry in message.DamageDone) {
                if (entry.Key != playerId && entry.Value > damageDone) {
                    damageRank++;
                }
            }
        }

        // totalXpWon sums, over the cached profile's squad, each character's experience in the
        // current profile minus the cached one. Two members going from 100 to 150 and from 200 to
        // 230 give 80. Every squad id must exist in both profiles.
        Profile oldProfile = Singleton<SessionManager>.Instance.GetCachedProfile();
        Profile newProfile = Singleton<SessionManager>.Instance.UserProfile;
        
        List<string> squad = oldProfile.Squad;
        int totalXpWon = 0;

        for(int i=0; i<squad.Count; ++i) {
            CharacterState oldCharacter = oldProfile.CharacterForId(squad[i]);
            CharacterState newCharacter = newProfile.CharacterForId(squad[i]);

            totalXpWon += newCharacter.Experience - oldCharacter.Experience;
        }

        int baseEpWon = 0;
        int epWon = 0;

        // Both point values stay 0 when the message has no reward entry for this player.
        if(message.MissionRewards.ContainsKey(playerId)) {
            baseEpWon = message.MissionRewards[playerId].BaseEventPoints;
            epWon = message.MissionRewards[playerId].EventPoints;
        }

        // Unsubscribes from entity events before the payload is built, so entities destroyed
        // during level teardown no longer change the counts.
        StopTrackingEntities();
        
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        levelEndTime = Time.realtimeSinceStartup;
        
        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["game_id"] = matchResult.GameId;
        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;
       
        eventData["map_name"] = mission == null ? "unknown" : mission.Name;
        eventData["mission_id"] = matchResult.MissionId;
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        eventData["mission_level"] = matchResult.MissionLevel;

        eventData["time_taken"] = levelEndTime - levelStartTime;
        
        eventData["char_deaths"] = numberCharacterDeaths;
        eventData["num_revives"] = numberRevives;
        eventData["be_spent"] = beSpent;
        eventData["be_boost_spent"] = beBoostSpent;
        eventData["be_revive_spent"] = beReviveSpent;
        eventData["skill_count"] = numberSkills;
        eventData["player_swaps"] = numberCharacterSwaps;
        eventData["dodge_count"] = numberDodges;

        // COLLECT DAMAGE-DONE FIGURES.
        eventData["auto_damage_dealt"] = autoDamageDone;
        eventData["skill_damage_dealt"] = skillDamageDone;
        eventData["total_damage_dealt"] = damageDone;
        eventData["damage_rank"] = damageRank;

        eventData["result"] = message.Success.ToString();
        
        eventData["xp_won"] = totalXpWon;
        eventData["base_ep_won"] = baseEpWon;
        eventData["ep_won"] = epWon;
        // mult_ep_won is the share of event points above the base, for example 120 - 100 = 20.
        eventData["mult_ep_won"] = epWon - baseEpWon;	
        
        ReportGameEvent(CategoryId.COREGAME, EventId.LEVELEND, eventData);
    }

    /// <summary>
    /// Same teardown as LevelEndEvent but without a mission-end message, so no damage, experience
    /// or point figures are sent and the result is fixed to "quit".
    /// </summary>
    public void LevelQuitEvent () {
        // tells ServerTime class to stop sampling for TCP latency
        Singleton<SessionManager>.Instance.ServerTime.StopInGameSampling();
        Singleton<SessionManager>.Instance.UdpGameServerTime.StopInGameSampling();

        // tells FPS class to stop sampling for FPS
        FPS fpsInstance = PerSceneSingleton<FPS>.Instance;
        if (fpsInstance != null) {
            fpsInstance.StopSampling();
        }

        if (isForcedMission) {
            return;
        }
        JsonData eventData = JsonData.JsonDataAsDictionary();

        StopTrackingEntities();  
      
        levelEndTime = Time.realtimeSinceStartup;
        
        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["game_id"] = matchResult.GameId;
        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;

        eventData["map_name"] = mission == null ? "unknown" : mission.Name;
        eventData["mission_id"] = matchResult.MissionId;
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        eventData["mission_level"] = matchResult.MissionLevel;

        eventData["time_taken"] = levelEndTime - levelStartTime;
        eventData["char_deaths"] = numberCharacterDeaths;
        eventData["num_revives"] = numberRevives;
        eventData["be_spent"] = beSpent;
        eventData["be_boost_spent"] = beBoostSpent;
        eventData["be_revive_spent"] = beReviveSpent;
        eventData["skill_count"] = numberSkills;
        eventData["player_swaps"] = numberCharacterSwaps;
        eventData["dodge_count"] = numberDodges;

        eventData["result"] = "quit";

        ReportGameEvent(CategoryId.COREGAME, EventId.LEVELQUIT, eventData);
    }

    /// <summary>
    /// Counts the revive and adds its cost to the run total. In this payload be_spent is the cost
    /// of this single revive, while be_revive_spent is the running total.
    /// </summary>
    public void SquadReviveEvent(int newBEReviveSpent) {
        if (isForcedMission) {
            return;
        }
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        IncrementNumberRevives();
        beReviveSpent += newBEReviveSpent;
        
        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["game_id"] = matchResult.GameId;
        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;
     
        eventData["map_name"] = mission == null ? "unknown" : mission.Name;
        eventData["mission_id"] = matchResult.MissionId;
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        eventData["mission_level"] = matchResult.MissionLevel;    

        eventData["revive_num"] = numberRevives;
        eventData["be_spent"] = newBEReviveSpent;
        eventData["be_revive_spent"] = beReviveSpent;

        // Seconds since LevelStartEvent. The same measure is used for the death, swap and skill
        // events.
        eventData["time_taken"] = Time.realtimeSinceStartup - levelStartTime;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.SQUADREVIVE, eventData);
    }

    public void CharacterDeathEvent() {
        if (isForcedMission) {
            return;
        }
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        IncrementNumberCharacterDeaths();
        
        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["game_id"] = matchResult.GameId;
        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;

        eventData["map_name"] = mission == null ? "unknown" : mission.Name;
        eventData["mission_id"] = matchResult.MissionId;
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        eventData["mission_level"] = matchResult.MissionLevel;

        eventData["time_taken"] = Time.realtimeSinceStartup - levelStartTime;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.CHARACTERDEATH, eventData);
    }

    /// <summary>
    /// Resolves the hero's skin in the model. It reports only when the skin exists and differs from
    /// currentSuit, and then makes the new skin the baseline.
    /// </summary>
    public void SwapUsedEvent(GUIHeroImp newHero) {
        if (isForcedMission) {
            return;
        }
        CharacterSuitId skinId = newHero.GetSkinId();
        CharacterSkin skin = null;

        if( !Model.Instance.Skins.TryGetValue(skinId.Value, out skin)) {
            return;
        }

        string suit = skin.SkinId.ToString();

        // Repeated selections of the active suit are ignored, so only real changes produce
        // SWAPUSED.
        if(currentSuit == suit) {
            return;
        }
        
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["game_id"] = matchResult.GameId;
        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;

        eventData["map_name"] = mission == null ? "unknown" : mission.Name;
        eventData["mission_id"] = matchResult.MissionId;
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        eventData["mission_level"] = matchResult.MissionLevel;

        eventData["time_taken"] = Time.realtimeSinceStartup - levelStartTime;

        eventData["from_suit_1"] = currentSuit;
        eventData["to_suit_2"] = suit;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.SWAPUSED, eventData);
        
        // Updated after reporting so that from_suit_1 carries the previous suit and to_suit_2 the
        // new one.
        currentSuit = suit;
    }

    /// <summary>
    /// Sets the swap baseline without sending an event, so the next SwapUsedEvent compares against
    /// this suit.
    /// </summary>
    public void ForceNewSuit(GUIHeroImp newHero) {
        if (isForcedMission) {
            return;
        }
        CharacterSuitId skinId = newHero.GetSkinId();
        CharacterSkin skin = null;
        
        if( !Model.Instance.Skins.TryGetValue(skinId.Value, out skin)) {
            return;
        }
        
        currentSuit = skin.SkinId.ToString();
    }

    /// <summary>
    /// Raises the skill counter first, so skill_count in this payload already includes this use.
    /// </summary>
    public void SkillUsedEvent(string skillId) {
        if (isForcedMission) {
            return;
        }
        Singleton<AnalyticsReporting>.Instance.IncrementNumberSkills();
        
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["game_id"] = matchResult.GameId;
        eventData["planet_id"] = planetId.Value;
        eventData["planet_name"] = planet == null ? "none" : planet.PlanetName;

        eventData["map_name"] = mission == null ? "unknown" : mission.Name;
        eventData["mission_id"] = matchResult.MissionId;
        eventData["mission_mode"] = mission == null ? "unknown" : mission.Mode.ToString();
        eventData["mission_level"] = matchResult.MissionLevel;
        
        eventData["time_taken"] = Time.realtimeSinceStartup - levelStartTime;

        eventData["skill_id"] = skillId;
        eventData["skill_count"] = numberSkills;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.SKILLUSED, eventData);
    }

    /// <summary>
    /// Reports one latency sample window. Its instance id and timestamp are those of the most
    /// recent play button press.
    /// </summary>
    public void UdpLatencyEvent(int messageIndex, float minLatency, float avgLatency, float maxLatency, int countMessages) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["message_index"] = messageIndex;

        eventData["min_latency"] = minLatency;
        eventData["avg_latency"] = avgLatency;
        eventData["max_latency"] = maxLatency;

        eventData["count_messages"] = countMessages;
        
        ReportGameEvent(CategoryId.OTHER, EventId.UDPLATENCY, eventData);
    }

    /// <summary>
    /// Callback target for the server-time samplers, which were tagged with an EventId in
    /// LevelStartEvent. Ids other than TCPLATENCY and UDPLATENCY are ignored.
    /// </summary>
    public void LatencyEvent(EventId eventId, int messageIndex, float minLatency, float avgLatency, float maxLatency, int countMessages) {
        if (eventId == EventId.TCPLATENCY) {
            TcpLatencyEvent(messageIndex, minLatency, avgLatency, maxLatency, countMessages);
        } else if (eventId == EventId.UDPLATENCY) {
            UdpLatencyEvent(messageIndex, minLatency, avgLatency, maxLatency, countMessages);
        }
    }

    public void TcpLatencyEvent(int messageIndex, float minLatency, float avgLatency, float maxLatency, int countMessages) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["message_index"] = messageIndex;

        eventData["min_latency"] = minLatency;
        eventData["avg_latency"] = avgLatency;
        eventData["max_latency"] = maxLatency;

        eventData["count_messages"] = countMessages;
        
        ReportGameEvent(CategoryId.OTHER, EventId.TCPLATENCY, eventData, false);
    }

    /// <summary>
    /// Combines the FPS figures with entity statistics for the same window, then resets the window
    /// so that each report covers only the time since the previous one.
    /// </summary>
    public void FpsUpdateEvent(int messageIndex, float minFps, float avgFps, float maxFps) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;

        eventData["message_index"] = messageIndex;

        eventData["min_fps"] = minFps;
        eventData["avg_fps"] = avgFps;
        eventData["max_fps"] = maxFps;

        eventData["min_entity_count"] = minNumberEntities;
        eventData["avg_entity_count"] = GetAvgNumberEntities();
        eventData["max_entity_count"] = maxNumberEntities;
        
        ReportGameEvent(CategoryId.OTHER, EventId.FPSUPDATE, eventData, false);

        // Min and max restart from the current count and the time integral from zero; the running
        // count itself is kept.
        ResetTrackingEntities();
    }

    public void UdpPacketDroppedEvent(int numPacketsDropped) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["instance_id"] = instanceId;
        eventData["created_at"] = timestamp;
        eventData["num_dropped"] = numPacketsDropped;

        ReportGameEvent(CategoryId.OTHER, EventId.UDPPACKETDROPPED, eventData, false);
    }

    /// <summary>
    /// Reports the move from the remembered scene to toScene, then remembers toScene as the source
    /// of the next move.
    /// </summary>
    public void NavigationEvent(NavigationScenes toScene) {
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        eventData["from"] = currentScene.ToString();
        eventData["to"] = toScene.ToString();

        ReportGameEvent(CategoryId.OTHER, EventId.NAVIGATION, eventData, false);

        currentScene = toScene;
    }

    /// <summary>
    /// The active warehouse version is added to each tutorial step report.
    /// </summary>
    public void TutorialProgressEvent(int masterCount, string sequencerName, string stepId, string actionId) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["tutorial_counter"] = masterCount;
        eventData["sequence_name"] = sequencerName;
        eventData["step_id"] = stepId;
        eventData["action_id"] = actionId;
        eventData["version"] = Singleton<WarehouseManager>.Instance.GetActiveVersion();
        
        ReportGameEvent(CategoryId.COREGAME, EventId.TUTORIALPROGRESS, eventData);
    }

    /// <summary>
    /// Main function where all instrumentation logic happens for profile and player state changes
    /// </summary>
    public void OnProfileUpdated(Profile newProfile) {
        // Sometimes when the profile updated event is triggered, the model is unloaded already and it crashes
        if (Model.Instance == null)
            return;

        // latestPlayerState is rebuilt from scratch on every update. It must already exist, which
        // Start ensures. Keys added by OnStatsUpdated are removed here until the next stats
        // update.
        latestPlayerState.Clear();
        
        // Fetch old profile values for changes
        if (oldSuitList == null) {
            // A null baseline is filled from the incoming profile, so on the first call old and
            // new match and no change event fires for this category.
            oldSuitList = GetSuitListFromSquad(newProfile);
        }

        if (oldSkillLevels == null) {
            oldSkillLevels = GetSkillLevelsFromProfile(newProfile);
        }

        if (oldCharacterLevels == null) {
            oldCharacterLevels = GetCharacterLevelsFromProfile(newProfile);
        }

        if (oldUnlockedMissionsList == null) {
            oldUnlockedMissionsList = GetUnlockedMissionsFromProfile(newProfile);
        }

        // Update PlayerState JSON
        Profile playerProfile = Singleton<SessionManager>.Instance.UserProfile;
        Model model = TaltaDor.DataModel.Model.Instance;
        
        {
            int squadIndex = 1;
            int levelTotal = 0;
            int numSquadCharsPresent = 0;
            int rarityTotal = 0;
            
            int maxRarityTotal = 0;
            int numRatedCharsPresent = 0;
            int numOwnedCharsPresent = 0;

            // Keys are numbered by squad position starting at 1. squadIndex advances even for
            // squad ids missing from Characters, so a missing member leaves a gap, for example
            // suit_1 and suit_3 with no suit_2.
            foreach(string charId in playerProfile.Squad) {
                string suitIndexKey = string.Format("suit_{0}", squadIndex);
                string squadLevelIndexKey = string.Format("char{0}_lvl", squadIndex);
                
                if (playerProfile.Characters.ContainsKey(charId)) {
                    var charState = playerProfile.Characters[charId];
                    
                    latestPlayerState[suitIndexKey] = charState.ActiveSkinId;
                    latestPlayerState[squadLevelIndexKey] = charState.Level.ToString();
                    levelTotal += charState.Level;
                    numSquadCharsPresent++;
                    
                    CharacterSkin activeSkin = null;
                    if (model.Skins.TryGetValue(charState.ActiveSkinId, out activeSkin)) {
                        // Reads the second character of the rarity value's name as a single digit;
                        // a name whose second character is "4" adds 4. It is counted only when the
                        // active skin is in the model.
                        rarityTotal += int.Parse(activeSkin.Rarity.ToString().Substring(1, 1));
                        numRatedCharsPresent++;

                        int skillIndex = 1;
                        // Skill keys such as char2_skill1 are written only when the active skin
                        // was found in the model.
                        foreach (string skillId in charState.ActiveSkillIds) {
                            string skillIndexKey = string.Format("char{0}_skill{1}", squadIndex, skillIndex);

                            latestPlayerState[skillIndexKey] = skillId;
                            skillIndex++;
                        }
                    }
                    int maxRarity = 0;
                    bool hasSkins = false;

                    // For each squad character, takes the highest rarity among owned skins known
                    // to the model. Characters with no known skins are left out of avg_max_rarity.
                    foreach (string ownedSkinId in charState.Skins) {
                        CharacterSkin ownedSkin;
                        if (model.Skins.TryGetValue(ownedSkinId, out ownedSkin)) {
                            int rarity = int.Parse(ownedSkin.Rarity.ToString().Substring(1, 1));
                            if (rarity > maxRarity) { maxRarity = rarity; }
                            hasSkins = true;
                        }
                    }

                    if (hasSkins) {
                        maxRarityTotal += maxRarity;
                        numOwnedCharsPresent++;
                    }
                    
                }
                
                squadIndex++;
            }
            
            int unlockedCharsTotal = playerProfile.Characters.Count;
            int unlockedSkinTotal = 0;
            foreach (KeyValuePair<string, CharacterState> charWithSkins in playerProfile.Characters) {
                unlockedSkinTotal += charWithSkins.Value.Skins.Count;
            }
            
            latestPlayerState["chars_unlocked"] = unlockedCharsTotal;
            latestPlayerState["skins_unlocked"] = unlockedSkinTotal;
            latestPlayerState["created_at"] = playerProfile.RegistrationDate.ToString();
            // The averages use integer division and fall back to 1 when nothing was counted.
            // Levels 10 and 11 give 21 / 2 = 10.
            latestPlayerState["avg_level"] = numSquadCharsPresent > 0 ? (levelTotal / numSquadCharsPresent) : 1;
            latestPlayerState["avg_rarity"] = numRatedCharsPresent > 0 ? (rarityTotal / numRatedCharsPresent) : 1;
            latestPlayerState["avg_max_rarity"] = numOwnedCharsPresent > 0 ? (maxRarityTotal / numOwnedCharsPresent) : 1;
            latestPlayerState["be_balance"] = playerProfile.GetBattleEnergy();
            // Reads the BattleEnergy entry through the indexer, so the profile's currencies must
            // contain that key.
            latestPlayerState["be_items_balance"] = playerProfile.Currencies[DataModelConstants.BattleEnergy].Refills;
            latestPlayerState["iso8_balance"] = playerProfile.GetCurrency(DataModelConstants.Iso8);
            latestPlayerState["asc_balance"] = playerProfile.GetCurrency(DataModelConstants.Asc);
            latestPlayerState["division_id"] = playerProfile.DivisionInfo.DivisionId.ToString();
            latestPlayerState["season_id"] = playerProfile.DivisionInfo.SeasonId.ToString();
            latestPlayerState["curr_tier"] = playerProfile.DivisionInfo.TierId.ToString();
            latestPlayerState["handicap"] = playerProfile.Handicap;

            int achievementCountTotal = 0;
            foreach (var pair in model.Achievements) {
                achievementCountTotal += pair.Value.Count;
            }            
            // Written as "count / total", where count is the number of entries in the profile's
            // achievement progress and total counts definitions across every achievement group,
            // for example "12 / 40".
            latestPlayerState["achievements_finished"] = string.Format("{0} / {1}",playerProfile.AchievementProgress.Count, achievementCountTotal);
        }
        
        // Send out events about squad changes
        List<String> newSuitList = GetSuitListFromSquad(newProfile);

        // Only positions present in both lists are compared. Old [a, b] and new [a, b, c] report
        // no TEAMEDIT, while old [a, b] and new [a, c] do, listing each compared position's old
        // and new suit.
        int listCompareCount = Math.Min(oldSuitList.Count, newSuitList.Count);
        bool foundChanges = false;
        
        for (int i = 0; i < listCompareCount; i++) {
            if (oldSuitList[i] != newSuitList[i]) {
                foundChanges = true;
                break;
            }
        }

        if (foundChanges) {
            JsonData changesJson = JsonData.JsonDataAsDictionary();
            
            for (int i = 0; i < listCompareCount; i++) {
                changesJson["old_suit_" + (i + 1)] = oldSuitList[i];
                changesJson["new_suit_" + (i + 1)] = newSuitList[i];
            }
            
            ReportGameEvent(CategoryId.COREGAME, EventId.TEAMEDIT, changesJson);
        }
        
        // Send out events about skill level upgrades
        Dictionary<string, Dictionary<string, int>> newSkillLevels = GetSkillLevelsFromProfile(newProfile);
        bool sentSkillLevelUpEvent = false;

        // Checks every character and feeder skill from the previous snapshot; a strictly higher
        // level in the new snapshot is a level-up. Skills or characters that disappeared are
        // ignored.
        foreach (KeyValuePair<string, Dictionary<string, int>> charSkillList in oldSkillLevels) {
            if (newSkillLevels.ContainsKey(charSkillList.Key)) {
                foreach (KeyValuePair<string, int> feederSkill in charSkillList.Value) {
                    if (newSkillLevels[charSkillList.Key].ContainsKey(feederSkill.Key) &&
                        newSkillLevels[charSkillList.Key][feederSkill.Key] > feederSkill.Value) {
                        
                        // While a gacha pull is pending (between SetGacha or SetPremiumGacha and
                        // GachaEvent), raised skills are reported as AUTOFUSE instead of
                        // SKILLLEVELUP. result_id carries the new level number.
                        if (gachaInProgress) {
                            JsonData autoFuseJson = JsonData.JsonDataAsDictionary();

                            autoFuseJson["target_id"] = charSkillList.Key;
                            autoFuseJson["skill_id"] = GetSkillIdFromSkill(feederSkill.Key, newSkillLevels[charSkillList.Key][feederSkill.Key]);
                            autoFuseJson["result_id"] = newSkillLevels[charSkillList.Key][feederSkill.Key];
                            
                            ReportGameEvent(CategoryId.OTHER, EventId.AUTOFUSE, autoFuseJson);
                        }
                        else {
                            JsonData levelUpJson = JsonData.JsonDataAsDictionary();

                            levelUpJson["char_id"] = charSkillList.Key;
                            levelUpJson["skill_id"] = GetSkillIdFromSkill(feederSkill.Key, newSkillLevels[charSkillList.Key][feederSkill.Key]);
                            levelUpJson["prev_level"] = feederSkill.Value;
                            levelUpJson["curr_level"] = newSkillLevels[charSkillList.Key][feederSkill.Key];
                            levelUpJson["method"] = gachaInProgress ? "gacha" : skillLevelMethod;
                            levelUpJson["cost"] = gachaInProgress ? 0 : skillLevelCost;
                            
                            ReportGameEvent(CategoryId.COREGAME, EventId.SKILLLEVELUP, levelUpJson);

                            sentSkillLevelUpEvent = true;
                        }                        
                    }
                }
            }
        }
        
        // Characters absent from the previous snapshot have no old level, so any skill above level
        // 1 is reported at its current level; level-1 skills are treated as not upgraded.
        foreach (KeyValuePair<string, Dictionary<string, int>> charSkillList in newSkillLevels) {
            if (!oldSkillLevels.ContainsKey(charSkillList.Key)) {
                foreach (KeyValuePair<string, int> feederSkill in charSkillList.Value) {
                    if (feederSkill.Value > 1) {
                        // Send event only if skill isn't level 1
                        if (gachaInProgress) {
                            JsonData autoFuseJson = JsonData.JsonDataAsDictionary();

                            autoFuseJson["target_id"] = charSkillList.Key;
                            autoFuseJson["skill_id"] = GetSkillIdFromSkill(feederSkill.Key, newSkillLevels[charSkillList.Key][feederSkill.Key]);
                            autoFuseJson["result_id"] = newSkillLevels[charSkillList.Key][feederSkill.Key];
                            
                            ReportGameEvent(CategoryId.OTHER, EventId.AUTOFUSE, autoFuseJson);
                        }
                        else {
                            JsonData levelUpJson = JsonData.JsonDataAsDictionary();

                            levelUpJson["char_id"] = charSkillList.Key;
                            levelUpJson["skill_id"] = GetSkillIdFromSkill(feederSkill.Key, newSkillLevels[charSkillList.Key][feederSkill.Key]);
                            levelUpJson["prev_level"] = feederSkill.Value;
                            levelUpJson["curr_level"] = newSkillLevels[charSkillList.Key][feederSkill.Key];
                            levelUpJson["method"] = gachaInProgress ? "gacha" : skillLevelMethod;
                            levelUpJson["cost"] = gachaInProgress ? 0 : skillLevelCost;

                            ReportGameEvent(CategoryId.COREGAME, EventId.SKILLLEVELUP, levelUpJson);

                            sentSkillLevelUpEvent = true;
                        }
                    }
                }
            }
        }

        // The method and cost stored by SaveUpcomingSkillUpgradeInformation apply to one update.
        // They are cleared once a SKILLLEVELUP was sent; autofuse events alone do not clear them.
        if (sentSkillLevelUpEvent) {
            skillLevelMethod = string.Empty;
            skillLevelCost = 0;
        }

        // Send out events about character level upgrades and reset skill values for new upgrade
        Dictionary<string, int> newCharacterLevels = GetCharacterLevelsFromProfile(newProfile);

        // Only characters in both snapshots are compared, so a newly gained character never
        // produces CHARACTERLEVELUP. mission_level comes from the last match result, or "unknown"
        // if no match happened yet.
        foreach (KeyValuePair<string, CharacterState> charLevel in newProfile.Characters) {
            if (oldCharacterLevels.ContainsKey(charLevel.Key))
            {
                if (newCharacterLevels[charLevel.Key] > oldCharacterLevels[charLevel.Key]) {
                    JsonData charLevelUpJson = JsonData.JsonDataAsDictionary();

                    charLevelUpJson["char_id"] = charLevel.Key;
                    charLevelUpJson["suit_id"] = charLevel.Value.ActiveSkinId;
                    charLevelUpJson["mission_level"] = matchResult == null ? "unknown" : matchResult.MissionLevel.ToString();
                    charLevelUpJson["prev_level"] = oldCharacterLevels[charLevel.Key];
                    charLevelUpJson["curr_level"] = newCharacterLevels[charLevel.Key];
                    charLevelUpJson["method"] = "game";
                    charLevelUpJson["cost"] = 0;
                    
                    ReportGameEvent(CategoryId.COREGAME, EventId.CHARACTERLEVELUP, charLevelUpJson);
                }
            }
        }

        // Send out events about promotions/demotions
        if (oldTier == null) {
            // The first baseline is taken from this same profile, so the comparison below sees
            // equal tier ids and sends nothing on that update.
            oldTierId = newProfile.DivisionInfo.TierId;
            model.Tiers.TryGetValue(oldTierId, out oldTier);
        }

        // A tier is reported only when the new tier id exists in the model and differs from the
        // previous one.
        string tierId = newProfile.DivisionInfo.TierId;
        Tier newTier;
        if (model.Tiers.TryGetValue(tierId, out newTier)) {
            if (tierId != oldTierId) {
                bool isPromotion = false;
                // A lower TierRank number counts as higher, so moving from rank 3 to rank 2 is a
                // promotion. Equal or larger ranks, which occur only when the id changed, are
                // reported as a demotion.
                if (newTier.TierRank < oldTier.TierRank) {
                    isPromotion = true;
                } else {
                    isPromotion = false;
                }
                
                JsonData newTierJson = JsonData.JsonDataAsDictionary();
                newTierJson["season_id"] = newProfile.DivisionInfo.SeasonId;
                newTierJson["result"] = isPromotion ? "promotion" : "demotion";
                newTierJson["tier_tank"] = newTier.TierRank;
                newTierJson["tier"] = newTier.TierName;

                ReportGameEvent(CategoryId.LIVEEVENT, EventId.TIEREVENTRESULT, newTierJson);
            }
        }
        
        // Send out events about mission unlocks
        List<string> newUnlockedMissionsList = GetUnlockedMissionsFromProfile(newProfile);
        // Missions now unlocked that were absent from the previous unlocked list produce a
        // MISSIONUNLOCK, then one ITEMRECEIVED with source "missionUnlock" for each unlock reward
        // defined in the model for that mission.
        foreach (KeyValuePair<string, MissionProgress> missionProgress in newProfile.MissionProgress) {
            if (missionProgress.Value.Locked == false 
                && !oldUnlockedMissionsList.Contains(missionProgress.Key)) {
                
                // Send mission unlock event
                MissionUnlockEvent(missionProgress.Key, missionProgress.Value.SeasonId, missionProgress.Value.IsBossPlanet ? "boss" : "missions");

                // Send all items received events for mission unlock rewards
                List<MissionUnlockReward> missionUnlockRewards = null;

                if ( model.MissionUnlockRewards.TryGetValue(missionProgress.Key, out missionUnlockRewards)) {
                    foreach (MissionUnlockReward reward in missionUnlockRewards) {
                        ItemReceivedEvent("missionUnlock", reward.MissionUnlockId.ToString(), reward.RewardId, reward.RewardType.ToString(), reward.RewardValue);
                    }
                }
            }
        }

        // final step - update old profile values, to be used on next profile update for comparisons
        oldSuitList = newSuitList;
        // All baselines are replaced only after every comparison, so each update is compared with
        // the one immediately before it.
        oldSkillLevels = newSkillLevels;
        oldCharacterLevels = newCharacterLevels;
        oldUnlockedMissionsList = newUnlockedMissionsList;
        oldTierId = tierId;
        oldTier = newTier;
    }

    /// <summary>
    /// Adds the player's leaderboard rank and score to the player state. It returns without change
    /// if the profile, the stats manager, its leaderboard position or the state object is missing.
    /// </summary>
    public void OnStatsUpdated() {
        TaltaDor.Profile.Profile UserProfile = Singleton<SessionManager>.Instance.UserProfile;

        if (UserProfile == null) {
            return;
        }

        PolledStatsManager psm = Singleton<PolledStatsManager>.Instance;

        if (psm == null) {
            return;
        }

        if (psm.myLeaderboardPos == null) {
            return;
        }

        if (latestPlayerState == null) {
            return;
        }
        
        // These keys last only until the next OnProfileUpdated, which clears the whole state
        // object.
        latestPlayerState["position"] = psm.myLeaderboardPos.Rank;
        latestPlayerState["ep"] = psm.myLeaderboardPos.Score;
    }

    // Helper methods for profile instrumentation
    private List<String> GetSuitListFromSquad(Profile profile) {
        // Characters missing from Characters are skipped rather than left as blanks, so later
        // squad members move up one position in the list.
        List<String> suitList = new List<String>();

        foreach (string charId in profile.Squad) {
            CharacterState charState = null;
            
            if (profile.Characters.TryGetValue(charId, out charState)) {
                suitList.Add(charState.ActiveSkinId);
            }
            
        }

        return suitList;
    }
    
    /// <summary>
    /// Builds character id to feeder skill id to level. Characters without skills get no entry at
    /// all, so a character's first skill makes it appear as a new character in the diff.
    /// </summary>
    private Dictionary<string, Dictionary<string, int>> GetSkillLevelsFromProfile(Profile profile) {
        Dictionary<string, Dictionary<string, int>> skillLevels = new Dictionary<string, Dictionary<string, int>>();

        foreach (KeyValuePair<string, CharacterState> charSkillList in profile.Characters) {
            foreach (string skillId in charSkillList.Value.Skills) {
                int level = GetSkillLevelFromSkillId(skillId);

                if (!skillLevels.ContainsKey(charSkillList.Key)) {
                    skillLevels.Add(charSkillList.Key, new Dictionary<string, int>());
                }
                
                // Add requires each of a character's skills to map to a different feeder id; two
                // skills sharing a feeder would make Add throw.
                skillLevels[charSkillList.Key].Add(GetFeederSkillIdFromSkillId(skillId), level);

            }
        }

        return skillLevels;
    }
    
    /// <summary>
    /// The level is the skill's position in the first upgrade progression containing it, plus one.
    /// In progression [a, b, c], c is level 3. A skill found in no progression gets level 1.
    /// </summary>
    private int GetSkillLevelFromSkillId(string skillId) {
        int level = 0;

        foreach (KeyValuePair<string, SkillUpgrade> skillUpgrade in Model.Instance.SkillUpgrades) {
            if(skillUpgrade.Value.SkillProgression.Contains(skillId)) {
                level = skillUpgrade.Value.SkillProgression.IndexOf(skillId);
                break;
            }
        }

        return level + 1;
    }
    
    /// <summary>
    /// Inverse of the level lookup: feeder id plus level gives the progression entry, so level 3
    /// returns index 2. An unknown feeder id is returned unchanged.
    /// </summary>
    private string GetSkillIdFromSkill(string feederSkillId, int skillLevel) {
        foreach (KeyValuePair<string, SkillUpgrade> skillUpgrade in Model.Instance.SkillUpgrades) {
            if (skillUpgrade.Value.FeederSkillId == feederSkillId) {
                return skillUpgrade.Value.SkillProgression[skillLevel - 1];
            }
        }

        // Fallback result
        return feederSkillId;
    }
    
    /// <summary>
    /// Maps any skill in a progression to that progression's feeder id, so every level of a skill
    /// shares one key in the snapshot. Skills outside all progressions are their own key.
    /// </summary>
    private string GetFeederSkillIdFromSkillId(string skillId) {
        foreach (KeyValuePair<string, SkillUpgrade> skillUpgrade in Model.Instance.SkillUpgrades) {
            if (skillUpgrade.Value.SkillProgression.Contains(skillId)) {
                return skillUpgrade.Value.FeederSkillId;
            }
        }

        // Fallback result
        return skillId;
    }
    
    /// <summary>
    /// Called before a manual skill upgrade, so the next SKILLLEVELUP carries this method and cost.
    /// OnProfileUpdated clears both after sending one.
    /// </summary>
    public void SaveUpcomingSkillUpgradeInformation(string newSkillLevelMethod, int newSkillLevelCost) {
        skillLevelMethod = newSkillLevelMethod;
        skillLevelCost = newSkillLevelCost;
    }

    private Dictionary<string, int> GetCharacterLevelsFromProfile(Profile profile) {
        Dictionary<string, int> characterLevels = new Dictionary<string, int>();
        
        foreach (KeyValuePair<string, CharacterState> charLevel in profile.Characters) {
            characterLevels.Add(charLevel.Key, charLevel.Value.Level);
        }

        return characterLevels;
    }
    
    /// <summary>
    /// Collects the keys of every mission whose progress is not locked; used as the baseline for
    /// unlock detection.
    /// </summary>
    private List<string> GetUnlockedMissionsFromProfile(Profile profile) {
        List<string> unlockedMissions = new List<string>();

        foreach (KeyValuePair<string, MissionProgress> mission in profile.MissionProgress) {
            if (!mission.Value.Locked) {
                unlockedMissions.Add(mission.Key);
            }
        }

        return unlockedMissions;
    }
    /// <summary>
    /// Stores the boost amount reported in LEVELSTART, LEVELEND and LEVELQUIT. The play button
    /// resets it to 0, so it should be called after that for the current run.
    /// </summary>
    public void SetBattleEnergyBoost(int newBEBoostSpent) {
        beBoostSpent = newBEBoostSpent;
    }

    /// <summary>
    /// Helper function to get timestamps in milliseconds
    /// </summary>
    public long GetMillisecondsSinceEpoch() {
        // Unix epoch in UTC, so the result is milliseconds elapsed since then, truncated by the
        // cast.
        System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

        return (long) (System.DateTime.UtcNow - epoch).TotalMilliseconds;
    }
    
    /// <summary>
    /// Marks a basic gacha pull as pending. Until GachaEvent runs, skill increases seen in profile
    /// updates are reported as autofuse.
    /// </summary>
    public void SetGacha(BasicGachaType gachaType, String gachaId) {
        lastGachaType = gachaType.ToString();
        lastGachaId = gachaId; // For advanced banners, this will always be "0", no way to distinguish between multiple advanced banners either

        lastGachaIso8Balance = Singleton<SessionManager>.Instance.UserProfile.GetCurrency(TaltaDor.DataModel.DataModelConstants.Iso8);

        gachaInProgress = true;
    }
    
    public void SetPremiumGacha(PremiumGachaType gachaType, String gachaId) {
        lastGachaType = gachaType.ToString();
        lastGachaId = gachaId;

        lastGachaIso8Balance = Singleton<SessionManager>.Instance.UserProfile.GetCurrency(TaltaDor.DataModel.DataModelConstants.Iso8);
        
        gachaInProgress = true;
    }

    /// <summary>
    /// Sends one GACHA event per reward, tagged with the id and type stored by the last SetGacha or
    /// SetPremiumGacha call. Reward types without a case carry only those two fields.
    /// </summary>
    public void GachaEvent(List<Reward> rewards) {
        foreach (Reward reward in rewards) {
            JsonData gachaResults = JsonData.JsonDataAsDictionary();
            
            gachaResults["gacha_id"] = lastGachaId;
            gachaResults["gacha_name"] = lastGachaType;

            switch (reward.RewardType) {
                case RewardType.Currency:
                    // iso8 probably
                    gachaResults["currency_id"] = reward.RewardId;
                    gachaResults["currency_qty"] = reward.RewardValue;
                    break;
                case RewardType.CurrencyItem:
                    // battery probably, maybe asc
                    gachaResults["gacha_result_id"] = reward.RewardId;
                    gachaResults["gacha_result_qty"] = reward.RewardValue;
                    break;
                case RewardType.EventPoints:
                    gachaResults["gacha_result_id"] = reward.RewardId;
                    gachaResults["gacha_result_qty"] = reward.RewardValue;
                    break;
                case RewardType.Experience:
                    gachaResults["gacha_result_id"] = reward.RewardId;
                    gachaResults["gacha_result_qty"] = reward.RewardValue;
                    break;
                // A suit converted into Iso8 is reported as a currency amount of Iso8 rather than
                // as the suit.
                case RewardType.Suit:
                    // could be suit or character. ignore character part because it will be sent ti char character event.
                    if (reward.MainSituation == RewardSituation.ConvertedToISO8) {
                        gachaResults["currency_id"] = DataModelConstants.Iso8;
                        gachaResults["currency_qty"] = reward.RewardValue;
                    } else {
                        gachaResults["gacha_result_id"] = reward.RewardId;
                        gachaResults["gacha_result_qty"] = reward.RewardValue;
                    }
                    break;
            }
            ReportGameEvent(CategoryId.STORE, EventId.GACHA, gachaResults);
        }

        // Ends the pending-gacha state even when the reward list is empty.
        gachaInProgress = false;
    }
    
    public void ItemReceivedEvent(string itemSource, string fromDescription, Reward reward) {
        ItemReceivedEvent(itemSource, fromDescription, reward.RewardId, reward.RewardType.ToString(), reward.RewardValue);
    }
    
    /// <summary>
    /// Common sink for rewards from missions, achievements and other callers; the source and from
    /// strings identify where the item came from.
    /// </summary>
    public void ItemReceivedEvent(string itemSource, string fromDescription, string itemId, string itemType, int itemQuantity) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["source"] = itemSource;
        eventData["from"] = fromDescription;
        eventData["item_id"] = itemId;
        eventData["item_type"] = itemType;
        eventData["item_qty"] = itemQuantity;
        
        ReportGameEvent(CategoryId.OTHER, EventId.ITEMRECEIVED, eventData);
    }

    public void ASCImpressionEvent(string screen, string buttonName) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["screen"] = screen;
        eventData["button_name"] = buttonName;

        ReportGameEvent(CategoryId.STORE, EventId.ASCIMPRESSION, eventData);
    }

    /// <summary>
    /// Starts a purchase funnel. The stored "from" value is reused by the act, confirm and result
    /// events until the next opportunity replaces it.
    /// </summary>
    public void ASCPurchaseOppEvent(string screen, string from) {
        ascPurchaseFrom = from;

        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["screen"] = screen;
        eventData["from"] = from;

        ReportGameEvent(CategoryId.STORE, EventId.ASCPURCHASEOPP, eventData);
    }
    
    public void ASCPurchaseOppActEvent(string sku, string result) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["from"] = ascPurchaseFrom;
        eventData["sku"] = sku;
        eventData["result"] = result;

        ReportGameEvent(CategoryId.STORE, EventId.ASCPURCHASEOPPACT, eventData);
    }
    
    public void ASCPurchaseConfirmEvent(string sku) {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["from"] = ascPurchaseFrom;
        eventData["sku"] = sku;

        ReportGameEvent(CategoryId.STORE, EventId.ASCPURCHASECONFIRM, eventData);
    }

    public void ASCPurchaseResultEvent(string sku, string error = "") {
        JsonData eventData = JsonData.JsonDataAsDictionary();

        eventData["from"] = ascPurchaseFrom;
        eventData["sku"] = sku;
        // A null or empty error counts as success; otherwise the result is "failed" and the error
        // text is attached.
        eventData["result"] = (String.IsNullOrEmpty(error)) ? "success" : "failed";
        if (!String.IsNullOrEmpty(error)) {
            eventData["error"] = error;
        }

        ReportGameEvent(CategoryId.STORE, EventId.ASCPURCHASERESULT, eventData);
    }

    /// <summary>
    /// Reports the achievement as received once progress reaches the maximum, but not if the
    /// profile's progress list already contains the achievement.
    /// </summary>
    public void OnAchievementProgressChanged(string trackedStatId, string achievementId, int currentValue, int maxValue)
    {
        Profile userProfile = Singleton<SessionManager>.Instance.UserProfile;
        if (currentValue == maxValue && !userProfile.AchievementProgress.Contains(achievementId)) {
            AchievementReceivedEvent(achievementId);
        }
    }

    public void AchievementReceivedEvent(string achievementId) {
        JsonData eventData = JsonData.JsonDataAsDictionary();
        eventData["achieve_id"] = achievementId;
        ReportGameEvent(CategoryId.PLAYER, EventId.ACHIEVEMENTRECEIVED, eventData);
    }

    /// <summary>
    /// Unsuccessful claims are dropped. A successful claim sends ACHIEVEMENTCOLLECTED, and then, if
    /// the model is loaded, one ITEMRECEIVED for each definition in the group matching both group
    /// and achievement id.
    /// </summary>
    public void OnAchievementCollectedEvent(string groupId, string achievementId, bool claimSuccess) {
        if (!claimSuccess) {
            return;
        }
        
        JsonData eventData = JsonData.JsonDataAsDictionary();
        eventData["achieve_id"] = achievementId;
        ReportGameEvent(CategoryId.PLAYER, EventId.ACHIEVEMENTCOLLECTED, eventData);

        if (TaltaDor.DataModel.Model.Instance == null) {
            return;
        }
        
        Model model = TaltaDor.DataModel.Model.Instance;
        List<AchievementDefinition> achievmentList = null;

        if (model.Achievements.TryGetValue(groupId, out achievmentList)) {
            foreach (var achievement in achievmentList) {
                if (groupId == achievement.GroupId && achievementId == achievement.AchievementId) {
                    ItemReceivedEvent("achievementReward", achievementId, achievement.RewardId, achievement.RewardType.ToString(), achievement.RewardValue);
                }
            }
        }
    }
    
    /// <summary>
    /// The season id is read from the current profile's division info.
    /// </summary>
    public void MissionUnlockEvent(string missionId, string seasonId, string typeUnlocked) {
        JsonData eventData = JsonData.JsonDataAsDictionary();
        Profile userProfile = Singleton<SessionManager>.Instance.UserProfile;
        
        eventData["season_id"] = userProfile.DivisionInfo.SeasonId.ToString();
        eventData["mission_id"] = missionId;
        eventData["type_unlocked"] = typeUnlocked;
        
        ReportGameEvent(CategoryId.COREGAME, EventId.MISSIONUNLOCK, eventData);
    }

    /// <summary>
    /// Movie start and end send only the generic device fields and the player state.
    /// </summary>
    public void MovieStartEvent() {
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        ReportGameEvent(CategoryId.COREGAME, EventId.MOVIESTART, eventData);
    }

    public void MovieEndEvent() {
        JsonData eventData = JsonData.JsonDataAsDictionary();
        
        ReportGameEvent(CategoryId.COREGAME, EventId.MOVIEEND, eventData);
    }

    /// <summary>
    /// Main method for analytics reporting. It sends the payload together with the player state through the LCD SDK
    /// </summary>
    /// <param name="eventId">The event that occured. Value comes from the EventId enumeration</param>
    /// <param name="payload">A JSON-encoded dictionary containing event-specific parameters</param>
    private void ReportGameEvent(CategoryId categoryId, EventId eventId, JsonData payload, bool includePlayerState=true) {
        // Sends either the latest player state or an empty object. It adds the device model,
        // operating system and licence-verifier user id to the caller's payload object before
        // serialising both.
        JsonData playerState;

        if (includePlayerState) {
            playerState = GetPlayerState();
        } else {
            playerState = JsonData.JsonDataAsDictionary();
        }
        
        // Generic values
        payload["device"] = SystemInfo.deviceModel;
        payload["op_sys"] = SystemInfo.operatingSystem;

        // An empty string is sent when no licence-verifier user id has been set.
        payload["goo_uid"] = (SessionManager.googlePlayLicenceVerifierUserId != null) ? SessionManager.googlePlayLicenceVerifierUserId : string.Empty;
        
        // Both objects are serialised at this moment, so the player state sent is whatever the
        // last profile and stats updates left in it.
        if (!retryOnFailure) {
            LCD.LCDSDK.ReportEvent(categoryId.ToString(), eventId.ToString(), null, payload.ToJson(), playerState.ToJson());
        }
        else {
            StartCoroutine(ReportGameEventWithRetries(categoryId, eventId, payload, playerState));
        }
    }

    /// <summary>
    /// Reports one event with up to five attempts, waiting for each SDK callback before deciding
    /// whether to retry, and keeps diagnostic totals that are printed in the last log line.
    /// </summary>
    private IEnumerator ReportGameEventWithRetries(CategoryId categoryId, EventId eventId, JsonData payload, JsonData playerState) {
        totalAnalyticsCalls++;
        totalAnalyticsId++;
        
        Log.Warning("@@@@@@@@1 - [{0}] - ReportGameEventWithRetries({1},{2})", totalAnalyticsId, categoryId, eventId);
        
        // The callback is polled once per second, and a failed attempt waits five seconds before
        // the next. Three failures and then a success take four attempts and at least fifteen
        // seconds of retry waits.
        int numberRetriesLeft = 5;
        bool analyticsSuccess = false;

        int numberCallbacks = 0;
        
        WaitForSeconds waitForRetry = new WaitForSeconds(5.0f);
        WaitForSeconds waitForCallback = new WaitForSeconds(1.0f);
        
        while (numberRetriesLeft-- > 0 && !analyticsSuccess) {
            Log.Warning("@@@@@@@@2 - [{0}] - ReportGameEventWithRetries({1},{2}) - retry number {3}", totalAnalyticsId, categoryId, eventId, numberRetriesLeft);
            
            bool done = false;
            totalAnalyticsInProgress++;
            analyticsSuccess = false;

            // The callback captures this attempt's local done flag, so a late callback only
            // touches the attempt it belongs to. The error is null on success.
            LCD.LCDSDK.ReportEvent(categoryId.ToString(), eventId.ToString(), null, payload.ToJson(), playerState.ToJson(), delegate(LCDError lcdError) {
                Log.Warning("@@@@@@@@3 - [{0}] - ReportGameEventWithRetries({1},{2}) - Received callback with success {3}", totalAnalyticsId, categoryId, eventId, (lcdError == null) ? "TRUE" : "FALSE");

                if (lcdError == null) {
                    Log.Warning("@@@@@@@@4 - [{0}] - ReportGameEventWithRetries({1},{2}) - done with success", totalAnalyticsId, categoryId, eventId);
                    analyticsSuccess = true;
                } else {
                    Log.Warning("@@@@@@@@4 - [{0}] - ReportGameEventWithRetries({1},{2}) - done but failed", totalAnalyticsId, categoryId, eventId);
                    analyticsSuccess = false;
                }
                
                numberCallbacks++;
                
                // A second callback for the same attempt is counted as a duplicate instead of
                // lowering the in-progress count again.
                if (done) {
                    Log.Warning("@@@@@@@@9 - [{0}] - ReportGameEventWithRetries({1},{2}) - WHAT THE HELL? WE WERE ALREADY DONE WITH {3} CALLBACKS", totalAnalyticsId, categoryId, eventId, numberCallbacks);
                    totalAnalyticsDuplicates++;
                }
                else {
                    totalAnalyticsInProgress--;
                }
                
                done = true;
            });
            
            // The coroutine yields until the callback has set done; it has no timeout of its own.
            while (!done) {
                Log.Warning("@@@@@@@@5 - [{0}] - ReportGameEventWithRetries({1},{2}) - waiting for done = {3}", totalAnalyticsId, categoryId, eventId, done ? "TRUE" : "FALSE");
                
                yield return waitForCallback;
            }

            if (!analyticsSuccess) {
                Log.Warning("@@@@@@@@6 - [{0}] - ReportGameEventWithRetries({1},{2}) - waiting for retry", totalAnalyticsId, categoryId, eventId);
                
                totalAnalyticsFailed++;
                
                yield return waitForRetry;
            }
            else {
                Log.Warning("@@@@@@@@6 - [{0}] - ReportGameEventWithRetries({1},{2}) - ending with success", totalAnalyticsId, categoryId, eventId);
                totalAnalyticsSuccessful++;
                break;
            }
        }

        // The final message depends on how many attempts remained after the loop.
        if (numberRetriesLeft > 0) {
            Log.Warning("@@@@@@@@7 - [{0}] - ReportGameEventWithRetries({1},{2}) - completed successfully", totalAnalyticsId, categoryId, eventId);
        }
        else {
            Log.Warning("@@@@@@@@7 - [{0}] - ReportGameEventWithRetries({1},{2}) - FAILED AFTER RETRYING", totalAnalyticsId, categoryId, eventId);
        }

        Log.Warning("@@@@@@@@8 - [{0}]  -  Total = {1}  -  In progress = {2}  -  Successful = {3}  -  Failed = {4}  -  Match {5} = {6}  -  Duplicates = {7}", totalAnalyticsId, totalAnalyticsCalls, totalAnalyticsInProgress, totalAnalyticsSuccessful, totalAnalyticsFailed, totalAnalyticsCalls, totalAnalyticsInProgress + totalAnalyticsSuccessful + totalAnalyticsFailed, totalAnalyticsDuplicates);
        

        // Yields one more frame before the coroutine ends.
        yield return 0;
    }
    
    /// <summary>
    /// Get the current player state in dictionary format so it can be appended to any event
    /// </summary>
    private JsonData GetPlayerState() {
        // Returns the shared state object itself, which ReportGameEvent serialises right away.
        return latestPlayerState;
    }

    /// <summary>
    /// Public counters raised from gameplay code during a run. PlayButtonPressedEvent resets them,
    /// and LEVELEND and LEVELQUIT report them.
    /// </summary>
    public void IncrementNumberCharacterDeaths() {
        numberCharacterDeaths++;
    }

    public void IncrementNumberRevives() {
        numberRevives++;
    }

    public void IncrementNumberSkills() {
        numberSkills++;
    }

    public void IncrementNumberCharacterSwaps() {
        numberCharacterSwaps++;
    }

    public void IncrementNumberDodges() {
        numberDodges++;
    }

    // Methods for tracking average entities (to be averaged out for FPS updates)

    private void StartTrackingEntities() {
        // Counts start from zero and both time marks are set to now, so the integral starts empty.
        numberEntities = 0;
        minNumberEntities = 0;
        maxNumberEntities = 0;
        totalNumberEntityTime = 0;
        firstEntityTime = Time.realtimeSinceStartup;
        lastEntityTime = Time.realtimeSinceStartup;

        // Entities already active are counted through EntityCreated before subscribing, so the
        // running count starts at the number present. Because min stays 0, the first window's
        // minimum is 0.
        foreach (IntentEntity entity in EntityManager.Instance.GetAllActiveEntities()) {
            EntityCreated(entity.entityId, entity);
        }

        // From here the entity manager's create and destroy events update the counts until
        // StopTrackingEntities removes these handlers.
        EntityManager.Instance.EntityCreated += EntityCreated;
        EntityManager.Instance.EntityDestroyed += EntityDestroyed;
    }

    private void StopTrackingEntities() {
        // Removes the handlers added in StartTrackingEntities; called at level end and quit.
        EntityManager.Instance.EntityCreated -= EntityCreated;
        EntityManager.Instance.EntityDestroyed -= EntityDestroyed;
    }

    private void ResetTrackingEntities() {
        // Starts a new FPS window from the current count, so the next window's min and max are
        // measured relative to the entities alive now.
        minNumberEntities = numberEntities;
        maxNumberEntities = numberEntities;
        totalNumberEntityTime = 0;
        firstEntityTime = Time.realtimeSinceStartup;
        lastEntityTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Adds the time spent at the old count before raising it, so each interval is weighted by the
    /// count that held during it.
    /// </summary>
    public void EntityCreated(Int16 entityId, IntentEntity intentEntity) {
        UpdateTotalEntityTime();
        
        numberEntities++;

        if (numberEntities > maxNumberEntities) {
            maxNumberEntities = numberEntities;
        }
    }

    public void EntityDestroyed(Int16 entityId, IntentEntity intentEntity) {
        UpdateTotalEntityTime();
        
        numberEntities--;

        if (numberEntities < minNumberEntities) {
            minNumberEntities = numberEntities;
        }
    }

    private void UpdateTotalEntityTime() {
        float currentTime = Time.realtimeSinceStartup;

        // Accumulates count multiplied by elapsed seconds. Two entities for 3 seconds and then
        // three for 1 second give 2 * 3 + 3 * 1 = 9.
        totalNumberEntityTime += (numberEntities * (currentTime - lastEntityTime));
        lastEntityTime = currentTime;
    }

    private float GetAvgNumberEntities() {
        // Divides the integral by the span from window start to the last entity change, so the
        // earlier example gives 9 / 4 = 2.25. With no change in the window the integral stays 0
        // and the current count is returned.
        if (totalNumberEntityTime > 0 && lastEntityTime > firstEntityTime) {
            return totalNumberEntityTime / (lastEntityTime - firstEntityTime);
        }

        return numberEntities;
    }

    /// <summary>
    /// When the application is paused, latency and FPS sampling stop. The FPS object is found with
    /// a scene search rather than through its per-scene singleton.
    /// </summary>
    public void OnApplicationPause(bool paused) {
        if (paused == true) {
            // tells ServerTime class to stop sampling for TCP latency
            Singleton<SessionManager>.Instance.ServerTime.StopInGameSampling();
            Singleton<SessionManager>.Instance.UdpGameServerTime.StopInGameSampling();

            // tells FPS class to stop sampling for FPS
            FPS fpsInstance = UnityEngine.Object.FindObjectOfType<FPS>();
            if (fpsInstance != null) {
                fpsInstance.StopSampling();
            }
        }
    }

    // Start and stop scene methods are to trigger functions (e.g. latency sampling for TCP) during gameplay only
    void Start() {
        // Asset-bundle download events from the warehouse manager are reported directly through
        // the load start and end methods.
        Singleton<WarehouseManager>.Instance.AssetBundleDownloadStarted += AssetBundleLoadStartEvent;
        Singleton<WarehouseManager>.Instance.AssetBundleDownloadEnded += AssetBundleLoadEndEvent;
        
        // Clearing the snapshots makes the next profile update take a fresh baseline instead of
        // emitting change events.
        oldSuitList = null;
        oldSkillLevels = null;
        oldCharacterLevels = null;
        oldUnlockedMissionsList = null;

        // The state object is created before subscribing to ProfileUpdated, because
        // OnProfileUpdated clears it and OnStatsUpdated writes into it.
        latestPlayerState = JsonData.JsonDataAsDictionary();
        
        Singleton<SessionManager>.Instance.ProfileUpdated += OnProfileUpdated;
        Singleton<PolledStatsManager>.Instance.StatsUpdated += OnStatsUpdated;

        AchievementManager.Instance.ProgressChanged += OnAchievementProgressChanged;
        AchievementManager.Instance.ClaimResponse += OnAchievementCollectedEvent;
    }
}
