using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartupManager : Singleton<StartupManager>
{
	private bool finished = false;
	List<System.Action> callbacks = new List<System.Action>();
	public void Callback( System.Action action )
	{
		if( finished )
		{
			// Once startup has finished, callbacks run at once and synchronously within the
			// caller.
			action();
		}
		else
		{
			callbacks.Add( action );
		}
	}
	
	
	public enum Feature
	{
		CoreGame,
		Example,
		Another,
	}
	
	//Key identifiers used by SES/
	public enum SharedDataKey
	{
		GamerTag,
		UserId,
		ClientVersion,
		DataModelVersion,
		DataModelUrl,
		AssetsVersion,
		WarehouseVersion,
		BuildDate,
		BuildHash,
		ServerVersion,
		SpecName,
		SeasonId,
		TierId,
		DivisionId,
	}
	
	private int targetFrameRate = 60;
	
	private IEnumerator Start()
	{
		Log.Info( "Raldatix startup. Enjoy your stay!" );
		Log.Info( "Version: {0} Date: {1} Hash: {2} Spec: {3}",
			AppConfig.clientVersion, AppConfig.buildDate, AppConfig.buildHash, AppConfig.specName );
		
		// The frame rate is set before any manager is created, so they all start under the 60 fps
		// target.
		Application.targetFrameRate = targetFrameRate;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		Log.Setup();
		
		Singleton<TranslateManager>.Instantiate();
		// Error handlers are attached early so that failures during the rest of boot reach the
		// localized error scene.
		MajorErrorManager.Handlers += Singleton<LocalizedMajorErrorSceneController>.Instance.Handler;
		
		// purpose: connect-up to external environment and other first-order boot issues.
		GameObject globalsPrefab = Instantiate( Resources.Load( "-GlobalsPrefab" ) as GameObject ) as GameObject;
		globalsPrefab.transform.parent = gameObject.transform;
		// The globals prefab held the platform SDK's manager and the achievement manager (which
		// AnalyticsReporting needs from its start); the project doesn't hold the prefab's content.
		globalsPrefab.AddComponent<LCDManager>();
		globalsPrefab.AddComponent<AchievementManager>();
		// It held the tutorial's, the party's and the audio managers too, which the screens reach by
		// their Instance.
		// Its CinemaManager mapped the FTUE's sections, the first and then the last, to the
		// tutorial's scene; it keeps the completed ones on the device while the tutorial is on.
		CinemaManager cinema = globalsPrefab.AddComponent<CinemaManager>();
		cinema.sceneMap = new[]
		{
			new CinemaManager.CinematicSectionScene { sectionType = CinemaManager.CinematicSectionScene.Type.FTUE, sectionId = cinema.FirstFtueSectionId, sceneId = SceneRegistry.Scene.Tutorial1Scene },
			new CinemaManager.CinematicSectionScene { sectionType = CinemaManager.CinematicSectionScene.Type.FTUE, sectionId = cinema.LastFtueSectionId, sceneId = SceneRegistry.Scene.Tutorial1Scene },
		};
		globalsPrefab.AddComponent<PartyMatchMakingManager>();
		globalsPrefab.AddComponent<AudioManager>();
		
		// service locator.
		Singleton<Gestalt>.Instantiate();
		Singleton<MessageRegistry>.Instantiate();
		Singleton<GameQueue>.Instantiate();
		
		// The format string is handed to WarehouseManager as-is, before the asset bundle manager
		// starts.
		WarehouseManager.VersionFormat = "{1:0}";
		Singleton<AssetBundleManager>.Instantiate();
        Singleton<EntityPoolManager>.Instantiate();
		
		Singleton<SpecialEffectManager>.Instantiate();
		Singleton<CrittercismManager>.Instantiate();
		Singleton<AnalyticsReporting>.Instantiate();
		Singleton<NotificationManager>.Instantiate();
		
		Singleton<MissionLoadManager>.Instantiate();
		
		Singleton<MemoryUtils>.Instantiate();

		Singleton<AnalyticsReporting>.Instance.GameLoadStartEvent();

		MajorErrorManager.SetValue( SharedDataKey.ClientVersion, AppConfig.clientVersion );
		MajorErrorManager.SetValue( SharedDataKey.BuildDate, AppConfig.buildDate );
		MajorErrorManager.SetValue( SharedDataKey.BuildHash, AppConfig.buildHash );
		MajorErrorManager.SetValue( SharedDataKey.SpecName, AppConfig.specName );

		// Started by name, so renaming ConnectToLobby breaks this call without any compile error.
		yield return StartCoroutine( "ConnectToLobby" );
	}
	
	IEnumerator ConnectToLobby()
	{
		yield return StartCoroutine( Singleton<SessionManager>.Instance.Initialize( null ) );
		Log.Debug( "MV2 Startup - StartupManager.InitializeSession: SessionManager.ConnectToLobby completed" );
		
		Singleton<NavStack>.Instance.popEmptyStackProc = delegate()
		{
			string defaultQuit = "Quit";
			string defaultMessage = "Do you really want to quit the game?";
			string quit = defaultQuit;
			string message = defaultMessage;
			
			TranslateScene translate = PerSceneSingleton<TranslateScene>.FindInstance();
			if (translate != null)
			{
				// TryGet can overwrite the out variable on failure, hence the defaults are
				// restored explicitly.
				if (false == translate.TryGet("quit_app_button", out quit))
				{
					quit = defaultQuit;
				}
				
				if (false == translate.TryGet("quit_app_message", out message))
				{
					message = defaultMessage;
				}
			}
			
			PopupManager.Show( StandardPopupDataModel.CancelOk( quit, message,
				delegate { QuitUtility.Quit(); }, null ) );
		};

		// Set before the callbacks run, so a callback that registers another one has it run at
		// once instead of adding it to the list during ForEach.
		finished = true;
		callbacks.ForEach( delegate( System.Action a ) { a(); } );
		// The list is dropped here and never used again, because Callback now takes the finished
		// branch.
		callbacks = null;
	}
}
