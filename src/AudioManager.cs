/// <summary>
/// Keeps the music mode and the sound and music volumes, and tracks dynamic sound group creators by
/// pool id so a whole pool can be loaded or destroyed at once.
/// </summary>
public class AudioManager : UnityEngine.MonoBehaviour
{
    public enum MusicMode
    {
        MusicOnly,
        AmbienceOnly,
        Mute
    }

    public enum SfxMode
    {
        SfxOn,
        SfxOff
    }
    public delegate void MusicModeChangedDelegate(AudioManager.MusicMode oldMode, AudioManager.MusicMode newMode);

    public static readonly string missionSoundPoolId = "mission_pool";
    private static readonly string _assetPathPrefix = "Assets/Asset Bundles/Audio/";

    // Editor references.
    public ResourceLookup sfxLookup;
    public ResourceLookup musicLookup;

    //Singleton.
    public static AudioManager Instance
    {
        get;
        private set;
    }

    public event AudioManager.MusicModeChangedDelegate MusicModeChanged = delegate { };

    private void Awake()
    {
        // The last AudioManager to run Awake replaces any earlier Instance; the previous one is
        // never cleared.
        AudioManager.Instance = this;

        // Get the volume values from PlayerPrefs, if set. Otherwise, use default values
        if (UnityEngine.PlayerPrefs.HasKey(this.soundPrefKey))
        {
            this._soundVolume = UnityEngine.PlayerPrefs.GetFloat(this.soundPrefKey);
        }
        else
        {
            this._soundVolume = this.defaultSound;
        }

        if (UnityEngine.PlayerPrefs.HasKey(this.musicPrefKey))
        {
            this._musicVolume = UnityEngine.PlayerPrefs.GetFloat(this.musicPrefKey);
        }
        else
        {
            this._musicVolume = this.defaultMusic;
        }

        // Immediately propagate volume settings
        MasterAudio.MasterVolumeLevel = this._soundVolume;
        NGUITools.soundVolume = this._soundVolume;
    }

    /// <summary>
    /// Creates a DSGC instance and sets its parent to the specified Transform
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static DynamicSoundGroupCreator CreateInstance(DynamicSoundGroupCreator prefab, UnityEngine.Transform parent)
    {
        if (prefab == null)
        {
            return null;
        }

        // The clone gets Unity's "(Clone)" suffix and is not renamed, unlike the instance made by
        // the CreateSoundGroupCreator overload that takes a name.
        DynamicSoundGroupCreator dsgc = (DynamicSoundGroupCreator)UnityEngine.Object.Instantiate(prefab);
        if (parent != null)
        {
            dsgc.transform.parent = parent;
        }

        return dsgc;
    }

    // Managed private fields.
    private AudioManager.MusicMode _musicMode;
    private float _soundVolume;
    private float _musicVolume;

    // Add soundGroupId to an existing pool identified by poolId or create a new pool if one doesn't already exist
    private readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> _audioPoolSoundGroupIds =
            new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();

    // Dictionary of instances consisting of the instance of the instantiated prefab and the AssetProxy. poolId is the key
    private readonly System.Collections.Generic.Dictionary<string, DsgcInstanceGroup> _instances =
        new System.Collections.Generic.Dictionary<string, DsgcInstanceGroup>();

    /// <summary>
    /// Remembers the last requested song, even one that was not played because of the music mode,
    /// so that switching back to MusicOnly can resume it.
    /// </summary>
    private string _currentSongId = string.Empty;

    private static readonly string _defaultPoolId = "__default";
    private static readonly string _musicGroup = "music";
    /// <summary>
    /// This is an empty string, not null.
    /// </summary>
    private static readonly string _soundGroup = string.Empty;

    // Public properties.
    public string soundPrefKey = "soundVolume";
    public string musicPrefKey = "musicVolume";

    [UnityEngine.HideInInspector]
    public AudioManager.MusicMode musicMode
    {
        get
        {
            return this._musicMode;
        }
        set
        {
            // Setting the same mode again is ignored, so MusicModeChanged fires only on a real
            // change.
            if (value == this._musicMode)
            {
                return;
            }

            AudioManager.MusicMode oldMode = this._musicMode;

            this._musicMode = value;

            this.UpdateMusicMode(oldMode, this._musicMode);
        }
    }

