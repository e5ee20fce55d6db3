using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;

using UnityEngine;

using LCD;
using LCD.User;

using TaltaDor;
using TaltaDor.Game;
using TaltaDor.Profile;
using TaltaDor.DataModel;
using TaltaDor.Matchmaking;
using TaltaDor.Division;

using Thrift.Protocol;

// Session entry and culmination point
public class SessionManager : Singleton<SessionManager>
{
    public Model DataModel { get; private set; }
    private bool newDatamodelDownloading = true;

    public Profile UserProfile { get; private set; }

    private MatchResult _currentGameTokenResponse;
    public MatchResult CurrGameTokenResponse
    {
        get
        {
            return _currentGameTokenResponse;
        }
        set
        {
            _currentGameTokenResponse = value;

			if (value != null && !string.IsNullOrEmpty(value.MissionId))
			{
				lastMissionId = value.MissionId;
			}
        }
    }

    public ServerConnection LobbyServerConnection { get; private set; }
    public ServerConnection GameServerConnection { get; private set; }
    public UdpServerConnection UdpGameServerConnection { get; private set; }

    public LobbyResponseProcessor lobbyResponseProcessor { get; private set; }
    public GameResponseProcessor gameResponseProcessor { get; private set; }

    public ServerTime ServerTime { get; private set; }
    public ServerTime UdpGameServerTime { get; private set; }
    public ServerTime LobbyServerTime { get; private set; }

    public long localPlayerId
    {
        get
        {
            if (UserProfile != null)
            {
                return UserProfile.PlayerId;
            }

            return 0;
        }
    }
    public string localPlayerName = "You!"; // This one's authoritative, since that's the one that gets displayed! Should be kept in sync with User profile gamertag

    public string lastMissionId { get; private set; }

    // Save off connection error type. This allows us to show proper messages to user on reconnect failures etc.
    public string LastConnectionError;

    private bool initializeCompleted;

