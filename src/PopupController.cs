using UnityEngine;
using System.Collections;

public class PopupController : MonoBehaviour
{
    public Model sceneModel;
    
    public virtual void Awake()
    {
        // Takes whichever popup model is current at Awake time.
        sceneModel = PopupManager.CurrentPopupDM;

        if(sceneModel == null) 
        { 
            Log.Warning("PopupController.Awake: No Model on the stack");
            return; 
        }
        
        AdjustCameraAndPosition();
        StartCoroutine(RegisterInMoment());
    }

    IEnumerator RegisterInMoment()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // Registration waits for the end of two frames, so the popup is not registered during its
        // first frame.
        yield return wait;
        yield return wait;
        
        PopupManager.RegisterPopupController(this);
    }

    protected virtual void AdjustCameraAndPosition()
    {
        Camera camera = GetComponent<Camera>();
        
        if(camera == null) return;
        
        // Example: id 3 gives camera depth 13 and moves the popup 3 units along negative z, so a
        // higher id draws above a lower one.
        camera.depth = sceneModel.id + 10;

        transform.AddLocalPosition(new Vector3( 0, 0, -sceneModel.id ));
    }

    // false indicates this has been handled and should not propegate to the next level
    public virtual bool OnHardwareBackButton(){ return false; }

    // API for closing the scene
    public virtual void Close()
    {
        PopupManager.Hide(sceneModel);
    }

    // Called from another script to dispose of this scene, if necessary.
    public virtual void Dispose()
    {
        // Unity destroys the object at the end of the frame, so the disposal is reported before
        // the object is actually gone.
        Destroy(gameObject);
        PopupManager.RegisterPopupDisposed();
    }


    
    public class Model
    {
        public int id;
        public SceneRegistry.Scene scene = SceneRegistry.Scene._NULL;

        public bool _destroy;
    }
}