    // Update music mode.
    private void UpdateMusicMode(AudioManager.MusicMode oldMode, AudioManager.MusicMode newMode)
    {
        // Music is stopped only when leaving MusicOnly. In the other modes nothing is started, so
        // there is nothing to stop.
        switch (oldMode)
        {
            case MusicMode.MusicOnly:
                this.StopCurrentMusic();
                break;

            case MusicMode.AmbienceOnly:
                break;

            case MusicMode.Mute:
                break;
        }

        switch (newMode)
        {
            case MusicMode.MusicOnly:
                // If no song has been requested yet, entering MusicOnly stays silent.
                if (string.IsNullOrEmpty(this._currentSongId))
                {
                    break;
                }

                this.PlayMusic(this._currentSongId);
                break;

            case MusicMode.AmbienceOnly:
                break;

            case MusicMode.Mute:
                break;
        }

        this.MusicModeChanged(oldMode, newMode);
    }

    // Update sound mode.
    private void UpdateSfxMode(AudioManager.SfxMode newMode)
    {
    }

    public void PlayMusic(string songId)
    {
        // Outside MusicOnly the song id is only stored, so this does not check it. A null or empty
        // id here clears the remembered song.
        if (this.musicMode != AudioManager.MusicMode.MusicOnly)
        {
            Log.Debug(
                "{0} music mode is '{1}': not playing music '{2}'",
                this.GetType().Name, this.musicMode, songId);

            this._currentSongId = songId;
            return;
        }

        if (string.IsNullOrEmpty(songId))
        {
            return;
        }

        // apply music volume when playing
        MasterAudio.PlaylistMasterVolume = this._musicVolume;

        // Play playlist if it exists
        MasterAudio.Playlist p1 = MasterAudio.GrabPlaylist(songId, false);

        // If the playlist is not loaded yet, its creator prefab is instantiated from musicLookup
        // and the lookup is tried once more. If it still fails, the song id is not stored.
        if (p1 == null)
        {
            // Try to initialize the music and can try to play playlist again
            this.InitializeMusic(songId);

            // Try getting playlist one more time and play if found
            MasterAudio.Playlist p2 = MasterAudio.GrabPlaylist(songId, true);

            if (p2 != null)
            {
                this._currentSongId = songId;
                MasterAudio.ChangePlaylistByName(songId, true);
            }
        }
        else
        {
            this._currentSongId = songId;

            // Change and play new playlist
            MasterAudio.ChangePlaylistByName(songId, true);
        }
    }

    public void StopCurrentMusic()
    {
        MasterAudio.OnlyPlaylistController.StopPlaylist( false );
    }

    /// <summary>
    /// Play sound at a position.
    /// If passed a null owner, then the audio is played at the position of the audio manager object.
    /// </summary>
    /// <param name="soundGroupIdentifier"></param>
    /// <param name="owner"></param>
    public void PlaySoundPositional(string soundGroupIdentifier, UnityEngine.Transform owner)
    {
        if (string.IsNullOrEmpty(soundGroupIdentifier))
        {
            return;
        }

        // strip off the "sfx_" prefix
        string soundGroupId = this.RemoveSfxPrefix(soundGroupIdentifier);

        if (MasterAudio.SoundGroupExists(soundGroupId))
        {
            if (owner != null)
            {
                MasterAudio.PlaySound3DAndForget(soundGroupId, owner);
            }
            else
            {
                MasterAudio.PlaySoundAndForget(soundGroupId);
            }
        }
        else
            Log.Warning("Audio: Cannot find '{0}' for '{1}'", soundGroupId, (owner != null ? (owner.parent != null ? owner.parent.name : owner.name) : "null") );
    }

    /// <summary>
    /// Play sound at a position after a given # of seconds.
    /// If passed a null owner, then the audio is played at the position of the audio manager object.
    /// </summary>
    /// <param name="soundGroupId"></param>
    /// <param name="owner"></param>
    /// <param name="delaySeconds"></param>
    public void PlaySoundPositional(string soundGroupId, UnityEngine.Transform owner, float delaySeconds) {
        this.StartCoroutine(
            this.PlaySoundPositionalAfterDelay(soundGroupId, owner, delaySeconds));
    }