    public IEnumerator Initialize(string debugOverrideServer = null)
    {
        if (LobbyServerConnection == null)
        {
            // We're doing our entire application lifecycle here, even in backgrounded state.
            LobbyServerConnection = gameObject.AddComponent<ServerConnection>();
            GameServerConnection = gameObject.AddComponent<ServerConnection>();
            UdpGameServerConnection = gameObject.AddComponent<UdpServerConnection>();

            ServerTime = gameObject.AddComponent<ServerTime>();
            ServerTime.serverConnection = GameServerConnection;
            UdpGameServerTime = gameObject.AddComponent<ServerTime>();
            UdpGameServerTime.serverConnection = UdpGameServerConnection;
            LobbyServerTime = gameObject.AddComponent<ServerTime>();
            LobbyServerTime.serverConnection = LobbyServerConnection;

            lobbyResponseProcessor = new LobbyResponseProcessor(this, LobbyServerConnection);
            gameResponseProcessor = new GameResponseProcessor(this, GameServerConnection);
        }
        else
        {
            LCDLoggedIn = false;
            ReceivedSuccessfulJoinLobbyResponse = false;
        }

        // Initialization sequence: 
        // 1. Wait forever for LCD registration to complete. 

        // Start the LCD login in a coroutine, but wait for the result before proceeding
        awaitingDatamodelAnnounce = true;
        lcdLoginCoroutine = LCDLogin();
        StartCoroutine(lcdLoginCoroutine);

        // 3. Download the server list and choose the best one for our location
        WWW download = null;
        for (int i = 0; i < AppConfig.networkRetries; i++)
        {
            download = new WWW(AppConfig.urlConfigUrl);
            yield return download;
            if (download.error != null)
            {
                Log.Error("MV2 Startup - Regions download error:" + download.error);
                download = null;
            }
            else
            {
                break;
            }
        }

        if (download == null)
        {
            Log.Error("MV2 Startup - Aborting, cannot download region list");
            MajorErrorManager.Show(MajorErrorManager.Situation.Fatal, "region_download_failed", "region_download_failed");
            WaitForSeconds wait = new WaitForSeconds(10);
            while (true)
            {
                yield return wait;
            }
        }

        AppConfig.InitializeServerEnvironments(download.text);

        // Perform ping tests and find the best server for us
        yield return StartCoroutine(RegionSelectManager.Instance.FindBestServer());

        string useServer = RegionSelectManager.Instance.bestServer;

        if (!string.IsNullOrEmpty(debugOverrideServer))
        {
            useServer = debugOverrideServer;
        }

		// 4. Connect to the server
        lobbyConnectCoroutine = LobbyServerConnection.Connect(ServerConnection.ServerType.Lobby,
            useServer, AppConfig.serverEnvironment.LobbyPort,
            lobbyResponseProcessor.HandleMessage);
        yield return StartCoroutine(lobbyConnectCoroutine);

        // NOTE: 6/27/2014: This void the race condition with request in LCD login. We need to make sure we don't send any lobby traffic before reading keys, assuming encryption.
        while (!LCDLoggedIn)
        {
            yield return 0;
        }
                
        User lcdUser = LCDManager.Instance.User;
        string accessToken = LCDManager.Instance.AccessToken;

        lobbyResponseProcessor.RequestJoinLobby(
            lcdUser.userId,
            LCDStoreTypeToLobbyStoreType[lcdUser.storeAccount.storeType],
            accessToken
        );
        
		float waitStartTime = Time.realtimeSinceStartup;
		// 7. Wait until we've received a successful join lobby response, that the data model has been downloaded, and that we have a user profile. Takes as long as it takes.
        while (!ReceivedSuccessfulJoinLobbyResponse ||
               awaitingDatamodelAnnounce ||
               newDatamodelDownloading ||
               DataModel == null ||
               UserProfile == null)
		{
			if (Time.realtimeSinceStartup - waitStartTime > 15.0f)
			{
				Log.Debug( "Waiting > 15s for SessionManager.Initialize to complete. Gating status: \n - ReceivedSuccessfulJoinLobbyResponse: {0} (want True)\n - awaitingDatamodelAnnounce {1} (want False)\n - newDatamodelDownloading {2} (want False)\n - DataModel {3} (want True)\n - UserProfile {4} (want True)",
						   ReceivedSuccessfulJoinLobbyResponse, awaitingDatamodelAnnounce, newDatamodelDownloading, DataModel != null, UserProfile != null );
				waitStartTime = Time.realtimeSinceStartup;
			}
            yield return 0;
        }
        
        // 8. Set up metadata shared with crittercism and leave MajorErrorManager breadcrumbs
        CrittercismManager.SetMetadata();
        MajorErrorManager.DumpValues();
        CrittercismManager.LeaveMetadataBreadcrumbs();

        // 9. Send an analytic message to indicate that the game's initial load is finished
        // Note - this needs to be here since LoginLoader is only destroyed at this point
        Singleton<AnalyticsReporting>.Instance.GameLoadEndEvent();

        initializeCompleted = true;
        Log.Debug("MV2 Startup - SessionManager.Initialize complete");
    }

    /// <summary>
    /// Waits until the LCD user is available, then flags the login as done.
    /// </summary>
    private IEnumerator LCDLogin()
    {
        while (LCDManager.Instance == null || LCDManager.Instance.User == null)
        {
            yield return 0;
        }

        LCDLoggedIn = true;

        MajorErrorManager.SetValue(StartupManager.SharedDataKey.UserId, LCDManager.Instance.User.userId.ToString());
    }


    // Save the profile, process events, flag cooldowns due, notify listeners
    public void SetProfile(Profile profile)
    {
        profile.DecorateLocalProfile();
        UserProfile = profile;

        localPlayerName = string.IsNullOrEmpty(profile.GamerTag) ? GetGamerTag(UserProfile.PlayerId) : profile.GamerTag;

        CallProfileUpdated();
    }

    public void CallProfileUpdated()
    {
        if (ProfileUpdated != null)
        {
            ProfileUpdated(UserProfile);
        }

        if (PolledStatsManager.Instance != null)
        {
            PolledStatsManager.Instance.StartRequest();
        }
    }

    public string GetGamerTag(string playerId)
    {
        if (PerSceneSingleton<TranslateScene>.FindInstance() == null)
        {
            return playerId;
        }

        if (playerId.Length > 5)
        {
            return PerSceneSingleton<TranslateScene>.Instance.Get("gamertag_hero_prefix", null) + playerId.Substring(playerId.Length - 5, 5);
        }
        else
        {
            return PerSceneSingleton<TranslateScene>.Instance.Get("gamertag_bot_prefix", null) + playerId;
        }
    }

    public string GetGamerTag(long playerId)
    {
        return GetGamerTag(playerId.ToString());
    }

