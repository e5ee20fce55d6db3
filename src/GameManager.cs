using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using TaltaDor.Game;
using TaltaDor.Matchmaking;

using ModalResponse = System.Action;

public class GameManager : Singleton<GameManager>
{
    public StandardPopupDataModel quitDialogModel = null;

    #region Variables
    public delegate void StartGameDelegate();
    /// <summary>Fires when all game assets (ex: entities) have been prepared and the game can begin.</summary>
    public event GameManager.StartGameDelegate GameStarted;

    public delegate void NewPlayerStatusDelegate(PlayerStatus statusUpdate);
    /// <summary>Fires when the given player has arrived from the server.</summary>
    public event GameManager.NewPlayerStatusDelegate NewPlayerStatus;

    public delegate void AllyChangedProc(Ally ally);
    /// <summary>
    /// Adding a handler immediately replays every known ally to it, so late subscribers see the
    /// current roster without waiting for the next change.
    /// </summary>
    public event AllyChangedProc AllyChanged {
        add {
            allyChanged += value;
            foreach (KeyValuePair<int, Ally> ally in allyList) {
                value(ally.Value);
            }
        }
        remove {
            allyChanged -= value;
        }
    }
    private event AllyChangedProc allyChanged;

    public enum GameStatus
    {
        Uninitialized = 0,
        Joined = 1,
        Warmup = 2,
        WarmupEnded = 3,
        Playing = 4,
        Complete = 5,
    }

    public GameStatus CurrentGameStatus { get; private set; }
    public bool GameInProgress {
        get {
            return CurrentGameStatus != GameStatus.Uninitialized &&
                    CurrentGameStatus != GameStatus.Complete;
        }
    }

    public Dictionary<long, PlayerStatus> PlayerStatusDict = new Dictionary<long, PlayerStatus>();

    public GameInfo CurrentGameInfo { get; private set; }
    private void setCurrentGameInfo(GameInfo gameInfo)
    {
        // Only fires the key wave event when both the old and new info carry the key wave and its
        // value differs, so the first GameInfo of a match never raises it.
        if (!string.IsNullOrEmpty(keyMissionWaveId) &&
            CurrentGameInfo != null && CurrentGameInfo.WaveProgress.ContainsKey(keyMissionWaveId) &&
            gameInfo.WaveProgress.ContainsKey(keyMissionWaveId))
        {
            int oldProgress = CurrentGameInfo.WaveProgress[keyMissionWaveId];
            int newProgress = gameInfo.WaveProgress[keyMissionWaveId];
            if (oldProgress != newProgress)
            {
                KeyMissionWaveUpdate(newProgress);
            }
        }
        
        // Updates arriving before JoinedGame, or after QuitGame resets the status, are dropped so
        // a stale game cannot repopulate CurrentGameInfo.
        if (CurrentGameStatus > GameStatus.Uninitialized)
        {
            CurrentGameInfo = gameInfo;
        }
    }

	public MatchResult botSquads = null;

    public float WarmupEndTime = -1;

    public MissionRewardBracket lastMissionBracket = null;
    public string keyMissionWaveId = null;

    public delegate void KeyMissionWaveUpdateDelegate(int remaining);
    public event GameManager.KeyMissionWaveUpdateDelegate KeyMissionWaveUpdate = delegate(int a) {};

    #endregion
    
    #region Common Functions

    private void Awake()
    {
        Singleton<SessionManager>.Instance.GameInfoUpdated += setCurrentGameInfo;

        CurrentGameStatus = GameStatus.Uninitialized;
    }

    private void OnDestroy()
    {
        Singleton<SessionManager>.Instance.GameInfoUpdated -= setCurrentGameInfo;
    }

    /// <summary>Clear data that left over from previous game.</summary>
    public void ResetForNewGame()
    {
        allyList.Clear();
        botSquads = null;
        keyMissionWaveId = null;

        // Casual matches always allow player to select, so we need to send squad over since gameToken doesn't have it
        // Trial matches we mock just the local player like normal before.
        // Better solution may be to always send squad over, but that is big change.
        if (Model.Instance == null) {
            Log.Warning("No model while preparing for new game?");
            return;
        }

        Profile profile = Singleton<SessionManager>.Instance.UserProfile;
        if (profile == null) {
            Log.Warning("No local user profile while preparing for new game?");
            return;
        }

        List<CharacterState> squadStates = new List<CharacterState>(profile.Squad.Count);
        foreach (CharacterId charId in profile.Squad) {
            squadStates.Add(profile.CharacterForId(charId));
        }
        AddPlayerSquad(Singleton<SessionManager>.Instance.localPlayerId, squadStates, null);
    }

