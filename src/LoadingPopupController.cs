/*
 * This loading popup subscreen destroys its own GameObject when LoadingPopupManager declines to
 * register it.
 */
using UnityEngine;

public class LoadingPopupController : Subscreen<LoadingPopupController>
{
    public override void Awake()
    {
        if(!LoadingPopupManager.RegisterLoadingPopupController(this))
        {
            // Unity defers Destroy to the end of the frame, so base.Awake still runs afterward.
            Destroy(gameObject);
        }
        base.Awake();
    }

    public virtual void Destroy()
    {
        Destroy(gameObject);
    }
}
