using System;
using System.Collections.Generic;
using UnityEngine;

using LitJson;


using Debug = UnityEngine.Debug;

/// <summary>
/// Static settings. Server environments are filled at runtime from url-config JSON.
/// </summary>
public class AppConfig
{
	// required constants for various SDK platform wrappers. (We hardcode it here, and won't change it dynamically,
	// so that people copying the project can't accidentally ruin the sdk configuration.)
	public const string bundleId = "com.bridafen.west.MarvelArena";

    // download by hash version of the app
    public static string buildHash = "61c9729";
    public static string buildDate = "Mar-18";
    
	// specify the scene to load immediately after initial assets are loaded
	public static SceneRegistry.Scene defaultScene = SceneRegistry.Scene.HomeScene;

	// URL to access url-config.json
	public static string urlConfigUrl = "http://files.example/files/game/url-config/url-config.json";
	
	// list of valid server environments, to be filled in with url-config.json
	public static Dictionary<string, ServerEnvironment> serverEnvironments = new Dictionary<string, ServerEnvironment>();
	public static ServerEnvironment serverEnvironment;
	

	// game name, can be used in dialog box captions
	public static string gameName = "Marvel Mighty Heroes";

	// max number of retries for http requests
	public static int networkRetries = 3;

	// timeout for http requests (in ms)
	public static int networkTimeout = 10000;
	
	// If true, you have full debugger control of warehouse when running in the editor.
	public static bool enableWarehouseFromResources = false;

	// If true, AppLaunch will assume the editor is a retina-class device
	public static bool assumeEditorIsRetina = true;
        
	// warehouse name. For a spec called 'Spec', the warehouse resources '/warehouse/Prod' and '/warehouse/Prod32' would be used.
	public static string specName = "Prod";

	// name of the current scheme as announced by the automated build process
	public static string cmsAnnounceUrl = "http://build.example:9090/environments/LL/current";
	
	// If true, shows the frame rate in the upper left corner
	public static bool enableFPS;
	
	// If true, shows the network stats
	public static bool enableNetworkStatDisplay;
	
	// If true, show exceptions in the UI
	public static bool verboseErrors;

	// If true, log network calls to the console
	public static bool traceNetworkRequests;

	// If true, randomly throw exceptions in places where it may happen.
	// Intended for catching crash edge cases during development.
	public static bool simulateBadNetwork;
	
	// If true, show any problem as a popup with an option to file a bug report.
	public static bool showDebugErrorPopup;

	// If true, racks and shows animation playback state on all Animation objects
	public static bool logAnimPlaybackState;

	// if true, logs object.transform.localPosition whenever object receives a Unity OnTap event
	public static bool logTapPositions;
			
	// URL from which warehouse resources will be downloaded
	public static string warehouseServer = "http://files.example/files/game/build_";

	// If true, prints asset bundles being requested
	public static bool logWarehouseDownloads;

	// If true, log the (spertile) AssetBundle references on a spritesheet
	public static bool logAssetBundleReferences;

	// Try to optimize asset loading
	public static bool optimizeAssetManager;
	
	// If EditorOnly, ensure that only editor builds download asset bundles (this saves considerable iteration time)
	// If ResourceCache, allow device builds to use any asset bundle on disk
	// If Always, have always latest version of asset bundles on any device
	public static WarehouseManager.Mode warehouseMode = WarehouseManager.Mode.EditorOnly;

	// If true, Maps will be loaded from asset bundle when they are available
	public static bool useScenesFromAssetBundles = true;

	// If true, enables the tutorial
	public static bool useTutorial = true;

	// If true, downloads level pack on home screen
	public static bool useMissionPredownload = true;

	// If true, blocks the user from taking any action while waiting for network respons
	public static bool showUIBlocking;
	
	// editor logging format
	public static string editorLogFormat = "{0}\n\n{3} [{4}] [{5}] {1}";
	
	// device logging format
	public static string deviceLogFormat = "{3} [{4}] [{5}] {0} {1}";

	// Ignore system language setting and force this language for testing
	public static SystemLanguage forceLanguage;
	
	// Set the loader locale to a made up language so we can easily test translation logic
	public static bool useMadeUpTesterLanguage;
	
