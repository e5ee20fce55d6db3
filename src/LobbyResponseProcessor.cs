/*
 * Routes lobby server replies to handlers and updates the shared SessionManager state. The
 * constructor registers one handler for each pair of module id and message type. Each handler
 * casts the message body, usually checks Success, and then replaces profile, character, currency
 * or game data. Startup runs as a chain: RequestJoinLobby sends the join; a successful
 * JoinLobbyResponse starts the heartbeat and requests the profile; the profile reply stores it. A
 * MatchResult stores the game token, adds squads to GameManager and connects to the mission
 * server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TaltaDor.DataModel;
using TaltaDor.Profile;
using TaltaDor.Lobby;
using TaltaDor.Division;
using TaltaDor.Matchmaking;
using TaltaDor.Clock;
using TaltaDor.Gacha;
using TaltaDor.Game;
using TaltaDor.Debug;
using TaltaDor.UdpHandshake;

public class LobbyResponseProcessor : ResponseProcessor {

    SessionManager sessionMgr;
    ServerConnection serverConnection;

    /// <summary>
    /// Each AddHandler call pairs a module id with that module's own MessageType enum, so the same
    /// numeric type in two modules cannot be confused. Several Profile entries share
    /// ProfileConstants.moduleId and differ only by enum value.
    /// </summary>
    public LobbyResponseProcessor(SessionManager _sessionMgr, ServerConnection _serverConnection) {
        this.sessionMgr = _sessionMgr;
        this.serverConnection = _serverConnection;

        AddHandler<TaltaDor.DataModel.MessageType>(DataModelConstants.moduleId, TaltaDor.DataModel.MessageType.AnnounceDataModel, HandleAnnounceDataModel);
        AddHandler<TaltaDor.Lobby.MessageType>(LobbyConstants.moduleId, TaltaDor.Lobby.MessageType.JoinLobbyResponse, HandleJoinLobbyResponse);
        AddHandler<TaltaDor.Profile.MessageType>(ProfileConstants.moduleId, TaltaDor.Profile.MessageType.ProfileSubscriptionResponse, HandleGetProfileResponse);
        AddHandler<TaltaDor.Profile.MessageType>(ProfileConstants.moduleId, TaltaDor.Profile.MessageType.Profile, HandleUpdateProfile);
        AddHandler<TaltaDor.Profile.MessageType>(ProfileConstants.moduleId, TaltaDor.Profile.MessageType.CurrencyValue, HandleCurrencyValue);
        AddHandler<TaltaDor.Profile.MessageType>(ProfileConstants.moduleId, TaltaDor.Profile.MessageType.UpdateCharacterResponse, HandleUpdateCharacter);
        AddHandler<TaltaDor.Profile.MessageType>(ProfileConstants.moduleId, TaltaDor.Profile.MessageType.SetSquadResponse, HandleSetSquad);
        AddHandler<TaltaDor.Matchmaking.MessageType>(MatchmakingConstants.moduleId, TaltaDor.Matchmaking.MessageType.MatchmakingResponse, HandleMatchmakingResponse);
        AddHandler<TaltaDor.Matchmaking.MessageType>(MatchmakingConstants.moduleId, TaltaDor.Matchmaking.MessageType.MatchResult, HandleMatchResult);
        AddHandler<TaltaDor.Game.MessageType>(GameConstants.moduleId, TaltaDor.Game.MessageType.GameInfo, HandleGameInfo);
        AddHandler<TaltaDor.Clock.MessageType>(ClockConstants.moduleId, TaltaDor.Clock.MessageType.HeartbeatResponse, HandleHeartbeatResponse);
        AddHandler<TaltaDor.Profile.MessageType>(ProfileConstants.moduleId, TaltaDor.Profile.MessageType.UpdateSquadResponse, HandleUpdateSquadResponse);
        AddHandler<TaltaDor.Profile.MessageType>(ProfileConstants.moduleId, TaltaDor.Profile.MessageType.PurchaseCharacterSkillLevelResponse, HandlePurchaseSkillResponse);
    }

    /// <summary>
    /// Records the data model URL and server version before starting the download. Strings are
    /// fetched from the same location with "data_model.bin" removed, so a URL ending in that file
    /// name yields its directory.
    /// </summary>
    void HandleAnnounceDataModel(MessageRegistry.Message m) {
        AnnounceDataModel res = m.body as AnnounceDataModel;

        Log.Warning("MV2 Startup - DataModel announce received: " + res.Url);

        MajorErrorManager.SetValue(StartupManager.SharedDataKey.DataModelUrl, res.Url);
        MajorErrorManager.SetValue(StartupManager.SharedDataKey.ServerVersion, res.ServerVersion);

        sessionMgr.DownloadDataModel(res.Url);

        Singleton<TranslateManager>.Instance.DownloadStringsFromCDN(res.Url.Replace("data_model.bin", string.Empty));
    }

    void HandleJoinLobbyResponse(MessageRegistry.Message m) {
        JoinLobbyResponse res = m.body as JoinLobbyResponse;
        if (!res.Success) {
            Log.Error("JoinLobbyResponse FAILURE");
            return;
        }

        Log.Warning("MV2 Startup - JoinLobbyResponse! received");

        // The heartbeat starts only after a successful join; a failed join returns above with no
        // heartbeat, no flag and no profile request.
        sessionMgr.LobbyServerTime.StartHeartbeat();

        sessionMgr.ReceivedSuccessfulJoinLobbyResponse = true;

        // This continues the startup chain; the reply arrives as a ProfileSubscriptionResponse and
        // is handled by HandleGetProfileResponse.
        RequestPlayerProfile(0);
    }

    void HandleGetProfileResponse(MessageRegistry.Message m) {
        ProfileSubscriptionResponse res = m.body as ProfileSubscriptionResponse;

        if (!res.Success) {
            Log.Error("Failed Profile.GetProfileRequest");
            return;
        }

        Log.Debug("MV2 Startup -  UserProfile received: " + res.Profile.ToString());
        
        sessionMgr.SetProfile(res.Profile);

        // The name is read from the session only after SetProfile has run on the new profile.
        string username = sessionMgr.localPlayerName;
        CrittercismManager.SetUsername(username);
        
        MajorErrorManager.SetValue(StartupManager.SharedDataKey.GamerTag, username);

        // DivisionInfo may be absent; then season, tier and division are not recorded at all.
        if (res.Profile.DivisionInfo != null)
        {
            MajorErrorManager.SetValue(StartupManager.SharedDataKey.SeasonId, res.Profile.DivisionInfo.SeasonId);
            MajorErrorManager.SetValue(StartupManager.SharedDataKey.TierId, res.Profile.DivisionInfo.TierId);
            MajorErrorManager.SetValue(StartupManager.SharedDataKey.DivisionId, res.Profile.DivisionInfo.DivisionId);
        }
    }

    void HandleUpdateProfile(MessageRegistry.Message m) {
        Profile res = m.body as Profile;

        Log.Debug("MV2 Updated UserProfile received: " + res.ToString());

        sessionMgr.SetProfile(res);
    }

    void HandleCurrencyValue(MessageRegistry.Message m) {
        CurrencyValue currency = m.body as CurrencyValue;

        Log.Warning("Lobby received currency value: " + currency.ToString());

        // The entry is keyed by CurrencyId, so a later value for the same currency replaces the
        // earlier one.
        sessionMgr.UserProfile.Currencies[currency.CurrencyId] = currency;

        sessionMgr.CallProfileUpdated();
    }

    void HandleUpdateCharacter(MessageRegistry.Message m) {
        UpdateCharacterResponse res = m.body as UpdateCharacterResponse;
        if (!res.Success) {
            Log.Error("Failed Profile.UpdateCharacterResponse: {0}", res);
            return;
        }

        // A character is logged as "good" only when it has more than two skills; a non-null list
        // with two or fewer skills is also shown as "null".
        Log.Warning("Lobby received character state updates: {0} ",
                    string.Join(", ", res.Characters.ConvertAll<string>(it => string.Format("{0}-{1}", it.CharacterId, it.Skills != null && it.Skills.Count > 2 ? "good" : "null")).ToArray()));

        // The response may contain character state with missing data (it's an optimization).
        foreach (CharacterState c in res.Characters)
        {
            var characters = sessionMgr.UserProfile.Characters;

            // When a character arrives without stats, the stored stats are carried over. If the
            // character is new, its null or empty stats are kept as sent. For example, an update
            // for a known character with an empty Stats list keeps its old stats but takes the new
            // skills.
            if (c.Stats == null || c.Stats.Count == 0)
            {
                CharacterState currentState;
                if (characters.TryGetValue(c.CharacterId, out currentState))
                {
                    c.Stats = currentState.Stats;
                }
            }

            // The whole state is replaced, so any field other than Stats that the response omits
            // is lost.
            sessionMgr.UserProfile.Characters[c.CharacterId] = c;
        }

        // Listeners are notified once, after every character in the batch has been stored.
        sessionMgr.CallProfileUpdated();
    }

    void HandleSetSquad(MessageRegistry.Message m) {
        SetSquadResponse res = m.body as SetSquadResponse;
        if (!res.Success) {
            Log.Error("Failed Profile.SetSquadResponse");
            return;
        }

        Log.Warning("Lobby received set squad response: {0}", res);

        sessionMgr.SetProfile(res.Profile);
    }

    /// <summary>
    /// Only a failure has an effect: the scene stack returns to the default scene. A success needs
    /// no action here, because the match itself arrives later as a MatchResult.
    /// </summary>
    void HandleMatchmakingResponse(MessageRegistry.Message m) {
        MatchmakingResponse res = m.body as MatchmakingResponse;
        if (!res.Success) {
            Log.Error("Failed Matchmaking MatchmakingRequest");
            SceneTransitionManager.PopToScene(SceneRegistry.Scene.Default);
            return;
        }
    }

    void HandleMatchResult(MessageRegistry.Message m) {
        MatchResult res = m.body as MatchResult;
        if (!res.Success) {
            Log.Error("Failed Matchmaking MatchmakingResult");
            SceneTransitionManager.PopToScene(SceneRegistry.Scene.Default);
            return;
        }

        Log.Debug("MV2 Game - Received MatchResult, have current game ID {0}", res.GameId);

        // A MatchResult whose GameId equals the stored token's GameId is dropped. This keeps its
        // squads from being added twice and stops a second connection to the mission server.
        if (sessionMgr.CurrGameTokenResponse != null && sessionMgr.CurrGameTokenResponse.GameId == res.GameId) {
            Log.Error("Received duplicate MatchResult for mission {0} (game ID: {1})",
                      res.MissionId, res.GameId);
            return;
        }

        // The token is stored before squads are added and before the connection starts, so the
        // duplicate check above holds for any later repeat.
        sessionMgr.CurrGameTokenResponse = res;

        if (res.Squads != null)
        {
            // With no names map, TryGetValue leaves name null, so each squad is still added, just
            // without a name.
            var names = res.Names ?? new Dictionary<long, string>();

            foreach (var kv in res.Squads)
            {
                string name;
                names.TryGetValue(kv.Key, out name);
                Singleton<GameManager>.Instance.AddPlayerSquad(kv.Key, kv.Value, name);
            }
        }
        else
        {
            Log.Warning("MV2 Game - no squad info sent");
        }

        // The mission server connection is made even when no squad info was sent.
        sessionMgr.ConnectToMissionServer();
    }

    void HandleGameInfo(MessageRegistry.Message m) {
        var res = m.body as TaltaDor.Game.GameInfo;
        sessionMgr.UpdateGameInfo(res);
    }

    public void HandleHeartbeatResponse(MessageRegistry.Message m) {
        sessionMgr.LobbyServerTime.HandleHeartbeatResponse(m);
    }

    /// <summary>
    /// A failure is only logged; a profile carried by the response is still applied.
    /// </summary>
    void HandleUpdateSquadResponse(MessageRegistry.Message m) {
        UpdateSquadResponse response = m.body as UpdateSquadResponse;

        if (!response.Success) {
            Log.Error("UpdateSquadRequest return failure state.");
        }

        if (response.Profile != null) {
            sessionMgr.SetProfile(response.Profile);
        }
    }

    void HandlePurchaseSkillResponse(MessageRegistry.Message m) {
        PurchaseCharacterSkillLevelResponse response = m.body as PurchaseCharacterSkillLevelResponse;
        if (!response.Success) {
            Log.Error("Failed Profile.UpdateCharacterResponse: {0}", response);
            return;
        }

        Log.Warning("Lobby received character state updates: {0}", response);

        // The purchased character's state replaces the stored one whole, without the stats
        // carry-over done in HandleUpdateCharacter.
        sessionMgr.UserProfile.Characters[response.Character.CharacterId] = response.Character;
        sessionMgr.CallProfileUpdated();
    }

    /// <summary>
    /// Public entry point of the startup chain; the send is asynchronous and the reply is handled
    /// by HandleJoinLobbyResponse.
    /// </summary>
    public void RequestJoinLobby(long playerId, StoreType storeType, string token) {
        Log.Debug("MV2 Startup - JoinLobbyRequest");
        JoinLobbyRequest req = new JoinLobbyRequest(playerId, storeType, token);
        serverConnection.SendServerMessageAsync(req);
    }

    void RequestPlayerProfile(int playerId) {
        Log.Debug("MV2 Startup - Requesting player profile " + playerId);
        ProfileSubscriptionRequest req = new ProfileSubscriptionRequest();
        req.PlayerId = playerId;
        serverConnection.SendServerMessageAsync(req);
    }
}
