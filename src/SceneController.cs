/*
 * Typed scene controller that checks the model handed over at scene registration and keeps a typed
 * reference to it in model.
 */
using UnityEngine;

public class SceneController<T>:SceneControllerBase
    where T:SceneModel
{
    protected T model;
    
    protected virtual T MakeDefaultModel(){ return default(T); }
    
    protected override void SetOriginalModel(SceneModel sceneModel)
    {
        T tModel = sceneModel as T;
        
        // A null model, a wrongly typed one, or the default placeholder is replaced by
        // MakeDefaultModel; the assertion fails only for a wrong non-default type.
        if(tModel == null || sceneModel == null || sceneModel.GetType() == typeof(SceneTransitionManager.DefaultSceneModel))
        {
            BridaFen.Assert.True(sceneModel == null || (sceneModel.GetType() == typeof(SceneTransitionManager.DefaultSceneModel)), "We were given the wrong kind of model "+(sceneModel != null ? sceneModel.GetType() : null)+", expecting "+typeof(T).Name);
            
            tModel = MakeDefaultModel();
            
            // The base MakeDefaultModel returns null, so without an override the original model is
            // passed on and model ends up null.
            if(tModel != null)
            {
                sceneModel = tModel as SceneModel;
                // ReplaceModel hands the new model to
                // SceneTransitionManager.ReplaceCurrentSceneModel so the stored model matches this
                // controller's.
                ReplaceModel(tModel);
            }
        }
        base.SetOriginalModel(sceneModel);
    }
    
    protected override void SetModel(SceneModel sceneModel)
    {
        base.SetModel(sceneModel);
        model = sceneModel as T;
    }
}
