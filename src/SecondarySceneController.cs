/// <summary>
/// A scene root that adds nothing to SceneControllerBase.
/// </summary>
public class SecondarySceneController : SceneControllerBase
{
}
