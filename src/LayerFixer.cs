using UnityEngine;

// For components that are @instantiated at runtime but whose purpose relies
// on a certain layer (when set via inspector), use this to help ensure it is
// set properly upon Awake() (and optionally OnEnable).
// Due to the way unity instantiates prefabs, we cannot use this to series of
// prefabs all nested within each other. That means prefabs like StatusQuadView
// MUST have a top-level child that is on layer 0.
public class LayerFixer : MonoBehaviour {
  #region Public
  // Layer ID is defaulted to 0, which is the default layer ID of an unassigned layer.
  // THEREFORE: To use this properly, first set your component hierarchy to a certain
  // layer (setting as many as possible in a prefab), but then immediately
  // set again to 0. Leaving all but the top widget on a layer that is non-0,
  // and only the root on 0. That way unity will set the layer when it instantiates
  // the largest parent prefab (the only top-level child with layer 0), and also
  // keep it consistent in editor. Then this component can fix the layer at runtime
  // if things get messed up.
  public int desiredLayer = 0;
  #endregion

  #region Code
  /// <summary>
  /// Fixed in Awake, Start and OnEnable because instantiation or reparenting can reset the layer
  /// between these steps.
  /// </summary>
  void Awake() {
    SetLayer(transform);
  }

  void Start() {
    SetLayer(transform);
  }

  void OnEnable() {
    SetLayer(transform);
  }

  [ContextMenu ("Execute")]
  public void Execute() {
    SetLayer(transform, true);
  }

  /// <summary>
  /// A negative desiredLayer turns the fixer off for this subtree.
  /// </summary>
  void SetLayer(Transform parent, bool includeOthers = false) {
    if (desiredLayer < 0) return;

    if (parent.gameObject.layer != desiredLayer) {
      Log.Warning("{0} fixing layer to {1}, was {2}", parent.gameObject.PathName(), LayerMask.LayerToName(desiredLayer), LayerMask.LayerToName(parent.gameObject.layer));
      parent.gameObject.layer = desiredLayer;
    }

    // Children with their own LayerFixer keep their own layer and are skipped, unless the
    // context-menu Execute asks to run them too.
    foreach (Transform child in parent) {
      LayerFixer fixer = child.GetComponent<LayerFixer>();
      if (fixer != null) {
        if (includeOthers) fixer.Execute();
      } else {
        SetLayer(child);
      }
    }
  }
  #endregion
}
