/*
 * Drives NavStack with recording screens to check the order of show and hide calls, boots the game
 * to check when StartupManager runs its callbacks and what popping the last screen does, and runs
 * GameQueue work to see which thread runs each half. BootedTests ends a booted game after each
 * test, or clears the scene when a test never booted.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game's core framework joined with the first commit's code, on the engine stand-in's frame
// loop.
public partial class FrameworkTests : BootedTests
{
	/// <summary>
	/// Each show and hide call is written into the shared list as name, action and situation, so
	/// one list records the order across screens.
	/// </summary>
	class Screen : NavStack.Handler
	{
		public string name;
		public List<string> seen;
		public void Show(NavStack.Situation situation) { seen.Add(name + " show " + situation); }
		public void Hide(NavStack.Situation situation) { seen.Add(name + " hide " + situation); }
		public string Name() { return name; }
		public void RequestPush() { NavStack.Push(this); }
		public bool IsPopValid() { return true; }
		public void RequestPop() { NavStack.Pop(); }
	}

	[Fact]
	public void NavStackPushHidesTheTopAndPopRevealsIt()
	{
		List<string> seen = new List<string>();
		Screen home = new Screen { name = "home", seen = seen };
		Screen store = new Screen { name = "store", seen = seen };

		NavStack.RequestPush(home);
		NavStack.RequestPush(store);
		Assert.Same(store, NavStack.current);
		Assert.Same(home, NavStack.previous);

		NavStack.RequestPop();

		Assert.Same(home, NavStack.current);
		// A push hides home before store shows, and the pop hides store before home shows again;
		// each entry carries the situation that caused it.
		Assert.Equal(new[] { "home show Push", "home hide Push", "store show Push", "store hide Pop", "home show Pop" }, seen);
	}

	[Fact]
	public void StartupCallbacksWaitForTheJoinedLobbyAndTheLastPopThenAsksToQuit()
	{
		Boot();
		// The boot's callback was queued before the start and ran once the lobby was joined; one
		// asked for afterwards runs at once.
		Assert.True(game.profileWhenStarted);
		bool ran = false;
		Singleton<StartupManager>.Instance.Callback(() => ran = true);
		Assert.True(ran);

		// Popping the last screen keeps it and asks to quit instead.
		Screen home = new Screen { name = "home", seen = new List<string>() };
		NavStack.Push(home);
		NavStack.RequestPop();

		Assert.Same(home, NavStack.current);
		StandardPopupDataModel prompt = Assert.IsType<StandardPopupDataModel>(PopupManager.CurrentPopupDM);
		Assert.Equal("Do you really want to quit the game?", prompt.message);
		prompt.rightAction();
		Assert.True(EngineLoop.IsQuitting);
	}

	[Fact]
	public void GameQueueWorkRunsOffTheMainThreadAndItsCallbackOnIt()
	{
		int mainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
		int workThread = 0, callbackThread = 0;
		object result = null;
		// The work returns 42 boxed as an object, and the callback reads it back from
		// response.result.
		GameQueue.Do(delegate { workThread = System.Threading.Thread.CurrentThread.ManagedThreadId; return 6 * 7; },
			delegate (WorkQueue.Response response) { callbackThread = System.Threading.Thread.CurrentThread.ManagedThreadId; result = response.result; });

		// result stays null until the callback has run on the main thread, so RunUntil keeps
		// running frames until it is set or 5 seconds pass.
		Assert.True(EngineLoop.RunUntil(() => result != null, 5f));

		Assert.Equal(42, result);
		Assert.NotEqual(mainThread, workThread);
		Assert.Equal(mainThread, callbackThread);
	}
}