    private System.Collections.IEnumerator PlaySoundPositionalAfterDelay(
        string soundGroupId, UnityEngine.Transform owner, float delaySeconds) {
        // A delay of zero or less plays the sound in the same frame the coroutine starts.
        if (delaySeconds > 0f)
            yield return new UnityEngine.WaitForSeconds(delaySeconds);
        this.PlaySoundPositional(soundGroupId, owner);
    }

    /// <summary>
    /// Stop the sound asociated with a game object.
    /// </summary>
    /// <param name="soundGroupIdentifier"></param>
    /// <param name="owner"></param>
    public void StopSound(string soundGroupIdentifier, UnityEngine.Transform owner)
    {
        // A null owner stops nothing, unlike PlaySoundPositional, where a null owner plays the
        // sound at this object.
        if (string.IsNullOrEmpty(soundGroupIdentifier) || owner == null)
        {
            return;
        }

        // strip off the "sfx_" prefix
        string soundGroupId = this.RemoveSfxPrefix(soundGroupIdentifier);

        if (MasterAudio.SoundGroupExists(soundGroupId))
        {
            MasterAudio.StopSoundGroupOfTransform(owner, soundGroupId);
        }
    }

    public void StopAllSoundsForEntity(IntentEntity entity)
    {
        if (entity == null)
            return;

        MasterAudio.StopAllSoundsOfTransform( entity.transform );
    }

    /// <summary>
    /// Play sound and wait for it to finish.  Only to be used by editor test sound button.
    /// </summary>
    /// <returns>The sound.</returns>
    /// <param name="soundGroupIdentifier">Sound group identifier - Use MusicGroup or SoundGroup for music and sfx.</param>
    public System.Collections.IEnumerator PlayTestSoundAndWait(string soundGroupIdentifier)
    {
        if (string.IsNullOrEmpty(soundGroupIdentifier))
        {
            yield break;

         }

        // strip off the "sfx_" prefix
        string unprefixed = this.RemoveSfxPrefix(soundGroupIdentifier);

        if (MasterAudio.SoundGroupExists(unprefixed))
        {
            yield return this.StartCoroutine(MasterAudio.PlaySoundAndWaitUntilFinished(unprefixed));
        }
        else
            Log.Warning("Audio: Cannot find '{0}'", unprefixed);
    }

    // Only one audio listener is useable at a time.
    // Use to enable the listeners at runtime in the game. (Summary and Battle scenes)
    public void EnableListener()
    {
        // Only the first AudioListener found among this object's children is toggled. A listener
        // on another object is not touched.
        UnityEngine.AudioListener listener = this.gameObject.GetComponentInChildren(
                typeof(UnityEngine.AudioListener)) as UnityEngine.AudioListener;
        if (listener != null && !listener.enabled)
        {
            listener.enabled = true;
        }
    }

    // Use to disable the listeners at runtime in the game. (Summary and Battle scenes)
    public void DisableListener()
    {
        UnityEngine.AudioListener listener = this.gameObject.GetComponentInChildren(
                typeof(UnityEngine.AudioListener)) as UnityEngine.AudioListener;
        if (listener != null && listener.enabled)
        {
            listener.enabled = false;
        }
    }

    // Returns the list of prefab names in the pool, or null if the pool doesn't exist
    private System.Collections.Generic.List<string> GetAudioPoolNameList(string poolId)
    {
        System.Collections.Generic.List<string> nameList;
        this._audioPoolSoundGroupIds.TryGetValue(poolId, out nameList);
        return nameList;
    }

    /// <summary>
    /// Add the soundGroupId to a new pool with identifier key holding a name list;
    /// if the pool already exists, then append the soundGroupId to the existing dictionary
    /// </summary>
    /// <param name="poolId"></param>
    /// <param name="prefabName"></param>
    public void AddSoundToPool(string poolId, string prefabName)
    {
        // get name list
        System.Collections.Generic.List<string> nameList = this.GetAudioPoolNameList(poolId);

        // if list is not found, then create a new instance and add it to the dictionary
        if (nameList == null)
        {
            nameList = new System.Collections.Generic.List<string>();
            // The list is created on first use of a pool id, so adding to an unknown pool never
            // fails.
            this._audioPoolSoundGroupIds[poolId] = nameList;
        }

        // add prefab name last so that it will be the last one in the list to be loaded;
        string fullName = this.AddSfxPrefix(prefabName);

        // if the prefab doesn's already exist in the name list, then add the prefab name
        if (!nameList.Contains(fullName))
        {
            nameList.Add(fullName);
            Log.Debug("{0} added '{1}' to sound pool '{2}'", this.GetType().Name, fullName, poolId);
        }
    }

