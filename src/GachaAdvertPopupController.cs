/*
 * Popup that loads a named advert prefab into its content proxy. Popup builds the model from the
 * popup scene and the prefab name. Start loads the prefab from the GachaAdverts bundle folder when
 * both the proxy and the name are set. OnCloseTap hides the popup through the manager using that
 * same model.
 */
using System.Collections;

public class GachaAdvertPopupController : MyStandardPopup {

  public PrefabProxy content;

  public static GachaAdvertPopupController.MyModel Popup(string contentPrefabName) {
    return new MyModel {
      scene = SceneRegistry.Scene.GachaAdvertPopupScene,

      prefabName = contentPrefabName
    };
  }

	// Use this for initialization
  public override void Start () {
    base.Start();

    var model = sceneModel as MyModel;
    // Without a MyModel there is no prefab name, so nothing is loaded.
    if (model == null) {
      return;
    }

    if (content != null && !string.IsNullOrEmpty(model.prefabName)) {
      var prefabPath = string.Format("Assets/Asset Bundles/GachaAdverts/{0}.prefab", model.prefabName);
      content.ChangeAsset(prefabPath);

      StartCoroutine(WaitForContent());
    }
	}

  private IEnumerator WaitForContent() {
    Log.Debug("{0} waiting for content to load", name);
    yield return content.WaitForLoad();
  }

  public void OnCloseTap() {
    MyModel model = sceneModel as MyModel;
    if (model == null) {
      return;
    }

    PopupManager.Hide(model);
  }

  public class MyModel : StandardPopupDataModel {

    public string prefabName = null;

  }

}
