using UnityEngine;

// This script modifies the local of an object so it's independent of the scale factors
// assigned to an object and instead matches to UI size while being suspended in the 3D world.
[ExecuteInEditMode]
public class AdjustUIToMatchWorld : PixelPerfectDepth {
  protected Transform parent;
  public float worldUnitsToMatch = 2.0f;
  public float interfaceUnitsToMatch = 100.0f;

  override public void Start() {
    base.Start();
    parent = trans.parent;
  }

  override public void Update() {
    if (parent == null) return;
    
    // Local scale that makes interfaceUnitsToMatch UI units span worldUnitsToMatch world units,
    // divided by the parent's world scale; 2/100 under parent scale 0.5 gives 0.04.
    float goalScale = (worldUnitsToMatch / interfaceUnitsToMatch) / parent.lossyScale.y;
    if (!Mathf.Approximately(trans.localScale.y, goalScale)) {
      trans.localScale = new Vector3(goalScale, goalScale, goalScale);
    }

    // Base runs after the scale change because its depth uses trans.localScale.y.
    base.Update();
  }
}