    /// <summary>Adds or updates the player's status so that we can keep track of it externally.</summary>
    public void AddPlayerStatus(PlayerStatus newStatus)
    {
        // Must run before the dictionary is overwritten: the rejoin message compares the incoming
        // state with the previously stored one.
        ShowAllyText(newStatus);

        PlayerStatusDict[newStatus.PlayerId] = newStatus;
        calcLivingPlayers();

        if (NewPlayerStatus != null) NewPlayerStatus(newStatus);
        PlayerStatusReceived(newStatus);
    }

    private void ShowAllyText(PlayerStatus playerStatus)
    {
        if (EntityManager.Instance.IsLocalPlayer(playerStatus.PlayerId))
        {
            return;
        }

        switch (playerStatus.State)
        {
            case PlayerState.Dead:
                GUIGameImp.Instance.SetStatusLine(string.Format(PerSceneSingleton<TranslateScene>.Instance.Get("ally_has_fallen"), GetAllyName(playerStatus.PlayerId)));
                break;
            case PlayerState.Playing:
                // A rejoin is only announced when the last stored state was Dead; a first Playing
                // status for an unknown player shows nothing.
                if (PlayerStatusDict.ContainsKey(playerStatus.PlayerId) && PlayerStatusDict[playerStatus.PlayerId].State == PlayerState.Dead)
                    GUIGameImp.Instance.SetStatusLine(string.Format(PerSceneSingleton<TranslateScene>.Instance.Get("ally_has_rejoined"), GetAllyName(playerStatus.PlayerId)));
                break;
            default:
                break;
        }
    }

    /// <summary>The last Bonus Event choice the server has told us that I've made. Defaults to 0 for no choice.</summary>
    public int lastBEChoice { get; set; }

    /// <summary>The number of living players currently in this game.</summary>
    public int numLivingPlayers { get; private set; }
    /// <summary>
    /// Recounted from scratch on each status so players leaving Dead or Observing are counted
    /// again. Any other state counts as living.
    /// </summary>
    private void calcLivingPlayers()
    {
        numLivingPlayers = 0;
        foreach (KeyValuePair<long, PlayerStatus> kvp in PlayerStatusDict)
        {
            if (kvp.Value.State != PlayerState.Dead && 
                kvp.Value.State != PlayerState.Observing)
            {
                numLivingPlayers++;
            }
        }
    }

    /// <summary> Optionally provide PlayerId explicitly, because local player isn't always first listed. </summary>
    public void AddPlayerSquad(long PlayerId, List<CharacterState> Squad, string name)
    {
        if (null == Squad || Squad.Count == 0)
        {
            Log.Warning("Player {0} has no squad info. {1}", PlayerId, Squad == null ? "null squad" : "no chars");
            return;
        }

        // Player ids are stored as strings so bots, network entities and status updates all key
        // into the same Ally.
        Ally ally = GetOrCreateAlly(PlayerId.ToString());
        ally.squad = Squad;

        // gamertag overrides profile name. But don't overwrite with nothing.
        if (!string.IsNullOrEmpty(name))
        {
            ally.name = name.Replace("Hero-", PerSceneSingleton<TranslateScene>.Instance.Get("gamertag_hero_prefix"));
        }

        // Status update may reset skin, need to set it BEFORE status update
        if (!ally.skinId.isValid) {
            ally.skinId = (CharacterSuitId) Squad[0].ActiveSkinId;
        }
        Log.Debug("Player {0} has squad, using skin {1}", PlayerId, ally.skinId.Value);

        if (allyChanged != null) {
            allyChanged(ally);
        }
    }

    /// <summary>Bots don't send squad statuses so we need to update the ally list separately.</summary>
    public void ReceivedBotSquads(MatchResult botMatchResult)
    {
        botSquads = botMatchResult;
        foreach (var kvp in botMatchResult.Squads)
        {
            AddPlayerSquad(kvp.Key, kvp.Value, null);
        }
    }