    public void AddProfileUpdatedProc(ProfileUpdatedDelegate proc)
    {
        // If it's already in the list, don't add it
        if (ProfileUpdated == null || Array.FindIndex(ProfileUpdated.GetInvocationList(), (it) => it == proc) < 0)
        {
            ProfileUpdated += proc;
        }
    }

    /// <summary>
    /// Saves the profile. Users of SessionManager should call this prior to storing any cached profile
    /// data they might want to compare against with a changing profile.
    /// </summary>
    public void SaveProfile()
    {
        savedProfile = UserProfile;
    }

    /// <summary>
    /// Retrieves the cached profile.
    /// </summary>
    /// <returns>The cached profile as saved with SaveProfile()</returns>
    public Profile GetCachedProfile()
    {
        if (savedProfile == null)
        {
            Log.Warning("Cached profile does not exist, faking with current");
            return UserProfile;
        }

        if (object.ReferenceEquals(savedProfile, UserProfile))
        {
            Log.Warning("Cached profile matches current, were you expecting it to change?");
        }

        return savedProfile;
    }

    // Save off profile for later compare
    private Profile savedProfile;

    public delegate void DatamodelUpdatedDelegate(Model model);
    public event DatamodelUpdatedDelegate DatamodedUpdated = delegate { };

    private bool awaitingDatamodelAnnounce = false;
    private string datamodelUrl;

    public void DownloadDataModel(string url)
    {
        // we've just received the 'we are ready to log in page, this is the datamodel we're using this time around' so clear the variable.
        awaitingDatamodelAnnounce = false;
        
        // Skip this request if we're checking the same URL twice
        if (url == datamodelUrl)
        {
            // Exit if the data model is already downloading
            if (newDatamodelDownloading)
            {
                Log.Warning("Skipping datamodel download, we are already getting this one.");
                return;
            }
            // Exit if we already have this one
            else if (DataModel != null)
            {
                Log.Warning("Skipping datamodel download, we've already got this one.");
                return;
            }
        }

        newDatamodelDownloading = true;
        datamodelUrl = url;
        StartCoroutine(DownloadDataModelInternal(url));
    }

    private IEnumerator DownloadDataModelInternal(string dataModelUrl)
    {
        Log.Debug("MV2 Startup - Downloading DataModel " + dataModelUrl);
        WWW dataModelDownload = new WWW(dataModelUrl);
        yield return dataModelDownload;
        if (dataModelDownload.error != null)
        {
            Log.Error("MV2 Startup - DataModel download error:" + dataModelDownload.error);
			newDatamodelDownloading = false;
            StartCoroutine(RetryDataModelDownload());
            yield break;
        }

        Model model;
        string error = ThriftUtility.Load(dataModelDownload.bytes, "master data model", out model, ThriftUtility.SecureMode.None);
        if (error != null)
        {
            Log.Error("MV2 Startup - DataModel download error:" + error);
            StartCoroutine(ShowUpdateRequired());
            newDatamodelDownloading = false;
            yield break;
        }

        model.Decorate();

        WarehouseManager warehouse = WarehouseManager.Instance;
        Future<int> ret = warehouse.SetVersion(model.Version);
        yield return StartCoroutine(ret.WaitForCompletion());
        if (ret.isError)
        {
            int version = model.GetIntSetting(Model.Setting.assetsVersion, 0);
            if (version != 0)
            {
                ret = warehouse.SetVersion(version);
                yield return StartCoroutine(ret.WaitForCompletion());
            }
        }
        if (ret.isError)
        {
            Log.Error(ret.error.Message);
            // not much we can do at this point,
            // the next resource requests will fail until a version is set,
            // we default to something in WarehouseManager
        }
        DataModel = model;

        Log.Debug("MV2 Startup -  DataModel downloaded, version {0}, warehouse version {1}",
                  DataModel.Version, WarehouseManager.Instance.GetActiveVersion());

        MajorErrorManager.SetValue(StartupManager.SharedDataKey.DataModelVersion, DataModel.Version.ToString());
        MajorErrorManager.SetValue(StartupManager.SharedDataKey.WarehouseVersion, WarehouseManager.Instance.GetActiveVersion().ToString());
        MajorErrorManager.SetValue(StartupManager.SharedDataKey.AssetsVersion, model.GetIntSetting(Model.Setting.assetsVersion, 0).ToString());
        PerSceneSingleton<VersionDisplay>.Instance.UpdateDisplay();

        SceneHelper.searchPaths = DataModel.GetStringArraySetting(Model.Setting.sceneSearchPaths);
       
		#if UNITY_ANDROID
        if (IsClientObsolete("minimumClientVersionAndroid"))
        {
            StartCoroutine(ShowUpdateRequired());
			newDatamodelDownloading = false;
            yield break;
        }
		#endif
        if (IsClientObsolete("minimumClientVersion"))
        {
            StartCoroutine(ShowUpdateRequired());
			newDatamodelDownloading = false;
            yield break;
        }

		newDatamodelDownloading = false;
        DatamodedUpdated(DataModel);
        if (UserProfile != null)
        {
            CallProfileUpdated();
        }
    }