    /// <summary>
    /// Remove sound from pool and remove instance
    /// </summary>
    /// <param name="poolId"></param>
    public void DestroySoundPool(string poolId)
    {
        DsgcInstanceGroup sgcs;
        // _instances is filled only by AddSoundGroupCreatorToPool, so a pool that only had
        // AddSoundToPool calls logs "not found" here, and its name list is not removed.
        this._instances.TryGetValue(poolId, out sgcs);

        // if the instance is not found, do nothing
        if (sgcs == null)
        {
            Log.Warning("{0} can't destroy sound pool '{1}': not found",
                        this.GetType().Name, poolId);
            return;
        }

        // iterate through instances and destroy all prefab instances
        foreach (DynamicSoundGroupCreator dsgc in sgcs.GetAll())
        {
            Log.Debug("{0} destroying DSGC '{1}' from pool '{2}'",
                        this.GetType().Name, dsgc.name, poolId);

            // Lookup is by name with "sfx_" added, through GameObject.Find. Only one active object
            // with that name is destroyed per creator.
            this.DestroySoundGroupCreator(dsgc.name);
        }

        // clear the instances and remove the pool key from _instances
        sgcs.Clear();
        this._instances.Remove(poolId);

        // remove instance if it exists
        this._audioPoolSoundGroupIds.Remove(poolId);
    }

    public void InitializeMusic( string prefabName )
    {
        DynamicSoundGroupCreator existing = this.DoesUnprefixedSoundGroupCreatorExist(prefabName);

        // An existing creator is matched by the exact unprefixed name, with no "(Clone)" suffix.
        if (existing)
            return;

        if (this.musicLookup == null)
        {
            Log.Warning("AudioManager's musicLookup prefab is null!");
            return;
        }

        // Music creators always go into the default pool.
        this.InitializeSoundGroupCreator(prefabName, this.musicLookup, AudioManager._defaultPoolId);
    }

    // Get the prototype, instantiate and add to instances
    private void InitializeSoundGroupCreator(string prefabName, ResourceLookup resource, string poolId)
    {
        // Got through sound lookup table and find the corresponding key (prefab name)
        ResourceLookup.Entry lookupEntry = System.Array.Find(resource.table, delegate (ResourceLookup.Entry e)
        {
            // The prefab name must equal the lookup entry's path exactly. The first match wins.
            return e.path == prefabName;
        });

        if (lookupEntry == null)
        {
            Log.Warning("Lookup table entry not found for prefab: " + prefabName);
            return;
        }

        // Grab the asset reference (prefab) from the lookup table entry
        UnityEngine.GameObject prototype = lookupEntry.reference as UnityEngine.GameObject;

        if (prototype == null)
        {
            Log.Warning("Prefab prototype not found: " + lookupEntry.path);
            return;
        }

        // create the prefab instance that contains the sound group creator
        // create instance and return sound group creator
        DynamicSoundGroupCreator dsgc = this.CreateSoundGroupCreator(prototype, prefabName);

        // Add to a list if it was instantiated. Each list contains a set of sound group
        // creators corresponding to pool id keys
        if (dsgc != null)
        {
            this.AddSoundGroupCreatorToPool(dsgc, poolId);
        }
    }

    /// <summary>
    /// Create an instance of the prefab: the instance will have the same name as the prototype;
    /// if an instance already exists, then do nothing
    /// </summary>
    /// <param name="prefab"></param>
    /// <returns></returns>
    public DynamicSoundGroupCreator CreateSoundGroupCreator(UnityEngine.GameObject prefab)
    {
        return this.CreateSoundGroupCreator(prefab, string.Empty);
    }

    public DynamicSoundGroupCreator CreateSoundGroupCreator(UnityEngine.GameObject prefab, string instanceName)
    {
        // check to see if the prefab instance has already been created
        DynamicSoundGroupCreator existing = this.DoesSoundGroupCreatorExist(prefab.name);

        // if it does, return it, otherwise create it
        if (existing != null)
        {
            return existing;
        }

        // instantiate the prefab and find the dynamic sound group creator
        UnityEngine.GameObject prefabInstance = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
        DynamicSoundGroupCreator instance = null;

        // See if the instance was set properly
        if (prefabInstance != null)
        {
            // Rename the instance if a name was given
            if (!string.IsNullOrEmpty(instanceName))
            {
                prefabInstance.name = instanceName;
            }

            // find the type of component of interest
            instance = prefabInstance.GetComponentInChildren<DynamicSoundGroupCreator>();
        }

        return instance;
    }

