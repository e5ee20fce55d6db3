/*
 * Disables every camera under this object, inactive ones included, at Awake and holds them until
 * Show turns them back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideSubscreenOnLoad : MonoBehaviour {
  protected List<Camera> cams;

  public static void Show(GameObject parent) {
    // Only reaches components on active objects, since no includeInactive flag is passed.
    HideSubscreenOnLoad[] sensors = parent.GetComponentsInChildren<HideSubscreenOnLoad>();
    for (int i = 0; i < sensors.Length; ++i) {
      sensors[i].Show();
    }
  }

  void Awake() {
    Camera[] childCams = GetComponentsInChildren<Camera>(true);
    cams = new List<Camera>(childCams.Length);
    for (int i = 0; i < childCams.Length; ++i) {
      Camera cam = childCams[i];
      cam.enabled = false;
      cams.Add(cam);
    }
    Log.Debug("{0} POS: Hiding cameras: {1}", Time.frameCount, string.Join(" : ", cams.ConvertAll(it => it.gameObject.PathName()).ToArray()));
  }

  public void Show() {
    if (cams == null) return;

    for (int i = 0; i < cams.Count; ++i) {
      Camera cam = cams[i];
      cam.enabled = true;
    }
    // Dropping the list makes later Show calls do nothing.
    cams = null;
  }
}