    private int numDataModelRetries = 0;
    private WaitForSeconds datamodelRetryTime = new WaitForSeconds(10);
    private int maxDataModelDownloadRetries = 2;

    private bool IsClientObsolete(string minimumClientVersionKey)
    {
        string configMinVersion = null;
        if (DataModel != null)
        {
            DataModel.StringSettings.TryGetValue(minimumClientVersionKey, out configMinVersion);
        }

        if (configMinVersion != null)
        {
            Version minVersion = new Version(configMinVersion);
            Version myVersion = new Version(AppConfig.clientVersion);
            return myVersion < minVersion;
        }

        return false;
    }

    private IEnumerator RetryDataModelDownload()
    {
        numDataModelRetries++;
        if (numDataModelRetries > maxDataModelDownloadRetries)
        {
            Log.Error("MV2 Startup - DataModel download failed after {0} retries", maxDataModelDownloadRetries);

            string errorTitle = "Network Error";
            string errorMessage="A network error occured. Please check your network connection and try again.";
            string buttonText="OK";
            if (PerSceneSingleton<TranslateScene>.FindInstance() != null)
            {
                errorTitle = PerSceneSingleton<TranslateScene>.Instance.Get("network_error_title", null);
                errorMessage = PerSceneSingleton<TranslateScene>.Instance.Get("network_error_message", null);
                buttonText = PerSceneSingleton<TranslateScene>.Instance.Get("default_ok_label", null);
            }
            PopupManager.Show(Modals.One(
                errorTitle, errorMessage, buttonText,
                delegate
                {
                    Application.Quit();
                })
            );
        }
        else
        {
            yield return datamodelRetryTime;

            DownloadDataModel(datamodelUrl);
        }
    }

    private readonly string defaultAndroidUpdateLink = "https://play.google.com/store/apps/details?id=com.bridafen.west.MarvelArena";
    private readonly string defaultIosUpdateLink = "https://itunes.apple.com";

    private IEnumerator ShowUpdateRequired()
    {
        if (DataModel == null)
        {            
            Log.Warning("Force update message (datamodel parse failed) shown: {0} current version",
                        AppConfig.clientVersion);
            PopupManager.Show(Modals.One("Update Required", "A new version of the game is required. Please download it.",
                 "Quit Game", delegate
                 {
					string updateURL = string.Empty;
					#if UNITY_ANDROID
					updateURL = defaultAndroidUpdateLink;
					#else
					updateURL = defaultIosUpdateLink;
					#endif
					Log.Warning("Opening default update URL {0}", updateURL);
					Application.OpenURL(updateURL);
                    Application.Quit();
                     
                 })            
            ); 
            yield break;
        }

        // Until the translation manager is ready to translate our missing language we can have FATAL ERROR in translation string..
        while (PerSceneSingleton<TranslateScene>.FindInstance() == null)
        {
            yield return 0;
        }

        Log.Warning("Force update message shown: {0} needed, {1} current",
                    DataModel.StringSettings.ContainsKey("minimumClientVersion") ? DataModel.StringSettings["minimumClientVersion"] : null,
                    AppConfig.clientVersion);
        PopupManager.Show(Modals.One("update_required",
                delegate
                {
					string updateURL = string.Empty;
					#if UNITY_ANDROID
					updateURL = DataModel.GetStringSetting(Model.Setting.updateLinkAndroid, string.Empty);
					#else
					updateURL = DataModel.GetStringSetting(Model.Setting.updateLinkApple, string.Empty);
					#endif
					if (string.IsNullOrEmpty(updateURL))
					{
						Log.Warning("Empty android update link from datamodel version {0}",
						            DataModel.Version);
						#if UNITY_ANDROID
						updateURL = defaultAndroidUpdateLink;
						#else
						updateURL = defaultIosUpdateLink;
						#endif
					}
					Log.Warning("Opening default update URL {0}", updateURL);
					Application.OpenURL(updateURL);
                    Application.Quit();
                })
        );
    }

