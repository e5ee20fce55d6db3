/*
 * Each frame, including in the editor, sets a ScrollerViewport's fullSize to a source transform's
 * local y scale times additionalScale, e.g. 3 × 1.5 = 4.5.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AdjustScrollerViewportForScale : MonoBehaviour {
  #region Code
  void Start() {
    if (target == null) target = GetComponentInChildren<ScrollerViewport>();
  }

  void Update() {
    if (source == null || target == null) return;
    float goalSize = source.localScale.y * additionalScale;
    if (!Mathf.Approximately(target.fullSize, goalSize))
      target.fullSize = goalSize;
  }
  #endregion

  #region Editor
  public Transform source;
  public ScrollerViewport target;
  public float additionalScale = 1.0f;
  #endregion
}
