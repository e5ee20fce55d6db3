using UnityEngine;

[ExecuteInEditMode]
public class CounteractScale : MonoBehaviour {

  public Transform TransformToCancel;

  private Transform mTrans;

  void Start() {
    mTrans = transform;
    if (TransformToCancel == null) TransformToCancel = mTrans.parent;
  }

  void Update() {
    // Inverse of the target's world scale, so this object shows at unit scale; a zero axis gives
    // infinity.
    Vector3 scale = TransformToCancel.lossyScale;
    scale.x = 1f / scale.x;
    scale.y = 1f / scale.y;
    scale.z = 1f / scale.z;
    // Every axis is compared, so a change on any one of them is applied.
    if (!Mathf.Approximately(mTrans.localScale.x, scale.x) ||
        !Mathf.Approximately(mTrans.localScale.y, scale.y) ||
        !Mathf.Approximately(mTrans.localScale.z, scale.z)) {
      mTrans.localScale = scale;
    }
  }
}
