/*
 * Plays a video as its own scene, then pushes a follow-up scene. ShowIfNeeded checks the model's
 * setting and the FTUE state before pushing the movie scene. Once that scene has transitioned in,
 * a coroutine presents the model's video and waits on the returned future.
 */
using System;
using System.Collections;
using UnityEngine;

public class MovieController : SceneController<MovieController.Model> {

  public class Model : SceneModel {
    public String video = "appIntro";
    public TaltaDor.DataModel.Model.Setting flagWhenDone = TaltaDor.DataModel.Model.Setting.introMovieVersion;
    public SceneRegistry.Scene goWhenDone = SceneRegistry.Scene.WelcomeScene;
  }

  public static Boolean ShowIfNeeded(Model model) {
    if ( !TaltaDor.DataModel.Model.Instance.CheckActionTaken(model.flagWhenDone) ) {
      Log.Debug("qqq movie already viewed - won't show again");
      return false;
    }

    if ( CinemaManager.Instance.IsFtueCompleted() ) {
      Log.Debug("qqq FTUE is complete - won't show movie");
      return false;
    }

    SceneHelper.PushToScene(SceneRegistry.Scene.MovieScene, model, true);
    return true;
  }

  public override void OnEndTransitionIn() {
    base.OnEndTransitionIn();
    StartCoroutine(DoIt());
  }

  private IEnumerator DoIt() {
    Future<Boolean> presentation = PresentVideo.Present(model.video);
    // The handler runs on success and on error, so the follow-up scene is pushed either way; the
    // setting is marked only on success and only when it is nonzero.
    presentation.SetDoneProc(promise => {
      if ( promise.isError ) {
        Log.Error("movie error {0}", promise.error.ToString());
      } else if ( model.flagWhenDone != 0 ) {
        TaltaDor.DataModel.Model.Instance.MarkActionTaken(model.flagWhenDone);
      }
      SceneHelper.PushToScene(model.goWhenDone, null, true);
    });
    return presentation.WaitForCompletion();
  }
}
