using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game booted in this process as the start does it: StartupManager against the game-server
// stand-in on free ports, until its start has finished. Dispose ends both.
public sealed class BootedGame : IDisposable
{
	public readonly GameServer.Server server;
	public readonly SessionManager session;
	/// <summary>Whether the session had the player's profile when the start's callbacks ran.</summary>
	public bool profileWhenStarted;

	/// <param name="keepPlayerPrefs">A relaunch on the same device: what a game left behind is
	/// ended, its PlayerPrefs kept.</param>
	public BootedGame(string minimumClientVersion = "1.0.0", bool keepPlayerPrefs = false, int warmupDelay = 0)
	{
		Clear(keepPlayerPrefs);
		string warehouse = Path.Combine(Application.persistentDataPath, "warehouse");
		if (Directory.Exists(warehouse))
		{
			Directory.Delete(warehouse, true);
		}
		Directory.CreateDirectory(Application.persistentDataPath);
		server = new GameServer.Server(0, 0, 0, 7, minimumClientVersion, warmupDelay);
		server.Start();
		AppConfig.urlConfigUrl = server.UrlConfigUrl;
		AppConfig.warehouseServer = server.WarehouseUrl;

		new GameObject("StartupManager").AddComponent<StartupManager>();
		bool started = false;
		Singleton<StartupManager>.Instance.Callback(() =>
		{
			started = true;
			profileWhenStarted = Singleton<SessionManager>.Instance.UserProfile != null;
		});
		Assert.True(EngineLoop.RunUntil(() => started, 30f));
		session = Singleton<SessionManager>.Instance;
	}

	public void Dispose()
	{
		server.Stop();
		Clear();
	}

	/// <summary>
	/// Ends what a game left behind in this process: its popups, the input blocks of what it left
	/// unfinished, the error handler that a StartupManager's start adds, and the scene.
	/// </summary>
	public static void Clear(bool keepPlayerPrefs = false)
	{
		while (PopupManager.CurrentPopupDM != null)
		{
			PopupManager.Hide(PopupManager.CurrentPopupDM);
		}
		while (UICamera.IsBlockingInput())
		{
			UICamera.StopBlockingInput();
		}
		// A game that quit has destroyed it, while its handler stays attached.
		LocalizedMajorErrorSceneController errors = Singleton<LocalizedMajorErrorSceneController>.FindInstance();
		if ((object)errors != null)
		{
			MajorErrorManager.Handlers -= errors.Handler;
		}
		EngineLoop.Reset(keepPlayerPrefs);
	}
}

// A test class whose tests may boot the game (Boot): after each test, the booted game ends, or
// what a test without one left behind is cleared.
public abstract class BootedTests : IDisposable
{
	protected BootedGame game;

	protected SessionManager Boot()
	{
		game = new BootedGame();
		return game.session;
	}

	public void Dispose()
	{
		if (game != null)
		{
			game.Dispose();
		}
		else
		{
			BootedGame.Clear();
		}
	}
}