    /// <summary>This is the point where we have a seat and the systems are going to set themselves up.</summary>
    public void JoinedGame()
    {
        CurrentGameStatus = GameStatus.Joined;

        // Bracket lookup is skipped when the token has no bucket level; lastMissionBracket keeps
        // its previous value in that case and when the key is absent.
        if (Singleton<SessionManager>.Instance.CurrGameTokenResponse.BucketLevel != null)
        {
            Model.Instance.MissionRewardBrackets.TryGetValue(Singleton<SessionManager>.Instance.CurrGameTokenResponse.BucketLevel.ToString(), out lastMissionBracket);
        }

        Mission mission;
        // Assault missions track the wave that wins the mission, Defend missions the wave that
        // loses it; other modes leave keyMissionWaveId unset and no key wave events fire.
        if (Model.Instance.Missions.TryGetValue(Singleton<SessionManager>.Instance.CurrGameTokenResponse.MissionId, out mission))
        {
            if (mission.Mode == MissionMode.Assault)
            {
                keyMissionWaveId = findKeyWaveId(mission.WaveGroupId, TriggerTargetType.WinMission);
            }
            else if (mission.Mode == MissionMode.Defend)
            {
                keyMissionWaveId = findKeyWaveId(mission.WaveGroupId, TriggerTargetType.LoseMission);
            }
        }
    }

    /// <summary>
    /// Returns the first matching trigger's value, or null when the group has none. The group id
    /// must exist in MissionTriggers or the indexer throws.
    /// </summary>
    private string findKeyWaveId(string waveGroupId, TriggerTargetType targetType)
    {
        foreach (MissionTrigger trigger in Model.Instance.MissionTriggers[waveGroupId])
        {
            if (trigger.TargetType == targetType)
            {
                return trigger.TriggerValue;
            }
        }

        return null;
    }

    /// <summary>Player has clicked the Warmup start button.</summary>
    public void WarmupStarted()
    {
        // Uses real time since startup so the end time is not affected by Time.timeScale; a
        // missing setting means zero delay.
        WarmupEndTime = Time.realtimeSinceStartup + Singleton<SessionManager>.Instance.DataModel.GetIntSetting(
            Model.Setting.warmupDelay, 0);
        CurrentGameStatus = GameStatus.Warmup;
    }

    /// <summary>Warmup has finished and the player is free to move around.</summary>
    public void WarmupEnded()
    {
        CurrentGameStatus = GameStatus.WarmupEnded;
    }

    public void StartGame()
    {
        StartCoroutine(StartGameInternal());
    }

    public void MissionComplete()
    {
        CurrentGameStatus = GameStatus.Complete;
    }

    /// <summary>Wait for necessary game elements to be ready and then notify everyone that it's time.</summary>
    private IEnumerator StartGameInternal()
    {
        // wait for EntityEngine->NetworkEntityManager to be warmed up and ready for business.
        while (EntityManager.Instance == null)
        {
            yield return 0;
        }
        // Checked after the wait because StartGame may be called more than once, or the game may
        // complete, while the coroutine is waiting; without it entities would be replayed and
        // EntityCreated subscribed twice.
        if (CurrentGameStatus >= GameStatus.Playing)
        {
            yield break;
        }

        CurrentGameStatus = GameStatus.Playing;

        // Existing entities are replayed before subscribing so allies spawned before Playing still
        // get an Ally entry.
        foreach(IntentEntity entity in EntityManager.Instance.GetAllActiveEntities()) {
            EntityCreated(entity.entityId, entity);
        }
        EntityManager.Instance.EntityCreated += EntityCreated;

        if (GameStarted != null)
        {
            GameStarted();
        }
    }

    public void OnQuitButton() {
        // Blocks a second quit dialog while one is open; both answers clear the field so the
        // button works again.
        if (quitDialogModel != null) {
            return;
        }

        quitDialogModel = Modals.NoYes("coregame_exit", delegate()
        {
            Singleton<AnalyticsReporting>.Instance.LevelQuitEvent();
            PartyMatchMakingManager.Instance.MissionIsOver();
            ModalResponse quitAndResolveRoutine = delegate
            {
                if (!string.IsNullOrEmpty(Singleton<SessionManager>.Instance.lastMissionId))
                {
                    PopupManager.Show(GachaAdvertPopupController.Popup("mission_fail_advert"));
                }
                else
                {
                    Log.Warning("mission_fail_advert can't show!");
                }
            };
            // The advert is shown only after the default scene is loaded, and only when a last
            // mission id is known.
            SceneHelper.PushToSceneAndDo(SceneRegistry.Scene.Default, quitAndResolveRoutine);
            quitDialogModel = null;
        },
        delegate ()
        {
            quitDialogModel = null;
        });

        PopupManager.Show(quitDialogModel);
    }

