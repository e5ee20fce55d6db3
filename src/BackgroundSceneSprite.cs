[UnityEngine.RequireComponent(typeof(UISpriteProxy))]
public class BackgroundSceneSprite : UnityEngine.MonoBehaviour
{
    // Use this for initialization
    private void Start ()
    {
        // Attempt to retrieve the sprite proxy used for game backgrounds.
        UISpriteProxy proxy = this.GetComponent<UISpriteProxy>();
        if (proxy == null)
        {
            return;
        }

        // Go ahead and cache the initial asset and atlas.
        proxy.ChangeAsset(
            "bg_environment03",
            "Assets/Asset Bundles/UI Backdrops/BG1 Atlas.prefab");
    }
}
