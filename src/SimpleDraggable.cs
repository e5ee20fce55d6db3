/*
 * Moves this object with one touch's drag and sends OnDragDropStart, OnDragDropMove with the
 * applied offset, and OnDragDropEnd with the hovered object to its own components.
 */
using UnityEngine;

public class SimpleDraggable : MonoBehaviour {

  public static readonly string kOnDragDropStart = "OnDragDropStart";
  public static readonly string kOnDragDropMove = "OnDragDropMove";
  public static readonly string kOnDragDropEnd = "OnDragDropEnd";

  protected Transform mTrans;
  protected Transform mParent;
  protected Collider mCollider;
  protected UIRoot mRoot;
  /// <summary>
  /// int.MinValue marks no drag in progress; other touches are ignored until it is restored.
  /// </summary>
  protected int mTouchID = int.MinValue;

  void Awake() {
    mTrans = transform;
    mParent = mTrans.parent;
    mCollider = collider;
  }

  void OnDragStart() {
    if (!enabled) return;
    if (mTouchID != int.MinValue) return;

    // The collider stays off while dragging and is re-enabled at the end.
    if (mCollider != null) mCollider.enabled = false;
    mTouchID = UICamera.currentTouchID;
    mRoot = NGUITools.FindInParents<UIRoot>(mParent);

    SendMessage(kOnDragDropStart, SendMessageOptions.DontRequireReceiver);
  }

  /// <summary>
  /// The screen delta is scaled by the root's pixelSizeAdjustment, e.g. (10, 0) at 2 moves the
  /// object 20 local units right.
  /// </summary>
  void OnDrag(Vector2 delta) {
    if (!enabled) return;
    if (mTouchID != UICamera.currentTouchID) return;
    BridaFen.Assert.True(mTrans != null, "Null OnDrag() transform");

    // Calculate the number of pixels to adjust position by
    Vector3 pixelAdjust = delta * mRoot.pixelSizeAdjustment;

    // Move the widget
    mTrans.localPosition += pixelAdjust;

    SendMessage(kOnDragDropMove, pixelAdjust, SendMessageOptions.DontRequireReceiver);
  }

  void OnDragEnd() {
    if (!enabled) return;
    if (mTouchID != UICamera.currentTouchID) return;

    if (mCollider != null) mCollider.enabled = true;

    SendMessage(kOnDragDropEnd, UICamera.hoveredObject, SendMessageOptions.DontRequireReceiver);
    mTouchID = int.MinValue;
  }
}