    /// <summary>Clean up the game on voluntary quit. Must do as much as possible here ahead of server cleanup.</summary>
    public void QuitGame()
    {
        keyMissionWaveId = null;
        // Resetting to Uninitialized first makes setCurrentGameInfo ignore any game info that
        // arrives during teardown.
        CurrentGameStatus = GameStatus.Uninitialized;
        CurrentGameInfo = null;
        if (EntityManager.Instance != null)
        {
            // Unsubscribes so entities of the next game are not fed into this game's allies.
            EntityManager.Instance.EntityCreated -= this.EntityCreated;
        }
        Singleton<SessionManager>.Instance.RequestQuitGame();
        PlayerStatusDict.Clear();
        WarmupEndTime = -1;
        botSquads = null;
        allyList.Clear();
        PartyMatchMakingManager.Instance.MissionIsOver();
    }

    /// <summary>Checks the last known game time remaining and if it's passed, show a UI prompt and leave the game.</summary>
    public void CheckGameTimeout()
    {
        // currentGameInfo is updated through the WebSocket connection and
        // SessionManager and lets us know when the game is going to end.
        if (CurrentGameInfo != null)
        {
            // Server time is in milliseconds; dividing by 1000 compares it with EndTime in
            // seconds, e.g. 1700000005123 ms gives 1700000005.
            long NowSecs = Singleton<SessionManager>.Instance.ServerTime.Now().Value / 1000;
            Log.Debug("CheckGameTimeout {0} > {1} ? {2}", NowSecs, CurrentGameInfo.EndTime, NowSecs > CurrentGameInfo.EndTime);
            
            // Each call after the end time starts another deathwatch; the Playing check inside
            // keeps only the first from forcing a quit, since QuitGame resets the status.
            if (NowSecs > CurrentGameInfo.EndTime)
            {
                // expected status messages have arrived. Kick off the deathwatch
                StartCoroutine(TimeoutDeathwatch());
            }
        }
    }

    private IEnumerator TimeoutDeathwatch()
    {
        // wait a short while for any final status update to trickle in
        yield return new WaitForSeconds(3.0f);

        // check to see if the game has ended naturally
        if (CurrentGameStatus == GameStatus.Playing)
        {
            // game has not ended. FORCE END
            QuitGame();

            SceneTransitionManager.PopToScene(SceneRegistry.Scene.Default);

            PopupManager.Show(Modals.One("mission_already_ended", delegate() { /* do nothing, we were being nice to the server */ } ));
        }
    }

    /// <summary>Waits 'framesToWait' frames and then invokes the supplied callback in case there's important
    /// things to do after something luxurious like a screen shake.</summary>
	public void DelayedCallback(int framesToWait, System.Action callback)
    {
        StartCoroutine(WaitThenCall(framesToWait, callback));
    }

    /// <summary>
    /// A null callback ends the coroutine without waiting. Zero or negative frame counts call back
    /// in the same frame the coroutine starts.
    /// </summary>
    private IEnumerator WaitThenCall(int framesToWait, System.Action callback)
    {
        if (callback == null)
        {
            yield break;
        }

        while (framesToWait > 0)
        {
            yield return null;
            --framesToWait;
        }

        callback();
    }

    #endregion

    #region Allchat Stuff
    public class Ally
    {
        private const int kDefaultLevel = 1;

        public string playerId;
        public string name;
        public CharacterSuitId skinId;
        public IntentEntity entity;
        public PlayerState state;
        public int damageDone;
        public int skillDamageDone;
        public int autoDamageDone;
        public List<CharacterState> squad;

        /// <summary>
        /// Hash follows playerId, which must be set before an Ally is hashed or placed in a hashed
        /// collection.
        /// </summary>
        public override int GetHashCode()
        {
            return playerId.GetHashCode();
        }

        /// <summary>
        /// Falls back to level 1 when the squad, model, skin or matching character is missing.
        /// </summary>
        public int level {
            get { return character == null ? kDefaultLevel : character.Level; }
        }

        /// <summary>
        /// Maps the current skin to its character through Model.Skins, then picks that character
        /// out of the squad; null if any step fails.
        /// </summary>
        private CharacterState character {
            get {
                if (squad == null) {
                    return null;
                }

                if (Model.Instance == null) {
                    return null;
                }

                CharacterSkin theSkin;
                if (!Model.Instance.Skins.TryGetValue(skinId.Value, out theSkin)) {
                    return null;
                };

                return squad.Find(delegate(CharacterState it) {
                    return it.CharacterId == theSkin.CharacterId;
                });
            }
        }
    }

