using TaltaDor;
using TaltaDor.DataModel;
using System.Collections;
using UnityEngine;

public class OpeningSplashSceneController : SceneController<OpeningSplashSceneModel>
{
    /// <summary>
    /// Reference to the BRIDAFEN splash image gameObject in editor.
    /// </summary>
    public GameObject bridafenSplash;

    /// <summary>
    /// Number of seconds to wait before showing gallenia logo splash.
    /// </summary>
    public float bridafenSplashSecs;

    /// <summary>
    /// Our loading spinner for the splash screen.
    /// </summary>
    private GameObject spinner;

    /// <summary>
    /// Frame rate during scene loading.
    /// </summary>
    public int framerate = 10;

    /// <summary>
    /// Seconds to wait until loading popup appears.
    /// </summary>
    public float loadPopupDelay = 0.3f;

    /// <summary>
    /// Application frame rate setting was saved on scene load.
    /// </summary>
    private int savedRate = 60;

    private int loadingRef = -1;

    /// <summary>
    /// Hides the loading spinner before the base setup runs, so it stays hidden until the logo
    /// delay in Start has passed.
    /// </summary>
    public override void Awake()
    {
        Animation spinnerAnim = GetComponentInChildren<Animation>();
        spinner = spinnerAnim != null ? spinnerAnim.gameObject : null;
        if (spinner != null)
        {
            spinner.SetActive(false);
        }

        base.Awake();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private IEnumerator Start()
    {
        Log.Debug("OpeningSplash start: " + Time.time);
        yield return new WaitForSeconds(bridafenSplashSecs);

        if (spinner != null)
        {
            spinner.SetActive(true);
        }

        PlayTitleMusic();

        bridafenSplash.SetActive(false);

        //save frame rate for restore to after we change it during scene loading.
        savedRate = Application.targetFrameRate;
        // Lowers the frame rate while loading; the earlier value is saved first so
        // OnBeginTransitionOut can restore it.
        Application.targetFrameRate = framerate;

        yield return new WaitForSeconds(loadPopupDelay);
        if (PopupManager.PopupCount == 0)
        {
        }

        //Now wait for mobage login to finish
        Log.Debug("OpeningSplash begins wait for UserProfile: " + Time.time);
        // Polls once per frame with no timeout, so the splash stays until both the profile and the
        // data model are set.
        while (SessionManager.Instance.UserProfile == null || SessionManager.Instance.DataModel == null)
        {
            yield return 0;
        }
        Log.Debug("OpeningSplash has UserProfile: " + Time.time);

        //waiting for network confirmation and responses from polled user services
        bool waitingOnMobage = true;
        // The callback clears the flag, and the loop below yields each frame until that happens.
        StartupManager.Instance.Callback(()=>{waitingOnMobage = false;});
        while (waitingOnMobage)
        {
            yield return 0;
        }

        Log.Debug("OpeningSplash done waitingOnMobage: " + Time.time);

        //Start the polling mechanism
        PolledStatsManager.Instantiate();

        // done loading
        if (spinner != null)
        {
            spinner.SetActive(false);
        }

        MovieController.Model model = new MovieController.Model
        {
            video = "appIntro",
            flagWhenDone = Model.Setting.introMovieVersion
        };
        // When the intro movie is shown, this coroutine ends here and the scene routing below is
        // skipped.
        if (MovieController.ShowIfNeeded(model))
        {
            yield break;
        }

        int agreeVersion = PlayerPrefs.GetInt(HomeController.kEULA_Agreed);
        Log.Debug("OpeningSplash about to access DataModel: " + Time.time);
        int needVersion = Model.Instance.GetIntSetting(Model.Setting.eulaVersion, 0);
        // A missing or zero setting counts as version 1, so a player with no stored agreement (0)
        // still goes to WelcomeScene.
        if (needVersion == 0)
        {
            needVersion = 1;
        }

        Log.Debug("OpeningSplash about to PushToScene: " + Time.time);

        CinemaManager.Instance.ValidateCinematicsShouldEnable();

        if (agreeVersion < needVersion)
        {
            SceneHelper.PushToScene(SceneRegistry.Scene.WelcomeScene, null, true);
        }
        else
        {
            // When the cinema manager redirects, the default scene push is skipped.
            if (CinemaManager.Instance.RedirectScene() == true)
            {
                yield break;  
            }

            SceneHelper.PushToScene(SceneRegistry.Scene.Default, null, true);
        }
    }

    public override void OnBeginTransitionOut()
    {
        base.OnBeginTransitionOut();

        // Puts back the frame rate saved in Start.
        Application.targetFrameRate = savedRate;

        Log.Debug("OpeningSplash hiding loadingRef: " + Time.time);
        LoadingPopupManager.Hide(loadingRef);
    }


    /// <summary>
    /// Starts the title music via the scene's music selector.
    /// </summary>
    private void PlayTitleMusic()
    {
        var selector = FindObjectOfType<MusicSelector>();
        if (selector == null)
        {
            // A missing selector only logs a warning; startup goes on without music.
            Log.Warning("{0} found no {1} in scene, can't start title music", GetType().Name, typeof(MusicSelector).Name);
        }
        else
        {
            selector.PlayMusic();
        }
    }

}
