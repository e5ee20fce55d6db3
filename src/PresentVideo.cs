using UnityEngine;
using BridaFen;

public class PresentVideo : MonoBehaviour {

  /// <summary>
  /// Resolves an asset's file path under a loading block, then plays it full screen; the returned
  /// future fails on a lookup error, else succeeds after the play call.
  /// </summary>
  public static Future<bool> Present(string assetPath) {
    Promise<bool> ret = new Promise<bool>();
    int loadId = LoadingPopupManager.Block();
    Singleton<WarehouseManager>.Instance.PathForFile(assetPath).SetDoneProc(delegate(Future<string> promise) {
      // Released before the error check so both outcomes unblock.
      LoadingPopupManager.Unblock(loadId);
      if (promise.isError) {
        ret.Fail(promise);
        return;
      }
      Log.Debug("Found movie {1} at path {0}", assetPath, promise.value);
      Handheld.PlayFullScreenMovie(promise.value, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
      ret.Succeed(true);
    });
    return ret;
  }
}