    /// <summary>
    /// Keyed by the hash of the player id string, not the id itself; GetAllyName and
    /// GetOrCreateAlly must both hash playerId.ToString() the same way or lookups miss. Two ids
    /// whose strings share a hash would share one Ally.
    /// </summary>
    protected Dictionary<int, Ally> allyList = new Dictionary<int, Ally>(4);

    public string GetAllyName(long playerId)
    {
        Ally ally;
        if (allyList.TryGetValue(playerId.ToString().GetHashCode(), out ally))
        {
            return ally.name;
        }
        else
        {
            return Singleton<SessionManager>.Instance.GetGamerTag(playerId);
        }
    }

    private Ally GetOrCreateAlly(string playerId)
    {
        Ally ally;
        if (!allyList.TryGetValue(playerId.GetHashCode(), out ally))
        {
            // New allies start with an unset skin so AddPlayerSquad can supply one later.
            ally = new Ally { playerId = playerId, skinId = new CharacterSuitId() };
            allyList[playerId.GetHashCode()] = ally;
            long id;
            // Non-numeric ids keep a null name. For the local player a non-empty profile gamertag
            // replaces the session one.
            if (long.TryParse(playerId, out id))
            {
                ally.name = Singleton<SessionManager>.Instance.GetGamerTag(id);
                Profile profile = Singleton<SessionManager>.Instance.UserProfile;
                if (id == profile.PlayerId && !string.IsNullOrEmpty(profile.GamerTag))
                {
                    ally.name = profile.GamerTag;
                    // The prefix is only translated when a translation scene exists; otherwise the
                    // raw gamertag is kept.
                    if (PerSceneSingleton<TranslateScene>.FindInstance() != null)
                    {
                        ally.name = ally.name.Replace("Hero-", PerSceneSingleton<TranslateScene>.Instance.Get("gamertag_hero_prefix"));
                    }
                }
            }
        }

        return ally;
    }

    private void PlayerStatusReceived(PlayerStatus newStatus)
    {
        Ally ally = GetOrCreateAlly(newStatus.PlayerId.ToString());
        // Skin and entity are updated only when the status carries a squad; state and damage are
        // always copied.
        if (null != newStatus.Squad && newStatus.Squad.Count > 0) {
            Entity currentEntity = newStatus.Squad.Find(delegate(Entity member) { return member.Id == newStatus.ActiveMember; } );
            if (currentEntity != null) {
                ally.skinId = (CharacterSuitId)currentEntity.SkinId;
            }
            else {
                //squad usually first entity on most servers
                ally.skinId = (CharacterSuitId) newStatus.Squad[0].SkinId;
            }
            if (null != EntityManager.Instance) {
                ally.entity = EntityManager.Instance.GetEntity(newStatus.ActiveMember);
            }
        }
        ally.state = newStatus.State;
        ally.damageDone = newStatus.DamageDone;
        ally.skillDamageDone = newStatus.SkillDamageDone;
        ally.autoDamageDone = newStatus.AutoDamageDone;

        if (null != allyChanged) {
            allyChanged(ally);
        }
    }

    private void EntityCreated(short entityId, IntentEntity entity)
    {
        // Only ally and local player entities are tracked; the cast below relies on those types
        // being CharacterEntity.
        if (entity.type != IntentEntity.Type.Ally && entity.type != IntentEntity.Type.LocalPlayer)
        {
            return;
        }

        CharacterEntity charEntity = (CharacterEntity)entity;

        Ally ally = GetOrCreateAlly(entity.playerId);
        ally.entity = entity;
        ally.skinId = (CharacterSuitId)charEntity.skinId;
        ally.state = PlayerState.Playing;
        if (null != allyChanged) {
            allyChanged(ally);
        }
    }

    /// <summary>
    /// Cycles Playing, Dead, Playing every three seconds, wrapping back to the start.
    /// </summary>
    private PlayerState[] states = { PlayerState.Playing, PlayerState.Dead, PlayerState.Playing };
    /// <summary>
    /// One WaitForSeconds instance is reused by both test coroutines.
    /// </summary>
    private WaitForSeconds wait = new WaitForSeconds(3);

    private IEnumerator TestStatusChanges(Ally target)
    {
        int at = 0;
        while (true)
        {
            yield return wait;

            target.state = states[at];
            ++at;
            at %= states.Length;

            if (null != allyChanged)
            {
                allyChanged(target);
            }
        }
    }

    private IEnumerator TestExtraAlly()
    {
        yield return wait;

        string playerId = "3192";
        EntityManager.Instance.CreateEntity(-22, "im0002", playerId, 100, 100);
    }
    #endregion
}
