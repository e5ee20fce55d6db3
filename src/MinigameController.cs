/*
 * Base scene controller for minigames that exposes the active controller through a static
 * instance. It toggles a pause state by freezing Time.timeScale, broadcasting OnPause to all
 * scenes and showing an optional pause menu.
 */
using UnityEngine;


public class MinigameController<T,M> : SceneController<M>
    where T:class
    where M: SceneModel
{
    public static T instance;

    public const string kOnPause = "OnPause";
    public bool isPaused = false;

    protected float savedTimeScale;

    public GameObject pauseMenu;

    public void OnTogglePauseMenu()
    {
        isPaused = !isPaused;

        if(isPaused)
        {
            // The prior scale is saved so that unpausing restores it: 0.5 comes back as 0.5 rather
            // than 1.
            savedTimeScale = Time.timeScale;
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = savedTimeScale;
        }

        Broadcast(kOnPause, isPaused);

        if(pauseMenu != null)
        {
            pauseMenu.SetActive(isPaused);
        }
    }

    public override void Awake()
    {
        base.Awake();
        // instance is null if this object is not a T.
        instance = this as T;
    }

    public virtual void OnDisable()
    {
        instance = null;
    }
}