    private void DestroySoundGroupCreator(string prefabName)
    {
        // we need to add the prefix
        // (this is due to the MasterAudio designers use of the prefix as a logical tag to separate sfx and music)
        string fullName = this.AddSfxPrefix(prefabName);
        UnityEngine.GameObject gameObject = UnityEngine.GameObject.Find(fullName);
        if (gameObject != null)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    public void AddSoundGroupCreatorToPool(DynamicSoundGroupCreator instance, string poolId)
    {
        if (instance == null)
        {
            Log.Warning("{0} can't add to pool: got null DSGC instance", this.GetType().Name);
            return;
        }

        // if the pool id is not found, then just add it to the default audio pool
        if (string.IsNullOrEmpty(poolId))
        {
            Log.Warning("{0} adding '{1}' to default audio pool because no pool id specified",
                        this.GetType().Name, instance.name);

            poolId = AudioManager._defaultPoolId;
        }

        DsgcInstanceGroup instances;
        this._instances.TryGetValue(poolId, out instances);

        // if the instance is not found, create a new instance and add it to the dictionary
        if (instances == null)
        {
            instances = new DsgcInstanceGroup();
            this._instances.Add(poolId, instances);
        }

        // Find the component we need to add to sgcs (instance list)
        DynamicSoundGroupCreator sgc = instance.GetComponentInChildren<DynamicSoundGroupCreator>();
        instances.Add(sgc);
    }

    // Return an instance of a sound group creator if an object with prefabName is found. Null if not found
    private DynamicSoundGroupCreator DoesUnprefixedSoundGroupCreatorExist(string prefabName)
    {
        // See if the GameObject exists in the Scene
        foreach (DynamicSoundGroupCreator dsgc in UnityEngine.Object.FindObjectsOfType<DynamicSoundGroupCreator>())
        {
            if (dsgc.name.Equals(prefabName))
                return dsgc;
        }

        return null;
    }

    // returns an instance of a sound group creator if the prefab is found, otherwise null
    private DynamicSoundGroupCreator DoesSoundGroupCreatorExist(string prefabName)
    {
        // we need to add the prefix
        // (this is due to designers use of the prefix for audio instances)
        string fullName = string.Format("{0}(Clone)", AddSfxPrefix(prefabName));

        // see if the GameObject exists in the scene
        foreach (DynamicSoundGroupCreator dsgc in UnityEngine.Object.FindObjectsOfType<DynamicSoundGroupCreator>())
        {
            if (dsgc.name.Equals(fullName))
            {
                return dsgc;
            }
        }
        return null;
    }

    // remove "sfx_" prefix for given sound name
    // (this is due to designers use of the prefix)
    private string RemoveSfxPrefix(string original)
    {
        // The check is case-sensitive: "SFX_hit" is left unchanged.
        if (original.StartsWith("sfx_"))
        {
            // Substring(4) removes exactly the four characters "sfx_".
            return original.Substring(4);
        }

        return original;
    }

    // add "sfx_" prefix for given sound name
    // (this is due to designers use of the prefix)
    private string AddSfxPrefix(string original)
    {
        if (original.StartsWith("sfx_"))
        {
            return original;
        }
        return string.Format("sfx_{0}", original);
    }

    /// <summary>
    /// The resource loading portion of the audio pool feature.  Looks up the prefab names registered for the
    /// poolId and loads them through PrefabProxy objects.  The PrefabProxy handles the task of "holding onto the reference"
    /// so that Garbage Control doesn't destroy them.
    /// </summary>
    /// <param name="poolId">The name of the audio pool whose sounds are loaded</param>
    public System.Collections.Generic.List<PrefabProxy> LoadAudioPool(string poolId)
    {
        // storage for the proxy objects
        // loading the audio pool will load the underlying prefab and SGC instance into memory
        // storing the asset proxies keeps this asset "loaded" by giving the proxy a reference, but the asset is not
        // instanced into the scene; this means that when practice mode (or any scene) with sounds is entered there
        // is no need to load things from disk as the audio pool has already been loaded
        System.Collections.Generic.List<PrefabProxy> assetProxies = new System.Collections.Generic.List<PrefabProxy>();

        if (string.IsNullOrEmpty(poolId))
        {
            return assetProxies;
        }

        Log.Debug("Will try to load sounds from pool '{0}'", poolId);

        // find the list of prefab names associated with the pool id
        System.Collections.Generic.List<string> prefabList;
        this._audioPoolSoundGroupIds.TryGetValue(poolId, out prefabList);

        // return the empty list if nothing matched the poolId used for lookup
        if (prefabList == null)
        {
            return assetProxies;
        }

        // iterate through the prefab names of the pool and create asset proxies
        // for each; paths match format:
        // "Assets/Asset Bundles/Audio/{prefabName}.prefab"
        foreach (string prefabName in prefabList)
        {
            // For example, a prefab name of "sfx_hit" gives "Assets/Asset
            // Bundles/Audio/sfx_hit.prefab".
            string fullPathName = string.Format("{0}{1}.prefab", AudioManager._assetPathPrefix, prefabName);
            PrefabProxy assetProxy = this.LoadAssetProxyForSound(fullPathName);
            if (assetProxy != null)
            {
                Log.Debug("Loaded asset proxy '{0}'", assetProxy.name);
                assetProxies.Add(assetProxy);
            }
            else
            {
                Log.Warning("Couldn't load asset proxy '{0}'", fullPathName);
            }
        }

        return assetProxies;
    }

    // load asset with PrefabProxy instance
    private PrefabProxy LoadAssetProxyForSound(string path)
    {
        // don't try to load the asset sound prefab
        if (!SpecialEffectManager.useAssetBundles)
        {
            return null;
        }

        Log.Debug("Creating asset proxy for '{0}'", path);

        PrefabProxy proxy = this.CreateAssetProxy(path);

        return proxy;
    }

    private PrefabProxy CreateAssetProxy(string path)
    {
        // create gameobject with PrefabProxy named after the asset path
        // (this is for pre-caching only; an instance of the sound design group creator prefab is what needs to be
        // instantiated to play back the sound)
        UnityEngine.GameObject gameObject = new UnityEngine.GameObject(path);
        PrefabProxy proxy = gameObject.AddComponent<PrefabProxy>();

        // always allow the asset to load asynchronously
        proxy.allowAsync = PrefabProxy.AllowAsync.Always;
        proxy.ChangeAsset(path);

        Log.Debug("Loading '{0}'", proxy.name);

        // fire off coroutine for progress indication
        this.StartCoroutine(this.WaitForAssetProxyToLoad(path, proxy));

        return proxy;
    }

    private System.Collections.IEnumerator WaitForAssetProxyToLoad(string partialAssetPath, PrefabProxy proxy)
    {
        // Wait until prefab has been loaded and coroutine is finished to end the process
        yield return this.StartCoroutine(proxy.WaitForLoad());

        // The name gets " [loaded]" only after WaitForLoad finishes, so the name shows the load
        // state while running.
        proxy.name = string.Format("{0} [loaded]", proxy.name);
    }

    // Relevant properties.
    public float soundVolume
    {
        get
        {
            return this._soundVolume;
        }
        set
        {
            // Update member variable.
            this._soundVolume = value;

            // Update master values.
            MasterAudio.MasterVolumeLevel = this._soundVolume;
            NGUITools.soundVolume = this._soundVolume;

            // Update PlayerPrefs.
            UnityEngine.PlayerPrefs.SetFloat(this.soundPrefKey, this._soundVolume);
            UnityEngine.PlayerPrefs.Save();
        }
    }
    public float musicVolume
    {
        get
        {
            return this._musicVolume;
        }
        set
        {
            // Update member variable.
            this._musicVolume = value;

            // Update master value and PlayerPrefs.
            MasterAudio.PlaylistMasterVolume = this._musicVolume;
            UnityEngine.PlayerPrefs.SetFloat(this.musicPrefKey, this._musicVolume);
            UnityEngine.PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Used only in Awake when no saved value exists under soundPrefKey or musicPrefKey.
    /// </summary>
    public float defaultSound = 1.0f;
    public float defaultMusic = 1.0f;
}
