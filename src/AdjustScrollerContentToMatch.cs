using UnityEngine;

// Attempts adjust the extents of a widget to match the size of the visible
// area of a scroller-based camera. The return value is a perfectly sized
// interface for any default scroller dimensions. This also adjusts any UIGrid
// in the parent to center on the proper size for the widget as well.
// For example, this is done with the Ladder and in Shop for manufacturing, and
// serves an important aspect on iOS to give extremely precise control over extents.
[RequireComponent(typeof(UIWidget))]
public class AdjustScrollerContentToMatch : MonoBehaviour {
  #region Public
  public static void ResizeAll(GameObject parent, UIWidget container, CamScroller scroller = null) {
    // Inactive adjusters are included so hidden pages are sized too.
    AdjustScrollerContentToMatch[] adjusters = parent.GetComponentsInChildren<AdjustScrollerContentToMatch>(true);
    foreach (AdjustScrollerContentToMatch adjuster in adjusters) {
      adjuster.containingWidget = container;
      adjuster.scroller = scroller;
      adjuster.Resize();
    }
  }

  public enum MatchDimensions { Default, Both, Wide, High }
  #endregion
  
  #region Code
  UIWidget myWidget;

  void Start() {
    Resize();
  }

  [ContextMenu ("Execute")]
  public void Resize() {
    if (containingWidget == null) return;
    if (myWidget == null) myWidget = GetComponent<UIWidget>();
    if (myWidget == null) return;

    // Default changes no size and no grid cell or page size, though the grid is still
    // repositioned.
    switch (mode) {
    case MatchDimensions.Both:
      myWidget.width = containingWidget.width;
      myWidget.height = containingWidget.height;
      break;
    case MatchDimensions.High:
      myWidget.height = containingWidget.height;
      break;
    case MatchDimensions.Wide:
      myWidget.width = containingWidget.width;
      break;
    }

    // Grid cells take the container's size so each cell fills one visible page.
    UIGrid grid = NGUITools.FindInParents<UIGrid>(transform);
    if (grid != null) {
      if (mode == MatchDimensions.Both || mode == MatchDimensions.Wide)
        grid.cellWidth = containingWidget.width;
      if (mode == MatchDimensions.Both || mode == MatchDimensions.High)
        grid.cellHeight = containingWidget.height;
      grid.Reposition();
    }

    // Page size is set only on the scrolling axis and only when that axis was matched.
    if (scroller != null) {
      if (scroller.isHorizontal) {
        if (mode == MatchDimensions.Both || mode == MatchDimensions.Wide)
          scroller.pageAt = containingWidget.width;
      }
      if (!scroller.isHorizontal) {
        if (mode == MatchDimensions.Both || mode == MatchDimensions.High)
          scroller.pageAt = containingWidget.height;
      }
    }
  }

  /// <summary>
  /// Picks the CamScroller on the camera that renders this object's layer, if there is one.
  /// </summary>
  public void GuessScroller() {
    Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
    if (cam == null) return;
    scroller = cam.GetComponent<CamScroller>();
  }
  #endregion

  #region Editor
  public UIWidget containingWidget;
  public MatchDimensions mode = MatchDimensions.Default;
  public CamScroller scroller;
  #endregion
}
