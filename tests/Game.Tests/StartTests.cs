/*
 * Tests of the game's start, from boot to a joined lobby, run against a test game server on free
 * ports. Most tests call the inherited Boot to get a SessionManager and then advance the engine
 * with EngineLoop.RunUntil, which polls a condition frame by frame until it holds or a time limit
 * runs out. The config-failure tests skip Boot: they reset EngineLoop or build a BootedGame
 * themselves. The last test skips the server and sends lobby messages over a raw loopback socket
 * pair.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LitJson;
using TaltaDor.Clock;
using TaltaDor.Lobby;
using UnityEngine;
using Xunit;

// The start: the boot from StartupManager to a joined lobby, in this process, against the game
// server stand-in on free ports.
public class StartTests : BootedTests
{
	[Fact]
	public void TheBootJoinsTheLobbyWithTheServedDataModelAndProfile()
	{
		SessionManager session = Boot();

		// Heroes are filtered by CharacterType and sorted by id, so the comparison does not depend
		// on the dictionary's order.
		Assert.Equal(7, session.DataModel.Version);
		Assert.Equal(new[] { "guardian", "scout", "striker" }, session.DataModel.Characters.Values
			.Where(it => it.CharacterType == TaltaDor.DataModel.CharacterType.Hero).Select(it => it.CharacterId).OrderBy(it => it));
		// The profile's player id must be the id the platform SDK signed in with.
		Assert.Equal(LCD.LCDSDK.signInUserId, session.UserProfile.PlayerId);
		// The squad is compared unsorted, because its order is part of the served profile.
		Assert.Equal(new[] { "striker", "guardian", "scout" }, session.UserProfile.Squad);
		Assert.Equal("scout1", session.UserProfile.Characters["scout"].ActiveSkinId);
		// The warehouse's active version has to match the data model's version of 7 read above.
		Assert.Equal(7, Singleton<WarehouseManager>.Instance.GetActiveVersion());
		// The lobby's heartbeat answer sets the server clock that the countdowns read.
		Assert.True(EngineLoop.RunUntil(() => Math.Abs(TimeUtility.ServerTs - GameServer.GamePort.Now()) < 5000, 10f));
	}

	[Fact]
	public void ANewPlayersSplashGoesThroughTheIntroMovieAndTheWelcomeIntoTheTutorialsFirstMission()
	{
		SessionManager session = Boot();
		SplashThroughTheWelcome();
		// The movie was found and marked seen.
		Assert.False(session.DataModel.CheckActionTaken(TaltaDor.DataModel.Model.Setting.introMovieVersion));
		// The test waits for both the scene and the game token response, since the mission id is
		// read from the response.
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "CoreGameScene" && session.CurrGameTokenResponse != null, 10f));
		Assert.Equal(CinemaManager.Instance.FirstFtueMissionId, session.CurrGameTokenResponse.MissionId);
	}

	[Fact]
	public void APlayerWhoFinishedBothFtueSectionsStartsAtHomeOnTheNextLaunchOnTheDevice()
	{
		Boot();
		CinemaManager cinema = CinemaManager.Instance;
		// As the tutorial's sequencers start and end its sections.
		foreach (string section in new[] { cinema.FirstFtueSectionId, cinema.LastFtueSectionId })
		{
			cinema.StartSection(section);
			cinema.EndSection(section);
		}
		// The old server is stopped before the new BootedGame replaces `game`. Passing
		// keepPlayerPrefs: true keeps the finished sections stored on the device, so this relaunch
		// goes to HomeScene instead of the tutorial.
		game.server.Stop();
		game = new BootedGame(keepPlayerPrefs: true);

		SplashThroughTheWelcome();
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeScene", 10f));
	}

	// The splash scene (its controller, the logo and the spinner, an animation) goes to the
	// welcome, through the intro movie while the FTUE is not complete, and the welcome's continue
	// button is pressed.
	static void SplashThroughTheWelcome()
	{
		// The splash needs a child Animation for its spinner and a logo object before its
		// controller can run.
		GameObject splash = new GameObject("OpeningSplash");
		new GameObject("spinner").AddComponent<Animation>().transform.parent = splash.transform;
		splash.AddComponent<OpeningSplashSceneController>().bridafenSplash = new GameObject("logo");
		// Either scene may follow the splash. A MovieController is added only when MovieScene
		// actually loads.
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MovieScene" || Application.loadedLevelName == "WelcomeScene", 10f));
		if (Application.loadedLevelName == "MovieScene")
		{
			new GameObject("MovieScene").AddComponent<MovieController>();
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "WelcomeScene", 10f));
		}
		// OnContinue is sent by SendMessage, as the continue button does.
		new GameObject("WelcomeScene").AddComponent<WelcomeController>().SendMessage("OnContinue");
	}

	[Fact]
	public void AUrlConfigWithoutABlockForThisClientShowsTheNetworkErrorThatQuits()
	{
		// Only the engine is reset, so no server environment is set up before the config below is
		// applied.
		EngineLoop.Reset();
		// Before the lobby's strings, the fallback strings shipped beside the program.
		Assert.True(EngineLoop.RunUntil(() => Singleton<TranslateManager>.Instance.TryGet("network_error_title", out _), 5f));
		// The only entry has an empty Prod block, so no server address is found. The popup is
		// checked right away, without running any frames.
		AppConfig.InitializeServerEnvironments("[ { \"version\": \"99.0.0\", \"url-config\": { \"Prod\": { } } } ]");

		StandardPopupDataModel popup = Assert.IsType<StandardPopupDataModel>(PopupManager.CurrentPopupDM);
		// The popup is hidden first and its fields are read afterwards.
		PopupManager.Hide(popup);
		Assert.Equal("The server can't be reached. url-config.json error", popup.message);
		Assert.Equal(("Network Error", "OK"), (popup.title, popup.rightLabel));
		// Invoking the OK button's action is what sets the quitting flag.
		popup.rightAction();
		Assert.True(EngineLoop.IsQuitting);
	}

	[Fact]
	public void AnObsoleteClientGetsTheUpdateRequiredPopupWhoseButtonOpensTheStoreAndQuits()
	{
		// The version given to the BootedGame makes this client obsolete, which starts the
		// update-required path.
		game = new BootedGame("99.0.0");
		// The popup waits for the translations of a scene; the strings arrive beside the data model.
		string title;
		Assert.True(EngineLoop.RunUntil(() => Singleton<TranslateManager>.Instance.TryGet("update_required_title", out title), 5f));
		new GameObject("TranslateScene").AddComponent<TranslateScene>();

		// The limit is 30, longer than the others, because the popup appears only after the
		// translations arrive.
		Assert.True(EngineLoop.RunUntil(() => PopupManager.CurrentPopupDM != null, 30f));
		StandardPopupDataModel popup = Assert.IsType<StandardPopupDataModel>(PopupManager.CurrentPopupDM);
		Assert.Equal("Update Required", popup.title);
		popup.rightAction();
		// Application.openedURL records the URL that the button opened.
		Assert.Equal("https://itunes.apple.com", Application.openedURL);
		Assert.True(EngineLoop.IsQuitting);
	}

	[Fact]
	public void ALostLobbyIsJoinedAgainThroughTheSessionsReconnectHandling()
	{
		SessionManager session = Boot();
		// The retry delay is shortened so that reconnecting fits inside the 5 second waits. It is
		// a static, so the finally block puts back 2f for the other tests.
		ServerConnection.retryDelay = 0.1f;
		try
		{
			game.server.lobby.CloseAll();

			// The session first records an error for the lost lobby and then clears it once it has
			// reconnected.
			Assert.True(EngineLoop.RunUntil(() => session.LastConnectionError != null, 5f));
			Assert.True(EngineLoop.RunUntil(() => session.LastConnectionError == null, 5f));
			// A join count of 2 means the first join at boot plus the rejoin.
			Assert.True(EngineLoop.RunUntil(() => game.server.lobby.JoinCount(session.localPlayerId) == 2, 5f));
			Assert.True(session.LobbyServerConnection.Connected);
		}
		finally
		{
			ServerConnection.retryDelay = 2f;
		}
	}

	[Fact]
	public void ASkinsIconAtlasBundleLoadsFromTheStandInsWarehouse()
	{
		SessionManager session = Boot();
		AssetBundleManager bundles = Singleton<AssetBundleManager>.Instance;
		AssetId id = session.DataModel.Skins["scout2"].IconAtlas;

		Assert.Equal(AssetBundleManager.BundleExistsState.Exists, bundles.StateForBundle(id));
		// A path that is not in the warehouse reports Missing, not Exists.
		Assert.Equal(AssetBundleManager.BundleExistsState.Missing, bundles.StateForBundle("Assets/Asset Bundles/none.prefab"));
		// A reference is taken before GetBundle is polled. GetBundle returns true only when
		// loading is done, and it fills in either the bundle or an error.
		bundles.AddReference(id);
		AssetBundle bundle = null;
		string error = null;
		Assert.True(EngineLoop.RunUntil(() => bundles.GetBundle(id, out bundle, out error), 10f));
		Assert.Null(error);
		Assert.NotNull(bundle);
	}

	[Fact]
	public void TheStandInsStringsReachTheScenesTranslations()
	{
		Boot();
		TranslateScene translate = PerSceneSingleton<TranslateScene>.Instance;

		Assert.True(EngineLoop.RunUntil(() => translate.Get("server_unavailable_title") == "Server Unavailable", 10f));
	}

	[Fact]
	public void AWarehouseDownloadIsReportedToThePlatformSdkWithItsFile()
	{
		// The reported events list is static and builds up across tests, so it is cleared before
		// booting.
		LCD.LCDSDK.reportedEvents.Clear();
		Boot();

		// The Func runs Find again on each call, so it sees events reported during later frames.
		Func<LCD.LCDSDK.ReportedEvent> reported = () => LCD.LCDSDK.reportedEvents.Find(it => it.eventId == "ASSETBUNDLELOADEND");
		Assert.True(EngineLoop.RunUntil(() => reported() != null, 10f));
		JsonData payload = JsonMapper.ToObject(reported().payload);
		Assert.Equal("OTHER", reported().category);
		// The payload is a JSON string, and the bundle it names is the dependency bundle.
		Assert.Equal(AssetBundleManager.kDependencyName, (string)payload["asset_bundle_name"]);
	}

	[Fact]
	public void AMessageSentOverASocketComesBackWithItsModuleTypeAndFields()
	{
		EngineLoop.Reset();
		// Port 0 lets the OS pick a free port, which is then read back from LocalEndpoint.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		using (Socket sender = new Socket(SocketType.Stream, ProtocolType.Tcp))
		{
			sender.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
			using (Socket receiver = listener.AcceptSocket())
			{
				MessageFactory factory = new GameObject().AddComponent<MessageFactory>();
				// Two messages are sent back to back on one stream. Receive must split them at
				// message boundaries and return them in the order they were sent.
				factory.Send(sender, new JoinLobbyRequest(42, StoreType.Google, "token"));
				factory.Send(sender, new HeartbeatRequest { ClientTime = 7 });

				MessageRegistry.Message m = factory.Receive(receiver);
				// Each received message carries its module id and message type as well as the
				// decoded body.
				Assert.Equal(LobbyConstants.moduleId, m.moduleId);
				Assert.Equal((int)TaltaDor.Lobby.MessageType.JoinLobbyRequest, m.messageType);
				JoinLobbyRequest join = Assert.IsType<JoinLobbyRequest>(m.body);
				Assert.Equal(42, join.PlayerId);
				Assert.Equal(StoreType.Google, join.StoreType);
				Assert.Equal("token", join.Token);
				Assert.Equal(7, Assert.IsType<HeartbeatRequest>(factory.Receive(receiver).body).ClientTime);
			}
		}
		listener.Stop();
	}
}