	// Prevent BG music from playing
	public static bool disableMusic;

	// display a version string on the home screen (should always be enabled)
	public static bool displayVersionInfo = false;

	// The client version (must be valid MMO version string with periods, used for display purposes)
	public static string clientVersion = "1.0.9";
	
	// -------------------------------------------------------------------------
	// Overrides
	// -------------------------------------------------------------------------

	// on Android, PlayerPref access is slow, therefore accessing PlayerPrefs is avoided on device builds
#pragma warning disable 0162

	private static int PlayerPrefsOverride(string key, int defaultValue)
	{
		// The key is ignored and the default is always returned, so PlayerPrefs is never read.
		return defaultValue;
	}
	
	private static string PlayerPrefsOverride(string key, string defaultValue)
	{
		return defaultValue;
	}

#pragma warning restore 0162
	
	/// <summary>
	/// Expects an array of objects, each with a "version" and a "url-config". The first entry whose
	/// version is at most the client version wins, so the order matters. Example: entries 1.1.0,
	/// 1.0.5, 1.0.0 with client 1.0.9 pick 1.0.5. A malformed entry before the match stops the
	/// search with null.
	/// </summary>
	private static JsonData PickServerConfig(JsonData config, Version clientVersion)
	{
		if(!config.IsArray)
		{
			Log.Error("PickServerConfig: data is not array");
			return null;
		}
		
		for(int i = 0; i < config.Count; ++i)
		{
			JsonData serverConfig = config[i];
			
			if(!serverConfig.IsObject)
			{
				Log.Error("PickServerConfig: invalid serverConfig, expected object!");
				return null;
			}
			
			JsonData versionJson = serverConfig["version"];
			
			if(!versionJson.IsString)
			{
				Log.Error("PickServerConfig: invalid version, expected string!");
				return null;
			}
			
			// System.Version throws on a string that is not two to four numeric parts. The
			// caller's try turns this into the error popup.
			Version configVersion = new Version((string)versionJson);
			
			if(configVersion <= clientVersion)
			{
				Log.Debug("PickServerConfig: picking configVersion {0} for clientVersion {1}", configVersion, clientVersion);
				return serverConfig["url-config"];
			}
		}
		
		Log.Error("PickServerConfig: could not find a valid in serverConfig!");
		return null;
	}
	