    // *** Lobby events from the server
    
    
    /// <summary>
    /// Connects to the the server the mission is setup on.
    /// </summary>
    public void ConnectToMissionServer()
    {
        StartCoroutine(JoinGame());
    }

    private IEnumerator JoinGame()
    {
        // We should be disconnected from the lobby server at this point

        yield return StartCoroutine(GameServerConnection.Connect(ServerConnection.ServerType.Game,
            CurrGameTokenResponse.ServerAddress, AppConfig.serverEnvironment.GamePort,
            gameResponseProcessor.HandleMessage));

        if (UdpServerConnection.debugUseUdp && DataModel.NumericalSettings["useUdpTransport"] == 1)
        {
            yield return StartCoroutine(UdpGameServerConnection.Connect(ServerConnection.ServerType.GameUdp,
                CurrGameTokenResponse.ServerAddress, AppConfig.serverEnvironment.GameUdpPort,
                gameResponseProcessor.HandleMessage));
        }

        gameResponseProcessor.RequestJoinGame();
    }

    public void RequestQuitGame()
    {
        ServerTime.StopHeartbeat();
        UdpGameServerTime.StopHeartbeat();
        GameServerConnection.Close();
        UdpGameServerConnection.sendLostUdpPacketCountToAnalytics();
        UdpGameServerConnection.Close();
        CurrGameTokenResponse = null;
    }

    public void SendLobbyMessage(TBase m)
    {
        LobbyServerConnection.SendServerMessageAsync(m);
    }

    public void SendOnControlChannel(TBase m)
    {
        GameServerConnection.SendServerMessageAsync(m);
    }

    public void SendGameMessage(TBase m)
    {
        MessageTransportRule rule = null;
        DataModel.MessageTransportRules.TryGetValue(m.GetType().Name, out rule);

        // We send with a retry mechanism if the rule tells us
        if (UdpGameServerConnection.Available && rule != null && rule.ClientToServer == ChannelType.RouteLocal)
        {
            UdpGameServerConnection.RepeatSendUntilAcknowledgedOrSuperceded(m);
        }
        else
        {
            GameServerConnection.SendServerMessageAsync(m);
        }
    }

    public delegate void GameInfoUpdatedDelegate(GameInfo gameInfo);
    public event GameInfoUpdatedDelegate GameInfoUpdated;

    public void UpdateGameInfo(GameInfo gameInfo)
    {
        if (GameInfoUpdated != null)
        {
            GameInfoUpdated(gameInfo);
        }
    }

    public delegate void ProfileUpdatedDelegate(Profile profile);
    public event ProfileUpdatedDelegate ProfileUpdated;
    public bool LCDLoggedIn;
    public bool ReceivedSuccessfulJoinLobbyResponse;

    public void SetDivisionInfo(DivisionInfo divisionInfo)
    {       
        UserProfile.DivisionInfo = divisionInfo;
    }

    public void OnApplicationPause(bool pause)
    {
        Log.Warning("SessionManager receiving OnApplicationPause: {0}", pause);
        if (pause)
        {
            if (LobbyServerTime != null)
            {
                LobbyServerTime.StopHeartbeat();
            }
        }
        else             // else if (paused to unpaused), meaning we're coming off background
        {
            if (ReceivedSuccessfulJoinLobbyResponse)
            {
                if (LobbyServerConnection != null && LobbyServerConnection.Connected)
                {
                    LobbyServerTime.StartHeartbeat();
                }

                Singleton<GameManager>.Instance.CheckGameTimeout();
            }
        }
    }

    public void HandleServerDisconnected(ServerConnection.ServerType serverType)
    {
        switch (serverType)
        {
            case ServerConnection.ServerType.Lobby:
				if (initializeCompleted && !Singleton<GameManager>.Instance.GameInProgress)
				{
					if (FindObjectOfType<HomeController>() == null)
					{
						SceneTransitionManager.PopToScene(SceneRegistry.Scene.Default);
					}
					ShowReconnectingPopup(true);                    
				}
                break;
            case ServerConnection.ServerType.Game:
                RequestQuitGame();
                PopupManager.Hide(Singleton<GameManager>.Instance.quitDialogModel);
                SceneTransitionManager.PopToScene(SceneRegistry.Scene.Default);
                PopupManager.Show(Modals.One("game_connection_lost"));
                break;
        }
    }

