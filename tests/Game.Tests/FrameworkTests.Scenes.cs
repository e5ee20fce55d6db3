/*
 * Drives the scene framework without booting the game. It pushes to scenes and steps the engine
 * loop until SceneTransitionManager finishes, and shows a push held back by a popup. It routes
 * major errors to the localized error scene's popups and checks their buttons, and it plays a new
 * scene root's transition in. The constructor clears what an earlier test left, because xUnit
 * makes a new instance for each test while the engine's scene lasts for the whole process.
 */
using System;
using UnityEngine;
using Xunit;

// Scene moves, popups and major errors, through SceneTransitionManager, the popup models and the
// error scene controllers of the first commit.
public partial class FrameworkTests
{
	public FrameworkTests()
	{
		BootedGame.Clear();
	}

	[Fact]
	public void ASceneTransitionManagerPushLoadsTheLevel()
	{
		SceneHelper.PushToScene(SceneRegistry.Scene.StoreSubscreen);
		// The push starts the transition at once, before any frame has run.
		Assert.True(SceneTransitionManager.IsTransitioning());

		Assert.True(EngineLoop.RunUntil(() => !SceneTransitionManager.IsTransitioning(), 5f));

		Assert.Equal("StoreSubscreen", Application.loadedLevelName);
		Assert.Equal(SceneRegistry.Scene.StoreSubscreen, SceneTransitionManager.GetNavigationStack()[0]);
	}

	[Fact]
	public void APushWaitsWhileAPopupIsUp()
	{
		PopupManager.Show(StandardPopupDataModel.One("title", "message", "ok", null));
		SceneHelper.PushToScene(SceneRegistry.Scene.QuestsScene);
		// While a popup is up, the push is held back and no transition starts.
		Assert.False(SceneTransitionManager.IsTransitioning());

		PopupManager.Hide(PopupManager.CurrentPopupDM);

		// Hiding the popup starts the held push at once, with no frame in between.
		Assert.True(SceneTransitionManager.IsTransitioning());
		Assert.True(EngineLoop.RunUntil(() => !SceneTransitionManager.IsTransitioning(), 5f));
		Assert.Equal("QuestsScene", Application.loadedLevelName);
	}

	[Fact]
	public void AMajorErrorReachesTheLocalizedErrorSceneAndItsRetryRunsTheDoneAction()
	{
		Action<MajorErrorManager.Situation, Action, string, string> handler = Singleton<LocalizedMajorErrorSceneController>.Instance.Handler;
		// The handler is taken off in finally, so a failing assert doesn't leave it attached for
		// later tests.
		MajorErrorManager.Handlers += handler;
		try
		{
			int retries = 0;
			// The detail carries a stack-trace line after the message; the popup is expected to
			// show only the first line (559).
			MajorErrorManager.Show(MajorErrorManager.Situation.Retry, delegate { retries++; }, "Network", "no connection\n  at Server.Connect()");
			StandardPopupDataModel retry = (StandardPopupDataModel)PopupManager.CurrentPopupDM;
			// One frame is enough for the popup scene to load.
			EngineLoop.RunFrame();

			Assert.Equal("StandardPopupScene", Application.loadedLevelName);
			Assert.Equal("no connection", retry.message);
			// The retry button: the popup closes, then its action runs.
			PopupManager.Hide(retry);
			retry.leftAction();
			Assert.Equal(1, retries);

			// A newer error replaces the popup still up; a fatal one's only button quits.
			MajorErrorManager.Show(MajorErrorManager.Situation.Retry, delegate { retries++; }, "Network", "no connection");
			// The format arguments fill the message, so "need {0}mb" with 22 becomes "need 22mb";
			// PopupCount of 1 shows the retry popup was replaced, not stacked.
			MajorErrorManager.Show(MajorErrorManager.Situation.Fatal, "Kaboom", "need {0}mb", 22);
			StandardPopupDataModel fatal = (StandardPopupDataModel)PopupManager.CurrentPopupDM;
			Assert.Equal(1, PopupManager.PopupCount);
			Assert.Equal("need 22mb", fatal.message);
			Assert.Null(fatal.leftLabel);
			PopupManager.Hide(fatal);
			fatal.rightAction();
			// The quit takes effect only on the next frame.
			EngineLoop.RunFrame();
			Assert.True(EngineLoop.IsQuitting);
			// retries stays at 1 because the replaced retry popup's action never ran.
			Assert.Equal(1, retries);
		}
		finally
		{
			MajorErrorManager.Handlers -= handler;
		}
	}

	[Fact]
	public void ANewSceneRootPlaysItsTransitionInBeforeTheMoveEnds()
	{
		GameObject root = new GameObject("scene");
		GameObject panel = new GameObject("panel");
		panel.transform.parent = root.transform;
		SceneTransitionTranslate slide = panel.AddComponent<SceneTransitionTranslate>();
		// The slide ends at localPosition (0, 100, 0) (604); two frames in it is still short of
		// that (600).
		slide.amount = new Vector3(0, 100, 0);
		slide.duration = 0.5f;
		// A second such root, destroyed before its slide reports, must not hold the move up.
		GameObject gone = (GameObject)UnityEngine.Object.Instantiate(root);

		// The controllers are added after the panel and its slide, so each root already holds them
		// when it is set up.
		root.AddComponent<SceneControllerBase>();
		gone.AddComponent<SceneControllerBase>();
		EngineLoop.RunFrames(2);
		Assert.True(SceneTransitionManager.IsTransitioning());
		Assert.True(panel.transform.localPosition.y < 100);
		UnityEngine.Object.Destroy(gone);

		// The move still finishes after the copy is destroyed partway through its slide.
		Assert.True(EngineLoop.RunUntil(() => !SceneTransitionManager.IsTransitioning(), 5f));
		Assert.Equal(new Vector3(0, 100, 0), panel.transform.localPosition);
	}
}