	private static bool InitializeServerConfig(JsonData serverConfig)
	{
		if(!serverConfig.IsObject)
		{
			Log.Error("InitializeServerConfig: serverConfig is not an object");
			return false;
		}
		
		// Each key is a spec name. One bad environment fails the whole config, even though the
		// ones before it are already stored.
		foreach(System.Collections.DictionaryEntry entry in (System.Collections.IDictionary)serverConfig)
		{
			if(!InitializeServerEnvironment(entry.Key as string, entry.Value as JsonData))
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// These casts throw on wrongly typed fields. This call runs outside the try in
	/// InitializeServerEnvironments, so such an exception reaches its caller.
	/// </summary>
	private static bool InitializeServerEnvironment(string specName, JsonData spec)
	{
		string url = (string)spec["url"];
		int lobbyPort = (int)spec["lobbyPort"];
		int gamePort = (int)spec["gamePort"];
		int gameUdpPort = (int)spec["gameUdpPort"];


		List<string> regionUrls = new List<string>();
		
		JsonData regionUrlsJson = spec["regionUrls"];
		if(!regionUrlsJson.IsArray)
		{
			Log.Error("InitializeServerEnvironment error parsing regionUrl, expected an array");
			return false;
		}
		
		for(int i = 0; i < regionUrlsJson.Count; ++i)
		{
			JsonData regionUrl = regionUrlsJson[i];
			if(!regionUrl.IsString)
			{
				Log.Error("InitializeServerEnvironment error parsing regionUrls, expected strings");
				return false;
			}
			regionUrls.Add((string)regionUrl);
		}
		
		ServerEnvironment environment = new ServerEnvironment(url, lobbyPort, gamePort, gameUdpPort, regionUrls);
		// A spec with the same name replaces the earlier entry.
		serverEnvironments[specName] = environment;
			
		Log.Debug("serverEnvironments[{0}]: {1}", specName, environment.ToString());
		return true;
	}
	
	public static void LocalizeNetworkErrorStrings(out string title, out string message, out string buttonLabel)
	{
		Singleton<TranslateManager>.Instance.TryGet("network_error_title", out title);
		Singleton<TranslateManager>.Instance.TryGet("network_error_message", out message);
		Singleton<TranslateManager>.Instance.TryGet("ok_label", out buttonLabel);
	}	
	
	/// <summary>
	/// Every failure ends in a one-button popup that quits the application. Only full success sets
	/// serverEnvironment.
	/// </summary>
	public static void InitializeServerEnvironments(string urlConfig)
	{
		// Parsed before the null check, so clientVersion must be a valid version string such as
		// "1.0.9".
		Version clientVersionParsed = new Version(clientVersion);
		
		// A null config gets the same popup as the other failures, without a suffix.
		if(urlConfig == null)
		{
			string title, message, buttonLabel;
			LocalizeNetworkErrorStrings(out title, out message, out buttonLabel);
			
			PopupManager.Show(StandardPopupDataModel.One(title, message, buttonLabel, () => {
				Application.Quit();		
			}));
			return;
		}

		JsonData urlConfigJson = null;
        JsonData serverConfig = null;
		
		try
		{
			urlConfigJson = JsonMapper.ToObject(urlConfig);
			serverConfig = PickServerConfig(urlConfigJson, clientVersionParsed);
			
			if(serverConfig == null)
			{
				string title, message, buttonLabel;
				LocalizeNetworkErrorStrings(out title, out message, out buttonLabel);
				// The suffix lets the three failure kinds be told apart in the popup.
				message += " url-config.json error";
				
				PopupManager.Show(StandardPopupDataModel.One(title, message, buttonLabel, () => {
					Application.Quit();		
				}));
				return;
			}
		}
		catch(Exception)
		{
			string title, message, buttonLabel;
			LocalizeNetworkErrorStrings(out title, out message, out buttonLabel);
			message += " url-config.json exception";
			
			PopupManager.Show(StandardPopupDataModel.One(title, message, buttonLabel, () => {
				Application.Quit();		
			}));
			return;
		}

		if(!InitializeServerConfig(serverConfig))
		{
			string title, message, buttonLabel;
			LocalizeNetworkErrorStrings(out title, out message, out buttonLabel);
			message += " url-config.json parse error";
			
			PopupManager.Show(StandardPopupDataModel.One(title, message, buttonLabel, () => {
				Application.Quit();		
			}));
			return;
		}
		
		// The config must contain an environment named by specName, or this Dictionary lookup
		// throws KeyNotFoundException.
		serverEnvironment = serverEnvironments[specName];
	}

	/// <summary>
	/// Read-only holder for one server environment. RegionUrls is null when no list is passed. The
	/// list is stored as given, so later changes to it show through here.
	/// </summary>
	public class ServerEnvironment
	{
		private readonly string url;
		private readonly int lobbyPort;
		private readonly int gamePort;
		private readonly int gameUdpPort;
		private readonly List<string> regionUrls;

		public ServerEnvironment(string url, int lobbyPort, int gamePort, int gameUdpPort, List<string> regionUrls = null)
		{
			this.url = url;
			this.lobbyPort = lobbyPort;
			this.gamePort = gamePort;
			this.gameUdpPort = gameUdpPort;
			this.regionUrls = regionUrls;
		}

		public string Url
		{
			get
			{
				return url;
			}
		}
		
		public int LobbyPort
		{
			get
			{
				return lobbyPort;
			}
		}
		
		public int GamePort
		{
			get
			{
				return gamePort;
			}
		}

		public int GameUdpPort
		{
			get
			{
				return gameUdpPort;
			}
		}
	
		public List<string> RegionUrls
		{
			get
			{
				return regionUrls;
			}
		}
		
		public override string ToString()
		{
			// A null region list prints as empty brackets.
			return string.Format(
				"url = \"{0}\", lobbyPort = {1},  gamePort = {2}, gameUdpPort = {3}, regionUrls = [{4}]",
				url,
				lobbyPort,
                gamePort,
                gameUdpPort, 
				(regionUrls != null) ? string.Join(", ", regionUrls.ToArray()) : string.Empty);
		}
	}
}
