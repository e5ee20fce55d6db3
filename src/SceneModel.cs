/// <summary>
/// The data a scene is opened with. SceneTransitionManager links the models into the navigation
/// history: _scene is the scene the model belongs to and _previous the model of the scene before it.
/// A push drops an older entry of the same scene from the history only when the two historyRefs
/// match (or the pushed model has none).
/// </summary>
public class SceneModel
{
	public SceneModel _previous;
	public SceneRegistry.Scene _scene;
	public object historyRef;
}