    public void HandleServerReconnection(ServerConnection.ServerType serverType)
    {
        LastConnectionError = null; // Clear out any errors we've accumulated while preparing for our reconnect attempt.
        switch (serverType)
        {
            case ServerConnection.ServerType.Lobby:
                ShowReconnectingPopup(false);
                User lcdUser = LCDManager.Instance.User;
                string accessToken = LCDManager.Instance.AccessToken;

                lobbyResponseProcessor.RequestJoinLobby(
                    lcdUser.userId,
                    LCDStoreTypeToLobbyStoreType[lcdUser.storeAccount.storeType],
                    accessToken);

                break;
            case ServerConnection.ServerType.Game:
                break;
        }
    }

    public void HandleServerReconnectFailed(ServerConnection.ServerType serverType)
    {
        switch (serverType)
        {
            case ServerConnection.ServerType.Lobby:
                ShowReconnectingPopup(false);

                string errorTitle = "Cannot Reach Server";
                string errorMessage = "Please check your network connection and try again.";
                string buttonText = "OK";
                if (PerSceneSingleton<TranslateScene>.FindInstance() != null)
                {
                    errorTitle = PerSceneSingleton<TranslateScene>.Instance.Get("server_unavailable_title", null);
                    errorMessage = PerSceneSingleton<TranslateScene>.Instance.Get("server_unavailable_message", null);
                    buttonText = PerSceneSingleton<TranslateScene>.Instance.Get("default_ok_label", null);
                }
                
                PopupManager.Show(Modals.One(errorTitle, errorMessage, buttonText, delegate
                    {                        
                        Log.Warning("Could not reach server, application quitting!");
                        Application.Quit();
                    })
                );
                break;
            case ServerConnection.ServerType.Game:
                break;
        }
    }

	private StandardPopupDataModel reconnectingPopupRef;
    private void ShowReconnectingPopup(bool show)
    {
        if (show && reconnectingPopupRef == null) // show
        {
            if (PerSceneSingleton<TranslateScene>.FindInstance() != null)
            {
                reconnectingPopupRef = Modals.One("reconnecting");
                reconnectingPopupRef.rightLabel = string.Empty;
                reconnectingPopupRef.leftLabel = string.Empty;
                reconnectingPopupRef.scene = SceneRegistry.Scene.NoButtonPopupScene; // Special popup

                PopupManager.Show(reconnectingPopupRef);
            }
        }
        else if (!show && reconnectingPopupRef != null) // hide
        {
            PopupManager.Hide(reconnectingPopupRef);
            reconnectingPopupRef = null;
        }
    }

    public void CloseAllConnections()
    {
        if (lcdLoginCoroutine != null)
        {
            StopCoroutine(lcdLoginCoroutine);
            lcdLoginCoroutine = null;
        }

        if (lobbyConnectCoroutine != null)
        {
            StopCoroutine(lobbyConnectCoroutine);
            lobbyConnectCoroutine = null;
        }

        if (GameServerConnection != null && GameServerConnection.Connected)
        {
            RequestQuitGame();            
        }

        if (LobbyServerTime != null)
        {
            LobbyServerTime.StopHeartbeat();
        }

        if (LobbyServerConnection != null)
        {
            LobbyServerConnection.Close();
        }

    }     
    

    private IEnumerator lcdLoginCoroutine;
    private IEnumerator lobbyConnectCoroutine;

    public long GameBytesReceived
    {
        get
        {
            if (GameServerConnection != null && GameServerConnection.Connected)
            {
                return GameServerConnection.messageFactory.BytesReceived + UdpGameServerConnection.messageFactory.BytesReceived;
            }
            else
            {
                return 0;
            }
        }
        private set { }
    }

    public long GameBytesSent
    {
        get
        {
            if (GameServerConnection != null && GameServerConnection.Connected)
            {
                return GameServerConnection.messageFactory.BytesSent + UdpGameServerConnection.messageFactory.BytesSent;
            }
            else
            {
                return 0;
            }
        }
        private set { }
    }

