/// <summary>
/// Adds no members to SceneModel and serves as the opening splash controller's model type.
/// </summary>
public class OpeningSplashSceneModel : SceneModel
{

}
