/*
 * Runs the match-loading flow for the core game scene. GotoPlanet and GotoForcedMission block UI
 * input, defer a match request to a StartupManager callback and push the scene. The instance's
 * Start coroutine then shows loading displays, waits for the token response and loads mission
 * assets. It waits for GameManager to reach Joining, sends ArenaReadyRequest, waits for Playing
 * and removes the displays. DoWarmupUpsell runs alongside it during warmup. Input blocks taken by
 * the instance are counted in inputBlockingLevel so OnDestroy can release them, and NavEntry asks
 * the live instance whether back is allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaltaDor.Game;
using TaltaDor.DataModel;
using TaltaDor.Debug;
using TaltaDor.Matchmaking;


public class MinigameSceneController : SceneController<MinigameSceneController.Model>
{
    public class Model : SceneModel
    {
        public bool isMultiplayer;
        public bool useMatchmakingDisplay = true;
        public bool useUpsellDisplay = true;
    }

    /// <summary>
    /// Progress value that readyRatio takes when mission asset loading starts.
    /// </summary>
    private const float preloadRatio = 0.1f;
    /// <summary>
    /// Growth rate for UpdateReadyRatio: this amount is added per 5 seconds of real time, which is
    /// 0.1 per second.
    /// </summary>
    private const float upsellRatio = 0.5f;
    /// <summary>
    /// PlayerPrefs key, written with each match's mission id and read by MakeDefaultModel when the
    /// scene is opened directly.
    /// </summary>
    private static readonly string kLastMissionId = "lastMissionPlayed";

    /// <summary>
    /// When set, Start ends by drawing the mission's trigger volumes through ShowTriggerVolumes.
    /// </summary>
    public static bool debugShowTriggerVolumes = false;

    // Inspector binding
    public PrefabProxy arenaParent = null;

    /// <summary>
    /// Filled from the game token response in Start; ShowTriggerVolumes looks the mission up by
    /// this id.
    /// </summary>
    private string missionId = null;
    public bool isLoaded { get; private set; }

    /// <summary>
    /// Number of counted StartBlockingInput calls not yet matched by StopBlockingInput. The direct
    /// UICamera calls in the static helpers are not included.
    /// </summary>
    private int inputBlockingLevel;

    /// <summary>
    /// True from Start until loading finishes, which makes IsPopValid refuse back navigation.
    /// </summary>
    private bool disableBackButton;

    /// <summary>
    /// Static load progress. Start resets it to 0 and sets it to preloadRatio before asset loading,
    /// and UpdateReadyRatio raises it during warmup.
    /// </summary>
    public static float readyRatio = 0f;

    #region NavStack
    /// <summary>
    /// NavStack entry for the match. It holds no reference and finds the current controller each
    /// time a pop is checked.
    /// </summary>
    public class NavEntry : NavStack.Handler
    {
        public string Name() { return "Core Game"; }
        public void Show(NavStack.Situation situation) { }
        public void Hide(NavStack.Situation situation) { }
        public void RequestPush()
        { NavStack.Push(this, true); }

        public bool IsPopValid()
        {
            var currentMinigameSceneController = GameObject.FindObjectOfType(typeof(MinigameSceneController)) as MinigameSceneController;
            if (currentMinigameSceneController == null)
                return true;
            // With no controller in the scene the pop is allowed; otherwise the controller's
            // loading and cinematic checks decide.
            return currentMinigameSceneController.IsPopValid();
        }

        /// <summary>
        /// Back is routed to GameManager's quit handling instead of popping the stack directly.
        /// </summary>
        public void RequestPop()
        {
            if (GameManager.Instance != null)
                GameManager.Instance.OnQuitButton();
        }
    };
    #endregion

    #region Helper functions
    /// <summary>
    /// Enters matchmaking for a planet. The request is deferred to the StartupManager callback,
    /// while the input block and the scene push happen at once without waiting for that callback.
    /// </summary>
    public static void GotoPlanet(PlanetId planet)
    {
        // Notify Analytics that play from HUD request was initiated
        AnalyticsReporting.Instance.PlayButtonPressedEvent(false);

        StartupManager.Instance.Callback(() =>
        {
            GameManager.Instance.ResetForNewGame();

            // A solo player asks the lobby server for a match; a party instead hands over to
            // PartyMatchMakingManager.
            if(PartyMatchMakingManager.Instance.isPartyEmpty)
            {
                // For Debug --
                Log.Debug("Requesting matchmaking");
                var request = new MatchmakingRequest(planet.Value);
                SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(request);
                AnalyticsReporting.Instance.MatchMakingStartEvent(planet);
            }
            else
            {
                PartyMatchMakingManager.Instance.MatchMakingComplete();
            }
        });

        // This block is not counted in inputBlockingLevel; Start releases it with a direct
        // UICamera.StopBlockingInput.
        UICamera.StartBlockingInput();
        LoadScene(null);
    }

    /// <summary>
    /// Starts a given mission, and MakeDefaultModel also uses it. A null or multiplayer model sends
    /// ForcedMatchRequest with the mission's planet and the boost; a single-player model sends
    /// SinglePlayerMatch.
    /// </summary>
    public static void GotoForcedMission(string missionId, Model model = null, short boost = 1, bool loadScene = true)
    {
        UICamera.StartBlockingInput();

        // Notify Analytics that play from Mission request was initiated
        AnalyticsReporting.Instance.PlayButtonPressedEvent(true);

        StartupManager.Instance.Callback(() =>
        {
            var marvelModel = TaltaDor.DataModel.Model.Instance;
            TaltaDor.DataModel.Mission mission;
            // On an unknown id the input block is released, and nothing is reset, sent or loaded.
            if(marvelModel.Missions.TryGetValue(missionId, out mission) == false)
            {
                Log.Error("Unknown mission ID {0}, cannot start debug game", missionId);
                UICamera.StopBlockingInput();
                return;
            }

            GameManager.Instance.ResetForNewGame();

            if (model == null || model.isMultiplayer)
            {
                var request = new ForcedMatchRequest(mission.PlanetId, missionId, boost);
                SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(request);
                AnalyticsReporting.Instance.MatchMakingStartEvent((PlanetId)mission.PlanetId);
            }
            else
            {
                var request = new SinglePlayerMatch(mission.MissionId);
                SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(request);
            }

            // With loadScene false no scene is pushed, so the input block taken at the start is
            // released here instead of by Start.
            if (loadScene)
            {
                LoadScene(model);
            }
            else
            {
                UICamera.StopBlockingInput();
            }
        });
    }

    /// <summary>
    /// A null model becomes a default Model, so both loading displays are on and isMultiplayer is
    /// false.
    /// </summary>
    private static void LoadScene(Model model = null)
    {
        if (model == null)
        {
            model = new Model();
        }
        Log.Debug("Loading scene: matchmaking={0}, upsell={1}", model.useMatchmakingDisplay, model.useUpsellDisplay);
        SceneHelper.PushToScene(SceneRegistry.Scene.CoreGameScene, model, true);
    }

    /// <summary>
    /// Leaving the scene quits the current game.
    /// </summary>
    public override void OnBeginTransitionOut()
    {
        base.OnBeginTransitionOut();

        GameManager.Instance.QuitGame();
    }

    #endregion

    /// <summary>
    /// Used when the scene runs without a model. It requests a forced match for the last played
    /// mission without pushing the scene again, then returns a default Model.
    /// </summary>
    protected override Model MakeDefaultModel()
    {
        // When the game is loaded directly, pick mission to match last used.
        var initMissionId = PlayerPrefs.GetString(kLastMissionId, string.Empty);
        // A stored id that the loaded data model doesn't know is blanked; if the data model is not
        // loaded yet, the id is kept unchecked.
        if ((initMissionId != null) && (TaltaDor.DataModel.Model.Instance != null)
            && (!TaltaDor.DataModel.Model.Instance.Missions.ContainsKey(initMissionId)))
        {
            initMissionId = string.Empty;
        }
        // Only logs; GotoForcedMission is still called below.
        if (string.IsNullOrEmpty(initMissionId))
        {
            Log.Error("Please play a mission normally so we can use that selection when running scene directly like this.");
        }
        GotoForcedMission(initMissionId, null, 1, false);

        return new Model { };
    }

    void OnDestroy()
    {
        // Stops Start, DoWarmupUpsell and the other coroutines so none of them keeps running after
        // the controller is gone.
        StopAllCoroutines();

        // Undoes the DisableListener call made during Start.
        AudioManager.Instance.EnableListener();

        // Destroy any loading displays that we might have created
        if (PreloadController.Instance != null)
        {
            Destroy(PreloadController.Instance.gameObject);
        }
        if (MatchupController.Instance != null)
        {
            Destroy(MatchupController.Instance.gameObject);
        }
        if (UpsellController.Instance != null)
        {
            Destroy(UpsellController.Instance.gameObject);
        }
        if (SpaceController.Instance != null)
        {
            Destroy(SpaceController.Instance.gameObject);
        }

        MissionLoadManager.Instance.DestroyPreloadPools();

        // Ensure that we always leave input enabled if this object is destroyed during input block
        while (inputBlockingLevel > 0)
            StopBlockingInput();
    }

    private IEnumerator Start()
    {
        readyRatio = 0f;

        Log.Debug("MV2 Game - Process Start");
        // Start expects a game that has not yet reached Playing.
        BridaFen.Assert.True((int)GameManager.Instance.CurrentGameStatus < (int)GameStatus.Playing,
                         "Invalid GameManager.GameStatus at Start: " + GameManager.Instance.CurrentGameStatus);
        // Runs as a separate coroutine because AudioManager may not exist yet.
        StartCoroutine(DisableListener());

        // Counted block held until play begins. DoWarmupUpsell lifts it during warmup and takes it
        // again afterwards.
        StartBlockingInput();

        disableBackButton = true;

        // Releases the uncounted block taken by GotoPlanet or GotoForcedMission before the scene
        // push, leaving only the counted one.
        UICamera.StopBlockingInput();
        // Rebuilds navigation with Home beneath the match entry, so backing out of the match leads
        // to Home.
        NavStack.Clear();
        NavStack.RequestPush(new HomeController.NavEntry());
        NavStack.RequestPush(new NavEntry());

        // Load or otherwise prepare for displaying matchmaking/portal progress
        if (MatchupController.Instance == null && model.useMatchmakingDisplay)
        {
            // Skipped if a matchup display already exists or the model turns it off.
            yield return StartCoroutine(MatchupController.Load());
        }

        // Optional upsell splash in the background while we wait for matchmaking
        if (UpsellController.Instance == null && model.useUpsellDisplay)
        {
            yield return StartCoroutine(UpsellController.Load());
        }
        else
        {
            // The preload display is loaded whenever no upsell splash is loaded here, including
            // when one already exists.
            yield return StartCoroutine(PreloadController.Load());
        }

        // Wait on matchmaking result
        while (SessionManager.Instance.CurrGameTokenResponse == null)
        {
            // yield return 0 waits one frame; this polls until the lobby's token response arrives,
            // with no timeout.
            yield return 0;
        }

        missionId = SessionManager.Instance.CurrGameTokenResponse.MissionId;

        // Notify Analytics that matchmaking has ended
        AnalyticsReporting.Instance.MatchMakingEndEvent();

        // Must be done after we've received the match response
        Log.Debug("MV2 Game - Arena chosen");
        // SetMissionId is called before OnReady and before the switch to the loading display.
        if (MatchupController.Instance != null)
        {
            MatchupController.Instance.SetMissionId(missionId);
            MatchupController.Instance.OnReady();
            MatchupController.Instance.ChangeToLoadingDisplay();
        }

        // Start upsell display period, which will return when it's time to for more loading
        StartCoroutine(DoWarmupUpsell());

        // Load all the resources
        AnalyticsReporting.Instance.LoadLevelStartEvent();
        // Stored for MakeDefaultModel, which uses it on direct scene launches.
        PlayerPrefs.SetString(kLastMissionId, missionId);

        readyRatio = preloadRatio;
        // Asset loading is awaited, while DoWarmupUpsell, started just before, runs alongside it.
        yield return StartCoroutine(MissionLoadManager.Instance.LoadMissionAssets(missionId, arenaParent));
        PreloadMusic();

        // Waits for the game UI to exist and report ready.
        while (GUIGameImp.Instance == null || GUIGameImp.Instance.ready == false)
        {
            yield return 0;
        }
        Log.Debug("MV2 Game - UI Loaded");
        AnalyticsReporting.Instance.LoadLevelEndEvent();

        Log.Debug("MV2 Game - all loads complete");

        if(SpaceController.Instance != null)
        {
            Destroy(SpaceController.Instance.gameObject);
        }

        if(BackgroundController.Instance != null)
        {
            Destroy(BackgroundController.Instance.gameObject);
        }

        // Clears the anchor target of every child UIWidget.
        foreach (var w in GetComponentsInChildren<UIWidget>())
            w.SetAnchor((Transform)null);

        // Wait for all to have loaded then join the game
        while ((int)GameManager.Instance.CurrentGameStatus < (int)GameStatus.Joining)
        {
            yield return 0;
        }
        // Reached once GameManager reports Joining or later; the assertion checks that Playing was
        // not reached before the ready request is sent.
        Log.Debug("MV2 Game - Game Joined");
        BridaFen.Assert.True((int)GameManager.Instance.CurrentGameStatus < (int)GameStatus.Playing, "How did we get to Playing before sending ArenaReadyRequest?");

        // Let server know we're loaded and ready to go. When server receives response from all clients, it should send us a BeginMatch message.
        var readyRequest = new ArenaReadyRequest();
        SessionManager.Instance.GameServerConnection.SendServerMessageAsync(readyRequest);

        while ((int)GameManager.Instance.CurrentGameStatus < (int)GameStatus.Playing)
        {
            yield return 0;
        }

        Log.Debug("MV2 Game - Game started");

        // The loading displays are destroyed before Resources.UnloadUnusedAssets, so assets used
        // only by them are no longer referenced when it runs.
        if (MatchupController.Instance != null)
            Destroy(MatchupController.Instance.gameObject);
        if (UpsellController.Instance != null)
            Destroy(UpsellController.Instance.gameObject);
        if (PreloadController.Instance != null)
            Destroy(PreloadController.Instance.gameObject);

        Resources.UnloadUnusedAssets();
        GUIGameImp.Instance.BeginPlay();
        AnalyticsReporting.Instance.LevelStartEvent();

        // Releases the counted block taken at the start of this coroutine.
        StopBlockingInput();

        var popup = PopupManager.CurrentPopupDM;
        if (popup != null)
            PopupManager.Hide(popup);

        // Starts mission music, after the current playlist song if one is playing.
        TransitionMusic();

        // From here IsPopValid allows back navigation unless a cinematic is running.
        isLoaded = true;
        disableBackButton = false;

        if(debugShowTriggerVolumes)
        {
            ShowTriggerVolumes();
        }
    }

    /// <summary>
    /// Draws the mission's trigger volumes. For each MissionVolume of the mission's wave group it
    /// builds a flat translucent cube over the volume's rectangle, a name tag and markers at its
    /// two corners, all under the entity root. Volume X and Y map to world x and z.
    /// </summary>
    void ShowTriggerVolumes()
    {
        var marvelModel = TaltaDor.DataModel.Model.Instance;
        TaltaDor.DataModel.Mission mission;
        if (marvelModel.Missions.TryGetValue(missionId, out mission) == false)
        {
            Log.Error("LoadMissionAssets: Failed to find mission {0}", missionId);
            return;
        }
        var waveGroupId = mission.WaveGroupId;
        List<MissionVolume> missionVolumes;
        if (marvelModel.MissionVolumes.TryGetValue(waveGroupId, out missionVolumes))
        {
            var i = 0;
            foreach (var missionVolume in missionVolumes)
            {
                // Each cube sits 0.1 higher than the previous one, so overlapping volumes are
                // drawn at different heights. Example: X1=2, X2=6, Y1=0, Y2=4 at i=0 gives center
                // (4, 0.1, 2) and scale (4, 0.05, 4).
                var center = new Vector3((missionVolume.X2 + missionVolume.X1) * 0.5f,
                    0.1f + (float)i * 0.1f,
                    (missionVolume.Y2 + missionVolume.Y1) * 0.5f
                    );
                var debugCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
                debugCube.name = string.Format("{0} - ({1}, {2}) to ({3}, {4})",
                    missionVolume.VolumeId,
                    missionVolume.X1, missionVolume.Y1,
                    missionVolume.X2, missionVolume.Y2);
                debugCube.transform.parent = EntityManager.Instance.entityRoot.transform;
                debugCube.transform.localScale = new Vector3(
                    Mathf.Abs(missionVolume.X2 - missionVolume.X1),
                    0.05f,
                    Mathf.Abs(missionVolume.Y2 - missionVolume.Y1)
                    );
                debugCube.transform.position = center;
                // Each color channel is random in 0.2 to 1 with 0.8 alpha; the transparent shader
                // set next lets that alpha show.
                debugCube.renderer.material.color = new Color(
                    Random.Range(0.2f, 1f),
                    Random.Range(0.2f, 1f),
                    Random.Range(0.2f, 1f),
                    0.8f);
                debugCube.renderer.material.shader = Shader.Find("Transparent/Diffuse");
                ++i;

                var nameTag = GameObject.Instantiate(EntityManager.Instance.debugCoordVisualizer)
                    as GameObject;
                nameTag.name = (missionVolume.VolumeId + " name");
                nameTag.transform.parent = EntityManager.Instance.entityRoot.transform;
                nameTag.transform.localScale = Vector3.one;
                nameTag.transform.position = new Vector3(center.x, 1f, center.z);
                var nameTagUpdater = nameTag.GetComponent<CoordVisUpdater>();
                // The CoordVisUpdater is removed from the name tag before its text is set to the
                // volume id; the corner markers keep theirs.
                Destroy(nameTagUpdater);
                var nameTagText = nameTag.GetComponent<TextMesh>();
                nameTagText.text = missionVolume.VolumeId;

                var node1 = GameObject.Instantiate(EntityManager.Instance.debugCoordVisualizer)
                    as GameObject;
                node1.name = (missionVolume.VolumeId + " coord1");
                node1.transform.parent = EntityManager.Instance.entityRoot.transform;
                node1.transform.localScale = Vector3.one;
                node1.transform.position = new Vector3(missionVolume.X1, 1f, missionVolume.Y1);
                var node2 = GameObject.Instantiate(EntityManager.Instance.debugCoordVisualizer)
                    as GameObject;
                node2.name = (missionVolume.VolumeId + " coord2");
                node2.transform.parent = EntityManager.Instance.entityRoot.transform;
                node2.transform.localScale = Vector3.one;
                node2.transform.position = new Vector3(missionVolume.X2, 1f, missionVolume.Y2);
            }
        }
    }

    /// <summary>
    /// Waits half a second, then checks the FPS every half second and enables the vignette once it
    /// reaches 40. It gives up when timeWaiting exceeds 5, which is the 11th low reading, about 5.5
    /// seconds after the start.
    /// </summary>
    IEnumerator WarmupVignetteEffect()
    {
        var halfSecond = new WaitForSeconds(0.5f);
        yield return halfSecond;

        var timeWaiting = 0f;
        while (FPS.Instance.Current < 40)
        {
            timeWaiting += 0.5f;
            if (timeWaiting > 5f)
            {
                yield break;
            }
            yield return halfSecond;
        }

        VignetteEffectController.Instance.enabled = true;
    }

    /// <summary>
    /// Pairs each UICamera block with the counter so OnDestroy can unwind exactly this instance's
    /// blocks.
    /// </summary>
    void StartBlockingInput()
    {
        UICamera.StartBlockingInput();
        inputBlockingLevel++;
    }

    void StopBlockingInput()
    {
        UICamera.StopBlockingInput();
        inputBlockingLevel--;
    }

    /// <summary>
    /// Polls each frame until AudioManager exists; OnDestroy re-enables the listener.
    /// </summary>
    IEnumerator DisableListener()
    {
        while (AudioManager.Instance == null)
        {
            yield return 0;
        }
        AudioManager.Instance.DisableListener();
    }

    /// <summary>
    /// If a playlist clip is playing, the playlist is stopped and mission music waits for
    /// SongEnded; otherwise the music starts now.
    /// </summary>
    void TransitionMusic()
    {
        if (MasterAudio.OnlyPlaylistController.CurrentPlaylistClip != null)
        {
            MasterAudio.OnlyPlaylistController.SongEnded += HandleSongEnded;
            MasterAudio.OnlyPlaylistController.StopPlaylist(false);
        }
        else
        {
            PlayMissionMusic();
        }
    }

    void HandleSongEnded(string songName)
    {
        // Unsubscribes first, so the handler runs only once per transition.
        MasterAudio.OnlyPlaylistController.SongEnded -= HandleSongEnded;
        PlayMissionMusic();
    }

    /// <summary>
    /// Both music helpers do nothing when the scene has no MusicSelector.
    /// </summary>
    void PreloadMusic()
    {
        MusicSelector musicSelector = PerSceneSingleton<MusicSelector>.Instance;
        if (musicSelector != null)
        {
            musicSelector.PreloadMusic();
        }
    }

    void PlayMissionMusic()
    {
        MusicSelector musicSelector = PerSceneSingleton<MusicSelector>.Instance;
        if (musicSelector != null)
        {
            musicSelector.PlayMusic();
        }
    }

    /// <summary>
    /// Runs alongside Start once the arena is chosen. When GameManager reaches WarmingUp it hides
    /// the matchup display, gives the token response to the upsell splash, lifts the counted input
    /// block and starts UpdateReadyRatio. Once WarmedUp is reached it blocks input again, asks for
    /// a profile save and drops the splash. If the game is not yet Playing, it then shows the
    /// matchup screen's slow-loading display.
    /// </summary>
    IEnumerator DoWarmupUpsell()
    {
        while ((int)GameManager.Instance.CurrentGameStatus < (int)GameStatus.WarmingUp)
        {
            yield return 0;
        }
        Log.Debug("MV2 Game - Warmup period started");

        if (MatchupController.Instance != null)
            MatchupController.Instance.gameObject.SetActive(false);
        if (UpsellController.Instance)
            UpsellController.Instance.OnReady(SessionManager.Instance.CurrGameTokenResponse);

        // Input stays open during warmup, so the upsell splash can be used.
        StopBlockingInput();

        StartCoroutine(UpdateReadyRatio());

        // Wait for loaded and back from WarmingUp
        while ((int)GameManager.Instance.CurrentGameStatus < (int)GameStatus.WarmedUp)
        {
            yield return 0;
        }
        Log.Debug("MV2 Game - Warmup period complete)");

        // Restores the counted block, which Start's final StopBlockingInput releases.
        StartBlockingInput();

        // Make a save attempt soon after each session.  Whether it succeeds or fails, keep playing.
        SessionManager.Instance.SaveProfile();

        if (UpsellController.Instance != null)
            Destroy(UpsellController.Instance.gameObject);

        // See if we can go back to MatchupController's screen we we can finish loading before the game join warmup ends.
        if ((int)GameManager.Instance.CurrentGameStatus < (int)GameStatus.Playing
            && MatchupController.Instance != null)
        {
            MatchupController.Instance.gameObject.SetActive(true);
            MatchupController.Instance.ChangeToSlowLoadingDisplay();
        }
    }

    IEnumerator UpdateReadyRatio()
    {
        var lastTime = Time.realtimeSinceStartup;
        while ((int)GameManager.Instance.CurrentGameStatus < (int)GameStatus.WarmedUp)
        {
            // Adds upsellRatio per 5 real seconds, whatever the frame rate. For example, a 0.02 s
            // frame adds 0.5 × 0.02 / 5 = 0.002. realtimeSinceStartup keeps time scaling from
            // affecting it.
            var currentRatio = upsellRatio * (Time.realtimeSinceStartup - lastTime) / 5f;
            lastTime = Time.realtimeSinceStartup;
            readyRatio += currentRatio;
            yield return 0;
        }
    }

    #region implement NavStack.Handler
    /// <summary>
    /// Back is refused while a cinematic sequencer is running or while loading is still in
    /// progress.
    /// </summary>
    public bool IsPopValid()
    {
        if (CinemaManager.Instance.isAnySequencerRunning)
            return false;

        if (disableBackButton)
        {
            return false;
        }

        return true;
    }
    #endregion
}