    public int GameMessagesReceived
    {
        get
        {
            if (GameServerConnection != null && GameServerConnection.Connected)
            {
                return GameServerConnection.messageFactory.MessagesReceived + UdpGameServerConnection.messageFactory.MessagesReceived;
            }
            else
            {
                return 0;
            }
        }
        private set { }
    }

    // Just for debugging.
    [Conditional("UNITY_EDITOR")]
    void LogDataModel(Model dm)
    {
        string str = "Version: " + dm.Version;
        Log.Warning(str);

        str = "Seasons:\n";
        foreach(KeyValuePair<string,Season> kvp in dm.Seasons) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);
        
        str = "Tiers:\n";
        foreach(KeyValuePair<string,Tier> kvp in dm.Tiers) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);

        str = "Characters:\n";
        foreach(KeyValuePair<string,Character> kvp in dm.Characters) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);
      
        str = "CharacterSkins:\n";
        foreach(KeyValuePair<string,CharacterSkin> kvp in dm.Skins) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);
      
        str = "Missions:\n";
        foreach(KeyValuePair<string,Mission> kvp in dm.Missions) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);

        str = "MissionWaves:\n";
        foreach(KeyValuePair<string,List<MissionWave>> kvp in dm.MissionWaves) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);

        str = "MissionTriggers:\n";
        foreach(KeyValuePair<string,List<MissionTrigger>> kvp in dm.MissionTriggers) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);

        str = "Skills:\n";
        foreach(KeyValuePair<string,Skill> kvp in dm.Skills) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);

        str = "Transport rules:\n";
        foreach(KeyValuePair<string,MessageTransportRule> kvp in dm.MessageTransportRules) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);

        str = "Affinity relationships:\n";
        foreach(KeyValuePair<CharacterClass, List<AffinityRelationship>> kvp in dm.AffinityRelationships) 
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);

        str = "Interactives:\n";
        foreach(KeyValuePair<string,Interactive> kvp in dm.Interactives)
        {
            str += string.Format("{0}: {1}\n", kvp.Key, kvp.Value);
        }
        Log.Warning(str);
    }
    
    public static MissionEnds MakeTestEndGameData()
    {
        Model dataModel = Model.Instance;

        Rewards rewards = new Rewards()
        {
            Experience = 173,
            Currency = new Dictionary<string, int> {
                {dataModel.Currencies.FirstKey(),42}
            },
            Skins = new List<string>
            {
                "im0002",
                "BlackWidow1",
                "hulk1",
            },
            Skills = new List<string>
            {
                "th_skill1",
                "hulk_skill1",
            },
            EventPoints = 104,
        };
        
        MissionEnds situation = new MissionEnds()
        {
            MissionRewards = new Dictionary<long, Rewards> { { Instance.localPlayerId, rewards } },
            Success = true,
        };
        return situation;
    }
    
	public static Profile MakeTestUpdatedProfile(MissionEnds situation)
	{
		byte[] data;
		ThriftUtility.Save(Instance.UserProfile, "source profile", out data, ThriftUtility.SecureMode.Default);
		Profile p;
		ThriftUtility.Load(data, "dup profile", out p, ThriftUtility.SecureMode.Default);
		
		p.DecorateLocalProfile();

		Rewards myRewards;
		if (! situation.MissionRewards.TryGetValue( Instance.localPlayerId, out myRewards ))
		{
			return p;
		}
		
		foreach (string idString in p.Squad)
		{
			CharacterState c = p.Characters[idString];
			c.Experience += myRewards.Experience;
		}
		return p;
	}

	private static Dictionary<LCD.User.StoreAccount.StoreType, TaltaDor.Lobby.StoreType> LCDStoreTypeToLobbyStoreType =
        new Dictionary<LCD.User.StoreAccount.StoreType, TaltaDor.Lobby.StoreType>
    {
        { StoreAccount.StoreType.Amazon, TaltaDor.Lobby.StoreType.Amazon },
        { StoreAccount.StoreType.Apple, TaltaDor.Lobby.StoreType.Apple },
        { StoreAccount.StoreType.Google, TaltaDor.Lobby.StoreType.Google },
        { StoreAccount.StoreType.Unity_Editor, TaltaDor.Lobby.StoreType.Unity_Editor }
    };

    public static string googlePlayLicenceVerifierUserId;
}
