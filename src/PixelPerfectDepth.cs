using UnityEngine;

// This script modifies the local of an object so it's independent of the scale factors
// assigned to an object and instead matches to UI size while being suspended in the 3D world.
[ExecuteInEditMode]
public class PixelPerfectDepth : MonoBehaviour {
  public Camera cam;

  protected UIWidget widget;
  protected UIPanel panel;
  protected Transform trans;

  virtual public void Start() {
    widget = GetComponent<UIWidget>();
    if (cam == null)
      cam = NGUITools.FindCameraForLayer(gameObject.layer);
    trans = transform;
    panel = NGUITools.FindInParents<UIPanel>(gameObject);
  }

  virtual public void Update() {
    if (cam == null) return;

    float height = 0;
    if (widget != null) {
      height = widget.height;
    } else {
      // Without a widget a parent panel is required, or this throws.
      height = panel.height;
    }
    // Distance at which a height in units fills the camera's vertical field of view; 60 degrees
    // and height 100 gives about 86.6.
    float goalDepth = height / (2.0f * Mathf.Tan(cam.fieldOfView / 2.0f * Mathf.Deg2Rad));
    goalDepth *= trans.localScale.y;
    if (!Mathf.Approximately(trans.localPosition.z, goalDepth)) {
      trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, goalDepth);
    }
  }
}
