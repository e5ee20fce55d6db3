/*
 * Loads and pools everything a mission needs before play. For a live match it builds under an
 * arena parent supplied by the caller; for a background download it uses a throwaway arena object
 * that is torn down afterward. LoadMissionAssets(string, PrefabProxy) resets the shared state and
 * starts four coroutines (arena, heroes, mission entities and audio), which coordinate only
 * through the boolean flags on this instance. Audio waits for the hero and mission asset loads,
 * and hero and mission pooling wait for the arena. Per-asset loads are collected as IEnumerator
 * wait lists, run one after another, and each phase adds to MinigameSceneController.readyRatio.
 * Background mode skips hero loading, pooling, lightmaps and AoE meshes, and a live request
 * cancels any background pass still running.
 */
using TaltaDor.DataModel;
using TaltaDor.Matchmaking;
using TaltaDor.Profile;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionLoadManager : Singleton<MissionLoadManager>
{
    /// <summary>
    /// Share of loading progress each phase adds to readyRatio. Phases with a wait list split it
    /// evenly across their entries, so 4 audio proxies add 0.025 each, 0.1 in total.
    /// </summary>
    private const float readyIncrement = .1f;

    /// <summary>
    /// Phase flags, reset by each LoadMissionAssets call. The wait loop there ends only when
    /// loadedArena, loadedAudio, pooledHeroEntities and pooledMissionEntities are all true.
    /// loadedHeroes and loadedMissionAssets only gate LoadAudio.
    /// </summary>
    private bool       loadedArena            = false;
    private bool       loadedAudio            = false;
    private bool       loadedHeroes           = false;
    private bool       pooledHeroEntities     = false;
    private bool       loadedMissionAssets    = false;
    private bool       pooledMissionEntities  = false;
    /// <summary>
    /// When false, the per-phase progress messages are skipped. Summary, warning and error logs are
    /// still written.
    /// </summary>
    private bool       debugLogging           = false;

    /// <summary>
    /// The top-level phase coroutines of the current request, kept so that a live request can stop
    /// them when it interrupts a background pass.
    /// </summary>
    private List<IEnumerator> loadingCoroutines = new List<IEnumerator>();
    /// <summary>
    /// Enumerators collected while queueing loads. The wait lists hold bundle and effect loads, run
    /// in order. The pool lists hold entity pool creation, run only after the arena has loaded.
    /// Each request replaces all four lists.
    /// </summary>
    private System.Collections.Generic.List<IEnumerator> heroWaitList = null;
    private List<IEnumerator> heroPoolList = null;
    private List<IEnumerator> missionWaitList = null;
    private List<IEnumerator> missionPoolList = null;

    /// <summary>
    /// Set from the current request. The mission is filled by the Missions lookup and read by the
    /// arena and wave loading phases.
    /// </summary>
    private string                      missionId          = null;
    private Mission                     mission            = null;
    /// <summary>
    /// Root under which the arena prefab is instantiated. In background mode it is a GameObject
    /// created here and destroyed by DestroyPreloadPools.
    /// </summary>
    private PrefabProxy                 arenaParent        = null;
    private List<PrefabProxy>           audioProxyList     = null;

    /// <summary>
    /// completedBackgroundDownloading becomes true when the pass finishes, when predownload is
    /// disabled, or when a live request cancels it. Once it is true, a live request skips
    /// cancellation. backgroundDownloading describes the request running now, not the overall pass.
    /// </summary>
    private bool                        completedBackgroundDownloading = false;
    private bool                        backgroundDownloading          = false;
    private IEnumerator                 backgroundDownloadProcess = null;

    public void BackgroundDownloadAllMissions()
    {
        // With predownload turned off the pass is marked complete at once, so later live loads
        // never try to cancel it.
        if(AppConfig.useMissionPredownload == false)
        {
            this.completedBackgroundDownloading = true;
        }

        if(this.completedBackgroundDownloading == true)
        {
            return;
        }

        // The enumerator is kept so that LoadMissionAssets can stop this exact coroutine.
        this.backgroundDownloadProcess = this.InternalBackgroundDownloadAllMissions();
        this.StartCoroutine(this.backgroundDownloadProcess);
    }

    private IEnumerator InternalBackgroundDownloadAllMissions()
    {
        Model database = Model.Instance;

        List<PlanetId> allPlanets = new List<PlanetId>();
        Season s = Season.Current;
        long now = TimeUtility.ServerTs;
        // A season's planets are used only when it is not the "default" season, lists planets, and
        // the server time falls in [StartTime, EndTime). Otherwise the planet list comes from the
        // defaultPlanets setting. Each string is converted to PlanetId implicitly when added.
        if (s.SeasonId != "default" && s.PlanetIds != null && s.StartTime <= now && s.EndTime > now)
        {
            foreach (string planetId in s.PlanetIds)
            {
                allPlanets.Add(planetId);
            }
        }
        else
        {
            foreach (string planetId in database.GetStringArraySetting(Model.Setting.defaultPlanets))
            {
                allPlanets.Add(planetId);
            }
        }

        // At most the first three planets in list order are downloaded. With five planets listed,
        // indexes 0 to 2 run and the rest are skipped.
        for(int i = 0; i < 3 && i < allPlanets.Count; ++i)
        {
            PlanetId planet = allPlanets[i];
            float planetStartTime = Time.realtimeSinceStartup;

            if(this.debugLogging)
            {
                Log.Debug("Starting background download of missions for planet {0}", planet.Value);
            }
            foreach(Mission mission in database.Missions.Values)
            {
                if(mission.PlanetId == planet)
                {
                    // Passing null as the arena parent selects background mode. Each mission is
                    // awaited before the next one starts, because all requests share this
                    // instance's fields and lists.
                    yield return this.StartCoroutine(this.LoadMissionAssets(mission.MissionId, null));
                }
            }
            // Logged regardless of debugLogging, with the planet's elapsed real time in seconds.
            Log.Debug("Completed background download for planet {0} in {1}s", planet.Value, Time.realtimeSinceStartup - planetStartTime);
        }

        // Reached only if no live request stopped this coroutine first.
        this.completedBackgroundDownloading = true;
    }

    /// <summary>
    /// Loads one mission's assets and finishes once every required phase flag is set. A null
    /// _arenaParent means background download. A non-null one is the live arena root and is never
    /// destroyed by this class.
    /// </summary>
    public IEnumerator LoadMissionAssets(string _missionId, PrefabProxy _arenaParent = null)
    {
        bool newRequestIsBackgroundDownloading = (_arenaParent == null);

        // A live request arriving while the background pass is unfinished marks the pass complete.
        // It then stops both the pass and its running phase coroutines, so they no longer write to
        // the shared fields this request is about to reset.
        if((newRequestIsBackgroundDownloading == false) && (this.completedBackgroundDownloading == false))
        {
            Log.Debug("Canceling background downloading process to load live mission: {0}", _missionId);

            this.completedBackgroundDownloading = true;
            if(this.backgroundDownloadProcess != null)
            {
                this.StopCoroutine(this.backgroundDownloadProcess);
            }
            foreach(IEnumerator coroutine in this.loadingCoroutines)
            {
                this.StopCoroutine(coroutine);
            }
            this.loadingCoroutines.Clear();
        }

        // Runs before backgroundDownloading is updated, so it still sees the previous request's
        // mode. It tears down the pools and, if that request was a background one, its placeholder
        // arena object; a live caller's arena parent is left alone.
        this.DestroyPreloadPools();

        this.backgroundDownloading = newRequestIsBackgroundDownloading;

        this.missionId = _missionId;
        this.arenaParent = _arenaParent;

        if(this.arenaParent == null)
        {
            // Background requests get their own root object at a fixed position far from the
            // origin, so the arena prefab has a parent to load under.
            GameObject arenaObject = new GameObject("arena - BackgroundDownload - " + this.missionId);
            arenaObject.transform.position = new Vector3(-100000000.0f, 100000000.0f, -100000000.0f);
            this.arenaParent = arenaObject.AddComponent<PrefabProxy>();
        }

        // All flags and lists are reset before any phase starts, because the phases read these
        // fields while running side by side.
        this.loadedArena = false;
        this.loadedAudio = false;
        this.loadedHeroes = false;
        this.pooledHeroEntities = false;
        this.loadedMissionAssets = false;
        this.pooledMissionEntities = false;
        this.heroWaitList          = new List<IEnumerator>();
        this.heroPoolList          = new List<IEnumerator>();
        this.missionWaitList       = new List<IEnumerator>();
        this.missionPoolList       = new List<IEnumerator>();

        // If the mission id is unknown the request ends here with no phase started and the flags
        // left false.
        if(Model.Instance.Missions.TryGetValue(this.missionId, out this.mission) == false)
        {
            Log.Error("LoadMissionAssets: Failed to find mission {0}", this.missionId);
            yield break;
        }

        float startLoadTime = Time.realtimeSinceStartup;

        // Start loading
        this.loadingCoroutines.Add(this.LoadArena());
        // This order only sets the start order. All four phases run concurrently and coordinate
        // through the flags.
        this.loadingCoroutines.Add(this.LoadHeroes());
        this.loadingCoroutines.Add(this.LoadMissionAssets());
        this.loadingCoroutines.Add(this.LoadAudio());

        foreach(IEnumerator coroutine in this.loadingCoroutines)
        {
            this.StartCoroutine(coroutine);
        }

        // Wait until all assets are loaded
        while(!loadedArena || !loadedAudio || !pooledHeroEntities || !pooledMissionEntities)
        {
            // Yields one frame per check until the four completion flags are set.
            yield return 0;
        }

        // After a background request, the pools just built are discarded and the placeholder arena
        // is destroyed.
        this.loadingCoroutines.Clear();
        if(this.backgroundDownloading == true)
        {
            this.DestroyPreloadPools();
        }

        Log.Debug("MV2 Game - {1} assets Loaded in {0}s", Time.realtimeSinceStartup - startLoadTime, this.missionId);
    }

    /// <summary>
    /// Waits for the hero and mission loads before filling the mission sound pool, then awaits each
    /// audio proxy. After the arena has loaded, it creates the map's dynamic sound groups.
    /// </summary>
    IEnumerator LoadAudio()
    {
        while(this.loadedHeroes == false || this.loadedMissionAssets == false)
        {
            yield return 0;
        }

        // Reads SpecialEffectManager's sound group list only after the hero and mission effect
        // loads above have completed.
        this.InitializePreloadPools();

        List<IEnumerator> waitList = new List<IEnumerator>();
        // The returned proxies are kept in audioProxyList so that DestroyPreloadPools can destroy
        // their GameObjects.
        this.audioProxyList = AudioManager.Instance.LoadAudioPool(AudioManager.missionSoundPoolId);
        foreach(PrefabProxy proxy in this.audioProxyList)
        {
            waitList.Add(proxy.WaitForLoad());
        }

        foreach(IEnumerator enumer in waitList)
        {
            yield return this.StartCoroutine(enumer);
            // Each proxy adds an equal share of 0.1. With no proxies the loop does not run, so no
            // division by zero occurs.
            MinigameSceneController.readyRatio += MissionLoadManager.readyIncrement / waitList.Count;
        }

        // The sound group creators live in the arena prefab, so they can only be found after it
        // has loaded.
        while (this.loadedArena == false)
        {
            yield return 0;
        }

        // Searched under arenaParent, which in background mode is the placeholder object.
        foreach (DynamicSoundGroupCreator soundGroupCreator in this.arenaParent.GetComponentsInChildren<DynamicSoundGroupCreator>())
        {
            // Load map sound banks
            soundGroupCreator.CreateItems();
            // Make this interruptable by the game, just in case.
            yield return 0;
        }

        this.loadedAudio = true;
        if (this.debugLogging)
        {
            Log.Debug("MV2 Game - {0} audio assets loaded", waitList.Count);
        }
    }

    /// <summary>
    /// Adds each sound group id listed by SpecialEffectManager to the mission sound pool.
    /// </summary>
    void InitializePreloadPools()
    {
        // Animation Notify effects
        List<string> effects = SpecialEffectManager.Instance.soundGroupIds;
        foreach(string audioGroup in effects)
        {
            AudioManager.Instance.AddSoundToPool(AudioManager.missionSoundPoolId, audioGroup);
        }
    }

    /// <summary>
    /// Releases effect proxies, pooled entity models, the mission sound pool and the audio proxy
    /// objects, then unloads unreferenced assets. Called at the start of every request and at the
    /// end of background ones.
    /// </summary>
    public void DestroyPreloadPools()
    {
        SpecialEffectManager.Instance.DestroyInstanceProxies();
        SpecialEffectManager.Instance.DestroyPooledEffects();

        EntityPoolManager.Instance.DestroyInstanceProxies();
        EntityPoolManager.Instance.DestroyPooledModelObjects();

        AudioManager.Instance.DestroySoundPool(AudioManager.missionSoundPoolId);

        if(this.audioProxyList != null)
        {
            foreach(PrefabProxy proxy in this.audioProxyList)
            {
                if(proxy != null)
                {
                    GameObject.Destroy(proxy.gameObject);
                }
            }
            this.audioProxyList.Clear();
            this.audioProxyList = null;
        }

        // The arena root is destroyed only in background mode, since a live root belongs to the
        // caller.
        if((this.backgroundDownloading == true) && (this.arenaParent != null))
        {
            GameObject.Destroy(this.arenaParent.gameObject);
            this.arenaParent = null;
        }

        // Unity's Resources.UnloadUnusedAssets frees assets left unreferenced by the destroys
        // above.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Instantiates the mission's environment prefab under arenaParent and, for live play only,
    /// applies its lightmaps.
    /// </summary>
    IEnumerator LoadArena()
    {
        // Load assets.
        this.arenaParent.AsyncLoadingMode = PrefabProxy.AllowAsync.Always;
        MissionMap map;
        // An unknown map logs an error and ends the coroutine without setting loadedArena.
        if(Model.Instance.Maps.TryGetValue(this.mission.MapId, out map) == false)
        {
            Log.Error("LoadArena: Failed to find map {0}", this.mission.MapId);
            yield break;
        }

        // The path is "Assets/Asset Bundles/Environments/" plus MapAsset plus ".prefab", so a
        // MapAsset of "desert" gives "Assets/Asset Bundles/Environments/desert.prefab".
        this.arenaParent.ChangeAsset((AssetId)("Assets/Asset Bundles/Environments/" + map.MapAsset + ".prefab"));
        yield return this.StartCoroutine(this.arenaParent.WaitForLoad());

        if (this.debugLogging)
        {
            Log.Debug("MV2 Game - Arena Loaded");
        }
        // The arena is a single load, so it adds the full 0.1 at once.
        MinigameSceneController.readyRatio += MissionLoadManager.readyIncrement;

        // Background requests stop here and set the flag without applying lightmaps.
        if(this.backgroundDownloading == true)
        {
            if(this.debugLogging)
            {
                Log.Debug("MV2 Game - mission {0} arena assets preloaded", this.missionId);
            }
            this.loadedArena = true;
            yield break;
        }

        // Lightmaps are applied only if the prefab contains a LightmapProxy.
        LightmapProxy lightmap = this.arenaParent.GetComponentInChildren<LightmapProxy>();
        if (lightmap != null)
        {
            LightmapProxy.ApplyLightmaps(lightmap.gameObject);
        }

        this.loadedArena = true;
        if(this.debugLogging)
        {
            Log.Debug("MV2 Game - mission {0} arena assets ready for gameplay", this.missionId);
        }
    }

    /// <summary>
    /// Background requests set both hero flags at once and skip hero loading entirely.
    /// </summary>
    IEnumerator LoadHeroes()
    {
        if(this.backgroundDownloading == true)
        {
            loadedHeroes = true;
            pooledHeroEntities = true;
            yield break;
        }

        // The default generic VFX are queued first, so their waits sit at the front of
        // heroWaitList.
        this.InitializeDefaultGenericVfx();

        MatchResult matchResult = SessionManager.Instance.CurrGameTokenResponse;

        // If enough players haven't joined the match, wait until the bot squad is received or a timeout has elapsed.
        if(this.mission.MaximumBots > 0 && matchResult != null && matchResult.Squads != null && matchResult.Squads.Count < 4)
        {
            // Reached only if the mission allows bots and the match has fewer than four squads. It
            // then polls each frame for botSquads for up to 2 seconds of real time, and LoadSquads
            // runs whether or not they arrived.
            float startWaitTime = Time.realtimeSinceStartup;

            while (GameManager.Instance.botSquads == null && (Time.realtimeSinceStartup - startWaitTime) < 2.0f)
            {
                yield return 0;
            }
        }

        // Fills heroWaitList and heroPoolList from the match squads. The waits below run in the
        // order they were queued.
        this.LoadSquads();

        foreach(IEnumerator enumer in this.heroWaitList)
        {
            yield return this.StartCoroutine(enumer);
            // Each hero wait adds 0.1 divided by the list size, so five waits add 0.02 each.
            MinigameSceneController.readyRatio += MissionLoadManager.readyIncrement / this.heroWaitList.Count;
        }
        this.loadedHeroes = true;

        if(this.debugLogging)
        {
            Log.Debug("MV2 Game - {0} hero assets loaded", this.heroWaitList.Count);
        }

        this.heroWaitList.Clear();

        if(this.backgroundDownloading == true)
        {
            this.pooledHeroEntities = true;
            this.heroPoolList.Clear();
            yield break;
        }

        // Entity models are pooled only after the arena exists.
        while (this.loadedArena == false)
        {
            yield return 0;
        }

        // Each pool creation is awaited in turn before pooledHeroEntities is set.
        foreach (IEnumerator enumer in this.heroPoolList)
        {
            yield return StartCoroutine(enumer);
        }
        this.pooledHeroEntities = true;
        if(this.debugLogging)
        {
            Log.Debug("MV2 Game - {0} hero assets pooled", this.heroPoolList.Count);
        }
        this.heroPoolList.Clear();
    }

    /// <summary>
    /// Registers a default generic VFX for nine actions, each with its own number of preloaded
    /// instances.
    /// </summary>
    private void InitializeDefaultGenericVfx()
    {
        this.LoadDefaultGenericVfx(GenericVfxManager.DamageAction, 12);
        this.LoadDefaultGenericVfx(GenericVfxManager.DefeatAction, 12);
        this.LoadDefaultGenericVfx(GenericVfxManager.KnockbackAction, 5);
        this.LoadDefaultGenericVfx(GenericVfxManager.SwapInAction, 10);
        this.LoadDefaultGenericVfx(GenericVfxManager.SwapOutAction, 5);
        this.LoadDefaultGenericVfx(GenericVfxManager.HealEffect, 5);
        this.LoadDefaultGenericVfx(GenericVfxManager.StunEffect, 5);
        this.LoadDefaultGenericVfx(GenericVfxManager.BuffEffect, 5);
        this.LoadDefaultGenericVfx(GenericVfxManager.DebuffEffect, 5);
    }

    /// <summary>
    /// Queues one default VFX package for an action and registers it as that action's default. Its
    /// load wait goes onto heroWaitList.
    /// </summary>
    void LoadDefaultGenericVfx(string baseId, int numPreloaded)
    {
        // clear out the number preloaded if we're background downloading
        int preloaded = numPreloaded;
        if(this.backgroundDownloading == true)
        {
            preloaded = 0;
        }

        // A null or empty baseId yields an empty name, and the method returns after a warning.
        string prefabName = this.CreateDefaultGenericVfxId(baseId);
        if(string.IsNullOrEmpty(prefabName))
        {
            Log.Warning("Can't load generic vfx since prefabName is invalid (baseId='{0}')", baseId == null ? "null" : baseId);
            return;
        }

        // load the vfx instance proxy
        string vfxFileName = string.Format("Generic/{0}", prefabName);
        // Tries a fresh load first and falls back to an existing proxy for the same path, so a
        // repeated package is still registered and awaited.
        InstanceProxy vfxInstanceProxy = SpecialEffectManager.Instance.LoadEffectAssetWithPartialPath(vfxFileName, preloaded);
        if(vfxInstanceProxy == null)
        {
            vfxInstanceProxy = SpecialEffectManager.Instance.GetInstanceProxy(vfxFileName);
            if(vfxInstanceProxy == null)
            {
                Log.Warning("No instance proxy for {0}", vfxFileName);
                return;
            }
        }

        // register as the default VFX for this action
        GenericVfxManager.Instance.RegisterDefaultVfxForAction(baseId, vfxInstanceProxy);
        this.heroWaitList.Add(vfxInstanceProxy.WaitForLoad());
    }

    /// <summary>
    /// Builds "default_{baseId}_fx_package", so baseId "damage" gives "default_damage_fx_package".
    /// Returns an empty string for null or empty input.
    /// </summary>
    string CreateDefaultGenericVfxId(string baseId)
    {
        if(string.IsNullOrEmpty(baseId) == true)
        {
            return string.Empty;
        }

        return string.Format("default_{0}_fx_package", baseId);
    }

    /// <summary>
    /// Without a match token nothing is loaded. If the token has no squads, the user's own squad is
    /// loaded and counted as one squad before bots fill the rest. Otherwise every match squad is
    /// loaded and counted.
    /// </summary>
    void LoadSquads()
    {
        MatchResult matchResult = SessionManager.Instance.CurrGameTokenResponse;
        if (matchResult == null)
        {
            return;
        }

        if (matchResult.Squads == null)
        {
            TaltaDor.Profile.Profile userProfile = SessionManager.Instance.UserProfile;
            foreach(string characterId in userProfile.Squad)
            {
                // Each squad entry is looked up by id in the profile's Characters.
                this.LoadCharacterState(userProfile.Characters[characterId]);
            }
            this.LoadBotSquads(1);
        }
        else
        {
            int squadsFound = 0;
            // The squad count comes from the number of entries, including empty squads.
            foreach (List<CharacterState> squad in matchResult.Squads.Values)
            {
                squadsFound++;

                foreach (CharacterState character in squad)
                {
                    this.LoadCharacterState(character);
                }
            }

            this.LoadBotSquads(squadsFound);
        }
    }

    /// <summary>
    /// Loads bot squads until the total reaches four, starting from squadsFound. With 2 found and 3
    /// bot squads available, two are loaded and the log reports 2. With 4 or more found, or no bot
    /// squads, none are loaded.
    /// </summary>
    void LoadBotSquads(int squadsFound)
    {
        int fallbackSquadsFound = squadsFound;
        // Can still be null if the wait in LoadHeroes ran out.
        MatchResult matchResult = GameManager.Instance.botSquads;

        if(fallbackSquadsFound < 4 && matchResult != null)
        {
            foreach(List<CharacterState> squad in matchResult.Squads.Values)
            {
                fallbackSquadsFound++;

                foreach (CharacterState character in squad)
                {
                    this.LoadCharacterState(character);
                }

                // The cap is checked after each squad is loaded, so a count starting below four
                // stops at exactly four.
                if(fallbackSquadsFound == 4)
                {
                    break;
                }
            }
        }

        Log.Debug("Preloaded {0} bot squads", fallbackSquadsFound - squadsFound);
    }


    /// <summary>
    /// Queues one character's model bundle, one pooled model instance, auto-attack and dodge skill
    /// effects with AoE meshes, generic VFX, and active skill effects. Active skill effects are
    /// queued even when the skin lookup fails.
    /// </summary>
    void LoadCharacterState(CharacterState state)
    {

        AssetBundleManager bundleManager = AssetBundleManager.Instance;
        Model model = Model.Instance;

        CharacterSkin activeSkin;

        if(model.Skins.TryGetValue(state.ActiveSkinId, out activeSkin))
        {
            this.heroWaitList.Add(bundleManager.PreloadBundle((AssetId)activeSkin.GameModelPath));
            // One model instance per character goes into the pool list, which runs later once the
            // arena has loaded.
            this.heroPoolList.Add(EntityPoolManager.Instance.CreateEntityModelInPool(activeSkin.ModelAsset, 1));

            Character ch;

            if(model.Characters.TryGetValue(activeSkin.CharacterId, out ch))
            {
                // Auto attack skill VFX and AoE mesh
                foreach(string autoAttackSkillId in ch.AutoAttackSkills)
                {
                    // Called to prepare the skill's AoE mesh; the returned info is not used here.
                    EffectAreaMeshManager.Instance.GetAreaOfEffectMeshInfoForSkill(autoAttackSkillId);

                    this.AddSkillEffectAssetToWaitList(state.ActiveSkinId, autoAttackSkillId, this.heroWaitList, 5);
                }

                // Dodge VFX
                this.AddSkillEffectAssetToWaitList(state.ActiveSkinId, ch.DodgeSkill, this.heroWaitList, 2);

                // *** GENERIC VFX *** //
                foreach(string genericVfxId in activeSkin.VfxGeneric)
                {
                    // Reuses an existing proxy for the package before loading a new one with four
                    // preloaded instances. The proxy is registered against the skin id for the
                    // action derived from the VFX id.
                    string vfxFileName = string.Format("{0}_fx_package", genericVfxId);
                    InstanceProxy vfxInstanceProxy = SpecialEffectManager.Instance.GetInstanceProxy(vfxFileName);

                    if(vfxInstanceProxy == null)
                    {
                        vfxInstanceProxy = SpecialEffectManager.Instance.LoadEffectAssetWithPartialPath(vfxFileName, 4);
                    }

                    if(vfxInstanceProxy != null)
                    {
                        string actionId = GenericVfxManager.Instance.GetActionIdFromVfxId(genericVfxId);
                        GenericVfxManager.Instance.RegisterVfxForAction(activeSkin.SkinId, actionId, vfxInstanceProxy, genericVfxId);
                    }
                    else
                    {
                        Log.Warning("Couldn't create VFX instance proxy for '{0}'", vfxFileName);
                    }
                }
                // ******************* //
            }
        }
        else
        {
            Log.Error("Cannot find ActiveSkinId {0} in Skins datamodel", state.ActiveSkinId);
        }

        // Skill Gfx
        foreach(string skillId in state.ActiveSkillIds)
        {
            EffectAreaMeshManager.Instance.GetAreaOfEffectMeshInfoForSkill(skillId);

            this.AddSkillEffectAssetToWaitList(state.ActiveSkinId, skillId, this.heroWaitList, 2);
        }
    }

    /// <summary>
    /// Walks the mission's wave group and queues bundles and effects for enemies, destructibles and
    /// interactives onto missionWaitList, then runs those waits. After the arena loads, it builds
    /// the entity pools.
    /// </summary>
    IEnumerator LoadMissionAssets()
    {
        // Lists for detecting what has already been put on the load wait queue, to prevent extra redundant loading calls.
        List<string> suitIdsFoundList = new List<string>();
        // Each found list is passed down, so an id is queued once per request even when several
        // waves or loot groups use it.
        List<string> destructibleIdsFoundList = new List<string>();
        List<string> interactiveIdsFoundList = new List<string>();

        // MissionWave.xlsx
        Model database = Model.Instance;
        string waveGroupID = this.mission.WaveGroupId;
        // This new list is replaced by the out value of TryGetValue.
        List<MissionWave> missionWaves = new List<MissionWave>();   // pattern copied from MinigameSceneController.
        if (database.MissionWaves.TryGetValue(waveGroupID, out missionWaves))
        {
            // Wave types other than the three handled below queue nothing.
            foreach (MissionWave missionWave in missionWaves)
            {
                // Parse the representative list for every EntityTypeId.
                switch (missionWave.WaveType)
                {
                    // Characters
                    case WaveType.EnemyWave:
                        foreach (string enemySuitId in missionWave.EntityTypeIds)
                        {
                            // Enemy suits also receive the interactive found list, because their
                            // loot groups queue interactive assets.
                            this.PreloadCharacterSuitAssets(enemySuitId, suitIdsFoundList, interactiveIdsFoundList, this.missionWaitList);
                        }
                        break;
                    // Destructibles
                    case WaveType.DestructibleWave:
                        {
                            foreach (string destructibleId in missionWave.EntityTypeIds)
                            {
                                this.PreloadDestructibleAssets(destructibleId, destructibleIdsFoundList);
                            }
                            break;
                        }
                    // Interactive
                    case WaveType.InteractiveWave:
                        {
                            foreach (string interactiveId in missionWave.EntityTypeIds)
                            {
                                this.PreloadInteractiveAssets(interactiveId, interactiveIdsFoundList);
                            }
                            break;
                        }
                }
            }
        }
        else
        {
            Log.Error("PreloadMissionAssets - Could not look up information for wave group {0}", waveGroupID);
        }
        foreach (IEnumerator enumer in this.missionWaitList)
        {
            yield return this.StartCoroutine(enumer);
            // Same progress rule as for heroes: 0.1 split across the mission waits.
            MinigameSceneController.readyRatio += MissionLoadManager.readyIncrement / this.missionWaitList.Count;
        }
        this.loadedMissionAssets = true;

        if (this.debugLogging)
        {
            Log.Debug("MV2 Game - {0} mission assets loaded", this.missionWaitList.Count);
        }
        this.missionWaitList.Clear();

        // Background requests stop before pooling, once the bundles and effects have been fetched.
        if(this.backgroundDownloading == true)
        {
            this.pooledMissionEntities = true;
            this.missionPoolList.Clear();
            yield break;
        }

        while (this.loadedArena == false)
        {
            yield return 0;
        }

        // Pool sizes are computed only now, after the arena exists, and appended to
        // missionPoolList.
        this.PreCreateMissionEntities();

        foreach (IEnumerator enumer in this.missionPoolList)
        {
            yield return StartCoroutine(enumer);
        }
        this.pooledMissionEntities = true;
        if (this.debugLogging)
        {
            Log.Debug("MV2 Game - {0} mission assets pooled", this.missionPoolList.Count);
        }
        this.missionPoolList.Clear();
    }

    /// <summary>
    /// Pre-Create mission entities so there won't be FPS hitches.
    /// </summary>
    void PreCreateMissionEntities()
    {
        // With pooling disabled, no pools or script objects are created and missionPoolList stays
        // empty.
        if (EntityPoolManager.usePooling == false)
        {
            return;
        }

        // Keyed by model asset. Enemy and destructible models keep the largest UnitCount *
        // SpawnCount of any wave that uses them, while interactive models sum UnitCount across
        // waves. Two enemy waves of one model with 3*2 and 4*1 give 6; interactive waves of 2 and
        // 3 give 5.
        Dictionary<string, int> totalPerModel = new Dictionary<string, int>();
        HashSet<string> destructibles = new HashSet<string>();
        HashSet<string> interactives = new HashSet<string>();

        Model database = Model.Instance;
        string waveGroupID = this.mission.WaveGroupId;
        List<MissionWave> missionWaves = new List<MissionWave>();   // pattern copied from MinigameSceneController.
        if (database.MissionWaves.TryGetValue(waveGroupID, out missionWaves))
        {
            foreach (MissionWave missionWave in missionWaves)
            {
                switch (missionWave.WaveType)
                {
                    case WaveType.EnemyWave:
                        foreach (string enemySuitId in missionWave.EntityTypeIds)
                        {
                            CharacterSkin suit;
                            if (database.Skins.TryGetValue(enemySuitId, out suit) == true)
                            {
                                int current = 0;
                                if (totalPerModel.ContainsKey(suit.ModelAsset))
                                {
                                    current = totalPerModel[suit.ModelAsset];
                                }
                                // Required Units. Could be more, but allows overflow with extra clones.
                                if (missionWave.UnitCount * missionWave.SpawnCount > current)
                                {
                                    // Takes the maximum, not the sum, so a later wave with a
                                    // smaller product leaves the count unchanged.
                                    current = missionWave.UnitCount * missionWave.SpawnCount;
                                }
                                totalPerModel[suit.ModelAsset] = current;
                            }
                        }
                        break;
                    // Destructibles
                    case WaveType.DestructibleWave:
                        {
                            foreach (string destructibleId in missionWave.EntityTypeIds)
                            {
                                Destructible destructible;
                                if (database.Destructibles.TryGetValue(destructibleId, out destructible) == true)
                                {
                                    int current = 0;
                                    if (totalPerModel.ContainsKey(destructible.ModelAsset))
                                    {
                                        current = totalPerModel[destructible.ModelAsset];
                                    }
                                    if (missionWave.UnitCount * missionWave.SpawnCount > current)
                                    {
                                        current = missionWave.UnitCount * missionWave.SpawnCount;
                                    }
                                    totalPerModel[destructible.ModelAsset] = current;
                                    // Marks the model so that destructible script objects are
                                    // precached for it below.
                                    destructibles.Add(destructible.ModelAsset);
                                }
                            }
                            break;
                        }
                    // Interactive
                    case WaveType.InteractiveWave:
                        {
                            foreach (string interactiveId in missionWave.EntityTypeIds)
                            {
                                Interactive interactive;
                                if (database.Interactives.TryGetValue(interactiveId, out interactive) == true)
                                {
                                    int current = 0;
                                    if (totalPerModel.ContainsKey(interactive.ModelAsset))
                                    {
                                        current = totalPerModel[interactive.ModelAsset];
                                    }
                                    // Interactives accumulate, unlike the maximum used for the
                                    // other two types.
                                    current += missionWave.UnitCount;
                                    totalPerModel[interactive.ModelAsset] = current;
                                    interactives.Add(interactive.ModelAsset);
                                }
                            }
                            break;
                        }
                }
            }

            // Preallocate script objects
            foreach (KeyValuePair<string, int> pair in totalPerModel)
            {
                // Destructibles and Interactives
                if (destructibles.Contains(pair.Key))
                {
                    // Precaching uses the model's full count. A model listed as both destructible
                    // and interactive gets both kinds.
                    EntityManager.Instance.PrecacheDestructibleScriptObjects(pair.Value);
                }
                if (interactives.Contains(pair.Key))
                {
                    EntityManager.Instance.PrecacheInteractiveScriptObjects(pair.Value);
                }
                // Every counted model, enemies included, gets a pool of that many instances.
                this.missionPoolList.Add(EntityPoolManager.Instance.CreateEntityModelInPool(pair.Key, pair.Value));
            }
        }
        else
        {
            Log.Error("PreCreateMissionEntities - Could not look up information for wave group {0}", waveGroupID);
        }
    }

    /// <summary>
    /// Preload a single set of Character Suit assets. Supports transformation death scenarios, specified via "StageChangeSkin", which points to an alt version of
    /// the enemy suit that should postmortem transform into. The suit defined by StageChangeSkin will be recursively queried, allowing for chained transformations; 
    /// this implementation will check for infinite loops via the "suitIdsFoundList".
    /// </summary>
    ///
    /// <param name="characterSuitId">An approved character suit asset id form the Skin Datamodel.</param>
    /// <param name="suitIdsFoundList">
    /// A list of suits that have already been checked. 
    /// The collector function expects that you will allow their suits to be checked once, but ignored all thereafter.
    /// This is how the method caps recursion and prevents infinite loops, just to prevent asset leaks in case of error.
    /// </param>
    public void PreloadCharacterSuitAssets(string characterSuitId, List<string> suitIdsFoundList, List<string> interactiveIdsFoundList, List<IEnumerator> waitList)
    {
        AssetBundleManager bundleManager = AssetBundleManager.Instance;
        Model database = Model.Instance;

        if (suitIdsFoundList.Contains(characterSuitId) == true)
        {
            // Suit has already been looked at, do not preload assets for it. 
            // This prevents a radical amount of redundant asset creation for chained death transformations, everyone's favorite time sink.
            return;
        }

        // This is the best place to just mark it off regardless of condition results, because it provides recursion capping. 
        // Prevents the redundant asset resource creation because it presumes the caller has resolved some edge cases or failure conditions 
        // where no assets need to be preloaded.
        suitIdsFoundList.Add(characterSuitId); 

        CharacterSkin currentSuit;
        // Suits missing from Skins are already recorded as found, so their error is logged once
        // per request.
        if (database.Skins.TryGetValue(characterSuitId, out currentSuit) == true)
        {
            // Load the skin -- Movie clips need the assets
            waitList.Add(bundleManager.PreloadBundle((AssetId)currentSuit.GameModelPath));

            // Load the loot groups.
            List<Loot> lootList;
            // Loot is read only if lootGroupId is set on the suit and the group exists. Each loot
            // entry's interactive goes through the shared interactive found list.
            if(currentSuit.__isset.lootGroupId == true && Model.Instance.LootGroups.TryGetValue(currentSuit.LootGroupId, out lootList) == true)
            {
                foreach(Loot loot in lootList)
                {
                    PreloadInteractiveAssets(loot.InteractiveId, interactiveIdsFoundList);
                }
            }

            Character character;
            if (database.Characters.TryGetValue(currentSuit.CharacterId, out character) == true)
            {
                // Ordinary enemies get six preloaded effect instances and boss enemies get one.
                // The same count applies to auto-attack effects and generic VFX.
                int preLoaded = 6;
                if (character.CharacterType == CharacterType.BossEnemy)
                {
                    preLoaded = 1;
                }

                // Auto attack skill VFX and AoE mesh
                foreach (string autoAttackSkillId in character.AutoAttackSkills)
                {
                    // AoE meshes are built only for live loads.
                    if (this.backgroundDownloading == false)
                    {
                        // Make any required AoE meshes.
                        EffectAreaMeshManager.Instance.GetAreaOfEffectMeshInfoForSkill(autoAttackSkillId);
                    }

                    this.AddSkillEffectAssetToWaitList(characterSuitId, autoAttackSkillId, waitList, preLoaded);
                }

                foreach (string genericVfxId in currentSuit.VfxGeneric)
                {
                    // RegisterGenericVfx returns without doing anything in background mode.
                    this.RegisterGenericVfx(characterSuitId, genericVfxId, waitList, preLoaded);
                }

                // If the suit has a death transformation that should be preloaded too, then PreloadCharacterSuitAssets().
                if(String.IsNullOrEmpty(currentSuit.StageChangeSkin) == false)
                {
                    // Recursion stops at any id already in suitIdsFoundList, so a chain A to B to
                    // A queues A and B once each.
                    this.PreloadCharacterSuitAssets(currentSuit.StageChangeSkin, suitIdsFoundList, interactiveIdsFoundList, waitList);
                }
            }
        }
        else
        {
            Log.Error("PreloadCharacterSuitAssets - Couldn't find suit '{0}'", characterSuitId);
        }
    }

    /// <summary>
    /// Preload destructible asset.
    /// </summary>
    /// <param name="destructibleId"></param>
    /// <param name="destructibleIdsFoundList"></param>
    public void PreloadDestructibleAssets(string destructibleId, List<string> destructibleIdsFoundList)
    {
        AssetBundleManager bundleManager = AssetBundleManager.Instance;
        Model database = Model.Instance;

        // Check to see if we need this destructible. Prevents some redundant calls to load and then cache reuse.
        if (destructibleIdsFoundList.Contains(destructibleId) == true)
        {
            return;
        }
        // Recorded before the lookup, so an unknown id is tried once per request. These assets
        // always go to missionWaitList.
        destructibleIdsFoundList.Add(destructibleId);

        Destructible destructible;
        if (database.Destructibles.TryGetValue(destructibleId, out destructible))
        {
            // Load prefab
            this.missionWaitList.Add(bundleManager.PreloadBundle((AssetId)destructible.GameModelPath));

            //Preload associated effects

            // Try loading the destroyed skill id.
            string destroyedId = destructible.DestroyedSkillId;
            // An empty DestroyedSkillId makes AddSkillEffectAssetToWaitList log a warning and
            // return false.
            if (!this.AddSkillEffectAssetToWaitList(destructibleId, destroyedId, this.missionWaitList, 2) && this.debugLogging)
            {
                Log.Debug("PreloadDestructibleAssets - Couldn't process '{0}' for '{1}'", destroyedId, destructibleId);
            }

            // Load up each generic VFX package.
            if (destructible.__isset.vfxGeneric)
            {
                foreach (string genericVfxId in destructible.VfxGeneric)
                {
                    // Destructible and interactive generic VFX preload three instances each and
                    // are registered under the entity's own id.
                    this.RegisterGenericVfx(destructible.DestructibleId, genericVfxId, this.missionWaitList, 3);
                }
            }
        }
    }

    /// <summary>
    /// Preload Interactive Assets
    /// </summary>
    /// <param name="interactiveId"></param>
    /// <param name="interactiveIdsFoundList"></param>
    public void PreloadInteractiveAssets(string interactiveId, List<string> interactiveIdsFoundList)
    {
        AssetBundleManager bundleManager = AssetBundleManager.Instance;
        Model database = Model.Instance;

        if (interactiveIdsFoundList.Contains(interactiveId) == true)
        {
            return;
        }
        // Recorded before the lookup. The same list is shared with loot from enemy suits.
        interactiveIdsFoundList.Add(interactiveId);

        Interactive interactive;
        if (database.Interactives.TryGetValue(interactiveId, out interactive))
        {
            this.missionWaitList.Add(bundleManager.PreloadBundle((AssetId)interactive.GameModelPath));

            // Try to load VFX packages for each significant characteristic.
            List<string> skillRelations = new List<string>
            {
                interactive.InteractSkill,
                interactive.ExhaustedSkill
            };
            foreach (string relatedSkill in skillRelations)
            {
                // Empty skill ids are skipped before the call, so a missing interact or exhausted
                // skill produces no warning.
                if (!String.IsNullOrEmpty(relatedSkill) 
                    && this.AddSkillEffectAssetToWaitList(interactiveId, relatedSkill, this.missionWaitList, 2) == false 
                    && this.debugLogging)
                {
                    Log.Debug("PreloadInteractiveAssets - Couldn't process '{0}' for '{1}'", relatedSkill, interactiveId);
                }
            }

            // Load up each generic VFX package.
            if (interactive.__isset.vfxGeneric)
            {
                foreach (string genericVfxId in interactive.VfxGeneric)
                {
                    this.RegisterGenericVfx(interactive.InteractiveId, genericVfxId, this.missionWaitList, 3);
                }
            }
        }
    }

    /// <summary>
    /// Registers a generic VFX package for an owner id. Only a newly loaded proxy is added to the
    /// wait list; an existing proxy is reused and registered without waiting.
    /// </summary>
    void RegisterGenericVfx(string suitId, string vfxId, List<IEnumerator> waitList, int numPreloaded)
    {
        if(this.backgroundDownloading == true)
        {
            return;
        }

        string vfxFileName = string.Format("{0}_fx_package", vfxId);
        InstanceProxy vfxInstanceProxy = SpecialEffectManager.Instance.GetInstanceProxy(vfxFileName);

        if(vfxInstanceProxy == null)
        {
            vfxInstanceProxy = SpecialEffectManager.Instance.LoadEffectAssetWithPartialPath(vfxFileName, numPreloaded);
            if(vfxInstanceProxy != null)
            {
                waitList.Add(vfxInstanceProxy.WaitForLoad());
            }
        }

        if(vfxInstanceProxy != null)
        {
            // The action id is derived from the VFX id by GenericVfxManager.
            string actionId = GenericVfxManager.Instance.GetActionIdFromVfxId(vfxId);
            GenericVfxManager.Instance.RegisterVfxForAction(suitId, actionId, vfxInstanceProxy, vfxId);
            if(this.debugLogging)
            {
                Log.Debug("SUIT {0} generic VFX {1} registered for action {2}", suitId, vfxFileName, actionId);
            }
        }
    }

    /// <summary>
    /// Add skillEffectAsset to wait list.
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="waitList"></param>
    /// <param name="numPreloaded"></param>
    /// <returns>true on success, false on failure</returns>
    /// <remarks>Pass in suitId for debug logging.</remarks>
    bool AddSkillEffectAssetToWaitList(string suitId, string skillId, List<IEnumerator> waitList, int numPreloaded)
    {
        // Returns true only when the skill exists and an effect proxy was created, in which case
        // its load wait is appended to waitList. Null or empty skill ids give a warning, and
        // unknown skills log an error. A null proxy is logged only when debugLogging is on.
        bool success = false;
        if (String.IsNullOrEmpty(skillId))
        {
            Log.Warning("AddEffectAssetToWaitList can't preload skill VFX for '{0}' - invalid skillId", suitId);
            return success;
        }

        Skill skill;
        if (Model.Instance.Skills.TryGetValue(skillId, out skill))
        {
            // The effect is loaded from the skill's Vfx path with numPreloaded instances.
            InstanceProxy instanceProxy = SpecialEffectManager.Instance.LoadEffectAssetWithPartialPath(skill.Vfx, numPreloaded);
            if (instanceProxy != null)
            {
                waitList.Add(instanceProxy.WaitForLoad());
                success = true;
            }
            else
            {
                if (this.debugLogging)
                {
                    Log.Debug("AddEffectAssetToWaitList got null proxy preloading suit='{0}' skill='{1}', vfx='{2}'", suitId, skillId, skill.Vfx);
                }
            }
        }
        else
        {
            Log.Error("AddEffectAssetToWaitList couldn't find {0}'s skill '{1}'", suitId, skillId);
        }

        return success;
    }
}
